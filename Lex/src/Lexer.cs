using System;
using System.Collections.Specialized;

namespace Lex
{
	/// <summary>
	/// Breaks an input string into sentances,
	/// and then down into words
	/// </summary>
	public class Lexer
	{
		/// <summary>
		/// Test input buffer
		/// </summary>
		protected string Buffer;

		/// <summary>
		/// Current word being broken down
		/// </summary>
		protected string wordBuffer;

		/// <summary>
		/// Current character we're inspecting
		/// </summary>
		protected Char CurrentChar;

		/// <summary>
		/// Current positin in input buffer
		/// </summary>
		protected int Pos;

		/// <summary>
		/// Tells us what the average content word length is
		/// </summary>
		public float mean_word_length;

		/// <summary>
		/// Set up Lexer ready to work on an input string.
		/// </summary>
		public Lexer()
		{
			Pos = 0;
		}

		/// <summary>
		/// Move forward by 1 character in the source buffer
		/// </summary>
		/// <returns></returns>
		protected bool advance()
		{
			if (Pos < Buffer.Length - 1)
			{
				CurrentChar = Buffer[++Pos];
				return true;
			}
			else
				return false;
		}


		/// <summary>
		/// Takes a simplex word and removes the known
		/// suffixes to strip it down to the likely root.
		/// This is vitallt important when trying to
		/// perform a fast collection of words inside
		/// documents.
		/// </summary>
		/// <param name="input">the input word to be inspected</param>
		/// <returns>And input token stripped of known suffexes</returns>
		protected string makeRoot(string input)
		{
			int length = input.Length;

			// Only the first matching suffix is removed, and "ing" is checked before "ed". A word
			// that is just the suffix, such as "ed", roots to "".
			if (input.EndsWith("ing"))
				return input.Remove(length - 3, 3);

			if (input.EndsWith("ed"))
				return input.Remove(length - 2, 2);

			if (input.EndsWith(".s"))
				return input.Remove(length - 2, 2);

			return input;
		}

		/// <summary>
		/// Strips out HTML tags and symbols from
		/// the parameter string.
		/// This uses a finite state automata of a 
		/// particular type. It takes advance() with
		/// it as it does its work.
		/// </summary>
		/// <param name="Input">input HTML string to be stripped for HTML</param>
		/// <returns>the input string without its HTML tags and symbols</returns>
		public string HtmlStrip(string Input)
		{
			// Tokinize overwrites Buffer after this call returns.
			Buffer = Input;
			string result = "";
			int state = 0;
			// Start one before the first character, because advance() pre-increments and reads
			// Buffer[0] first. An empty input makes advance() fail at once, and the result is "".
			Pos = -1;

			// main lexer loop
			while (advance())
			{
				switch (state)
				{
					case 0: // this is the main state:
						if (CurrentChar == '<')
						{
							// we just found a <htmltag>, discard data
							state = 1;
						}
						else if (CurrentChar == '&')
						{
							// we just found a symbol   &x...;,
							// discard data

							state = 2;
						}
						else result += CurrentChar;
						break;

					case 1: // wait until next > to return to main
						// An unclosed '<' drops everything to the end of the input.
						if (CurrentChar == '>')
							state = 0;
						break;

					// An entity is dropped up to and including the next whitespace, so "&amp; x"
					// yields "x" and "a&b c" yields "ac".
					case 2: // wait until white space to move on
						if (CurrentChar == ' ' || // this is kinda ugly
							CurrentChar == '\n' ||
							CurrentChar == '\t' ||
							CurrentChar == '\r')
							state = 0;
						break;
				}
			}
			return result;
		}




