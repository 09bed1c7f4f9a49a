using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using RSSFeed;
using DataBase;
using Lex;
using NBC;

namespace Funct
{
	public delegate void ArticlesToAdd(FeedEventArgs args, ArrayList items);

	public class Functionality
	{
		private struct ArticalPrams
		{
			public string cat;
			public RSSFeed.RssHeader header;

			public ArticalPrams(string catin, RssHeader headerin)
			{
				cat = catin;
				header = headerin;
			}		
		};

		#region Data Members

		// consts
		const string complexNum = "42complexitythreshold42";

		// connection stuff
		[System.Runtime.InteropServices.DllImport("WININET.DLL")]
		private static extern bool InternetAutodial(uint dsFlags, IntPtr hwndParent);
		[System.Runtime.InteropServices.DllImport("WININET.DLL")]
		private static extern bool InternetAutoDialHangup(uint dwReserved);
		[System.Runtime.InteropServices.DllImport("WININET.DLL")]
		private static extern bool InternetGetConnectedState(IntPtr lpdwFlags, uint dwReserved);

		// feeds
		private List<RssFeed> Feeds = new List<RssFeed>();

		// DataBase
		private DataBase.Database data;

		// isFiltered
		private bool isFiltered;

		// autoDial
		private bool autoDial;

		// startedConnect
		private bool startedConnect;

		// categorize
		private bool categorize;

		#endregion

		#region Properties

		public bool Filter
		{
			set
			{
				isFiltered = value;
			}
			get
			{
				return isFiltered;
			}
		}

		public bool Categorize
		{
			set
			{
				categorize  = value;
			}
			get
			{
				return categorize;
			}
		}

		public bool AutoDial
		{
			set
			{
				autoDial = value;
			}
			get
			{
				return autoDial;
			}
		}

		public bool StartedConnection
		{
			get
			{
				return startedConnect;
			}
		}

		#endregion

		private ArticlesToAdd feedFinishedHandlers;

		public event ArticlesToAdd FeedFinished 
		{
			add
			{
				// Locking this serializes subscription changes; OnFeedFinished reads the field
				// once, without the lock.
				lock(this)
				{
					feedFinishedHandlers += value;
				}
			}
			remove
			{
				lock(this)
				{
					feedFinishedHandlers -= value;
				}
			}
		}

		protected virtual void OnFeedFinished(FeedEventArgs args, ArrayList items)
		{
			ArticlesToAdd handlers = feedFinishedHandlers;
			if (handlers != null)
				handlers(args, items);
		}


		#region ctor
		/// <summary>
		/// Filtering starts on and auto dialing off; categorize starts false.
		/// </summary>
		public Functionality()
		{
			data = new DataBase.Database();
			this.isFiltered = true;
			this.autoDial = false;


		}

		#endregion

		#region Adding and removing feeds

		/* Add a feed to the  feed manager. It should not have already
		 * been feed to this instance
		 */
		public bool AddFeed(RssFeed feed)
		{

				// if it exists already, return false
				if(this.Feeds.Contains(feed)) return false;

				// add it to the list
				this.Feeds.Add(feed);

				//add delegate
				feed.RssFeedReadFinish += new RssFeedEvent(this.RssFeedReadFinish);

				return true;
		}

		/* Remove a feed from the feed manager, undoing AddFeed: it is no
		 * longer retrieved and its finished reads are no longer scored
		 */
		public bool RemoveFeed(RssFeed feed)
		{
				if(!this.Feeds.Remove(feed)) return false;

				feed.RssFeedReadFinish -= new RssFeedEvent(this.RssFeedReadFinish);

				return true;
		}

		#endregion


