/*
 * Model node for the outliner tree, carrying the name, type label, icon and tooltip that the tree
 * view displays, plus the circuit that a double-click reports.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Aga.Controls.Tree;

namespace Home.Editors.RepertoireEditor.Navigation.TreeView
{
    public class TreeViewOutlinerNode : Aga.Controls.Tree.Node
    {
        #region Fields

        private string m_name;
        private string m_type;
        private Image m_icon;
        private string m_toolTip;
        /// <summary>
        /// Set by the outliner after construction; it is null until then.
        /// </summary>
        Circuit m_circuit;

        #endregion

        #region Properties

        /// <summary>
        /// Read by the name text column through its bound property name.
        /// </summary>
        public override string Name
        {
            get { return m_name; }
        }

        public string Type
        {
            get { return m_type; }
        }

        public Image NodeIcon
        {
            get { return m_icon; }
        }

        public string ToolTip
        {
            get { return m_toolTip; }
            set { m_toolTip = value; }
        }

        public Circuit Circuit
        {
            get { return m_circuit; }
            set { m_circuit = value; }
        }

        #endregion

        #region Construction

        /// <summary>
        /// The name also becomes the base node's text, which searches match against; the tooltip
        /// starts empty.
        /// </summary>
        public TreeViewOutlinerNode(string name, string type, Image icon)
            : base(name)
        {
            m_circuit = null;

            m_name = name;
            m_type = type;
            m_icon = icon;
            m_toolTip = string.Empty;

        }

        #endregion
    }
}
