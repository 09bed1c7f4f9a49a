using System;

namespace RSSFeed
{
	/// <summary>
	/// Handlers receive only the arguments object, so the feed that raised the event must be read
	/// from its Feed property.
	/// </summary>
	public delegate void RssFeedEvent(FeedEventArgs e);

	///<summary>
	///Used with the RssFeedEvent
	///</summary>
	public class FeedEventArgs : EventArgs
	{
		private RssFeed _feed;
		/// <summary>
		/// The RssFeed from which the called event is being called
		/// </summary>
		public RssFeed Feed
		{
			get
			{
				return _feed;
			}
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="feed">The RssFeed from which the called event is being called</param>
		public FeedEventArgs(RssFeed feed)
			: base()
		{
			// The feed is stored as passed and Feed only returns it, so a null feed reaches
			// handlers unchanged.
			_feed = feed;
		}
	}
}
