/*
 * Edits a list of action names as rows of `StringTreeNode` in a tree, each row edited through an
 * `ActionNodeControl` drop-down of the document's action node names. The constructor reads those
 * names, builds the model and node control, then loads the incoming value. A string selection
 * becomes one row per string, and a single string value becomes one row. The add button appends a
 * row holding the first action name, and the delete button detaches the selected rows. `GetValue`
 * turns exactly one row into a string value and any other count into a string selection.
 */
using System;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using System.Collections.Generic;
using Home.Editors.RepertoireEditor.Editors.TypeControls.Output.NodeControls;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;

using RepertoireData = Home.Editors.RepertoireEditor.Repertoire;

namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Output
{
	public partial class SpawnActionControl : UserControl
	{
		public SpawnActionControl(Document document, object value)
		{
			InitializeComponent();
			this.AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowOnly;
            
			// Names are read before `InitializeTree` because the drop-down control copies them at
			// creation. `InitializeTree` must run before `Initialize`, which adds rows to
			// `m_model`.
			m_actionNames = document.NodeNamesOfType(ActionModule.Metadata.s_type);
			InitializeTree();
			Initialize(value);
        }

        public void InitializeTree()
        {
			m_model = new TreeModel();
            m_treeView.Model = m_model;
			m_actionDropDown = new ActionNodeControl(m_actionNames);
			// Column 0 is the single tree column. `DataPropertyName` "Value" binds the editor to
			// `StringTreeNode.Value`.
			m_actionDropDown.Column = 0;
            m_actionDropDown.DataPropertyName = "Value";
			m_actionDropDown.EditEnabled = true;
            m_treeView.NodeControls.Add(m_actionDropDown);
        }

		public void Initialize(object value)
		{
			if (value != null)
			{
				DomNode node = value.As<DomNode>();

                // A value of neither type adds no rows.
                if (node.Is<RepertoireData.SchemaTypes.StringSelectionValueType>())
				{
					RepertoireData.SchemaTypes.StringSelectionValueType selectionValue = node.As<RepertoireData.SchemaTypes.StringSelectionValueType>();
					foreach (string action in selectionValue.Value)
					{
						StringTreeNode actionNode = new StringTreeNode(action);
						m_model.Nodes.Add(actionNode);
					}
				}
                if (node.Is<RepertoireData.SchemaTypes.StringValueType>())
				{
					RepertoireData.SchemaTypes.StringValueType val = node.As<RepertoireData.SchemaTypes.StringValueType>();
					StringTreeNode actionNode = new StringTreeNode(val.Value);
					m_model.Nodes.Add(actionNode);
				}
			}
		}

		void m_deleteButton_Click(object sender, EventArgs e)
		{	
			//Remove from the model
			TreeNodeAdv[] selectedNodes = new TreeNodeAdv[m_treeView.SelectedNodes.Count];
			m_treeView.SelectedNodes.CopyTo(selectedNodes,0);
			foreach( TreeNodeAdv nodeAdv in selectedNodes)
			{
				if(nodeAdv != null)
				{
					Node node = nodeAdv.Tag as Node;
					// Clearing `Parent` detaches the row from the model, which removes it from the
					// tree.
					node.Parent = null;
				}
			}
		}

		void m_addButton_Click(object sender, EventArgs e)
		{
			// With no action names in the document, add does nothing.
			if (m_actionNames.Length > 0)
			{
				StringTreeNode newNode = new StringTreeNode(m_actionNames[0]);
				m_model.Nodes.Add(newNode);
			}
		}

		public RepertoireData.SchemaTypes.RepertoireValueType Value
		{
			get { return GetValue(); }
		}

		public RepertoireData.SchemaTypes.RepertoireValueType GetValue()
		{
			RepertoireData.SchemaTypes.RepertoireValueType value = null;

			// One row gives a plain string value. For example, 3 rows give a selection of 3
			// strings, and 0 rows give an empty selection.
			if(m_model.Nodes.Count == 1)
			{
				RepertoireData.SchemaTypes.StringValueType stringValue = new DomNode(Schema.stringValueType.Type).As<RepertoireData.SchemaTypes.StringValueType>();

				StringTreeNode optionNode = (StringTreeNode)m_model.Nodes[0];

                stringValue.Value = optionNode.Value;

				value = stringValue;
			}
			else
			{
				RepertoireData.SchemaTypes.StringSelectionValueType newValue = new DomNode(Schema.stringSelectionValueType.Type).As<RepertoireData.SchemaTypes.StringSelectionValueType>();
				List<string> options = new List<string>();
				foreach (Node node in m_model.Nodes)
				{
					// Exact type check, so only `StringTreeNode` rows contribute strings.
					if (node.GetType() == typeof(StringTreeNode))
					{
						StringTreeNode optionNode = (StringTreeNode)node;
						options.Add(optionNode.Value);
					}
				}

				newValue.Value = options.ToArray();
				value = newValue;
			}

			return value;
		}

		private ActionNodeControl m_actionDropDown;
		private string[] m_actionNames;
		private TreeModel m_model;
	}

	/// <summary>
	/// Tree row holding one action name; its `Value` property is the one the node control's
	/// `DataPropertyName` binds to.
	/// </summary>
	public class StringTreeNode : Node
	{
		public StringTreeNode(string value)
		{
			m_value = value;
		}

		public string Value
		{
			get { return m_value; }
			set{ m_value = value;}
		}
		private string m_value;
	}
}
