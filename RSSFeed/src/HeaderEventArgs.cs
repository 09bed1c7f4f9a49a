using System;

namespace RSSFeed
{
	/// <summary>
	/// Passed with the RssHeaderEvent.
	/// </summary>
	public delegate void RssHeaderEvent(HeaderEventArgs e);

	/// <summary>
	/// Used with the RssHeaderEvent, and contains an RssHeader.
	/// </summary>
	public class HeaderEventArgs : EventArgs
	{
		private RssHeader _header;

		/// <summary>
		/// The header that was passed with this HeaderEventArgs
		/// </summary>
		public RssHeader Header
		{
			get
			{
				return _header;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="header">The header to associate with this HeaderEventArgs</param>
		public HeaderEventArgs(RssHeader header)
		{
			// The header is stored as passed, with no copy and no null check, so handlers see
			// later changes made to it.
			_header = header;
		}
	}
}
