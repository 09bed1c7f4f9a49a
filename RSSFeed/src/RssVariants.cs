/*
 * Names the RSS format variants, plus a count marker and an all-variants value.
 */
namespace RSSFeed
{
	/// <summary>
	/// Num gets the value 3, one past the three variants; All is -1.
	/// </summary>
	public enum RssVariants { RSS_ScriptingNews , RSS_1_0 , RSS_2_0 , Num , All = -1};
}
