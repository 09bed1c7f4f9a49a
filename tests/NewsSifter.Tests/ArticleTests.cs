/*
 * Runs the whole program against a local feed server holding one Tech feed, with categorizing
 * switched on, and drives its controls through ProgramRun. Control reads go through run.Get and
 * actions through run.Do. Protected On* methods are raised to stand in for user input, except in
 * the drag tests, which move the real pointer with xdotool. Effects that are stored later, such as
 * liked counts and category weights, are polled with WaitUntil on a fresh Database instead of
 * being read once.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DataBase;
using RSSFeed;
using Xunit;

namespace NewsSifter.Tests
{
    public class ArticleTests
    {
        /// <summary>
        /// Starts the program with one feed, Tech, categorizing on, and waits for its three items.
        /// </summary>
        private static ProgramRun StartWithTechFeed(FeedServer server)
        {
            // The options are saved before the ProgramRun is made, so the started program reads
            // categorizing on.
            ProgramRun.Prepare("Tech", server.Add("rss20.xml", TestSupport.SampleFeed("rss20.xml")));
            using (Options saved = new Options())
            {
                saved.CategorizeResults = true;
                saved.Serialize();
            }
            ProgramRun run = new ProgramRun();
            ListView list = run.Control<ListView>("listView1");
            // Items arrive after start-up, so the count is polled until all three sample items are
            // listed.
            TestSupport.WaitUntil(() => run.Get(() => list.Items.Count) == 3);
            return run;
        }

        private static void Select(ProgramRun run, int index)
        {
            ListView list = run.Control<ListView>("listView1");
            run.Do(() => list.Items[index].Selected = true);
        }

        [Fact]
        public void SelectingAnItemShowsItsTitleAndPlainDescription()
        {
            using (FeedServer server = new FeedServer())
            using (ProgramRun run = StartWithTechFeed(server))
            {
                Select(run, 0);

                // The summary is expected as the title, a blank line, then the description.
                Assert.Equal("New compiler release speeds up builds" + Environment.NewLine + Environment.NewLine
                    + "The compiler team shipped faster incremental builds and better error messages.",
                    run.Get(() => run.Control<TextBox>("_summary").Text));
            }
        }

        [Fact]
        public void OpeningAnItemAddsItsTabMarksItReadAndLearnsALike()
        {
            using (FeedServer server = new FeedServer())
            using (ProgramRun run = StartWithTechFeed(server))
            {
                ListView list = run.Control<ListView>("listView1");
                TabControl tabs = run.Control<TabControl>("_tabs");
                Select(run, 1);

                // A double click is raised through the list's protected OnDoubleClick.
                run.Do(() => ProgramRun.Raise(list, "OnDoubleClick", EventArgs.Empty));

                // Two tabs means the article's tab joined the one already there, and it is
                // expected to be the selected one.
                Assert.Equal(2, run.Get(() => tabs.TabCount));
                Assert.Equal("Open source database adds replication", run.Get(() => ((RssDetails)tabs.SelectedTab).Text));
                // The item's first column, Read, is expected to turn to "Yes".
                Assert.Equal("Yes", run.Get(() => list.Items[1].Text));
                TestSupport.WaitUntil(() => new Database().NumLiked() == 1);

                // The close icon sits at the right end of the article's tab.
                run.Do(() =>
                {
                    // The click lands 9 pixels in from the tab's right edge at half its height;
                    // for a tab spanning x 100 to 180, that is x 171.
                    Rectangle tab = tabs.GetTabRect(1);
                    ProgramRun.Raise(tabs, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1,
                        tab.Right - 9, tab.Y + tab.Height / 2, 0));
                });
                Assert.Equal(1, run.Get(() => tabs.TabCount));
            }
        }

        [Fact]
        public void DeleteRemovesTheItemAndLearnsADislike()
        {
            using (FeedServer server = new FeedServer())
            using (ProgramRun run = StartWithTechFeed(server))
            {
                ListView list = run.Control<ListView>("listView1");
                TreeView tree = run.Control<TreeView>("_categoryTree");
                // A key other than Delete leaves the selection where it is.
                Select(run, 1);
                // Shift is sent while row 1 is selected to check that only Delete acts.
                run.Do(() => ProgramRun.Raise(list, "OnKeyDown", new KeyEventArgs(Keys.ShiftKey)));
                Assert.True(run.Get(() => list.Items[1].Selected));
                Select(run, 0);

                // Delete now acts on row 0, the first article.
                run.Do(() => ProgramRun.Raise(list, "OnKeyDown", new KeyEventArgs(Keys.Delete)));

                Assert.Equal(2, run.Get(() => list.Items.Count));
                // SubItems[1] is the Name column; the former second row has moved up to index 0.
                Assert.Equal("Open source database adds replication", run.Get(() => list.Items[0].SubItems[1].Text));
                // The Undefined node is expected to hold two article nodes, matching the two rows
                // left.
                Assert.Equal(2, run.Get(() => tree.Nodes["Undefined"].Nodes.Count));
                TestSupport.WaitUntil(() => new Database().NumNotLiked() == 1);
            }
        }

        [Fact]
        public void DroppingAnItemOnACategoryMovesItAndStoresTheCategoryOnItsWords()
        {
            using (FeedServer server = new FeedServer())
            using (ProgramRun run = StartWithTechFeed(server))
            {
                ListView list = run.Control<ListView>("listView1");
                TreeView tree = run.Control<TreeView>("_categoryTree");
                // Each row's Tag is its RssLVItem; the third row is the football article, which
                // starts under Undefined.
                RssLVItem football = run.Get(() => (RssLVItem)list.Items[2].Tag);
                Assert.Equal("Undefined", run.Get(() => football.GetTreeItem().Parent.Text));

                run.Do(() =>
                {
                    Rectangle bounds = tree.Nodes["Tech News"].Bounds;
                    // DragEventArgs carries screen coordinates, so a point 2 pixels into the node
                    // at half height is converted with PointToScreen.
                    Point target = tree.PointToScreen(new Point(bounds.X + 2, bounds.Y + bounds.Height / 2));
                    ProgramRun.Raise(tree, "OnDragDrop", new DragEventArgs(new DataObject(football), 0,
                        target.X, target.Y, DragDropEffects.Move, DragDropEffects.Move));
                });

                Assert.Equal("Tech News", football.CategoryID);
                Assert.Equal("Tech News", run.Get(() => football.GetTreeItem().Parent.Text));
                // The category is stored on the article's words, so the first weight for
                // "football" is expected to become Tech News.
                TestSupport.WaitUntil(() => ((CategoryWeight)new Database().GetCategoryWeights("football")[0]).ID == "Tech News");
            }
        }

        /// <summary>
        /// Drags with the X server's pointer, as a user's mouse does: press on the row, move onto
        /// the category's node in steps, release.
        /// </summary>
        private static void DragWithMouse(ProgramRun run, int row, string category)
        {
            ListView list = run.Control<ListView>("listView1");
            TreeView tree = run.Control<TreeView>("_categoryTree");
            // The press point is 60 pixels into the row and 5 pixels down, in screen coordinates.
            Point from = run.Get(() => list.PointToScreen(new Point(list.Items[row].Bounds.X + 60, list.Items[row].Bounds.Y + 5)));
            Point to = run.Get(() => tree.PointToScreen(new Point(tree.Nodes[category].Bounds.X + 5, tree.Nodes[category].Bounds.Y + 5)));
            string moves = "";
            // Five moves, each a fifth further along; from (100,200) to (300,400), step 2 gives
            // (180,280).
            for (int step = 1; step <= 5; step++)
                moves += string.Format(" mousemove {0} {1} sleep 0.1", from.X + (to.X - from.X) * step / 5, from.Y + (to.Y - from.Y) * step / 5);
            // xdotool presses button 1, waits, makes the moves and releases; WaitForExit keeps the
            // test from going on mid-drag.
            Process.Start("xdotool", string.Format("mousemove {0} {1} mousedown 1 sleep 0.2{2} mouseup 1", from.X, from.Y, moves)).WaitForExit();
        }

        [Fact]
        public void ArticlesDraggedWithTheMouseOneAfterAnotherLandUnderTheirCategories()
        {
            using (FeedServer server = new FeedServer())
            using (ProgramRun run = StartWithTechFeed(server))
            {
                ListView list = run.Control<ListView>("listView1");
                RssLVItem football = run.Get(() => (RssLVItem)list.Items[2].Tag);
                RssLVItem database = run.Get(() => (RssLVItem)list.Items[1].Tag);

                DragWithMouse(run, 2, "Tech News");
                // The second drag starts only once the first has landed, so the two cannot
                // overlap.
                TestSupport.WaitUntil(() => run.Get(() => football.GetTreeItem().Parent.Text) == "Tech News");
                DragWithMouse(run, 1, "Entertainment");
                TestSupport.WaitUntil(() => run.Get(() => database.GetTreeItem().Parent.Text) == "Entertainment");
                TestSupport.WaitUntil(() => ((CategoryWeight)new Database().GetCategoryWeights("database")[0]).ID == "Entertainment");
            }
        }

        [Fact]
        public void AChangedColumnWidthIsKeptForTheFeedTabsOfTheNextRun()
        {
            using (FeedServer server = new FeedServer())
            {
                using (ProgramRun run = StartWithTechFeed(server))
                {
                    ListView list = run.Control<ListView>("listView1");
                    // The width is changed and the run is disposed, so the next ProgramRun starts
                    // fresh.
                    run.Do(() => list.Columns[1].Width = 300);
                }

                using (ProgramRun run = new ProgramRun())
                {
                    ListView list = run.Control<ListView>("listView1");
                    Assert.Equal(300, run.Get(() => list.Columns[1].Width));
                    // Restores 627, the Name width in ColumnWidths' default, for the runs that
                    // follow.
                    run.Do(() => list.Columns[1].Width = 627);
                }
            }
        }
    }
}
