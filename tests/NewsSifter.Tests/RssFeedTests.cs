/*
 * Exercises RssFeed on the sample feeds. ReadStream parses RSS 2.0, RDF and scriptingnews items
 * from memory and skips a comment inside an item. A file that is no internet shortcut is reported
 * in a message box, and GetHeaders fetches from a local FeedServer. That fetch frees its
 * connection after a parse error, unpacks gzip and deflate bodies and raises RssFeedReadFinish.
 */
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using RSSFeed;
using Xunit;

namespace NewsSifter.Tests
{
    public class RssFeedTests
    {
        private static RssFeed Read(string sample)
        {
            RssFeed feed = new RssFeed("http://127.0.0.1/" + sample);
            // The sample's bytes go straight to ReadStream, so parsing is checked without any
            // server.
            Assert.True(feed.ReadStream(new MemoryStream(Encoding.UTF8.GetBytes(TestSupport.SampleFeed(sample)))));
            return feed;
        }

        [Fact]
        public void ReadsRss20ItemsInsideTheChannel()
        {
            RssFeed feed = Read("rss20.xml");

            Assert.Equal(3, feed.Length);
            Assert.Equal("New compiler release speeds up builds", feed[0].Title);
            Assert.Equal("http://127.0.0.1:8000/database.html", feed[1].Link);
        }

        [Fact]
        public void ReadsRdfItemsWithTheirOwnDates()
        {
            RssFeed feed = Read("rss10.xml");

            Assert.Equal(2, feed.Length);
            Assert.Equal("Comet visible this week", feed[0].Title);
            // The two-argument indexer reads an item's field by name; here it is the date the RDF
            // item carries itself.
            Assert.Equal("2026-12-12", feed[1, "date"]);
        }

        [Fact]
        public void ReadsScriptingNewsItemsWithTheGlobalDate()
        {
            RssFeed feed = Read("scriptingnews.xml");

            Assert.Equal(2, feed.Length);
            Assert.Equal("Film festival announces lineup", feed[1].Title);
            // The scriptingnews items take the feed-wide date, so the first item reads it even
            // though it has no date of its own.
            Assert.Equal("2026-12-11", feed[0, "date"]);
            Assert.Equal("Feed has no summary", feed[0].Description);
        }

        [Fact]
        public void ACommentInsideAnItemIsSkipped()
        {
            RssFeed feed = new RssFeed("http://127.0.0.1/comment.xml");

            Assert.True(feed.ReadStream(new MemoryStream(Encoding.UTF8.GetBytes(
                "<rss><channel><item><!-- from the wire --><title>Comet</title></item></channel></rss>"))));

            Assert.Equal("Comet", feed[0].Title);
        }

        [Fact]
        public void AFileThatIsNoShortcutIsReportedAndLeavesAnEmptyFeed()
        {
            string path = Path.Combine(TestSupport.NewWorkingFolder(), "Notes.url");
            // A "[DEFAULT]" section stands where ProgramRun writes "[InternetShortcut]", and this
            // is the difference the feed reports.
            File.WriteAllText(path, "[DEFAULT]\r\nURL=http://127.0.0.1/rss.xml\r\n");
            RssFeed feed = null;

            // The feed is built on the UI thread because it shows a message box, whose modal loop
            // would otherwise block the test thread that has to answer it.
            UiThread.Post(() => feed = new RssFeed(path, true));

            Assert.EndsWith("Invalid shortcut!", ProgramRun.AnswerMessageBox("OK"));
            TestSupport.WaitUntil(() => feed != null);
            Assert.Equal(0, feed.Length);
        }

        [Fact]
        public void GetHeadersFreesTheConnectionWhenAFeedCannotBeRead()
        {
            using (FeedServer server = new FeedServer())
            {
                // The spaces after the malformed start leave bytes of the response unread when the
                // parser throws.
                RssFeed broken = new RssFeed(server.Add("broken.xml", "<rss></channel>" + new string(' ', 100000)));
                RssFeed feed = new RssFeed(server.Add("rss20.xml", TestSupport.SampleFeed("rss20.xml")));

                // Three failed reads go past the default limit of two connections per host, so if
                // any failed read kept its connection, the final GetHeaders would wait and
                // Wait(10000) would give false.
                Assert.True(Task.Run(() =>
                {
                    for (int i = 0; i < 3; i++)
                        Assert.Throws<XmlException>(() => broken.GetHeaders());
                    feed.GetHeaders();
                }).Wait(10000), "a request waited for a connection");
                Assert.Equal(3, feed.Length);
            }
        }

        [Fact]
        public void GetHeadersUnpacksGzipAndDeflateBodies()
        {
            byte[] body = Encoding.UTF8.GetBytes(TestSupport.SampleFeed("rss20.xml"));
            MemoryStream gzip = new MemoryStream();
            // Disposing each compressing stream writes its last block; ToArray still works on the
            // closed MemoryStream.
            using (GZipStream zip = new GZipStream(gzip, CompressionMode.Compress))
                zip.Write(body, 0, body.Length);
            MemoryStream deflate = new MemoryStream();
            using (DeflaterOutputStream zip = new DeflaterOutputStream(deflate))
                zip.Write(body, 0, body.Length);

            using (FeedServer server = new FeedServer())
            {
                foreach (RssFeed feed in new[] {
                    new RssFeed(server.Add("gzip.xml", gzip.ToArray(), "gzip")),
                    new RssFeed(server.Add("deflate.xml", deflate.ToArray(), "deflate")) })
                {
                    FeedEventArgs finished = null;
                    // The event is checked right after GetHeaders returns, so it has to be raised
                    // before the call ends.
                    feed.RssFeedReadFinish += delegate(FeedEventArgs e) { finished = e; };

                    feed.GetHeaders();

                    Assert.Same(feed, finished.Feed);
                    Assert.Equal(3, feed.Length);
                    Assert.Equal("Local football club wins the cup", feed[2].Title);
                }
            }
        }
    }
}
