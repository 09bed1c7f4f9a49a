/*
 * Exercises Functionality over a fresh working folder: liking and disliking headers, fetching a
 * feed's headers, and storing a category on an article's words. These actions finish in the
 * background, so each result is polled, through NumArticles or a new Database, before it is
 * checked. The feed test listens on FeedFinished, which hands over the scored items once retrieval
 * ends.
 */
using System.Collections;
using DataBase;
using Funct;
using RSSFeed;
using Xunit;

namespace NewsSifter.Tests
{
    public class FunctionalityTests
    {
        /// <summary>
        /// Builds a bare header with only a title and a description.
        /// </summary>
        private static RssHeader Header(string title, string description)
        {
            RssHeader header = new RssHeader();
            header.Title = title;
            header.Description = description;
            return header;
        }

        [Fact]
        public void RetrievedHeadersReachFeedFinishedScored()
        {
            TestSupport.NewWorkingFolder();
            Functionality functionality = new Functionality();
            // The football article is liked first, so the fetched copy is expected to show as read
            // and liked.
            functionality.Like(Header("Local football club wins the cup", ""));
            TestSupport.WaitUntil(() => functionality.NumArticles() == 1);
            using (FeedServer server = new FeedServer())
            {
                RssFeed feed = new RssFeed(server.Add("rss20.xml", TestSupport.SampleFeed("rss20.xml")));
                functionality.AddFeed(feed);
                ArrayList items = null;
                // The handler may run on another thread, so the test polls items instead of
                // reading it at once.
                functionality.FeedFinished += delegate(FeedEventArgs e, ArrayList scored) { items = scored; };

                functionality.GetHeaders(feed);

                TestSupport.WaitUntil(() => items != null);
                Assert.Equal(3, items.Count);
                // The third item is the one whose title matches the liked header.
                RssLVItem football = (RssLVItem)items[2];
                Assert.Equal("Local football club wins the cup", football.RssHeader.Title);
                Assert.True(football.IsRead);
                Assert.False(((RssLVItem)items[0]).IsRead);
                Assert.True(football.IsLiked);
                // Category is Undefined because no words carry a category yet.
                Assert.Equal("Undefined", football.CategoryID);
            }
        }

        [Fact]
        public void LikeRaisesAndDontLikeLowersTheWordWeights()
        {
            TestSupport.NewWorkingFolder();
            Functionality functionality = new Functionality();

            // A word's first sight adds it at 0, so the second "comet" raises it to 1.
            functionality.Like(Header("Comet", " comet"));
            TestSupport.WaitUntil(() => functionality.NumArticles() == 1);
            Assert.Equal(1, new Database().FindWord("comet"));

            // Disliking a header containing comet lowers its weight by one, from 1 back to 0.
            functionality.DontLike(Header("Dull comet", " news"));
            TestSupport.WaitUntil(() => functionality.NumArticles() == 2);
            Database saved = new Database();
            Assert.Equal(0, saved.FindWord("comet"));
            Assert.Equal(1, saved.NumLiked());
            Assert.Equal(1, saved.NumNotLiked());
        }

        [Fact]
        public void ArticalCategoryStoresTheCategoryOnTheWords()
        {
            TestSupport.NewWorkingFolder();
            Functionality functionality = new Functionality();
            RssHeader comet = Header("Comet", " orbit");
            functionality.Like(comet);
            TestSupport.WaitUntil(() => functionality.NumArticles() == 1);

            // The first call puts Science on the header's words, orbit among them.
            functionality.ArticalCategory("Science", comet);
            // The second call waits until the first is stored, so it builds on it rather than
            // racing it.
            TestSupport.WaitUntil(() => new Database().GetCategoryWeights("orbit").Count == 1);
            functionality.ArticalCategory("Science", comet);

            // Two calls leave comet's Science weight at 2.
            TestSupport.WaitUntil(() => ((CategoryWeight)new Database().GetCategoryWeights("comet")[0]).Weight == 2);
        }
    }
}
