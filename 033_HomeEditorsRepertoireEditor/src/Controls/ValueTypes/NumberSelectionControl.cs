/*
 * Edits a list of floats as rows of a tree view, one NumberTreeNode per number, and turns the rows
 * back into a NumberSelectionValueType. The constructor must run InitializeTree before Initialize,
 * because loading adds nodes to m_model. The add and delete toolbar buttons change m_model
 * directly, and Value reads it back on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Base;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Home.Editors.RepertoireEditor.Controls.ValueTypes.Selection.NodeControls;

namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
	public partial class NumberSelectionControl : UserControl, IValueControl
	{
		private TreeModel m_model;
		private NumericNodeControl m_nodeControl;

		public NumberSelectionControl( object value )
		{
			InitializeComponent();
			InitializeTree();
			Initialize( value );
		}
		
		public void InitializeTree()
		{
			m_model = new TreeModel();
			m_treeView.Model = m_model;

			m_nodeControl = new NumericNodeControl( typeof( float ), 0, 10000, 2 );
			m_nodeControl.Column = 0;
			// The node control reads and edits the Value property of each NumberTreeNode in column
			// 0.
			m_nodeControl.DataPropertyName = "Value";
			m_nodeControl.EditEnabled = true;

			m_treeView.NodeControls.Add( m_nodeControl );
		}

		public void Initialize( object value )
		{
			if (value != null)
			{
				// A non-null value is expected to adapt to a NumberSelectionValueType, and its
				// numbers become rows in their stored order.
				DomNode node = value.As<DomNode>();
				NumberSelectionValueType attribute = node.As<NumberSelectionValueType>();
				foreach (float number in attribute.Value)
				{
					float numberValue = (float)number;
					NumberTreeNode numberNode = new NumberTreeNode( numberValue );
					m_model.Nodes.Add( numberNode );
				}
			}
		}

		private void m_deleteButton_Click( object sender, EventArgs e )
		{
			// Selected nodes are copied to an array first, because detaching a node from its
			// parent changes the selection while it is being walked.
			TreeNodeAdv[] nodes = new TreeNodeAdv[m_treeView.SelectedNodes.Count];
			m_treeView.SelectedNodes.CopyTo( nodes, 0 );

			foreach (TreeNodeAdv node in nodes)
			{
				if (node != null)
				{
					(node.Tag as Node).Parent = null;
				}
			}
		}

		private void m_addButton_Click( object sender, EventArgs e )
		{
			NumberTreeNode node = new NumberTreeNode( 0 );
			m_model.Nodes.Add( node );
		}

		public RepertoireValueType GetValue()
		{
			var repValue = new DomNode( Schema.numberSelectionValueType.Type ).As<NumberSelectionValueType>();
			List<float> lst = new List<float>();

			// Only top-level nodes of exactly NumberTreeNode type are read, in row order. An empty
			// tree gives an empty array.
			foreach (Node subValue in m_model.Nodes)
			{
				if (subValue.GetType() == typeof( NumberTreeNode ))
				{
					NumberTreeNode node = (NumberTreeNode)subValue;
					lst.Add( node.Value );
				}
			}

			repValue.Value = lst.ToArray();
			return repValue;
		}

		#region IValueControl Members

		public RepertoireValueType Value
		{
			get { return GetValue(); }
		}

		#endregion
	}
}
