using System.IO;
using System.IO.Compression;
using System.Text;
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
            Assert.Equal("2026-12-12", feed[1, "date"]);
        }

        [Fact]
        public void ReadsScriptingNewsItemsWithTheGlobalDate()
        {
            RssFeed feed = Read("scriptingnews.xml");

            Assert.Equal(2, feed.Length);
            Assert.Equal("Film festival announces lineup", feed[1].Title);
            Assert.Equal("2026-12-11", feed[0, "date"]);
            Assert.Equal("Feed has no summary", feed[0].Description);
        }

        [Fact]
        public void GetHeadersUnpacksGzipAndDeflateBodies()
        {
            byte[] body = Encoding.UTF8.GetBytes(TestSupport.SampleFeed("rss20.xml"));
            MemoryStream gzip = new MemoryStream();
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
