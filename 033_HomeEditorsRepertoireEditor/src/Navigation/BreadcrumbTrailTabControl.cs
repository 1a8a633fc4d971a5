/*
 * Keeps one tab per document, each holding a breadcrumb trail, and matches tabs to documents by
 * Uri. Bind and AddBreadcrumbTrailControl create a tab on first use and subscribe to its three
 * events. RemoveBreadcrumbTrailControl unsubscribes before removing the tab. Events from every tab
 * are re-raised through this control's own events, so callers see the breadcrumbs of all open
 * documents in one place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using System.Drawing;

using Belravel.Atf;
using Belravel.Atf.Dom;

using Home.Core.CommandLine;
 
namespace Home.Editors.RepertoireEditor.Navigation
{
    public partial class BreadcrumbTrailTabControl : UserControl
    {   
        public BreadcrumbTrailTabControl()
        { 
            InitializeComponent();
        }
        
        /// <summary>
        /// Creates the document's tab if it is missing, rebuilds its trail from the context and
        /// brings that tab to the front.
        /// </summary>
        public void Bind(Document document, EditingContext context)
        {
            BreadcrumbTrailTabPage page = FindBreadcrumbTrailTab(document);
            if (page == null)
            {
                page = CreateTabPage(document);       
            }               
            
            page.Control.Bind(context);

            m_tabControl.SelectedTab = page;
        }

        #region Refresh Breadcrumb Trail
        /// <summary>
        /// Does nothing for a document with no tab. Otherwise it refreshes that trail and selects
        /// its tab.
        /// </summary>
        public void RefreshTrail(Document document)
        {
            BreadcrumbTrailTabPage tabPage = FindBreadcrumbTrailTab(document);
 
            if (tabPage != null)
            {
                tabPage.RefreshTrail();
                m_tabControl.SelectedTab = tabPage;
            }
        }
        #endregion

        #region Add Breadcrumb Trail
        /// <summary>
        /// Only ensures a tab exists; the trail stays empty until Bind supplies a context.
        /// </summary>
        public void AddBreadcrumbTrailControl(Document document)
        {
            BreadcrumbTrailTabPage page = FindBreadcrumbTrailTab(document);

            if (page == null)
            {
                CreateTabPage(document);
            }
        }

        /// <summary>
        /// Handlers are detached before the page is removed, so the removed page no longer forwards
        /// events to this control.
        /// </summary>
        public void RemoveBreadcrumbTrailControl(Document document)
        {
            BreadcrumbTrailTabPage page = FindBreadcrumbTrailTab(document);

            if (page != null)
            {
                page.m_breadcrumbHover -= BreadcrumbHover;
                page.m_breadcrumbHoverLeave -= BreadcrumbHoverLeave;
                page.m_breadcrumbSelected -= BreadcrumbSelected;
                m_tabControl.TabPages.Remove(page);
            }
        }
        #endregion

        #region Methods: Tab Creation
        /// <summary>
        /// Scans every tab and returns the last one whose document Uri equals the given one, or
        /// null if none matches. Each tab is treated as a BreadcrumbTrailTabPage, and the match
        /// relies on the Document assigned in CreateTabPage.
        /// </summary>
        private BreadcrumbTrailTabPage FindBreadcrumbTrailTab(Document document)
        {
            BreadcrumbTrailTabPage page = null;

            foreach (TabPage tab in m_tabControl.TabPages)
            {
                if ((tab as BreadcrumbTrailTabPage).Document.Uri == document.Uri)
                {
                    page = tab as BreadcrumbTrailTabPage;
                }
            }

            return page;
        }

        private BreadcrumbTrailTabPage CreateTabPage(Document document)
        {
            BreadcrumbTrailTabPage page = new BreadcrumbTrailTabPage(document);          
            page.m_breadcrumbHover += BreadcrumbHover;
            page.m_breadcrumbHoverLeave += BreadcrumbHoverLeave;
            page.m_breadcrumbSelected += BreadcrumbSelected;
            // The page constructor does not keep the document, so this assignment is what lets
            // FindBreadcrumbTrailTab match the page later.
            page.Document = document;

            m_tabControl.TabPages.Add(page);            

            return page;
        }
        #endregion

        private void BreadcrumbHover(Circuit circuit, Point position)
        {
            InvokeBreadcrumbHover(circuit, position);
        }

        private void BreadcrumbSelected(BreadcrumbControl sender, Circuit circuit)
        {
            InvokeBreadcrumbSelected(sender, circuit);
        }

        private void BreadcrumbHoverLeave(Circuit circuit)
        {
            InvokeBreadcrumbHoverLeave(circuit);
        }

        #region OnBreadcrumbSelected Members
        /// <summary>
        /// These re-raise events from every tab page; with no subscribers, raising them is skipped.
        /// </summary>
        public event OnBreadcrumbSelected m_breadcrumbSelected;
        public event OnBreadcrumbHover m_breadcrumbHover;
        public event OnBreadcrumbHoverLeave m_breadcrumbHoverLeave;

        private void InvokeBreadcrumbSelected(BreadcrumbControl sender, Circuit circuit)
        {
            if (m_breadcrumbSelected != null)
                m_breadcrumbSelected(sender, circuit);
        }

        private void InvokeBreadcrumbHover(Circuit circuit, Point position)
        {
            if (m_breadcrumbHover != null)
                m_breadcrumbHover(circuit, position);
        }

        private void InvokeBreadcrumbHoverLeave(Circuit circuit)
        {
            if (m_breadcrumbHoverLeave != null)
                m_breadcrumbHoverLeave(circuit);
        }

        #endregion
    }
}
