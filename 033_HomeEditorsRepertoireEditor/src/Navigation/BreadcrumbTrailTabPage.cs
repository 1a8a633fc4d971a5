/*
 * Wraps one BreadcrumbTrailControl in a tab page titled after a document. It relays the trail's
 * selection and hover events through identically shaped events of its own. The owning tab control
 * assigns Document after construction and later uses it to find this page again.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

using Belravel.Atf;
using Belravel.Atf.Dom;

using Home.Core.CommandLine;
using Home.Editors.RepertoireEditor.Repertoire.Modules;

namespace Home.Editors.RepertoireEditor.Navigation
{
    class BreadcrumbTrailTabPage : TabPage
    {
        /// <summary>
        /// The tab text is the file name without its folder or extension. For example, a Uri whose
        /// local path is C:\work\main.xml gives the title main.
        /// </summary>
        public BreadcrumbTrailTabPage(Document document)
            : base(Path.GetFileNameWithoutExtension(document.Uri.LocalPath))
        {
            m_breadcrumbTrail = new BreadcrumbTrailControl(document);
            m_breadcrumbTrail.m_breadcrumbSelected += BreadcrumbSelected;
            m_breadcrumbTrail.m_breadcrumbHover += BreadcrumbHover;
            m_breadcrumbTrail.m_breadcrumbHoverLeave += BreadcrumbHoverLeave;

            this.Controls.Add(m_breadcrumbTrail);
        }

        /// <summary>
        /// Exposes the trail so the owner can bind it to an editing context.
        /// </summary>
        public BreadcrumbTrailControl Control
        {
            get
            {
                return m_breadcrumbTrail;
            }
        }

        /// <summary>
        /// Stays null until assigned, because the constructor passes its document only to the tab
        /// title and the trail control.
        /// </summary>
        public Document Document
        {
            get
            {
                return m_document;
            }
            set
            {
                m_document = value;
            }
        }

        public void RefreshTrail()
        {
            m_breadcrumbTrail.RefreshTrail();
        }

        #region OnBreadcrumbSelected Members
        /// <summary>
        /// The owning tab control subscribes to these; when there are no subscribers, raising is
        /// skipped.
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


        /// <summary>
        /// Forwards each trail event unchanged, so the sender, circuit and position arrive at the
        /// tab control exactly as the breadcrumb produced them.
        /// </summary>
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

        private BreadcrumbTrailControl m_breadcrumbTrail;
        private Document m_document;
    }
}
