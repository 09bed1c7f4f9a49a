using System.Runtime.Remoting.Metadata;
using System.Runtime.Remoting.Metadata.W3cXsd2001 ;

using System.Xml.XPath;
using System.Collections;

namespace RSSFeed
{
	/// <summary>
	/// Provides easy mechanisms for the retreival and
	/// manipulation of data in an RSS header
	/// </summary>
	public class RssHeader
	{
		private Hashtable attributes;

		/// <summary>
		/// Returns an attribute value associated with the specified name.
		/// </summary>
		/// <param name="name">Name of the attribute</param>
		/// <returns>The value of specified attribute</returns>
		public string this[string name]
		{
			get
			{
				// Keys that were never set come back as null, which the Title, Description and
				// Link getters rely on for their fallbacks.
				return (string)attributes[name];
			}
			set
			{
				attributes[name] = value;
			}
		}
		/// <summary>
		/// Constructor
		/// </summary>
		public RssHeader()
		{
			attributes = new Hashtable();
		}

		/// <summary>
		/// Get or set the header title.
		/// If none is found, the channelTitle is returned, otherwise null.
		/// </summary>
		public string Title
		{
			get
			{
				string s = this["title"];
				// A missing item title falls back to channelTitle, and the result is null when
				// neither key is set.
				return s != null ? s : this["channelTitle"];
			}
			set
			{
				this["title"] = value;
			}
		}

		/// <summary>
		/// Get or set the header description.
		/// 
		/// If the description is not found, and the channelDescription is not found, then a
		/// default string of "Feed has no summary" is returned.  If the description is not
		/// found but the channelDescription is, then the channelDescription is returned.
		/// </summary>
		public string Description
		{
			get
			{
				string s = this["description"];
				// An empty string counts as present here, so only a missing or null value moves on
				// to the channel description.
				if(s == null)
				{
					s = this["channelDescription"];
					if (s == null)
					{
						// This fixed text is returned but never stored, so the attribute table
						// still holds no description.
						return "Feed has no summary";
					}
				}
				return s;
			}
			set
			{
				this["description"] = value;
			}
		}

		/// <summary>
		/// Get or set the link to the site/channel.
		/// </summary>
		public string Link
		{
			get
			{
				string s = this["link"];
				// A missing item link falls back to channelLink, and the result is null when
				// neither is set.
				return s != null ? s : this["channelLink"];
			}
			set
			{
				this["link"] = value;
			}
		}
	}
}
