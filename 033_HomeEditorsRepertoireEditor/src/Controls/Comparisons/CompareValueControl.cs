/*
 * Builds an editing panel for a two-sided comparison: a left value picker, a comparison-type
 * picker and a right value picker, stacked top to bottom in a flow panel. The constructor adapts
 * the incoming object to a CompareValueType to seed all three children, or leaves them empty when
 * it is null. Whenever the panel resizes, the control sets its own height to the sum of its three
 * children's heights. Callers read LHValue, ComparisonType and RHValue after editing ends, and
 * each one forwards the matching child's current selection.
 */
using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using Home.Editors.RepertoireEditor.Controls.ValueTypes;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;

namespace Home.Editors.RepertoireEditor.Controls.Comparisons
{
    public class CompareValueControl : UserControl
    {
        ValueSelectControl m_lhControl;
        ValueSelectControl m_rhControl;
        ComparisonTypeControl m_comparisonControl;
        public CompareValueControl(object value)
        {
            InitializeComponent();

            // These defaults apply when no existing comparison is passed in. The empty string
            // makes ComparisonTypeControl keep its first entry.
            object lhValue = null;
            object rhValue = null;
            string comparisonType = string.Empty;

            if (value != null)
            {
                // A non-null value is expected to adapt to a DomNode, and that node to a
                // CompareValueType, because both results are used directly.
                DomNode node = value.As<DomNode>();
                CompareValueType compareValue = node.As<CompareValueType>();
                lhValue = compareValue.LHValue;
                rhValue = compareValue.RHValue;
                comparisonType = compareValue.ComparisonType;
            }

            m_lhControl = new ValueSelectControl("LH Value", lhValue);

            m_lhControl.Show();

            m_rhControl = new ValueSelectControl("RH Value", rhValue);

            m_rhControl.Show();

            // The panel fills this control and grows or shrinks with its contents, so its Resize
            // event is the signal to recompute this control's height.
            this.m_flowLayoutPanel.Resize += this.m_flowLayoutPanel_Resize;
            
            m_comparisonControl = new ComparisonTypeControl(comparisonType);

            m_comparisonControl.Show();

            // The insertion order sets the top-down visual order: LH value, then comparison type,
            // then RH value.
            m_flowLayoutPanel.Controls.Add(m_lhControl);
            m_flowLayoutPanel.Controls.Add(m_comparisonControl);
            m_flowLayoutPanel.Controls.Add(m_rhControl);

        }

        private void m_flowLayoutPanel_Resize(object sender, EventArgs e)
        {
            this.ResizeControl();
        }

        /// <summary>
        /// The height is the plain sum of the three children, with no panel margins or padding. For
        /// example, two 100-pixel value pickers and the 57-pixel comparison picker give 100 + 57 +
        /// 100 = 257. The sum doesn't depend on the panel's own size, so a repeat resize pass sets
        /// the same height.
        /// </summary>
        private void ResizeControl()
        {
            //Calculate the final height of this composite control.
            int controlHeight = m_lhControl.Height;
            controlHeight += m_comparisonControl.Height;
            controlHeight += m_rhControl.Height;

            //Resize this control to the new height.
            this.Height = controlHeight;

            this.Invalidate();
        }

        /// <summary>
        /// This reads the child's live selection, so it only reflects the user's edits when read
        /// after the user has finished.
        /// </summary>
        public RepertoireValueType LHValue
        {
            get { return m_lhControl.Value; }
        }
        public RepertoireValueType RHValue
        {
            get { return m_rhControl.Value; }
        }
        public string ComparisonType
        {
            get { return m_comparisonControl.Value; }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code



        private FlowLayoutPanel m_flowLayoutPanel;

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // m_flowLayoutPanel
            // 
            m_flowLayoutPanel.AutoScroll = true;
            this.m_flowLayoutPanel.AutoScrollMargin = new System.Drawing.Size(15, 0);
            this.m_flowLayoutPanel.AutoSize = true;
            this.m_flowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_flowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.m_flowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_flowLayoutPanel.Name = "m_flowLayoutPanel";
            this.m_flowLayoutPanel.Size = new System.Drawing.Size(200, 308);
            this.m_flowLayoutPanel.TabIndex = 0;
            this.m_flowLayoutPanel.WrapContents = false;
            // 
            // CompareValueControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_flowLayoutPanel);
            this.Name = "CompareValueControl";
            this.Size = new System.Drawing.Size(200, 308);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
    }
}