		/// <summary>
		/// Strip away the HTML formatting, and lex intelligently.
		/// This is a horribly bad lexer/tokenizer, which is only
		/// correct for a mini browser bot. Token set is any string
		/// of alpha-numeral chars, separated by space, tab, new line,
		/// return.
		/// This uses a finite state automata of a 
		/// particular type. It takes advance() with
		/// it as it does its work.
		/// </summary>
		/// <param name="item">input HTML string to be stripped for HTML and lexxed</param>
		/// <returns>a string[] of all of the tokens within the input string</returns>
		public string[] Tokinize(string item)
		{

            // Counts the characters of kept word and number tokens, measured before rooting. For
            // example, "walking" adds 7 although "walk" is stored.
            int charCount = 0;
			int state = 0;
			StringCollection collector = new StringCollection();
			Buffer = HtmlStrip(item);
			// Reset so that advance() rescans the stripped text from index 0.
			Pos = -1;

			// main lexer loop
			while (advance())
			{
				switch (state)
				{
					case 0: // this is the main state:
						// Cleared on every state-0 character, so separators between tokens never
						// leak into the next token.
						wordBuffer = ""; // wordBuffer = an empty string

						if (CurrentChar >= 'a' && CurrentChar <= 'z' ||
							 CurrentChar >= 'A' && CurrentChar <= 'Z')
						{
							   // We just found the bguilding blocks of a string
							wordBuffer += CurrentChar;
							charCount++;
							state = 1;
						}
						else if (CurrentChar >= '0' && CurrentChar <= '9')
						{
							// We just the beginings of a year or fractional number
							wordBuffer += CurrentChar;
							charCount++;
							state = 2;
						}
						break;

					// Characters that are neither word characters nor whitespace, like ',' or '.',
					// are skipped without ending the token, so "end." becomes "end" and "a,b"
					// becomes "ab".
					case 1: // we're building a word token
						if (CurrentChar >= 'a' && CurrentChar <= 'z' ||
							CurrentChar >= 'A' && CurrentChar <= 'Z' ||
							CurrentChar >= '0' && CurrentChar <= '9' ||
							CurrentChar == '\'' ||
							CurrentChar == '-')
						{
							// Apostrophes convert to periods
							if (CurrentChar == '\'')
								CurrentChar = '.';

							wordBuffer += CurrentChar;
							charCount++;
						}
						else
						if (CurrentChar == ' ' || // Alternatively show we're done building
							CurrentChar == '\n' || // and add to status collection
							CurrentChar == '\t' || 
							CurrentChar == '\r')
						{
							state = 0;
							wordBuffer = wordBuffer.ToLower();

							// Stop words are tested after rooting, so "having" is rooted to "hav"
							// and kept. For the same reason, list entries ending in "ing" or "ed"
							// never match.
							if (!BadString(makeRoot(wordBuffer)))
								collector.Add(makeRoot(wordBuffer));
							else
								charCount -= wordBuffer.Length;
						}
						break;

					// Number tokens are neither rooted nor stop-word filtered. A trailing
					// non-digit such as 'a' in "1999a" is skipped.
					case 2: // we're building a year/number token
                        if (CurrentChar >= '0' && CurrentChar <= '9')
						{
							wordBuffer += CurrentChar;
							charCount++;
						}
						else
						if (CurrentChar == ' ' || // the is whitespace
							CurrentChar == '\n' ||
							CurrentChar == '\t' || 
							CurrentChar == '\r') 
						{
							// We've got a year/number!
							state = 0;
							collector.Add(wordBuffer);
						}
						break;
				}
			}

			// Finish a token left open at the end of the input
			if (state == 1)
			{
				wordBuffer = wordBuffer.ToLower();

				if (!BadString(makeRoot(wordBuffer)))
					collector.Add(makeRoot(wordBuffer));
				else
					charCount -= wordBuffer.Length;
			}
			else if (state == 2)
				collector.Add(wordBuffer);

			// Copy to string collection to array, garbage collect buffer and exit
			string[] ret = new String[collector.Count];
			collector.CopyTo(ret,0);
			// With no tokens the mean is 0, which avoids dividing by zero.
			mean_word_length = collector.Count > 0 ? (float)charCount / collector.Count : 0;
			Buffer = "";

			return ret;
		}

		/// <summary>
		/// Looks up a variaty of forms of common grammar elements.
		/// This is a hard-core stop word filter.
		/// </summary>
		/// <param name="TestString"></param>
		/// <returns></returns>
		protected bool BadString(string TestString)
		{
			string[] BadList = {
				"i", "you", "me", "us", "they", "them", "it",
			    "thing", "there", "that", "this", "a",
			    "the", "of", "from", "have", "having", "been",
			    "not", "may", "to", "too", "an", "is", "and",
			    "but", "however", "as", "his", "her", "we",
			    "in", "all", "then", "than", "my", "with", "about",
			    "their", "for", "am", "now", "at", "if", "can", "only", 
			    "or", "were", "any", "are", "by", "could", "be", "so", 
			    "yourself", "those", "neither", "instead", "came", "did", 
			    "do", "doing", "doer", "which", "sure", "between", "also", "he", "she", 
			    "its", "very", "does", "most", "since", "should", "would", "must",
				"when", "on", "will" };

			// The match is exact and case-sensitive. Callers pass lower-cased, rooted text.
			foreach (string bad in BadList)
				if (TestString == bad)
					return true;

			return false;
		}
	}
}
