/*
 * Tab page that shows one header's linked page in an embedded browser. Assigning a different
 * RssHeader sets the tab's text to the header's title and navigates to its link.
 */
using System;
using System.Windows.Forms;
using RSSFeed;
using MELDEVIK.Controls;

namespace NewsSifter
{
    public partial class RssDetails : MELDEVIKTabPage
    {
        private RssHeader _rssHeader;
       
        public RssHeader RssHeader
        {
            get { return _rssHeader; }
            set
            {
                // Assigning the same header again leaves the page as it is.
                if (_rssHeader != value)
                {
                    _rssHeader = value;
                    ShowFeed();
                }
            }
        }

        public RssDetails()
        {
            InitializeComponent();
        }
        protected virtual void ShowFeed()
        {
            this.Text = RssHeader.Title;
            _webBrowser.Url = new Uri(RssHeader.Link);
        }
    }
}
