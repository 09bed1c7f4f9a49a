/*
 * Checks that what a Database learns is saved to the working folder and read back by the next
 * Database. Also checks that a missing data file makes construction fail, and what each of the two
 * clears keeps.
 */
using System.Collections;
using DataBase;
using Xunit;

namespace NewsSifter.Tests
{
    public class DatabaseTests
    {
        /// <summary>
        /// The one word both clears keep, with the value 6 in every test here.
        /// </summary>
        private const string Threshold = "42complexitythreshold42";

        /// <summary>
        /// Builds a fresh folder holding the threshold word, comet at 3 and one article in Science.
        /// </summary>
        private static Database LearntDatabase()
        {
            TestSupport.NewWorkingFolder();
            Database db = new Database();
            db.FindWord("comet");
            db.ModifyMag("comet", 3);
            db.AddArticle("Comet visible this week", 1, 1, 0, "Science");
            return db;
        }

        [Fact]
        public void WhatIsLearntIsSavedForTheNextDatabase()
        {
            Database db = LearntDatabase();
            // An unseen word reads 0 and is also added; the next Database counts three words:
            // threshold, comet and orbit.
            Assert.Equal(0, db.FindWord("orbit"));
            db.SetWordCategory("comet", new ArrayList { new CategoryWeight("Science", 4), new CategoryWeight("Tech", 1) });

            // A new Database reads only what was saved, so these asserts check persistence, not
            // memory.
            Database next = new Database();

            Assert.Equal(3, next.NumWords);
            Assert.Equal(3, next.FindWord("comet"));
            Assert.True(next.ArticleRead("Comet visible this week"));
            Assert.False(next.ArticleRead("Another article"));
            Assert.Equal("Science", next.ArticleCategory("Comet visible this week"));
            Assert.True(next.ChangeArticleCategory("Comet visible this week", "Space"));
            // A third Database confirms the category change was saved too.
            Assert.Equal("Space", new Database().ArticleCategory("Comet visible this week"));
            Assert.Equal(new object[] { new CategoryWeight("Science", 4), new CategoryWeight("Tech", 1) },
                next.GetCategoryWeights("comet").ToArray());
        }

        [Fact]
        public void AMissingDataFileIsReportedWhenTheDatabaseIsMade()
        {
            // The new folder's words.jan is removed, so the constructor has no word file to open.
            System.IO.File.Delete(System.IO.Path.Combine(TestSupport.NewWorkingFolder(), "words.jan"));

            Assert.ThrowsAny<System.Exception>(() => new Database());
        }

        [Fact]
        public void ClearDataBaseZeroesTheWeightsAndRemovesTheArticles()
        {
            LearntDatabase().ClearDataBase();

            Database next = new Database();
            // The two words left are comet, zeroed, and the threshold word, still at 6.
            Assert.Equal(2, next.NumWords);
            Assert.Equal(0, next.FindWord("comet"));
            Assert.Equal(6, next.FindWord(Threshold));
            Assert.Equal(0, next.NumArticles);
        }

        [Fact]
        public void DeepCleanKeepsOnlyTheThreshold()
        {
            LearntDatabase().DeepClean();

            Database next = new Database();
            // DeepClean removes comet as well, leaving only the threshold word.
            Assert.Equal(1, next.NumWords);
            Assert.Equal(6, next.FindWord(Threshold));
            Assert.Equal(0, next.NumArticles);
        }
    }
}
