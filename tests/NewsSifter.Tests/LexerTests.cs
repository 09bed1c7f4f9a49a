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
    }
}
