/*
 * Lists the document's animation resources in a two-column tree (name and file path) and lets the
 * user add `.ani` files by dropping them on the dialog, delete the selected one, and search names
 * by regular expression. Enter runs a search and F3 steps through the cached matches. Adding and
 * deleting both go through the document's provider, and the tree only changes when the provider
 * returns true. Either call marks the form dirty, so the object is saved when the form closes.
 * Value reports the name of the selected node, and double-clicking a node closes the form.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Home.Object;

namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Animations
{
    public partial class AnimationForm : System.Windows.Forms.Form
    {
        #region Public Interface
        public AnimationForm(Document document)
        {
            m_document = document;
            m_searchCache = new List<TreeNodeAdv>();
            // An enumerator over the empty list means F3 pressed before any search finds Current
            // null and selects nothing.
            m_searchCacheEnumerator = m_searchCache.GetEnumerator();
            m_isDirty = false;

            InitializeComponent();

            //Uses via help from MSDN with icon stuff
            //http://msdn.microsoft.com/en-us/library/system.drawing.icon.fromhandle.aspx
            Bitmap schemaBitmap = (Bitmap)Belravel.Atf.ResourceUtil.GetImage16(Home.Editors.RepertoireEditor.Resources.RepertoireImage);
            // The 16-pixel repertoire image becomes the window icon through its HICON handle.
            this.Icon = System.Drawing.Icon.FromHandle(schemaBitmap.GetHicon());
            // Must run after InitializeComponent, because it assigns the model to m_treeView,
            // which InitializeComponent creates.
            InitializeTree();
        }

        private void InitializeTree()
        {
            m_model = new TreeModel();

            // Without a document or provider, the tree is bound to an empty model.
            if (null != m_document && null != m_document.DocumentProvider)
            {
                List<ObjectResource> animationResources = m_document.DocumentProvider.GetAnimationResources();

                foreach (ObjectResource resource in animationResources)
                {
                    ObjectLocalResource localResource = resource as ObjectLocalResource;
                    // Loading uses the one-argument overload, which only adds the node, so
                    // existing resources are not re-sent to the provider and the form is not
                    // marked dirty.
                    AddAnimationNode(localResource);
                }    
            }

            // The model is attached only after every node is in it.
            m_treeView.Model = m_model;
        }
        #endregion
        #region Properties
        public string Value
        {
            get
            {
                return GetValue();
            }
        }

        #endregion
        #region Private functions

        /// <summary>
        /// Returns an empty string when no row is selected; otherwise the name of the selected
        /// node, which reads through to its resource's Name.
        /// </summary>
        private string GetValue()
        {
            string selection = string.Empty;

            if (null != m_treeView.SelectedNode)
            {
                AnimationTreeNode node = m_treeView.SelectedNode.Tag as AnimationTreeNode;
                selection = node.Name;
            }

            return selection;
        }

        /// <summary>
        /// Builds an "anim" resource for a new file. The node joins the model, and is selected by
        /// looking up its path, only when the provider accepts the resource. For example, dropping
        /// C:\anims\run.ani gives the name "run" and that full path.
        /// </summary>
        private void AddAnimationNode(string name, string filepath)
        {

            ObjectLocalResource resource = new ObjectLocalResource(name, "anim", filepath, false, null);
            AnimationTreeNode node = new AnimationTreeNode(resource);


            if (AddAnimationResource(resource))
            {
                m_model.Nodes.Add(node);
                TreePath path = m_model.GetPath(node);
                m_treeView.SelectedNode = m_treeView.FindNode(path);
            }
        }

        private void AddAnimationNode(ObjectLocalResource resource)
        {
            AnimationTreeNode node = new AnimationTreeNode(resource);
            m_model.Nodes.Add(node);
        }

        private void DeleteSelectedAnimation()
        {
            if (null != m_treeView.SelectedNode)
            {
                AnimationTreeNode node = m_treeView.SelectedNode.Tag as AnimationTreeNode;

                // Nothing is removed from the tree unless the provider confirms the deletion.
                // Clearing the node's Parent then detaches it from the model, which removes the
                // row.
                if (DeleteAnimationResource(node.Resource))
                {
                    (m_treeView.SelectedNode.Tag as Node).Parent = null;
                }
            }
        }
        #endregion
        #region Event handlers
        // Flag for change to content to save it
        //
        private bool m_isDirty;

        // Enables to drag and drop in the Animation Tree View
        //
        private void OnDragEnter(object sender, DragEventArgs e)
        {
            // Only a file list gets the Link effect. Any other data keeps the effect at None, so
            // no drop is delivered.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Link;
        }


        // Gets the dragged in file and adds it to the tree
        // Does it this way for potential multiple file drag and drop support
        //
        private void OnDragDrop(object sender, DragEventArgs e)
        {
            string[] resources = (string[])e.Data.GetData(DataFormats.FileDrop);

            foreach (string resource in resources)
            {
                // The comparison is exact and case-sensitive, so "walk.ANI" or a file without an
                // extension is skipped silently.
                if (Path.GetExtension(resource) == ".ani")
                {
                    try
                    {
                        AddAnimationNode(Path.GetFileNameWithoutExtension(resource), resource);
                    }
                    catch (System.Exception ex)
                    {
                        // A failure is reported for that file only, and the loop carries on with
                        // the rest of the dropped files.
                        MessageBox.Show(string.Format("{0} : {1}", ex.Message, resource), "Unable to add animation resource.");
                    }
                }
            } 
        }

        // Enables cyling through the tree for the selected animation
        //
        private void CycleSelection()
        {
            // Past the last match, MoveNext returns false and Current becomes null. Reset and a
            // second MoveNext then wrap to the first match. With three matches, the fourth F3
            // selects the first again.
            m_searchCacheEnumerator.MoveNext();

            if (null == m_searchCacheEnumerator.Current)
            {
                m_searchCacheEnumerator.Reset();
                m_searchCacheEnumerator.MoveNext();
            }

            if (null != m_searchCacheEnumerator.Current)
            {
                m_treeView.SelectedNode = m_searchCacheEnumerator.Current;
                m_treeView.EnsureVisible(m_searchCacheEnumerator.Current);
            }
            // Focus goes back to the search box so the next Enter or F3 reaches SearchBoxKeyDown.
            m_searchBox.Focus();
        }


        // Used to search through the tree view for the selected search 
        // specific animation.
        //
        private void PerformSearchForAnimation(string searchString)
        {
            m_searchCache = new List<TreeNodeAdv>();

            try
            {
                foreach (TreeNodeAdv node in m_treeView.AllNodes)
                {
                    // The search text is used as an unanchored pattern, so "run" matches both
                    // "run_fast" and "overrun".
                    Match match = Regex.Match((node.Tag as AnimationTreeNode).Name, searchString);

                    if (match.Success)
                    {
                        m_searchCache.Add(node);
                    }
                }
            }
            catch (System.ArgumentException ex)
            {
                // An invalid pattern makes Regex.Match throw ArgumentException. The message is
                // shown, and the selection and enumerator are left as they were.
                MessageBox.Show(ex.Message, "Invalid search pattern.");
                m_searchBox.Focus();
                return;
            }

            // With no matches, the current selection and the previous enumerator stay unchanged.
            // Otherwise the enumerator restarts on the new results and the first match is selected
            // and scrolled into view.
            if (m_searchCache.Count > 0)
            {
                m_searchCacheEnumerator = m_searchCache.GetEnumerator();
                m_searchCacheEnumerator.MoveNext();
                m_treeView.SelectedNode = m_searchCacheEnumerator.Current;
                m_treeView.EnsureVisible(m_searchCacheEnumerator.Current);
            }

            m_searchBox.Focus();
        }

        // Button clicked event handlers
        //
        private void DeleteButtonClicked(object sender, System.EventArgs e)
        {
            this.DeleteSelectedAnimation();
        }

        private void SearchButtonClicked(object sender, System.EventArgs e)
        {
            if (!string.IsNullOrEmpty(m_searchBox.Text))
            {
                PerformSearchForAnimation(m_searchBox.Text);
            }
        }

        // Search box event handler
        //
        private void SearchBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs a new search when the box has text. F3 only cycles the results already
            // cached and does not search again.
            if (e.KeyCode == Keys.Return)
            {
                if (!string.IsNullOrEmpty(m_searchBox.Text))
                {
                    PerformSearchForAnimation(m_searchBox.Text);
                }
            }
            if (e.KeyCode == Keys.F3)
            {
                this.CycleSelection();
            }

        }

        private void OnAnimationAdded(string animationName, string animationPath)
        {
            // Goes through the same provider-checked path as a dropped file.
            AddAnimationNode(animationName, animationPath);
        }

        private bool AddAnimationResource(ObjectResource resource)
        {
            if (null != m_document && null != m_document.DocumentProvider)
            {
                // The form is marked dirty before the provider answers, so a rejected add still
                // causes a save on close.
                m_isDirty = true;
                return m_document.DocumentProvider.AddAnimationResource(resource);
            }

            return false;
        }

        private bool DeleteAnimationResource(ObjectResource resource)
        {
            if (null != m_document && null != m_document.DocumentProvider)
            {
                // As with adding, dirty is set whether or not the provider deletes the resource.
                m_isDirty = true;
                return m_document.DocumentProvider.DeleteAnimationResource(resource);
            }

            return false;
        }

        private void NodeDoubleClick(object sender, TreeNodeAdvMouseEventArgs e)
        {
            this.Close();
        }

        private void AnimationForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing by double-click or by the window frame both end here. The save runs only
            // when something changed and the provider holds an ObjectDef.
            if (null != m_document && null != m_document.DocumentProvider &&
                null != m_document.DocumentProvider.ObjectDef && m_isDirty)
            {
                m_document.DocumentProvider.SaveObject();
            }
        }
        #endregion
        #region Private fields

        // Document the Tree is bound to
        //
        private Document m_document;

        // Animation Tree Model to hold the Animation Resources
        //
        private TreeModel m_model;

        // List used to cached the results of the search
        //
        private List<TreeNodeAdv> m_searchCache;

        // Enumerator used to for cycling the search results
        //        
        private IEnumerator<TreeNodeAdv> m_searchCacheEnumerator;
        #endregion
    }
}
