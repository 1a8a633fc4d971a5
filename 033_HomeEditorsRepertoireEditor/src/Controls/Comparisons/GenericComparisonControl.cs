/*
 * Lays out a comparison-operator picker above a single value picker in a top-down flow panel,
 * seeded from an existing CompareType when one is given. The allowed value node types are passed
 * straight to the value picker. Value and ComparisonType forward the children's current
 * selections, and the editor reads them after the drop-down closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using Home.Editors.RepertoireEditor.Controls.ValueTypes;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;
using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;

namespace Home.Editors.RepertoireEditor.Controls.Comparisons
{
    public class GenericComparisonControl : UserControl
    {
        ValueSelectControl m_valueControl;
        ComparisonTypeControl m_comparisonControl;
        public GenericComparisonControl(List<DomNodeType> restrictedTypes, object value)
        {
            InitializeComponent();

            // A null input leaves these defaults in place, giving an empty value picker and the
            // first operator, Equal.
            RepertoireValueType repertoireValue = null;
            string comparatorType = string.Empty;

            if (value != null)
            {
                DomNode node = value.As<DomNode>();
                // A non-null value is expected to adapt to a DomNode and then to a CompareType,
                // because both results are used directly.
                CompareType compareValue = node.As<CompareType>();
                repertoireValue = compareValue.Value;
                comparatorType = compareValue.Type;
            }

            m_valueControl = new ValueSelectControl("Value", restrictedTypes, repertoireValue);

            m_valueControl.Show();

            m_comparisonControl = new ComparisonTypeControl(comparatorType);

            m_comparisonControl.Show();

            // The operator is added first, then the value. Unlike the two-sided control, this
            // panel has no resize handler, so its height stays as set by the designer or the
            // caller.
            m_flowLayoutPanel.Controls.Add(m_comparisonControl);
            m_flowLayoutPanel.Controls.Add(m_valueControl);
        }

        public RepertoireValueType Value
        {
            get { return m_valueControl.Value; }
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
            this.m_flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_flowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.m_flowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_flowLayoutPanel.Name = "m_flowLayoutPanel";
            this.m_flowLayoutPanel.Size = new System.Drawing.Size(200, 308);
            this.m_flowLayoutPanel.TabIndex = 0;
            //
            // GenericComparisonControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_flowLayoutPanel);
            this.Name = "GenericComparisonControl";
            this.Size = new System.Drawing.Size(200, 308);
            this.ResumeLayout(false);

        }
        #endregion

        #endregion
    }
}
