/*
 * Keeps a tree of sound sources (SCREAM banks, MP3 assets and streamed URI assets) in step with
 * the active GameDocument, and lets a leaf be dragged onto one property of the selected object.
 * Init builds the tree control, its image list and the property-grid drag hooks. Bind swaps the
 * subscribed document, and DocumentRead triggers a full Unload and Load. ChildInserted and
 * ChildRemoved then add or remove single entries. After each change the tree is shown again by
 * rebinding m_treeControlAdaptor to the same BankTreeAdaptor and selection. GetRootType exposes
 * the category lookup that AmbientSound uses to fill its "sound_type" attribute.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Pridaren.Dom.Editors;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;
using Pridaren.Controls.PropertyEditing;
using Home.Scene.Interfaces;
using Pridaren.Dom;
using Game_Dom = Pridaren.Dom.Editors.DomEditor;
using SceneEditor.Properties;
using System.Drawing;
using System.Collections;
using System.Xml.XPath;
using System.IO;
using System.Resources;
using System.Reflection;
using SceneEditor.Elements;
using Pridaren.Dom.Rendering;
using Pridaren.Dom.Internal;
using Home.Core;
namespace SceneEditor.Sound
{
    /// <summary>
    ///  Gets the list of Banks and compiled sound events from the DOM
    /// </summary>
    public class BankLister : Game_Dom, ICommandClient
    {
        /// <summary>
        /// Selection of tree paths that m_treeControlAdaptor is bound to together with
        /// m_treeAdaptor on every rebind.
        /// </summary>
        private Selection<Belravel.Atf.Path<TreeNode>> m_selection;
        BankTreeAdaptor m_treeAdaptor;
        Belravel.Atf.Controls.TreeControl m_treeControl;
        TreeControlAdaptor<TreeNode> m_treeControlAdaptor;
        /// <summary>
        /// The document whose master collection events are subscribed. It is null until the first
        /// Bind, which is why Bind checks it before unsubscribing.
        /// </summary>
        GameDocument m_gameDocument;
        ICommandService m_commandService;

        protected override bool Init(PluginDictionary plugins)
        {
            m_selection = new Selection<Path<TreeNode>>();
            IControlHostService controlHostService = plugins.GetPlugin<IControlHostService>();
            IControlService controlService = plugins.GetPlugin<IControlService>();
            m_commandService = plugins.GetPlugin<ICommandService>();

            m_treeControl = new Belravel.Atf.Controls.TreeControl();
            m_treeControl.Name = "Sound Sources";
            m_treeControl.AllowDrop = true;

            // register our control instance (which we want to be flipped into context)
            controlHostService.RegisterControl(m_treeControl, StandardControlGroup.Center, this);

            Pridaren.Dom.Editors.DomPropertyEditor propertyEditor = plugins.GetPlugin<Pridaren.Dom.Editors.DomPropertyEditor>();

            propertyEditor.PropertyGrid.AllowDrop = true;
            propertyEditor.PropertyGrid.PropertyGridDragOver += new DragEventHandler(propertyGrid_DragOver);
            propertyEditor.PropertyGrid.PropertyGridDragDrop += new DragEventHandler(propertyGrid_DragDrop);
            m_treeControl.MouseUp += new MouseEventHandler(treeControl_MouseUp);
            m_treeControl.KeyUp +=new KeyEventHandler(treeControl_KeyUp);

            m_treeControl.ShowRoot = false;

            // These image keys are the ones BankTreeAdaptor.GetInfo looks up by name, so renaming
            // one here leaves its nodes without an icon.
            m_treeControl.ImageList = new ImageList();
            m_treeControl.ImageList.Images.Add("bank", Properties.Resources.sound_bank);
            m_treeControl.ImageList.Images.Add("sound", Properties.Resources.note);
            m_treeControl.ImageList.Images.Add("invalid", Properties.Resources.invalid_sound);
            m_treeControl.ImageList.Images.Add("mp3", Properties.Resources.mp3);
            m_treeControl.ImageList.Images.Add("shoutcast", Properties.Resources.shoutcast);

            m_treeControlAdaptor = new TreeControlAdaptor<TreeNode>(m_treeControl);
            m_treeControlAdaptor.Bind(m_treeAdaptor, m_selection);
            
            // The adaptor is given its document only later, in Bind, and IsSoundBankReferenced
            // needs that document.
            m_treeAdaptor = new BankTreeAdaptor();
            RegisterCommands(plugins);

            return base.Init(plugins);
        }

        /// <summary>
        /// Loads the lister with Banks and Sound Events from the DOM
        /// </summary>
        protected void Load()
        {
            // add all the  playable compiled sound events as leaves
            IList<DomObject> ss = m_gameDocument.MasterCollection.FindType(ScriptedAsset.Type);
            // The three checks are independent ifs, so an object that matches more than one of
            // them is added under each matching category.
            foreach (DomObject s in ss)
            {
                string source = s.GetAttribute("source").ToString();
                if (source.EndsWith(".bnk"))
                {
                    source = Path.ChangeExtension(source, ".bank");
                    // A leading '#' is trimmed, so "#Weather" becomes bank "Weather". RemoveBank
                    // and GetBank use that same key.
                    string name = s.GetAttribute("name").ToString().TrimStart(new char[]{'#'});

                    Uri baseUrl = new Uri(source);
                    string filename = baseUrl.LocalPath;
                    m_treeAdaptor.AddBank(name, filename);
                }
                if (source.EndsWith(".mp3"))
                {
                    m_treeAdaptor.AddAsset("MP3", s.CreateInterface<ScriptedAsset>());
                }
                // Streamed assets are filed under their own SoundType, so an unfamiliar type opens
                // a new top-level category.
                if (s.CanCreateInterface<SoundUriAsset>())
                {
                    SoundUriAsset asset = s.CreateInterface<SoundUriAsset>();
                    m_treeAdaptor.AddAsset(asset.SoundType, asset);
                }            
            }
            m_treeControlAdaptor.Bind(m_treeAdaptor, m_selection); 
        }

        /// <summary>
        /// Unloads the lister
        /// A temporary measure
        /// </summary>
        protected void Unload()
        {
            // Only the tree nodes are cleared, and no removal event is raised.
            m_treeAdaptor.Clear();
        }
        /// <summary>
        /// The tree is cleared first so nodes from a previously bound document do not remain.
        /// Handlers on the previously bound document are detached before new ones are attached,
        /// so binding the same document twice subscribes once.
        /// </summary>
        protected override void Bind()
        {
            // The tree is cleared here but not refilled; it fills again when the new document
            // raises DocumentRead or when assets are inserted.
            Unload();
            if (m_gameDocument != null)
            {
                m_gameDocument.MasterCollection.ChildInserted -= new EventHandler<ChildEventArgs>(game_ChildInserted);
                m_gameDocument.MasterCollection.ChildRemoved -= new EventHandler<ChildEventArgs>(game_ChildRemoved);
                m_gameDocument.DocumentRead -= new EventHandler(m_gameDocument_DocumentRead);
            }
            m_gameDocument = Context as GameDocument;
            m_gameDocument.MasterCollection.ChildInserted += new EventHandler<ChildEventArgs>(game_ChildInserted);
            m_gameDocument.MasterCollection.ChildRemoved += new EventHandler<ChildEventArgs>(game_ChildRemoved);
            m_gameDocument.DocumentRead += new EventHandler(m_gameDocument_DocumentRead);
            m_treeAdaptor.Bind(m_gameDocument);
            m_treeControlAdaptor.Bind(m_treeAdaptor, m_selection);
            base.Bind();
        }
        /// <summary>
        /// Unload runs before Load so a re-read document does not add its banks and assets a second
        /// time.
        /// </summary>
        void m_gameDocument_DocumentRead(object sender, EventArgs e)
        {
            Unload();
            Load();
        }

        protected override DomEditorContext SelectContext(IEnumerable<DomEditorContext> openContexts)
        {
            return base.SelectContext(openContexts);
        }
        /// <summary>
        /// Returns the category title ("ScreamBank", "ShoutCast" or "MP3") whose branch holds a
        /// node with this text, or null if none does.
        /// </summary>
        public string GetRootType(string value)
        {
            return m_treeAdaptor.GetRootType(value);
        }
        /// <summary>
        /// Each compiled asset is placed by its source extension. A bank is added only if no bank
        /// of that name exists, while an MP3 is added on every insert.
        /// </summary>
        protected void game_ChildInserted(object sender, ChildEventArgs e)
        {
            if (Asset.Type.IsAssignableFrom(e.NewChild.Type)) // compiled audio 
            {
                string source = e.NewChild.GetAttribute("source").ToString();
                if (source.EndsWith(".bnk"))
                {
                    source = Path.ChangeExtension(source, ".bank");
                    Uri baseUrl = new Uri(source);
                    string uri =  baseUrl.LocalPath;
                    string name = e.NewChild.GetAttribute("name").ToString().TrimStart(new char[]{'#'});
                    // avoid duplicates
                    if (m_treeAdaptor.GetBank(name) == null)
                    {
                        m_treeAdaptor.AddBank(name, uri);
                        m_treeControlAdaptor.Bind(m_treeAdaptor, m_selection);
                    }
                }
                else if (source.EndsWith(".mp3"))
                {
                    Uri baseUrl = new Uri(source);
                    string uri = baseUrl.LocalPath;
                    m_treeAdaptor.AddAsset("MP3", e.NewChild.CreateInterface<Asset>());
                    m_treeControlAdaptor.Bind(m_treeAdaptor, m_selection);
                }
            }

            else if (SoundBank.Type.IsAssignableFrom(e.NewChild.Parent.Type))
            {
                foreach (TreeNode t in m_treeAdaptor.Root.Nodes)
                {
                    if (t.Name == "ScreamBank")
                    {
                        m_treeControlAdaptor.Refresh(t);
                    }
                }
            }
        }
        /// <summary>
        /// The removed object arrives in e.NewChild. The SoundBank-parent check is a separate if,
        /// so it also runs after an asset branch.
        /// </summary>
        protected void game_ChildRemoved(object sender, ChildEventArgs e)
        {
            if (Asset.Type.IsAssignableFrom(e.NewChild.Type)) // compiled audio
            {
                // Unlike the insert path, the extension is not changed here; the bank is found by
                // its '#'-trimmed name only.
                Uri p = new Uri(e.NewChild.GetAttribute("source").ToString());
                if (p.ToString().EndsWith(".bnk"))
                {
                    string name = e.NewChild.GetAttribute("name").ToString().TrimStart(new char[]{'#'});

                    if (m_treeAdaptor.GetBank(name) != null)
                    {
                        m_treeAdaptor.RemoveBank(name);
                        m_treeControlAdaptor.Bind(m_treeAdaptor, m_selection);
                    }
                }
                else if (p.ToString().EndsWith(".mp3"))
                {
                    m_treeAdaptor.RemoveAsset("MP3", e.NewChild.CreateInterface<Asset>());
                    m_treeControlAdaptor.Bind(m_treeAdaptor, m_selection);                   
                }
            }
            else if (SoundUriAsset.Type.IsAssignableFrom(e.NewChild.Type)) //streamed audio
            {
                SoundUriAsset a = e.NewChild.CreateInterface<SoundUriAsset>();
                m_treeAdaptor.RemoveAsset(a.SoundType, a);
                m_treeControlAdaptor.Bind(m_treeAdaptor, m_selection);
            }
            if (SoundBank.Type.IsAssignableFrom(e.NewChild.Parent.Type))
            {
                foreach (TreeNode t in m_treeAdaptor.Root.Nodes)
                {
                    if (t.Name == "ScreamBank")
                    {
                        m_treeControlAdaptor.Refresh(t);
                    }
                }
            }
        }

        /// <summary>
        /// This writes the dropped node's text into the property under the cursor. It does so only
        /// when that property's name equals the display name of the drop attribute of the single
        /// selected object's type, and it then marks the document dirty.
        /// </summary>
        private void propertyGrid_DragDrop(object sender, DragEventArgs e)
        {
            // Unpack the transferred childPath
            Path<TreeNode> path = e.Data.GetData(typeof(Path<TreeNode>)) as Path<TreeNode>;
            if (path == null)
                return;

            // Let's do one insertion at a time
            if (m_gameDocument.Selection.Count != 1)
                return;

            if (path.Last.Text != null) 
            {
                // DragEventArgs coordinates are in screen space, so they are converted to grid
                // client space before the hit test.
                Point screenPoint = new Point(e.X, e.Y);
                PropertyGridView pg = sender as PropertyGridView;
                System.ComponentModel.PropertyDescriptor attribute = pg.GetDescriptorAt(pg.PointToClient(screenPoint));
                if (attribute != null && attribute.Name == GetDroppableAttributeDisplayName(m_gameDocument.Selection[0].Last.Type))
                {
                    attribute.SetValue(m_gameDocument.Selection[0].Last, path.Last.Text);
                    m_gameDocument.Dirty = true;
                }
            }
        }

        /// <summary>
        /// The effect starts as None and is raised to All only after every check passes. Those
        /// checks are: a tree path is carried, exactly one object is selected, the node has no
        /// children and is not a category title, and the cursor is over the drop attribute.
        /// </summary>
        private void propertyGrid_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;

            // Unpack the transferred childPath
            Path<TreeNode> path = e.Data.GetData(typeof(Path<TreeNode>)) as Path<TreeNode>;
            if (path == null)
                return;

            // Let's do one insertion at a time
            if (m_gameDocument.Selection.Count != 1)
                return;

            // Banks with visible sounds have children, so only sound and asset leaves pass this
            // check.
            if (path.Last.FirstNode != null)
                return;

            // An empty category has no children, so its title is rejected here instead.
            if (((IList<string>)m_treeAdaptor.RootLevelTitles).Contains(path.Last.Text))
                return;

            PropertyGridView pg = sender as PropertyGridView;
            Point screenPoint = new Point(e.X, e.Y);
            System.ComponentModel.PropertyDescriptor attribute = pg.GetDescriptorAt(pg.PointToClient(screenPoint));
            if (CanDropSound(m_gameDocument.Selection[0].Last.Type)
                && attribute != null && attribute.Name == GetDroppableAttributeDisplayName(m_gameDocument.Selection[0].Last.Type))
            {
                e.Effect = DragDropEffects.All;
            }
        }
        private void treeControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
            
                // The mouse position is relative to the tree control and is turned into screen
                // coordinates for the context menu.
                Point screenPoint = new Point(e.X, e.Y);
                object item = m_treeControlAdaptor.GetItemAt(screenPoint);
                List<object> commands = new List<object>();
                // The menu always offers only the ShoutCast command, wherever the click lands.
                commands.Add(Command.kAddShoutCastUri);
                Point contextScreenPoint = m_treeControl.PointToScreen(screenPoint);
                m_commandService.RunContextMenu(commands, contextScreenPoint);

            }
        }
        private void treeControl_KeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// True when the type's drop annotation names an attribute that the type actually declares.
        /// </summary>
        private bool CanDropSound(DomComplexType type)
        {
            string attributeName = GetDroppableAttribute(type);
            if (type.GetAttribute(attributeName) != null)
                return true;
            return false;
        }
        private string GetDroppableAttribute(DomComplexType type)
        {
            // Reads the "attribute" value of the "sceneeditor.sound.acceptdrop" annotation on the
            // type.
            return type.FindAnnotation("sceneeditor.sound.acceptdrop", "attribute");
        }
        /// <summary>
        /// Walks from the type up through its base types. It returns the displayName of the first
        /// "pridaren.dom.editors.attribute" annotation whose name matches the drop attribute, so
        /// the most derived match wins. If none matches it returns "".
        /// </summary>
        private string GetDroppableAttributeDisplayName(DomComplexType type)
        {
            string attributeName = GetDroppableAttribute(type);
            DomComplexType t = type;
            while (t != null)
            {
                foreach (System.Xml.XmlNode node in t.Annotation)
                {
                    if (node.Name == "pridaren.dom.editors.attribute")
                    {
                        System.Xml.XmlNode nameNode = node.Attributes.GetNamedItem("name");
                        if (nameNode != null && nameNode.Value == attributeName)
                        {
                            System.Xml.XmlNode dispNameNode = node.Attributes.GetNamedItem("displayName");
                            if (dispNameNode != null)
                                return dispNameNode.Value;
                        }
                    }
                }

                t = t.BaseType;
            }
            return "";
        }
        #region Commands
        private enum Command
        {
            kAddShoutCastUri
        };
        void RegisterCommands(PluginDictionary plugins)
        {
            ICommandService commandService = plugins.GetPlugin<ICommandService>();
            // It is registered with no menu or group and with this as the client, so the command
            // service calls CanDoCommand and DoCommand here.
            CommandServices.RegisterCommand(commandService, Command.kAddShoutCastUri, null, null, "Add ShoutCast URI", "Adds a ShoutCast stream to the scene's sound sources", this);
        }
        /// <summary>
        /// Only the ShoutCast command is handled, and it is always enabled.
        /// </summary>
        public bool CanDoCommand(object commandTag)
        {
            if (commandTag is Command)
            {
                Command c = (Command)commandTag;
                if (c == Command.kAddShoutCastUri)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// On OK, creates a SoundUriAsset named after the entered URI with SoundType "ShoutCast".
        /// It is stored in the active document's "assetFolder" child and added under the
        /// "ShoutCast" category of the tree.
        /// </summary>
        public void DoCommand(object commandTag)
        {
            if (commandTag is Command)
            {
                Command c = (Command)commandTag;
                if (c == Command.kAddShoutCastUri)
                {
                    AddUri addUriForm = new AddUri();
                    DialogResult result = addUriForm.ShowDialog();
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        IAssetFolder assetFolder = DomDocument.ActiveDocument.MasterCollection.RootDomObject.GetChild("assetFolder").CreateInterface<IAssetFolder>();
                        SoundUriAsset asset = new DomObject(SoundUriAsset.Type).CreateInterface<SoundUriAsset>();
                        asset.Uri = addUriForm.UriText;
                        asset.SourceUri = new DomUri(asset.Uri);
                        asset.SoundType = "ShoutCast";
                        asset.Name = asset.Uri;

                        assetFolder.Assets.Add(asset);
                        m_treeAdaptor.AddAsset("ShoutCast", asset);
                        m_treeControlAdaptor.Bind(m_treeAdaptor, m_selection);
                    }
                }
            }
        }
        /// <summary>
        /// Command state is never changed.
        /// </summary>
        public void UpdateCommand(object commandTag, CommandState state)
        {
        }
        #endregion
    }
}
