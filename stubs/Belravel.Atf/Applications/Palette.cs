// Stand-in for the outside Belravel.Atf framework: the palette (IPaletteService, IPaletteClient, ItemInfo,
// NodeTypePaletteItem, PaletteService: a categorised list of items that clients describe and convert into
// objects to drag into editors). Written from this project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Belravel.Atf.Dom;

namespace Belravel.Atf.Applications
{
    /// <summary>
    /// Items are grouped in a tree under one root node per category name, created on first use.
    /// Each item keeps its client and tree node in m_items, so RemoveItem detaches the node.
    /// Dragging a node starts a copy-or-move drag of whatever the item's client converts it to, and
    /// no drag starts when that is null. For a NodeTypePaletteItem the named 16-pixel image is
    /// added once to the shared image list before the client fills an ItemInfo, whose label,
    /// description and image index dress the node; a null label falls back to the item's ToString.
    /// </summary>
    public interface IPaletteService
    {
        void AddItem(object item, string categoryName, IPaletteClient client);

        void RemoveItem(object item);
    }

    public interface IPaletteClient
    {
        void GetInfo(object item, ItemInfo info);

        object Convert(object item);
    }

    /// <summary>How an item is shown in a list or tree.</summary>
    public class ItemInfo
    {
        public ItemInfo()
        {
            ImageIndex = -1;
            StateImageIndex = -1;
            IsLeaf = true;
        }

        public ItemInfo(ImageList imageList)
            : this()
        {
            ImageList = imageList;
        }

        public string Label { get; set; }

        public string Description { get; set; }

        public int ImageIndex { get; set; }

        public int StateImageIndex { get; set; }

        public ImageList ImageList { get; set; }

        public ImageList StateImageList { get; set; }

        public bool IsLeaf { get; set; }

        public bool IsExpandedInView { get; set; }

        public bool AllowLabelEdit { get; set; }

        /// <summary>Whether the item may be selected; true by default.</summary>
        public bool AllowSelect { get; set; } = true;

        /// <summary>The colour the label is drawn in; empty for the control's own.</summary>
        public System.Drawing.Color FontColour { get; set; }

        public bool Checked { get; set; }

        /// <summary>Whether the item shows a check box (its state in Checked).</summary>
        public bool HasCheck { get; set; }

        public FontStyle FontStyle { get; set; }
    }

    public class NodeTypePaletteItem
    {
        public NodeTypePaletteItem(DomNodeType nodeType, string name, string description, string imageName)
        {
            NodeType = nodeType;
            Name = name;
            Description = description;
            ImageName = imageName;
        }

        public DomNodeType NodeType { get; private set; }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public string ImageName { get; private set; }
    }

    /// <summary>The palette as a tree docked at the left; items are dragged out as their client converts them.</summary>
    [Export(typeof(IPaletteService))]
    [Export(typeof(PaletteService))]
    [Export(typeof(IInitializable))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PaletteService : IPaletteService, IInitializable, IControlHostClient
    {
        private readonly IControlHostService m_controlHostService;
        private readonly TreeView m_tree = new TreeView();
        private readonly ImageList m_images = new ImageList();
        private readonly Dictionary<object, KeyValuePair<IPaletteClient, TreeNode>> m_items = new Dictionary<object, KeyValuePair<IPaletteClient, TreeNode>>();

        [ImportingConstructor]
        public PaletteService(IControlHostService controlHostService)
        {
            m_controlHostService = controlHostService;
            m_tree.ImageList = m_images;
            m_tree.ItemDrag += TreeItemDrag;
        }

        public IEnumerable<object> Items
        {
            get { return m_items.Keys; }
        }

        public void Initialize()
        {
            m_controlHostService.RegisterControl(m_tree, new ControlInfo("Palette", "Creates new items by dragging them into the editor", StandardControlGroup.Left), this);
        }

        public void AddItem(object item, string categoryName, IPaletteClient client)
        {
            TreeNode category = m_tree.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == categoryName);
            if (category == null)
            {
                category = m_tree.Nodes.Add(categoryName ?? string.Empty);
            }
            NodeTypePaletteItem typeItem = item as NodeTypePaletteItem;
            if (typeItem != null && typeItem.ImageName != null && !m_images.Images.ContainsKey(typeItem.ImageName))
            {
                Image image = ResourceUtil.GetImage16(typeItem.ImageName);
                if (image != null)
                {
                    m_images.Images.Add(typeItem.ImageName, image);
                }
            }
            ItemInfo info = new ItemInfo(m_images);
            client.GetInfo(item, info);
            TreeNode node = category.Nodes.Add(info.Label ?? item.ToString());
            node.ToolTipText = info.Description;
            node.ImageIndex = node.SelectedImageIndex = info.ImageIndex;
            node.Tag = item;
            m_items[item] = new KeyValuePair<IPaletteClient, TreeNode>(client, node);
        }

        public void RemoveItem(object item)
        {
            KeyValuePair<IPaletteClient, TreeNode> pair;
            if (m_items.TryGetValue(item, out pair))
            {
                m_items.Remove(item);
                pair.Value.Remove();
            }
        }

        /// <summary>The object a palette item becomes, as its client makes it.</summary>
        public object Convert(object item)
        {
            KeyValuePair<IPaletteClient, TreeNode> pair;
            return m_items.TryGetValue(item, out pair) ? pair.Key.Convert(item) : null;
        }

        private void TreeItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNode node = e.Item as TreeNode;
            if (node == null || node.Tag == null)
            {
                return;
            }
            object converted = Convert(node.Tag);
            if (converted != null)
            {
                m_tree.DoDragDrop(new DataObject(new object[] { converted }), DragDropEffects.Copy | DragDropEffects.Move);
            }
        }

        void IControlHostClient.Activate(Control control)
        {
        }

        void IControlHostClient.Deactivate(Control control)
        {
        }

        bool IControlHostClient.Close(Control control)
        {
            return true;
        }
    }
}
