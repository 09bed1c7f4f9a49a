/*
 * Checks that Lexer.Tokinize drops markup, the &amp; entity and stop words, roots what remains and
 * sets mean_word_length from the kept words. It also checks that two Lexer instances on parallel
 * threads each give back the words of their own text.
 */
using System.Linq;
using System.Threading.Tasks;
using Lex;
using Xunit;

namespace NewsSifter.Tests
{
    public class LexerTests
    {
        [Fact]
        public void TokinizeDropsMarkupAndStopWordsRootsWordsAndMeasuresThem()
        {
            Lexer lexer = new Lexer();

            string[] words = lexer.Tokinize("<p>The walking &amp; dogs jumped in 1999</p>");

            Assert.Equal(new[] { "walk", "dogs", "jump", "1999" }, words);
            // Lengths before rooting: walking 7, dogs 4, jumped 6, 1999 4; stop words count nothing.
            Assert.Equal(21f / 4, lexer.mean_word_length, 3);
        }

        [Fact]
        public void LexersOnTwoThreadsEachTokinizeTheirOwnText()
        {
            string[] texts = { string.Join(" ", Enumerable.Repeat("comet orbit", 300)), string.Join(" ", Enumerable.Repeat("football cup", 300)) };

            Parallel.For(0, 2, i =>
            {
                // Each parallel iteration makes its own Lexer, so only separate instances are
                // checked; 20 runs of 600 words per thread give the two threads time to overlap.
                Lexer lexer = new Lexer();
                for (int run = 0; run < 20; run++)
                    Assert.Equal(texts[i].Split(' '), lexer.Tokinize(texts[i]));
            });
        }
    }
}