		/* Even is sent from the RssFeed class when it is done pulling
		 * the feeds. We need to use this to call another event that will
		 * send all the items down, not just a specific feed. Also use this
		 * event to decide, given the data base, which things to display,
		 * other than unread items.
		 */
		protected void RssFeedReadFinish(FeedEventArgs e)
		{
			
			// The scoring runs on a pool thread, so FeedFinished handlers are called off the UI
			// thread and must marshal before touching controls.
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.RssFeedReadThread), e);

		}


		/// <summary>
		/// Runs on a pool thread. Each article is classified, its word weights summed to a sign,
		/// compared with the complexity threshold and, once the database holds more than five
		/// articles, passed through Like_Filter; with five or fewer, every article is shown.
		/// </summary>
		protected void RssFeedReadThread(object e)
		{

			FeedEventArgs fe = e as FeedEventArgs;

			// first verify 
			ArrayList items = fe.Feed.headers;
			if (items == null)
			{
				MessageBox.Show("Invalid object passed to RssFeedReadThread");
				return;
			}
			
			ArrayList ret = new ArrayList();
			
			// One Lexer serves every article here, so mean_word_length reflects whatever Tokinize
			// last did for the current article.
			Lexer l = new Lexer();
			
			int meanDif = 0;

			// we want this called thread safe because some of the assumptions we are making access
			// while this function is going...
			lock(data)
			{
				// BatchUpdate stays on for the whole loop and is turned off only after it, all
				// under the lock on data, so other lock holders never see it set. An exception
				// inside the loop leaves it set.
				data.BatchUpdate = true;

				// iteratate through
				foreach(RssHeader o in items)
				{
					// Reset per article so one header's weights never carry into the next.
					meanDif = 0;
					// first run through NBC 
					// Create classifier
					NBC.classifier nbc = new classifier(data);
					// Pass to the the Lexer
					string[] words = l.Tokinize(o.Description + o.Title);
					string cat = nbc.ArticalCatagoryClassify(words, data);
					// sum up the likes and dislike

					int i=0;
					// perform a lookup on the the db, and store the result
					int[] wordWeights = new int[words.Length];
					foreach(string word in words)
					{
						wordWeights[i] = data.FindWord(word);
						i++;
					}

					// add all the values together
					for (int k=0; k<wordWeights.Length; k++)
					{
						meanDif+=wordWeights[k];
					}

					// Only the sign of the summed weights is kept, so -7, 0 and 12 become -1, 0
					// and 1. The filter and the stored article see direction only, never
					// magnitude.
					if (meanDif > 0)
						meanDif = 1;
					else
						if (meanDif < 0)
						meanDif = -1;
					int dif;
					// is unreadThreshold greater than the db mean threshold
					if (l.mean_word_length > data.FindWord(complexNum))
						dif = 1;
					else
						dif = 0;

					bool dontFilter;
					// see if current item has been read
					dontFilter = data.ArticleRead(o.Title);
					
					// once enough articles are known, we run current articles through the filter,
					// otherwise we add them all
					if (data.TotalArticles() > 5)
						ret.Add(new RssLVItem( o, nbc.Like_Filter(meanDif, dif, cat, data), dontFilter, cat));
					else
						ret.Add(new RssLVItem(o, true, dontFilter, cat));
				}

				data.BatchUpdate = false;
			}
			
			// fInally call the feed finish event
			this.OnFeedFinished(fe, ret);
		}

		public void UpdateCategories(RssLVItem[] items)
		{
			if (items == null)
				return;

			NBC.classifier nbc = new classifier(data);
			Lexer l = new Lexer();
			string[] words;

			// iteratate through
			foreach(RssLVItem x in items)
			{
				words = l.Tokinize(x.RssHeader.Description + x.RssHeader.Title);
				x.CategoryID = nbc.ArticalCatagoryClassify(words, data);
			}
		}

		#region RSS Feed Stuff

		public void GetHeaders(RssFeed feed)
		{
			// Threads in .net are run based off of delegates passed into the QueueUserWorkItem function,
			// since the funciton takes no args, and does not return anything, the only things we can pass it
			// are very simple delegates, such as specific member functions of an object, here is the syntax 
			// for that. The second part of this line is anotehr delegate, called WaitCallback
			// which is the functions that is actually run in the thread
			WaitCallback callback = new WaitCallback(this.GetHeadersThreaded);

			// we have to pass it to a thread where it can take an object, and we have to make it into an array
			RssFeed[] f = new RssFeed[1];
			f[0] = feed;
			// run the threadl
			ThreadPool.QueueUserWorkItem(callback , f);
	
		}

		public void GetHeaders(RssFeed[] feeds)
		{
			// see above, but this just passes a the whole array and run the thread
			if (!ThreadPool.QueueUserWorkItem(new WaitCallback(this.GetHeadersThreaded), feeds))
			{
				throw new Exception("Worker Thread did not start");
			}
		}

		public void GetAllHeaders()
		{
			// Snapshots Feeds so the worker thread does not iterate a list AddFeed may change.
			RssFeed[] f = new RssFeed[Feeds.Count];
			for (int i=0; i < Feeds.Count; i++)
			{
				f[i] = Feeds[i];
			}
			GetHeaders(f);

		}

		/// <summary>
		/// Dials only when AutoDial is on and no connection exists; startedConnect records whether
		/// this call made the connection. Each feed's web failure is reported separately so one bad
		/// feed does not stop the rest.
		/// </summary>
		protected void GetHeadersThreaded (object state)
		{
			// this function is run as the first function in a worker thread, the
			// status object is is passed in from ThreadPool.QueueUserWorkItem... although

			// convert our param into a type we can use
			RssFeed[] feeds = (state as RssFeed[]);
			// Thrown on a pool thread, where an unhandled exception ends the process.
			if (feeds == null)
			{
				throw new Exception("Invalid object passed to GetHeadersThreaded");
			}

			// run threaded code...
			try
			{
				// connect to the internet
				if (this.autoDial && !InternetIsConnected())
				{
					startedConnect = InternetConnect();
				}


				// call getHeaders on each separate feed
				String details;
				foreach(RssFeed f in feeds)
				{
					try
					{
						f.GetHeaders();
					}
					catch (System.Net.WebException e)
					{
						details = "";
						// Statuses other than these three leave details empty, so an empty box is
						// shown.
						switch (e.Status)
						{
							case System.Net.WebExceptionStatus.ConnectFailure:
								details = string.Format("Unable to connect to {0}.", f.Title);
								break;
							case System.Net.WebExceptionStatus.NameResolutionFailure:
								details = string.Format("Unable to connect to {0}, because the url does not exist.", f.Title);
								break;
							case System.Net.WebExceptionStatus.Timeout:
								details = string.Format("Unable to connect to {0}, because the connection timed out.", f.Title);
								break;
						}
						MessageBox.Show(details);
					}
				}
			}
			catch
			{
				MessageBox.Show("Unable to connect to the Internet.\nMake sure you are online, and try again.");
			}
		}

		#endregion

		public int NumWords()
		{
			return data.NumWords;
		}

		public int NumArticles()
		{
			return data.NumArticles;
		}

		public void ClearDatabase()
		{
			// Both maintenance calls take the lock on data, so they wait for any scoring batch in
			// progress.
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.ThreadClearData));
		}

		protected void ThreadClearData(object state)
		{
			lock(data)
			{
				data.ClearDataBase();
			}
		}

		public void DeepCleanDatabase()
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.ThreadCleanData));
		}

		protected void ThreadCleanData(object state)
		{
			lock(data)
			{
				data.DeepClean();
			}
		}

		#region feedback events
		public void Like(RssHeader item)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.LikeThreaded), item);
		}

		public void ArticalCategory(string catagory, RssHeader header)
		{
			ArticalPrams ap = new ArticalPrams(catagory, header);
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.ArticalCategoryThreaded), ap);
		}

		protected void LikeThreaded(object state)
		{
			// try and convert the passed object to a RssHeader
			RssHeader item = (state as RssHeader);

			// something went wrong and we let it pass silently.
			if (item == null)
				return;

			Lexer l = new Lexer();
			NBC.classifier nbc = new classifier(data);
			int dif;
			int meanDif = 0;
			string[] words = l.Tokinize(item.Title + item.Description);

			// is unreadThreshold greater than the db mean threshold
			if (l.mean_word_length > data.FindWord(complexNum))
				dif = 1;
			else
				dif = 0;

			lock (data)
			{
				foreach(string s in words)
				{
					// Weights are changed under the lock on data, so a scoring batch never sees
					// them half done. A word repeated in the text is counted once per occurrence.
					data.ModifyMag(s, 1);
					meanDif+=data.FindWord(s);
				}
			}

			// Same sign reduction as in RssFeedReadThread, so stored meanDif is -1, 0 or 1.
			if (meanDif > 0)
				meanDif = 1;
			else if (meanDif < 0)
				meanDif = -1;


			lock (data)
			{
				// 1 marks a liked article; DontLikeThreaded stores 0 for the same fields.
				data.AddArticle(item.Title, 1, meanDif, dif, nbc.ArticalCatagoryClassify(words, data));
			}
		}

		public void DontLike(object item)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.DontLikeThreaded), item);
		}

		protected void DontLikeThreaded(object state)
		{
			// try and convert the passed object to a RssHeader
			RssHeader item = (state as RssHeader);

			// something went wrong and we let it pass silently.
			if (item == null)
				return;

			// Any failure in learning a dislike is swallowed, so a bad header never reaches the
			// user.
			try
			{
				
				Lexer l = new Lexer();
				NBC.classifier nbc = new classifier(data);
				int dif;
				int meanDif = 0;
				// split the words
				string[] words = l.Tokinize(item.Title + item.Description);

				// is unreadThreshold greater than the db mean threshold
				if (l.mean_word_length > data.FindWord(complexNum))
					dif = 1;
				else
					dif = 0;

				// decrement the words by one for each occurance
				// at teh same time get the total word weights so that we can 
				// store it away in the db
				lock (data)
				{
					foreach(string s in words)
					{
						data.ModifyMag(s, -1);
						meanDif+=data.FindWord(s);
					}
				}

				if (meanDif > 0)
					meanDif = 1;
				else if (meanDif < 0)
					meanDif = -1;

				lock (data)
				{
					data.AddArticle(item.Title, 0, meanDif, dif, nbc.ArticalCatagoryClassify(words, data));
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// The cast cannot fail as null because ArticalPrams is a struct; only the header inside is
		/// checked.
		/// </summary>
		public void ArticalCategoryThreaded(object state)
		{
			// I know, I know.. casting sucks!
			ArticalPrams ap = (ArticalPrams) state;

			
			// try and convert the passed object to a RssHeader
			RssHeader item = ap.header;

			// something went wrong and we let it pass silently.
			if (item == null)
				return;

			Lexer l = new Lexer();
			string[] words = l.Tokinize(item.Title + item.Description);
			string catagory = ap.cat;

			// Under the lock on data, so two assignments sharing a word never lose an increment.
			lock (data)
			{
				foreach(string s in words)
				{
					this.UpdateWord(s, catagory);
				}
			}
		}


		/// <summary>
		/// Adds one to this word's weight for the category, or adds the category with weight 1.
		/// Read and write failures are swallowed, so a word whose weights cannot be read starts
		/// from an empty list and its prior weights can be overwritten.
		/// </summary>
		public void UpdateWord(string word, string catagory)
		{
			ArrayList catWeights = new ArrayList();
			bool found = false;
			CategoryWeight cw = new CategoryWeight();
			int place = 0;

			try
			{
				catWeights = data.GetCategoryWeights(word);
			}
			catch{}

			// update the weights
			foreach(CategoryWeight tmpCW in catWeights)
			{
				// cw is reused each pass; only the matching entry sets Weight, so a miss leaves it
				// at its default until the not-found branch sets 1.
				cw.ID = catagory;
				if (tmpCW.ID == catagory)
				{
					cw.Weight = tmpCW.Weight + 1;
					found = true;
					place = catWeights.IndexOf(tmpCW);
				}
			}

			if (!found)
			{
				cw.ID = catagory;
				cw.Weight = 1;
				catWeights.Add(cw);
			}
			else
			{
				// Replace rather than modify in place because the loop variable is a copy when
				// CategoryWeight is a value type.
				catWeights[place] = cw;
			}


			try
			{
				data.SetWordCategory(word, catWeights);
			}
			catch{}

		}


		#endregion

		#region Connection

		public static bool  InternetIsConnected()
		{
			return InternetGetConnectedState(IntPtr.Zero, 0);
		}

		public static bool InternetConnect()
		{
			// Flag 1 is passed through to InternetAutodial with no parent window.
			return InternetAutodial(1, IntPtr.Zero);
		}

		public static bool InternetDisconnect()
		{
			return InternetAutoDialHangup(0);
		}

		#endregion
	}
}
