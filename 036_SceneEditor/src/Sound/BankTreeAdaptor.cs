/*
 * Holds the sound-source tree under a hidden root. The categories are "ScreamBank", which has one
 * child per loaded bank listing its visible sound names, and one category per asset type whose
 * children are the assets by name. Each addition fires ItemInserted with the index the node takes.
 * Removals and Clear fire nothing, because the ItemChanged and ItemRemoved accessors discard their
 * handlers, so BankLister rebinds the tree control after them. GetInfo supplies labels, icons,
 * leaf flags and italic styling, and IsSoundBankReferenced decides that styling against the
 * document passed to Bind.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using A = System.Collections.Generic;


using Belravel.Atf;
using Belravel.Atf.Applications;

using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Rendering;
using Home.Scene.Interfaces;
using Home.Editors.Reporting;
using Home.Scene.Interfaces.Sound.SCREAM;
using Game_Dom = Pridaren.Dom.Editors.DomEditor;

namespace SceneEditor.Sound
{
    public class BankTreeAdaptor : ITreeAdaptor<TreeNode>
    {
        public BankTreeAdaptor()
        {
            // The root node is hidden by GetInfo and never shown.
            m_root = new TreeNode("root");
        }

        public void Bind(GameDocument document)
        {
            m_gameDocument = document;
        }
        /// <summary>
        /// The ScreamBank category is added before the bank file is loaded. If the load throws a
        /// SystemException, the error is shown and no bank node is added, but the category stays,
        /// possibly empty.
        /// </summary>
        public void AddBank(string name, string filename)
        {
            try
            {
                string rootName = "ScreamBank";

                if (m_root.Nodes[rootName] == null)
                {
                    TreeNode ba = new TreeNode(rootName);
                    ba.Name = rootName;
                    // The root's child count before Add equals the new node's index. For example,
                    // with only "MP3" present the count is 1, so ScreamBank goes in at index 1.
                    int nodeCount = m_root.GetNodeCount(false);

                    m_root.Nodes.Add(ba);
                    if (ItemInserted != null)
                    {
                        ItemInserted(this, new ItemInsertedEventArgs<TreeNode>(nodeCount, ba, ba.Parent));
                    }
                }

                IBank bank = SCREAM.CreateBank();
                bank.Load(filename);

                TreeNode bankNode = new TreeNode(name);
                bankNode.Name = name;
                foreach (ISound sound in bank.Sounds)
                {
                    if (!sound.Hidden)
                    {
                        // Add(string) sets only the Text, so sound nodes carry no key. They can be
                        // found by text (as GetRootType does) but not through Nodes[name].
                        bankNode.Nodes.Add(sound.Name);
                    }
                }
                // This counts banks under ScreamBank before the Add, so it equals the new bank's index.
                int position = m_root.Nodes[rootName].GetNodeCount(false);

                m_root.Nodes[rootName].Nodes.Add(bankNode);
                if (ItemInserted != null)
                {
                    ItemInserted(this, new ItemInsertedEventArgs<TreeNode>(position, bankNode, bankNode.Parent));
                }

            }
            catch (SystemException ex)
            {
                Error.Show("Error loading SoundBank: " + ex.Message);
            }
        }
        /// <summary>
        /// Looks up the bank by key, removes it, and drops the ScreamBank category once it has no
        /// banks left. No event is raised.
        /// </summary>
        public void RemoveBank(string name)
        {
            string rootName = "ScreamBank";
            TreeNode bankNode = m_root.Nodes[rootName].Nodes[name];

            m_root.Nodes[rootName].Nodes.Remove(bankNode);
            RemoveCategoryIfEmpty(rootName);
         
        }

        /// <summary>
        /// Returns null when the ScreamBank category does not exist or holds no bank with that key.
        /// </summary>
        public TreeNode GetBank(string name)
        {
            string rootName = "ScreamBank";
            if (m_root.Nodes[rootName] != null)
            {
                TreeNode bankNode = m_root.Nodes[rootName].Nodes[name];
                return bankNode;
            }
            return null;
        }

        /// <summary>
        /// The category node is created on first use. Assets are not checked for duplicates, so two
        /// assets with the same name give two nodes, and a Nodes[name] lookup finds the first.
        /// </summary>
        public void AddAsset(string category, Home.Scene.Interfaces.Asset asset)
        {
            if (m_root.Nodes[category] == null)
            {
                TreeNode a = new TreeNode(category);
                a.Name = category;
                int nodeCount = m_root.GetNodeCount(false);

                m_root.Nodes.Add(a);
                if (ItemInserted != null)
                {
                    ItemInserted(this, new ItemInsertedEventArgs<TreeNode>(nodeCount, a, a.Parent));
                }
            }

            TreeNode assetNode = new TreeNode(asset.Name);
            assetNode.Name = asset.Name;
            int position = m_root.Nodes[category].GetNodeCount(false);

            m_root.Nodes[category].Nodes.Add(assetNode);
            if (ItemInserted != null)
            {
                ItemInserted(this, new ItemInsertedEventArgs<TreeNode>(position, assetNode, assetNode.Parent));
            }


        }
        /// <summary>
        /// Finds the asset's node by name under its category, then drops the category if it is left
        /// empty.
        /// </summary>
        public void RemoveAsset(string category, Home.Scene.Interfaces.Asset asset)
        {
            TreeNode assetNode = m_root.Nodes[category].Nodes[asset.Name];

            m_root.Nodes.Remove(assetNode);
            RemoveCategoryIfEmpty(category);

        }

        /// <summary>
        /// Searches each top-level branch depth first. For example, "Rain" inside bank "Weather"
        /// under ScreamBank yields "ScreamBank". A category's own title also matches itself, and
        /// the first category in tree order wins.
        /// </summary>
        public string GetRootType(string value)
        {
            foreach (TreeNode node in this.Root.Nodes)
            {
                if (BranchContainsValue(value, node))
                {
                    if (((A.IList<string>)m_rootLevelTitles).Contains(node.Text))
                    {
                        return node.Text;
                    }
                }
            }
            return null;
        }
        private void RemoveCategoryIfEmpty(string category)
        {
            if (m_root.Nodes.ContainsKey(category))
            {
                TreeNode catNode = m_root.Nodes[category];
                if (catNode.Nodes.Count == 0)
                {
                    this.Root.Nodes.RemoveByKey(category);
                }
            }
        }
        /// <summary>
        /// Children are searched before the node itself, and any match anywhere in the branch
        /// returns true.
        /// </summary>
        private bool BranchContainsValue(string value, TreeNode node)
        {
                foreach (TreeNode childNode in node.Nodes)
                {
                    if (BranchContainsValue(value, childNode))
                    {
                        return true;
                    }
                }
            
            if (node.Text == value)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This returns the array itself rather than a copy, and callers cast it to
        /// IList&lt;string&gt; to use Contains.
        /// </summary>
        public string [] RootLevelTitles
        {
            get
            {
                return m_rootLevelTitles;
            }
        }
        #region TreeAdaptor IMembers

        public void Clear()
        {
            m_root.Nodes.Clear();
        }

        /// <summary>
        /// Only the first path is dragged, as a Path&lt;TreeNode&gt;, which is the type the
        /// property-grid handlers in BankLister unpack.
        /// </summary>
        public void DoDragDrop(A.ICollection<Path<TreeNode>> items, Control control)
        {
            foreach (Path<TreeNode> item in items)
            {
                control.DoDragDrop(item, DragDropEffects.Move);
                return;
            }
        }

        /// <summary>
        /// Handlers added here are dropped, so this event and ItemRemoved never reach a subscriber.
        /// </summary>
        public event EventHandler<ItemChangedEventArgs<TreeNode>> ItemChanged
        {
            add { }
            remove { }
        }

        public event EventHandler<ItemRemovedEventArgs<TreeNode>> ItemRemoved
        {
            add { }
            remove { }
        }

        public event EventHandler<ItemInsertedEventArgs<TreeNode>> ItemInserted;

        /// <summary>
        /// Returns a copy of the child list, so later changes to the tree do not alter a list
        /// already handed out.
        /// </summary>
        public A.IEnumerable<TreeNode> GetChildren(TreeNode parent)
        {
            A.ICollection<TreeNode> list = new A.List<TreeNode>();
            foreach (TreeNode childNode in parent.Nodes)
            {
                list.Add(childNode);
            }
            return list;
        }

        /// <summary>
        /// Known top-level categories get their own icon. Any other top-level node gets the bank
        /// icon and is italic when unreferenced. Children of a known category share its icon, and
        /// only ShoutCast and MP3 children are leaves. Deeper nodes are sound leaves; if the parent
        /// bank is unreferenced they also become italic with the "invalid" icon. Bank nodes under
        /// ScreamBank are never italic; only their sounds are.
        /// </summary>
        public void GetInfo(TreeNode item, ItemInfo info)
        {
            if (item == m_root)
            // hide root node
                return;

            info.Label = item.Text;
            info.AllowLabelEdit = false;

            if (item.Parent == m_root)
            {
                if (((A.IList<string>)m_rootLevelTitles).Contains(item.Text))
                {
                    switch (item.Text)
                    {
                        case "ScreamBank":
                            info.ImageIndex = info.ImageList.Images.IndexOfKey("bank");
                            break;
                        case "ShoutCast":
                            info.ImageIndex = info.ImageList.Images.IndexOfKey("shoutcast");
                            break;
                        case "MP3":
                            info.ImageIndex = info.ImageList.Images.IndexOfKey("mp3");
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    info.ImageIndex = info.ImageList.Images.IndexOfKey("bank");
                    if (!IsSoundBankReferenced(item))
                    {
                        info.FontStyle = FontStyle.Italic;
                    }
                }
            }
            else
            {
                if (((A.IList<string>)m_rootLevelTitles).Contains(item.Parent.Name))
                {
                    switch (item.Parent.Name)
                    {
                        case "ScreamBank":
                            info.ImageIndex = info.ImageList.Images.IndexOfKey("bank");
                            break;
                        case "ShoutCast":
                            info.ImageIndex = info.ImageList.Images.IndexOfKey("shoutcast");
                            info.IsLeaf = true; ; 
                            break;
                        case "MP3":
                            info.ImageIndex = info.ImageList.Images.IndexOfKey("mp3");
                            info.IsLeaf = true; ; 
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    info.ImageIndex = info.ImageList.Images.IndexOfKey("sound");
                    info.IsLeaf = true;
                    if (!IsSoundBankReferenced(item.Parent))
                    {
                        info.FontStyle = FontStyle.Italic;
                        info.ImageIndex = info.ImageList.Images.IndexOfKey("invalid");
                    }
                }
            }
        }

        public TreeNode Root
        {
            get { return m_root; }
        }

        #endregion

        #region IReloadable Members

        public event EventHandler Reloaded;

        public void OnReloaded()
        {
            EventHandler handler = Reloaded;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

        }

        #endregion
        /// <summary>
        /// Compares node.Name with the '#'-trimmed "ref" of the "file" child of every SoundBank in
        /// the document. For example, a ref of "#Weather" marks bank "Weather" as referenced. The
        /// list is scanned on every call, and Bind must have supplied the document first.
        /// </summary>
        public bool IsSoundBankReferenced(TreeNode node)
        {
            A.IList<DomObject> ss = m_gameDocument.MasterCollection.FindType(SoundBank.Type);
            foreach (DomObject s in ss)
            {
                DomObject attribute = s.GetChild("file");
                if (attribute != null)
                {
                    string value = attribute.GetAttribute("ref").ToString().TrimStart(new char[]{'#'});
                    if (value == node.Name)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The fixed category titles. GetInfo's icon switches and BankLister's drop check both use
        /// these titles.
        /// </summary>
        private string [] m_rootLevelTitles = new string [] { "ScreamBank", "ShoutCast", "MP3" };
        TreeNode m_root;
        GameDocument m_gameDocument;
    }
}
