/*
 * Checks the classifier on a Database built in a fresh working folder: category choice from word
 * weights and the like filter.
 */
using System.Collections;
using DataBase;
using NBC;
using Xunit;

namespace NewsSifter.Tests
{
    public class ClassifierTests
    {
        [Fact]
        public void ArticleTakesTheCategoryItsWordsReachThreeIn()
        {
            TestSupport.NewWorkingFolder();
            Database db = new Database();
            foreach (string word in new[] { "comet", "orbit", "telescope" })
            {
                db.FindWord(word);
                db.SetWordCategory(word, new ArrayList { new CategoryWeight("Science", 3) });
            }
            // Comet is set again with Science 3 and Tech 1, giving Science three quarters of
            // comet's weight.
            db.SetWordCategory("comet", new ArrayList { new CategoryWeight("Science", 3), new CategoryWeight("Tech", 1) });
            classifier nbc = new classifier(db);

            // comet gives Science 0.75, orbit and telescope 1 each: 2.75 stays below 3.
            Assert.Equal("Undefined", nbc.ArticalCatagoryClassify(new[] { "comet", "orbit", "telescope" }, db));
            // A second orbit adds another 1, bringing Science to 3.75 and past 3.
            Assert.Equal("Science", nbc.ArticalCatagoryClassify(new[] { "comet", "orbit", "telescope", "orbit", "unknown" }, db));
        }

        [Fact]
        public void LikeFilterPassesWhatResemblesTheLikedArticles()
        {
            TestSupport.NewWorkingFolder();
            Database db = new Database();
            for (int i = 0; i < 3; i++)
            {
                // Three liked Tech articles and three disliked Sport ones give the filter both
                // sides to compare with.
                db.AddArticle("liked " + i, 1, 1, 0, "Tech");
                db.AddArticle("disliked " + i, 0, -1, 0, "Sport");
            }
            classifier nbc = new classifier(db);

            // A like value of 1 in Tech is expected to pass and -1 in Sport to be turned away.
            Assert.True(nbc.Like_Filter(1, 0, "Tech", db));
            Assert.False(nbc.Like_Filter(-1, 0, "Sport", db));
        }
    }
}
