using System;
using System.Net;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.CompilerServices;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace RSSFeed
{
	public class RssFeed:IComparable
	{
		protected string URI;
		protected string title;
		protected string time;
		public readonly ArrayList headers;

		
		private RssFeedEvent readFinishHandler;
		private RssHeaderEvent headerReadHandler;
		
		/// <summary>
		/// Feed Title
		/// </summary>
		public string Title{
			get{return title;}
		}
		
		/// <summary>
		/// RSS Link
		/// </summary>
		public string Uri
		{
			get{return URI;}
			set
			{
				URI = value;
                // Changing the address discards items read from the old one. headers is readonly,
                // so it is cleared rather than replaced.
                headers.Clear();
			}
		}

		/// <summary>
		/// Time Feed pulled
		/// </summary>
		public string Time
		{
			get{return time;}
		}

		/// <summary>
		/// How many Http Headers Feed has
		/// </summary>
		public int Length
		{
			get{return headers.Count;}
		}

        /// <summary>
        /// Gets the header
        /// </summary>
        /// <param name="i">Get header with index</param>
        /// <param name="name">with Name...</param>
        /// <returns>value of name for specific Header</returns>
        public string this[int i, string name]
        {
            get { return ((RssHeader)headers[i])[name]; }
        }
        /// <summary>
        /// Gets the header
        /// </summary>
        /// <param name="i">Get header with index</param>
        /// <returns>RssHeader</returns>
        public RssHeader this[int i]
        {
            get { return (RssHeader)headers[i]; }
        }
		
		/// <summary>
		/// Event triggered when Feed Read is over
		/// </summary>
		public event RssFeedEvent RssFeedReadFinish
		{
			// Synchronized accessors lock on this instance while subscribing or unsubscribing.
			[MethodImpl(MethodImplOptions.Synchronized)]add
			{
				readFinishHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]remove
			{
				readFinishHandler -= value;
			}
		}
		
		/// <summary>
		/// Event triggered on each header
		/// </summary>
		public event RssHeaderEvent RssFeedHeaderRead
		{
			[MethodImpl(MethodImplOptions.Synchronized)]add
			{
				headerReadHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]remove
			{
				headerReadHandler -= value;
			}
		}

        /// <summary>
        /// Creates a new RssFeed with given URI and
        /// uses ttl as Feed Title
        /// </summary>
        /// <param name="uri">RSS WebAddress</param>
        /// <param name="ttl">Title you want this RssFeed to have</param>
        public RssFeed(string uri, string ttl)
        {
            // Registering no-op handlers first means readFinishHandler and headerReadHandler are
            // never null, so they can be invoked without a null check.
            readFinishHandler += new RssFeedEvent(RssFeed_RssFeedReadFinish);
            headerReadHandler += new RssHeaderEvent(RssFeed_RssFeedHeaderRead);
            URI = uri;
            title = ttl;
            // Items with no date of their own get this construction-day short date, unless the
            // feed supplies a channel-level date first.
            time = DateTime.Now.ToShortDateString();
            headers = new ArrayList();
        }

        /// <summary>
        /// Creates a new RssFeed with given URI or
        /// reads RSS URI from local ishortcut
        /// </summary>
        /// <param name="uri">RSS WebAddress</param>
        public RssFeed(string uri)
            : this(uri, false)
        { }

        /// <summary>
        /// Creates a new RssFeed with given URI or
        /// reads RSS URI from local ishortcut
        /// </summary>
        /// <param name="uri">RSS WebAddress or *.ishortcut file</param>
        /// <param name="isFile">set this true if you are reading from *.ishortcut file</param>
		public RssFeed(string uri, bool isFile)
		{
			
			// register readfinish
			readFinishHandler += new RssFeedEvent(RssFeed_RssFeedReadFinish);
			// register header read
			headerReadHandler += new RssHeaderEvent(RssFeed_RssFeedHeaderRead);
			// set the read time
			time = DateTime.Now.ToShortDateString();
			
			// create as normal call if isFile is false
			if (isFile == false)
			{
                URI = uri;
				title = uri;
				headers = new ArrayList();
			}
			else 
			{ //Procedure for reading shortcut file
				
				// remove the file extension
				title = uri.Remove(uri.Length-4,4);
				// remove the path
				string[] parts = title.Split(new Char[] {'\\','/'});
				title = parts[parts.Length-1];
				
				StreamReader sr = new StreamReader(uri);
				
				string line = sr.ReadLine();
				
				// only accept internet shortcut in this version
				if(line == "[InternetShortcut]") 
				{ 
					try 
					{
						// ReadLine returns null at the end of the file, so StartsWith then throws.
						// The catch turns a shortcut without a URL= line into the error message.
						while(!line.StartsWith("URL=")) 
						{
							line = sr.ReadLine();
						}
					} 
					catch
					{
						MessageBox.Show(uri+" Invalid File format.");
                        URI = "";
						headers = new ArrayList();
						sr.Close();
						return;
					}
					// remove URL=
					line = line.Remove(0,4);
					// set the uri
					URI = line;
					headers = new ArrayList(); // lets initialize it
				}
				else
				{
					// oeps - lets send a message then
					MessageBox.Show(uri+" Invalid shortcut!");
					URI = "";
					headers = new ArrayList();
				}
				// close the stream
				sr.Close();
			}
		}

        /// <summary>
        /// Defines the sorting and comparing between RSS Feeds
        /// </summary>
        /// <param name="obj">an other RssFeed</param>
        /// <returns>returns integer on compare: 0 if equel or less
        /// then 0 if this feed URI is bigger then obj URI
        /// or more then 0 if this feed URI is smaller then obj URI</returns>
        public int CompareTo(object obj)
        {
            RssFeed feed = obj as RssFeed;

            if (feed != null)
            {
                // The argument is compared against this instance, so sorting orders feeds by URI
                // in descending order.
                return feed.URI.CompareTo(this.URI);
            }
            throw new ArgumentException("Must be type RssFeed");
        }

        /// <summary>
        /// Starts the download of the Rss Feed.
        /// When finished RssFeedReadFinish.Invoke will be called
        /// </summary>
        public void GetHeaders()
        {

            int counter = 0;
            if (headers.Count != 0)
            {
                headers.Clear();
            }

            HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(URI);
            // Compressed bodies are requested here; the Content-Encoding check below unwraps them.
            myReq.Headers["Accept-Encoding"] = "deflate, gzip";
            HttpWebResponse myResp;
            // GetResponse is called at most five times, stopping at the first 200 OK.
            do
            {
                myResp = (HttpWebResponse)myReq.GetResponse();
                counter++;
            } while (myResp.StatusCode != HttpStatusCode.OK && counter < 5);
            if (myResp.StatusCode != HttpStatusCode.OK)
            {
                myResp.Close();
                MessageBox.Show("Error: couldn't find " + URI + ".  Too many redirections.");
                return;
            }

            // Frees the connection however reading ends; unclosed responses use up the connections
            // to one server.
            try
            {
                // get the stream
                Stream s = myResp.GetResponseStream();
                // get encoding-type
                String contentEncoding = myResp.Headers["Content-Encoding"];
                if (contentEncoding != null)
                {
                    // Encoding names are compared in lower case, so "GZIP" also matches. Any other
                    // encoding is read as-is.
                    contentEncoding = contentEncoding.ToLower();
                    // do we have zipped data?
                    if (contentEncoding == "gzip")
                    {
                        s = new GZipInputStream(s);
                    }
                    else if (contentEncoding == "deflate")
                    {
                        s = new InflaterInputStream(s);
                    }
                }


                // lets read the stream
                if(ReadStream(s)) 
                {
                    // when finished call RssFeedReadFinish 
                    // with this object in event
                    readFinishHandler(new FeedEventArgs(this));
                }
            }
            finally
            {
                myResp.Close();
            }
        }
        
        /// <summary>
        /// Can be used if you dont know that RSS is on internet.
        /// </summary>
        /// <param name="str">The stream to read from</param>
        /// <returns></returns>
		public bool ReadStream(System.IO.Stream str)
		{
		
			RssVariants variant;
			XmlDocument xRssDoc = new XmlDocument();
			// A null resolver stops the document from fetching external DTDs or entities.
			xRssDoc.XmlResolver = null;
			xRssDoc.Load(str);
			
			XmlNode root = xRssDoc.DocumentElement ;
			XmlNamespaceManager manager = new XmlNamespaceManager(xRssDoc.NameTable);
			AddNamespaces(ref manager);
			
			string channelXPath;
			
			// try to determine the root element of the rss document
			switch(root.LocalName)
			{
				case "scriptingNews":
					variant = RssVariants.RSS_ScriptingNews;
					channelXPath = "/scriptingNews/header";
					break;
				case "RDF":
					variant = RssVariants.RSS_1_0;
					// Relative to the RDF root, this matches a channel child in either the RSS 1.0
					// or 0.9 namespace.
					channelXPath = "rss10:" + "channel" + " | " + "rss09:" + "channel";
					break;
				case "rss":
					variant = RssVariants.RSS_2_0;
					channelXPath = "rss20:" + "channel" + " | " + "channel";
					// The rss20 prefix must always be defined, otherwise SelectNodes throws on the
					// "rss20:channel" part of the XPath.
					string ns = root.NamespaceURI;	
					if (ns != String.Empty)
						manager.AddNamespace("rss20" , ns);
					else
						// create a namespace because of consistency
						// in the code and xpath-expression
						manager.AddNamespace("rss20" , "non-existing-namespace");
					break;
				default:
					MessageBox.Show("Couldn't determine the type of " 
                        + "RSS document (" + root.Name + ").");
					return false;
			}
			
			XmlNodeList channelNodes = root.SelectNodes(channelXPath, manager);
			
			// check that we have one node
			if ( channelNodes == null || channelNodes.Count == 0)
			{
				MessageBox.Show("Unable to find channel " + channelXPath);
				return false;
			}
			else if (channelNodes.Count > 1)
			{
				MessageBox.Show("Channel " + channelXPath + " had more than 1 node.");
				return false;
			}
			
			// For RDF and scriptingNews, items and dates are direct children of the root. For RSS
			// 2.0 they sit inside the channel element.
			foreach(XmlNode n in root.ChildNodes)
			{
				switch(variant)
				{
				
					case RssVariants.RSS_1_0:		
						if(n.LocalName.ToLower() == "item") 
						{
							RssHeader temp = new RssHeader();
							// The default date is set before the child elements are copied, so an
							// item's own <date> child overrides it. A channel date that appears
							// after some items only reaches the later ones.
							temp["date"] = time;

							// Only element children are read; comments, processing instructions and
							// text inside an item are skipped.
							foreach(XmlElement node in n.SelectNodes("*")) 
							{
								// Field keys are lower-cased local names, so "dc:date" and "date"
								// share the key "date".
								temp[node.LocalName.ToLower()] = node.InnerText;
							}

							headers.Add(temp);
							// call header read function
							headerReadHandler(new HeaderEventArgs(temp));
						}
						// check for global date
						else if(n.LocalName.ToLower() == "date")
						{
							time = n.InnerText;
						}
                        // check for lastBuildDate
                        else if (n.LocalName.ToLower() == "lastbuilddate")
                        {
                            time = n.InnerText;
                        }
					break;

					case RssVariants.RSS_2_0:
						if (n.LocalName.ToLower() != "channel") 
						{
							// This is shown once for every non-channel child of the root, and the
							// loop keeps going.
							MessageBox.Show( "Unknown rss format!");
						}
						else
						{
							foreach (XmlNode xmlNode in n.ChildNodes)
							{
								if (xmlNode.LocalName.ToLower() == "item") 
								{
									RssHeader temp = new RssHeader();
									temp["date"] = time;

									foreach (XmlElement node in xmlNode.SelectNodes("*")) 
									{
										temp[node.LocalName.ToLower()] = node.InnerText;
									}

									headers.Add(temp);
									// call header read function
									headerReadHandler(new HeaderEventArgs(temp));
								}				
									// check for global date
								else if(xmlNode.LocalName.ToLower() == "date")
								{
									time = xmlNode.InnerText;
								}
							}
							
						}
					break;
					
					case RssVariants.RSS_ScriptingNews:
						if(n.LocalName.ToLower() == "item") 
						{
							RssHeader temp = new RssHeader();
							temp["date"] = time;
							
							foreach(XmlElement node in n.SelectNodes("*")) 
							{
								temp[node.LocalName.ToLower()] = node.InnerText;
							}
							
							headers.Add(temp);
							// call header read function
							headerReadHandler(new HeaderEventArgs(temp));
						} 
						// check for global date
						else if(n.LocalName.ToLower() == "date")
						{	
							time = n.InnerText;
						}
                        // check for lastBuildDate
                        else if (n.LocalName.ToLower() == "lastbuilddate")
                        {
                            time = n.InnerText;
                        }
					break;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Adds namespace prefixes for the three supported
		/// RSS types of feeds.
		/// </summary>
		/// <param name="man">XmlNamespaceManager management for current xml file</param>
		protected void AddNamespaces(ref XmlNamespaceManager man)
		{
			man.AddNamespace("rss09" , "http://my.netscape.com/rdf/simple/0.9/");
			man.AddNamespace("rss10" , "http://purl.org/rss/1.0/");
			man.AddNamespace("rdf" , "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
		}
		
		private void RssFeed_RssFeedReadFinish(FeedEventArgs e){}
		private void RssFeed_RssFeedHeaderRead(HeaderEventArgs e){}
	}
}
