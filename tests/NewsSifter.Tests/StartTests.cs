/*
 * Starts the whole program against a local FeedServer and checks that each Feeds shortcut becomes
 * a tab. Headers are fetched only when asked, for one tab or for all, and an unreachable feed is
 * reported by its name. The tray menu reopens a hidden window and ends the program.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace NewsSifter.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsATabPerFeedAndGetHeadersListsTheirItemsAndReportsTheUnreachable()
        {
            string unreachable;
            // The first server is disposed at once, so its address names a port with no listener
            // and every request to it fails.
            using (FeedServer closed = new FeedServer())
                unreachable = closed.Root + "rss.xml";
            using (FeedServer server = new FeedServer())
            {
                ProgramRun.Prepare("Dead", unreachable,
                    "Tech", server.Add("rss20.xml", TestSupport.SampleFeed("rss20.xml")),
                    "Science", server.Add("rss10.xml", TestSupport.SampleFeed("rss10.xml")),
                    "Local", server.Add("scriptingnews.xml", TestSupport.SampleFeed("scriptingnews.xml")));
                using (Options saved = new Options())
                {
                    // With automatic retrieval off, startup requests nothing, which the empty
                    // Requested list confirms.
                    saved.AutoGetHeaders = false;
                    saved.Serialize();
                }

                using (ProgramRun run = new ProgramRun())
                {
                    TabControl tabs = run.Control<TabControl>("_tabs");
                    // The map is built in a single Get, so the tab pages are read on the window's
                    // thread; keys are the tab titles, taken from the shortcut names.
                    Dictionary<string, ListView> lists = run.Get(() =>
                    {
                        Dictionary<string, ListView> byTitle = new Dictionary<string, ListView>();
                        foreach (TabPage tab in tabs.TabPages)
                            byTitle[tab.Text] = (ListView)tab.Controls.Find("listView1", true)[0];
                        return byTitle;
                    });
                    // A SortedSet compares the titles whatever order the tabs are in.
                    Assert.Equal(new[] { "Dead", "Local", "Science", "Tech" }, new SortedSet<string>(lists.Keys));
                    Assert.Empty(server.Requested);

                    // A tab's own "Get Headers" item retrieves that tab's feed alone.
                    run.Do(() => ((ToolStripMenuItem)ProgramRun.Field(lists["Tech"].Parent, "_getHeadersMenuItem")).PerformClick());
                    TestSupport.WaitUntil(() => run.Get(() => lists["Tech"].Items.Count) == 3);
                    Assert.Equal(new[] { "rss20.xml" }, server.Requested);

                    run.Do(() => run.Control<Button>("_getHeadersButton").PerformClick());
                    // The click returns before the box is answered, and the message names the feed
                    // by its shortcut name.
                    Assert.Equal("Unable to connect to Dead.", ProgramRun.AnswerMessageBox("OK"));

                    // Tech still shows 3 items after the second retrieval, so items already listed
                    // are not added again.
                    TestSupport.WaitUntil(() => run.Get(() => lists["Tech"].Items.Count == 3
                        && lists["Science"].Items.Count == 2 && lists["Local"].Items.Count == 2));
                    // The second column of a row holds the item's title.
                    Assert.Equal("Comet visible this week", run.Get(() => lists["Science"].Items[0].SubItems[1].Text));
                }
            }
        }

        [Fact]
        public void TrayOpenBringsTheWindowBackAndExitEndsTheProgram()
        {
            ProgramRun.Prepare();
            using (ProgramRun run = new ProgramRun())
            {
                // The window is hidden first, so only the tray's Open item can make it visible
                // again.
                run.Do(() => run.Window.Hide());

                run.Do(() => run.TrayItem("openNewsSifterToolStripMenuItem").PerformClick());

                Assert.True(run.Get(() => run.Window.Visible));
                run.Exit();
                // After the loop ends, the window may already be disposed, so either state is
                // accepted.
                Assert.True(run.Window.IsDisposed || !run.Window.Visible);
                // The context, disposed once the loop has ended, takes the icon out of the tray.
                object command = ProgramRun.Field(ProgramRun.Field(run, "_context"), "_cmd");
                Assert.False(((NotifyIcon)ProgramRun.Field(command, "_trayIcon")).Visible);
            }
        }
    }
}
