/*
 * Edits a list of booleans as flat rows of a tree model, each row a BooleanTreeNode changed
 * through a true/false drop-down. Construction builds the model and then loads the existing
 * values. The add button appends a false row and the delete button detaches the selected rows.
 * GetValue reads the root rows in order into a new BooleanSelectionValueType.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Aga.Controls.Tree;
using Belravel.Atf.Dom;

using Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Base;

namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
    using Repertoire.SchemaTypes;
    using Belravel.Atf.Adaptation;
    public partial class BooleanSelectionControl : UserControl, IValueControl
    {
        /// <summary>
        /// Only its root nodes are read back; the list is flat.
        /// </summary>
        private TreeModel m_model;

        public BooleanSelectionControl(object value)
        {
            InitializeComponent();
            // Must precede Initialize, which adds rows to m_model.
            InitializeTree();
            Initialize(value);
        }

        public void InitializeTree()
        {
            m_model = new TreeModel();
            // The row editor offers only these two choices.
            m_nodeComboBox.DropDownItems = new object[] { true, false };
            m_treeView.Model = m_model;
        }

        public void Initialize(object value)
        {
            // A null value leaves the list empty.
            if (value != null)
            {
                DomNode dn = value.As<DomNode>();
                BooleanSelectionValueType bValue = dn.As<BooleanSelectionValueType>();

                foreach (bool b in bValue.Value)
                {
                    BooleanTreeNode node = new BooleanTreeNode(b);
                    m_model.Nodes.Add(node);
                }
            }
        }

        private void m_deleteButton_Click(object sender, EventArgs e)
        {
            // The selection is copied first, so the loop does not walk the live collection while
            // rows are removed.
            TreeNodeAdv[] nodes = new TreeNodeAdv[m_treeView.SelectedNodes.Count];
            m_treeView.SelectedNodes.CopyTo(nodes, 0);

            // Clearing Parent removes the row from the model.
            foreach (TreeNodeAdv tn in nodes)
                if (tn != null)
                    (tn.Tag as Node).Parent = null;
        }

        private void m_addButton_Click(object sender, EventArgs e)
        {
            // New rows start as false.
            BooleanTreeNode newNode = new BooleanTreeNode(false);
            m_model.Nodes.Add(newNode);
        }

        public RepertoireValueType GetValue()
        {
            BooleanSelectionValueType bValue = new DomNode(Schema.booleanSelectionValueType.Type).As<BooleanSelectionValueType>();
            List<bool> values = new List<bool>();

            foreach (Node n in m_model.Nodes)
            {
                // The exact type is compared, so nodes of any other type are skipped.
                if (n.GetType() == typeof(BooleanTreeNode))
                {
                    BooleanTreeNode btn = (BooleanTreeNode)n;
                    values.Add(btn.Value);
                }
            }

            // An empty model gives an empty array.
            bValue.Value = values.ToArray();
            return bValue;
        }

        public RepertoireValueType Value
        {
            // Each read builds a new value node.
            get { return GetValue(); }
        }
    }
}
