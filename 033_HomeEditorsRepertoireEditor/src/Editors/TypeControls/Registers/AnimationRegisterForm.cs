/*
 * Hosts an AnimationRegisterControl below a toolbar in a fixed tool window. The constructor binds
 * the control to the given document. The add menu items and the delete button forward to the
 * matching control methods, and closing the form saves through the control.
 */
using System;
using System.Windows.Forms;

namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Registers
{
  public class AnimationRegisterForm : Form
  {
    private System.ComponentModel.IContainer components = null;

    private AnimationRegisterControl m_animationRegisterControl;
    private System.Windows.Forms.ToolStripContainer toolStripContainer1;
    private System.Windows.Forms.ToolStrip toolStrip1;
    private System.Windows.Forms.ToolStripDropDownButton m_addButton;
    private System.Windows.Forms.ToolStripMenuItem m_addNumberRegister;
    private System.Windows.Forms.ToolStripMenuItem m_addIntegerRegister;
    private System.Windows.Forms.ToolStripMenuItem m_addStringRegister;
    private System.Windows.Forms.ToolStripMenuItem m_addBooleanRegister;
    private System.Windows.Forms.ToolStripButton m_deleteSelected;

    public AnimationRegisterForm(Document document)
    {
      InitializeComponent();

      // Bind runs after InitializeComponent because the control is created there. This fills the
      // tree before the form can be shown.
      m_animationRegisterControl.Bind(document);

      // Every close saves through the control, whatever the close reason, and the close is never
      // cancelled here.
      FormClosing += new FormClosingEventHandler(OnFormClosing);
    }

    private void OnFormClosing(object sender, FormClosingEventArgs e)
    {
      m_animationRegisterControl.Save();
    }

    /// <summary>
    /// These handlers only forward to the control, which ignores them unless a document with a
    /// provider is bound.
    /// </summary>
    private void m_addNumberRegister_Click(object sender, EventArgs e)
    {
      m_animationRegisterControl.AddNumberRegister();
    }

    private void m_addIntegerRegister_Click(object sender, EventArgs e)
    {
      m_animationRegisterControl.AddIntegerRegister();
    }

    private void m_addStringRegister_Click(object sender, EventArgs e)
    {
      m_animationRegisterControl.AddStringRegister();
    }

    private void m_addBooleanRegister_Click(object sender, EventArgs e)
    {
      m_animationRegisterControl.AddBooleanRegister();
    }

    private void m_deleteSelected_Click(object sender, EventArgs e)
    {
      m_animationRegisterControl.DeleteSelectedRegister();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnimationRegisterForm));
      this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
      this.m_animationRegisterControl = new AnimationRegisterControl();
      this.toolStrip1 = new System.Windows.Forms.ToolStrip();
      this.m_addButton = new System.Windows.Forms.ToolStripDropDownButton();
      this.m_addNumberRegister = new System.Windows.Forms.ToolStripMenuItem();
      this.m_addIntegerRegister = new System.Windows.Forms.ToolStripMenuItem();
      this.m_addStringRegister = new System.Windows.Forms.ToolStripMenuItem();
      this.m_addBooleanRegister = new System.Windows.Forms.ToolStripMenuItem();
      this.m_deleteSelected = new System.Windows.Forms.ToolStripButton();
      this.toolStripContainer1.ContentPanel.SuspendLayout();
      this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
      this.toolStripContainer1.SuspendLayout();
      this.toolStrip1.SuspendLayout();
      this.SuspendLayout();
      // 
      // toolStripContainer1
      // 
      // 
      // toolStripContainer1.ContentPanel
      // 
      this.toolStripContainer1.ContentPanel.Controls.Add(this.m_animationRegisterControl);
      this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(962, 225);
      this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
      this.toolStripContainer1.Name = "toolStripContainer1";
      this.toolStripContainer1.Size = new System.Drawing.Size(962, 250);
      this.toolStripContainer1.TabIndex = 1;
      this.toolStripContainer1.Text = "toolStripContainer1";
      // 
      // toolStripContainer1.TopToolStripPanel
      // 
      this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
      // 
      // m_animationRegisterControl
      // 
      this.m_animationRegisterControl.AutoSize = true;
      this.m_animationRegisterControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_animationRegisterControl.Location = new System.Drawing.Point(0, 0);
      this.m_animationRegisterControl.Name = "m_animationRegisterControl";
      this.m_animationRegisterControl.Size = new System.Drawing.Size(962, 225);
      this.m_animationRegisterControl.TabIndex = 0;
      // 
      // toolStrip1
      // 
      this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
      this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_addButton,
            this.m_deleteSelected});
      this.toolStrip1.Location = new System.Drawing.Point(3, 0);
      this.toolStrip1.Name = "toolStrip1";
      this.toolStrip1.Size = new System.Drawing.Size(95, 25);
      this.toolStrip1.TabIndex = 0;
      // 
      // m_addButton
      // 
      this.m_addButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.m_addButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_addNumberRegister,
            this.m_addIntegerRegister,
            this.m_addStringRegister,
            this.m_addBooleanRegister});
      this.m_addButton.Image = ((System.Drawing.Image)(resources.GetObject("m_addButton.Image")));
      this.m_addButton.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.m_addButton.Name = "m_addButton";
      this.m_addButton.Size = new System.Drawing.Size(29, 22);
      this.m_addButton.Text = "Add Animation Register";
      this.m_addButton.ToolTipText = "Add an animation register";
      // 
      // m_addNumberRegister
      // 
      this.m_addNumberRegister.Image = ((System.Drawing.Image)(resources.GetObject("m_addNumberRegister.Image")));
      this.m_addNumberRegister.Name = "m_addNumberRegister";
      this.m_addNumberRegister.Size = new System.Drawing.Size(184, 22);
      this.m_addNumberRegister.Text = "Add number register";
      this.m_addNumberRegister.ToolTipText = "Add a number register";
      this.m_addNumberRegister.Click += new System.EventHandler(this.m_addNumberRegister_Click);
      // 
      // m_addIntegerRegister
      // 
      this.m_addIntegerRegister.Image = ((System.Drawing.Image)(resources.GetObject("m_addIntegerRegister.Image")));
      this.m_addIntegerRegister.Name = "m_addIntegerRegister";
      this.m_addIntegerRegister.Size = new System.Drawing.Size(184, 22);
      this.m_addIntegerRegister.Text = "Add integer register";
      this.m_addIntegerRegister.ToolTipText = "Add an integer register";
      this.m_addIntegerRegister.Click += new System.EventHandler(this.m_addIntegerRegister_Click);
      // 
      // m_addStringRegister
      // 
      this.m_addStringRegister.Image = ((System.Drawing.Image)(resources.GetObject("m_addStringRegister.Image")));
      this.m_addStringRegister.Name = "m_addStringRegister";
      this.m_addStringRegister.Size = new System.Drawing.Size(184, 22);
      this.m_addStringRegister.Text = "Add string register";
      this.m_addStringRegister.ToolTipText = "Add a string register";
      this.m_addStringRegister.Click += new System.EventHandler(this.m_addStringRegister_Click);
      // 
      // m_addBooleanRegister
      // 
      this.m_addBooleanRegister.Image = ((System.Drawing.Image)(resources.GetObject("m_addBooleanRegister.Image")));
      this.m_addBooleanRegister.Name = "m_addBooleanRegister";
      this.m_addBooleanRegister.Size = new System.Drawing.Size(184, 22);
      this.m_addBooleanRegister.Text = "Add boolean register";
      this.m_addBooleanRegister.ToolTipText = "Add a boolean register";
      this.m_addBooleanRegister.Click += new System.EventHandler(this.m_addBooleanRegister_Click);
      // 
      // m_deleteSelected
      // 
      this.m_deleteSelected.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.m_deleteSelected.Image = ((System.Drawing.Image)(resources.GetObject("m_deleteSelected.Image")));
      this.m_deleteSelected.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.m_deleteSelected.Name = "m_deleteSelected";
      this.m_deleteSelected.Size = new System.Drawing.Size(23, 22);
      this.m_deleteSelected.Text = "toolStripButton1";
      this.m_deleteSelected.ToolTipText = "Delete selected register";
      this.m_deleteSelected.Click += new System.EventHandler(this.m_deleteSelected_Click);
      // 
      // AnimationRegisterForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(962, 250);
      this.Controls.Add(this.toolStripContainer1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.Icon = global::Home.Editors.RepertoireEditor.Properties.Resources.Repertoire;
      this.Name = "AnimationRegisterForm";
      this.Text = "Animation Registers";
      this.toolStripContainer1.ContentPanel.ResumeLayout(false);
      this.toolStripContainer1.ContentPanel.PerformLayout();
      this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
      this.toolStripContainer1.TopToolStripPanel.PerformLayout();
      this.toolStripContainer1.ResumeLayout(false);
      this.toolStripContainer1.PerformLayout();
      this.toolStrip1.ResumeLayout(false);
      this.toolStrip1.PerformLayout();
      this.ResumeLayout(false);

    }
  }
}
