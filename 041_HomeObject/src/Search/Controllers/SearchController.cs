using System;
using System.Windows.Forms;

using Home.Object.Database;
using Home.Object.Search;
using Home.Object.Service;

namespace Home.Object.Search.Controllers
{
    /// <summary>
    /// Controller that holds the search controls
    /// </summary>
    public partial class SearchController : UserControl
    {
        //Event and delegates
        public delegate void SearchEventHandler(SearchQuery query);
        public event SearchEventHandler OnSearch;

        public delegate void RebuildEventHandler();
        public event RebuildEventHandler OnRebuild;

        /// <summary>
        /// Contructor
        /// </summary>
        public SearchController()
        {
            InitializeComponent();

            // A null ObjectFolder is shown as an empty path. Forward slashes become backslashes so
            // the label reads as a Windows path.
            string folder = (ObjectManager.ObjectFolder == null) ? string.Empty : ObjectManager.ObjectFolder.Replace("/", "\\");

            this.lblObjectsFolder.Text = string.Format("Object folder: {0}", folder);

            // ObjectManager.Create() must run before this control is built. The check comes after
            // InitializeComponent, so the controls already exist when it throws.
            if (ObjectManager.Instance == null)
            {
                //Throw exception
                throw new NullReferenceException("Object Manager is null, please call ObjectManager.Create();");
            }

            // These handlers set control properties directly, so the service must raise these
            // events on the UI thread.
            ObjectManager.ObjectService.OnInitalizationStart += new ObjectService.ObjectServiceEventHandler(ObjectService_OnInitalizationStart);
            ObjectManager.ObjectService.OnInitalizationComplete += new ObjectService.ObjectServiceEventHandler(ObjectService_OnInitalizationComplete);

            // Mirror the current state, because initialization may have started before these
            // handlers were attached.
            if (ObjectManager.ObjectService.IsInitalizing)
            {
                this.picInitalize.Visible = true;
            }
            else
            {
                this.picInitalize.Visible = false;
            }

            //if we are initalizing, then there is no database available
            if (ObjectManager.ObjectService.IsInitalizing && ObjectManager.ObjectService.IsBlankDatabase())
            {
                // Disabled only when both conditions hold: the service is initializing and the
                // database is blank.
                this.SearchButton.Enabled = false;
                this.ShowAllButton.Enabled = false;
            }
        }

        /// <summary>
        /// Fired when the object services is starting up an intalizing
        /// </summary>
        /// <param name="eventName"></param>
        private void ObjectService_OnInitalizationStart(string eventName)
        {
            this.picInitalize.Visible = true;
        }

        /// <summary>
        /// Fired when the object services is completed is intalization
        /// </summary>
        /// <param name="eventName"></param>
        private void ObjectService_OnInitalizationComplete(string eventName)
        {
            // Hide the initializing indicator.
            this.picInitalize.Visible = false;
            if (!ObjectManager.ObjectService.IsBlankDatabase())
            {
                this.SearchButton.Enabled = true;
                this.ShowAllButton.Enabled = true;
            }
        }

        /// <summary>
        /// Called on search BUTTON clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            this.PerformSearch();
        }

        /// <summary>
        /// Set the results found
        /// </summary>
        /// <param name="count"></param>
        /// <param name="timeTaken"></param>
        public void SetResultsFound(int count, int timeTaken)
        {
            this.lblResultsFound.Text = string.Format("Results found: {0}", count);
        }

        /// <summary>
        /// Called on the Rebuild button clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRebuild_Click(object sender, EventArgs e)
        {
            // The delegate is null when nothing has subscribed, so the click does nothing.
            if (this.OnRebuild != null)
            {
                this.OnRebuild();
            }
        }

        /// <summary>
        /// Called when key is pressed in the text browser, we are checking for enter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the same path as the Search button.
            if (e.KeyCode == Keys.Enter)
            {
                this.PerformSearch();
            }
        }

        /// <summary>
        /// Cause a search to be performed
        /// </summary>
        internal void PerformSearch()
        {
            // A new query is built on each call from the current text and tick boxes. An empty
            // term is passed on unchanged.
            SearchQuery query = new SearchQuery();
            query.Term = this.txtSearch.Text;
            query.UUID = this.chkUUID.Checked;
            query.Object = this.chkObject.Checked;
            query.Resources = this.chkResources.Checked;
            query.MetaData = this.chkMetaData.Checked;
            query.Localization = this.chkLocalization.Checked;
            query.Components = this.chkComponents.Checked;

            // With no subscribers the query is built and dropped.
            if (this.OnSearch != null)
            {
                this.OnSearch(query);
            }
        }

        /// <summary>
        /// Get the search button
        /// </summary>
        public Button SearchButton
        {
            // Exposed so the host and the initialization handlers can enable or disable it.
            get { return this.btnSearch; }
        }

        /// <summary>
        /// Get the show all button
        /// </summary>
        public Button ShowAllButton
        {
            get { return this.btnShowAll; }
        }

        /// <summary>
        /// Get the searching animation image
        /// </summary>
        public PictureBox SearchingAnimation
        {
            // Hidden by default in the designer. The host decides when to show it.
            get { return this.picSearching; }
        }

        /// <summary>
        /// Show all button clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnShowAll_Click(object sender, EventArgs e)
        {
            if (this.OnSearch != null)
            {
                // A null query is the "show all" signal, so OnSearch handlers must accept null.
                this.OnSearch(null);
            }
        }


    }
}
