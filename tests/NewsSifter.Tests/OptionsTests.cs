/*
 * Drives the Options dialog inside a running program and checks what each of its actions changes
 * elsewhere. Apply sets the Functionality flags and the retrieval Timer, Serialize and Deserialize
 * carry settings between instances, and the two clean buttons empty learnt data. The feed and
 * category buttons add and remove entries, and MinimizeOnClose decides whether closing the window
 * hides it or ends the program. A click that opens a modal box is started with BeginInvoke, so the
 * test thread stays free to answer that box through ProgramRun. Private fields are read by
 * reflection because the window keeps them out of sight.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DataBase;
using Funct;
using Xunit;

namespace NewsSifter.Tests
{
    public class OptionsTests
    {
        /// <summary>
        /// Opens the window's Options dialog with its button.
        /// </summary>
        private static Options OpenOptions(ProgramRun run)
        {
            // Do waits for the click to return, which it can only do if the dialog is shown
            // without a modal loop of its own; the wait then covers the time until the dialog is
            // visible.
            run.Do(() => run.Control<Button>("_optionsButton").PerformClick());
            TestSupport.WaitUntil(() => ProgramRun.Find<Options>() != null && ProgramRun.Find<Options>().Visible);
            return ProgramRun.Find<Options>();
        }

        private static void Click(ProgramRun run, Options options, string button)
        {
            Button control = run.Control<Button>(options, button);
            // Start returns at once, because the button may open a message or question box whose
            // modal loop would block an Invoke until the test thread answers it.
            run.Start(() => control.PerformClick());
        }

        private static bool ProgressClosed()
        {
            // A form whose title begins with "Removing" is taken as the database-clean progress
            // window, and the method gives true only once none is open.
            foreach (Form form in Application.OpenForms)
                if (form.Text.StartsWith("Removing"))
                    return false;
            return true;
        }

        [Fact]
        public void ApplySetsFilteringCategorizingAndTheRetrievalTimer()
        {
            ProgramRun.Prepare();
            using (ProgramRun run = new ProgramRun())
            {
                Options options = OpenOptions(run);
                Assert.Equal(1, run.Get(() => options.Words));
                run.Do(() =>
                {
                    options.Filtered = true;
                    options.CategorizeResults = true;
                    options.AutoGetHeaders = true;
                    options.AutoGetMinutes = 5;
                });

                // Apply runs through BeginInvoke, so the checks below poll rather than read at
                // once.
                Click(run, options, "appBut");

                Functionality functionality = (Functionality)ProgramRun.Field(run.Window, "_functionality");
                Timer timer = (Timer)ProgramRun.Field(run.Window, "_timer");
                TestSupport.WaitUntil(() => functionality.Filter && functionality.Categorize);
                Assert.True(run.Get(() => timer.Enabled));
                // 5 minutes × 60 × 1000 gives the 300000 ms interval.
                Assert.Equal(300000, run.Get(() => timer.Interval));
            }
        }

        [Fact]
        public void SavedOptionsAreReadBackByANewDialog()
        {
            // Both instances work in the same fresh folder, so nothing an earlier test saved can
            // be read back.
            TestSupport.NewWorkingFolder();
            using (Options saved = new Options())
            {
                saved.AutoDial = true;
                saved.Filtered = true;
                saved.AutoGetHeaders = false;
                saved.AutoGetMinutes = 7;
                saved.MinimizeOnClose = true;
                saved.CategorizeResults = true;
                saved.Serialize();
            }

            using (Options read = new Options())
            {
                bool applied = false;
                read.Apply += delegate { applied = true; };

                // Deserialize raises Apply itself, which sets the flag without any button click.
                read.Deserialize();

                Assert.True(applied);
                Assert.True(read.AutoDial && read.Filtered && read.MinimizeOnClose && read.CategorizeResults);
                Assert.False(read.AutoGetHeaders);
                Assert.Equal(7, read.AutoGetMinutes);
                Assert.Equal("Undefined", read.GetCatItems()[0]);
            }
        }

        [Fact]
        public void ResetValuesAndRemoveAllCleanTheDatabaseAfterTheirQuestion()
        {
            ProgramRun.Prepare();
            // The database is filled before the program starts: one word with a magnitude and one
            // article in the "Undefined" category.
            Database learnt = new Database();
            learnt.FindWord("comet");
            learnt.ModifyMag("comet", 3);
            learnt.AddArticle("Comet visible this week", 1, 1, 0, "Undefined");
            using (ProgramRun run = new ProgramRun())
            {
                Options options = OpenOptions(run);

                Click(run, options, "cleanDB");
                ProgramRun.AnswerMessageBox("Yes");
                // A new Database is made on each poll so that the current file is read, and the
                // progress window must also be closed so the next click does not land while
                // removal still runs.
                TestSupport.WaitUntil(() => new Database().NumArticles == 0 && ProgressClosed());
                Assert.Equal(0, new Database().FindWord("comet"));

                // The second button leaves the database with a single word, which the wait checks.
                Click(run, options, "dcleanDB");
                ProgramRun.AnswerMessageBox("Yes");
                TestSupport.WaitUntil(() => new Database().NumWords == 1 && ProgressClosed());
            }
        }

        [Fact]
        public void AFeedAddedGetsItsShortcutAndTabAndARemovedOneLosesThem()
        {
            // The server wraps the program run, so it still answers any request the program makes
            // until the run has ended.
            using (FeedServer server = new FeedServer())
            {
                ProgramRun.Prepare();
                using (ProgramRun run = new ProgramRun())
                {
                    Options options = OpenOptions(run);
                    TabControl tabs = run.Control<TabControl>("_tabs");
                    string shortcut = Path.Combine(ProgramRun.FeedsFolder, "Science.url");

                    Click(run, options, "_addFeedButton");
                    // The dialog asks two questions in order, first the feed's name and then its
                    // address.
                    ProgramRun.AnswerQuestion("Science");
                    ProgramRun.AnswerQuestion(server.Add("rss10.xml", TestSupport.SampleFeed("rss10.xml")));

                    // The rss10 sample holds two items, so a count of 2 shows the new tab has
                    // fetched and listed the feed.
                    TestSupport.WaitUntil(() => run.Get(() => tabs.TabCount == 1
                        && tabs.TabPages[0].Text == "Science"
                        && ((ListView)tabs.TabPages[0].Controls.Find("listView1", true)[0]).Items.Count == 2));
                    Assert.Contains("URL=" + server.Root + "rss10.xml", File.ReadAllText(shortcut));

                    ListBox feeds = run.Control<ListBox>(options, "_feeds");
                    run.Do(() => feeds.SelectedItem = "Science");
                    // Deleting asks for confirmation, and only the "Yes" answer removes the tab,
                    // the shortcut and the entry in Feeds.
                    Click(run, options, "_deleteFeedButton");
                    ProgramRun.AnswerMessageBox("Yes");

                    TestSupport.WaitUntil(() => run.Get(() => tabs.TabCount) == 0);
                    Assert.False(File.Exists(shortcut));
                    Functionality functionality = (Functionality)ProgramRun.Field(run.Window, "_functionality");
                    Assert.Empty((ICollection)ProgramRun.Field(functionality, "Feeds"));
                }
            }
        }

        [Fact]
        public void CategoriesAreAddedAndDeletedButUndefinedStays()
        {
            ProgramRun.Prepare();
            using (ProgramRun run = new ProgramRun())
            {
                Options options = OpenOptions(run);
                ListBox categories = run.Control<ListBox>(options, "CatListBox");

                Click(run, options, "_addCategoryButton");
                ProgramRun.AnswerQuestion("Sport");
                TestSupport.WaitUntil(() => run.Get(() => categories.Items.Contains("Sport")));

                run.Do(() => categories.SelectedItem = "Sport");
                Click(run, options, "_deleteCategoryButton");
                TestSupport.WaitUntil(() => !run.Get(() => categories.Items.Contains("Sport")));

                run.Do(() => categories.SelectedItem = "Undefined");
                Click(run, options, "_deleteCategoryButton");
                // Deleting "Undefined" only brings up a box to acknowledge; AnswerMessageBox waits
                // for that box's loop to end before the list is checked.
                ProgramRun.AnswerMessageBox("OK");
                Assert.True(run.Get(() => categories.Items.Contains("Undefined")));
            }
        }

        [Fact]
        public void ClosingHidesTheWindowWithMinimizeOnCloseAndEndsTheProgramWithout()
        {
            ProgramRun.Prepare();
            // The setting is saved before the run starts, so the program reads MinimizeOnClose as
            // true when it loads.
            using (Options saved = new Options())
            {
                saved.MinimizeOnClose = true;
                saved.Serialize();
            }
            using (ProgramRun run = new ProgramRun())
            {
                run.Do(() => run.Window.Close());

                Assert.False(run.Get(() => run.Window.Visible));
                Assert.False(run.Ended);

                run.Do(() =>
                {
                    ((Options)ProgramRun.Field(run.Window, "_options")).MinimizeOnClose = false;
                    run.Window.Close();
                });
                TestSupport.WaitUntil(() => run.Ended);
            }
        }

        /// <summary>
        /// The rows give the close mode, whether the connection counts as the program's own, and
        /// the expected hang-up count; a connection the program did not dial is never hung up.
        /// </summary>
        [Theory]
        [InlineData(true, true, 1)]
        [InlineData(false, true, 1)]
        [InlineData(false, false, 0)]
        public void TheConnectionTheProgramDialledIsHungUpOnceWhenItEnds(bool minimizeOnClose, bool dialled, int hangUps)
        {
            ProgramRun.Prepare();
            using (Options saved = new Options())
            {
                saved.MinimizeOnClose = minimizeOnClose;
                saved.Serialize();
            }
            using (ProgramRun run = new ProgramRun())
            {
                // This machine is online, so the program never dials itself; the connection is marked as its own.
                typeof(Functionality).GetField("startedConnect", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(ProgramRun.Field(run.Window, "_functionality"), dialled);

                // With MinimizeOnClose only the tray's Exit ends the program.
                string printed = NativeStandardError.During(() =>
                {
                    if (minimizeOnClose)
                        run.Exit();
                    else
                    {
                        run.Do(() => run.Window.Close());
                        TestSupport.WaitUntil(() => run.Ended);
                    }
                });

                // Splitting on the phrase gives one more piece than it has occurrences; for
                // example, one "hanging up the connection" gives 2 pieces and a count of 1.
                Assert.Equal(hangUps, printed.Split(new[] { "hanging up the connection" }, System.StringSplitOptions.None).Length - 1);
            }
        }
    }
}
