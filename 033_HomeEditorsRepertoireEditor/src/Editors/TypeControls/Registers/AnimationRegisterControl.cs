/*
 * Presents a document's animation registers as rows of a multi-column tree view and edits them in
 * place. Bind rebuilds the tree model from the document provider and picks a node class by each
 * register's base value type. The Add methods create a default register through the provider and
 * append its node, DeleteSelectedRegister removes registers through the provider, and Save writes
 * the provider's object definition back. A UniqueNamer shared by these methods tracks register
 * names. Bind must run first, because every later call returns early until a document with a
 * provider has been bound.
 */
using System;
using Belravel.Atf;

namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Registers
{
  public class AnimationRegisterControl : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// The model the tree view displays. The constructor installs it in place of the designer's
    /// model, and Bind and the Add methods fill it.
    /// </summary>
    private Aga.Controls.Tree.TreeModel m_treeModel;

    private Registers.AnimationRegister.AnimationRegisterNumericControl m_minComboBox;
    private Registers.AnimationRegister.AnimationRegisterNumericControl m_maxComboBox;

    private Aga.Controls.Tree.NodeControls.NodeCheckBox m_luaReadBox;
    private Aga.Controls.Tree.NodeControls.NodeCheckBox m_luaWriteBox;
    private Aga.Controls.Tree.NodeControls.NodeCheckBox m_repertoireReadBox;
    private Aga.Controls.Tree.NodeControls.NodeCheckBox m_repertoireWriteBox;

    private Registers.AnimationRegister.AnimationRegisterValueControl m_valueControl;


    /// <summary>
    /// Holds the register names in use. Bind fills it, each Add method extends it, and
    /// DeleteSelectedRegister releases names from it.
    /// </summary>
    private UniqueNamer m_uniqueNamer;
    private Document m_document;

    private System.ComponentModel.IContainer components = null;
    private Aga.Controls.Tree.TreeViewAdv m_treeView;
    private System.Windows.Forms.GroupBox groupBox1;

    public AnimationRegisterControl()
    {
      this.InitializeComponent();

      // Columns 3 to 9 get their cell editors here rather than in InitializeComponent. Each Column
      // index matches a header added there (3 Min, 4 Max, 5 LuaRead, 6 LuaWrite, 7 RepertoireRead,
      // 8 RepertoireWrite, 9 Values). DataPropertyName names the node property that the cell
      // shows.
      m_minComboBox = new Registers.AnimationRegister.AnimationRegisterNumericControl();
      m_minComboBox.Column = 3;
      m_minComboBox.DataPropertyName = "Min";
      m_minComboBox.EditEnabled = true;
      m_minComboBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;

      this.m_treeView.NodeControls.Add(m_minComboBox);
      m_maxComboBox = new Registers.AnimationRegister.AnimationRegisterNumericControl();
      m_maxComboBox.Column = 4;
      m_maxComboBox.DataPropertyName = "Max";
      m_maxComboBox.EditEnabled = true;
      m_maxComboBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;

      this.m_treeView.NodeControls.Add(m_maxComboBox);

      m_luaReadBox = new Aga.Controls.Tree.NodeControls.NodeCheckBox();
      m_luaReadBox.Column = 5;
      m_luaReadBox.EditEnabled = true;
      
      m_luaReadBox.DataPropertyName = "LuaRead";
      // All four check boxes share this one handler.
      m_luaReadBox.CheckStateChanged += new EventHandler<Aga.Controls.Tree.TreePathEventArgs>(CheckStateChanged);
      this.m_treeView.NodeControls.Add(m_luaReadBox);
      
      m_luaWriteBox = new Aga.Controls.Tree.NodeControls.NodeCheckBox();
      m_luaWriteBox.Column = 6;
      m_luaWriteBox.EditEnabled = true;
      m_luaWriteBox.DataPropertyName = "LuaWrite";
      m_luaWriteBox.CheckStateChanged += new EventHandler<Aga.Controls.Tree.TreePathEventArgs>(CheckStateChanged);
      this.m_treeView.NodeControls.Add(m_luaWriteBox);

      m_repertoireReadBox = new Aga.Controls.Tree.NodeControls.NodeCheckBox();
      m_repertoireReadBox.Column = 7;
      m_repertoireReadBox.EditEnabled = true;
      m_repertoireReadBox.DataPropertyName = "RepertoireRead";
      m_repertoireReadBox.CheckStateChanged += new EventHandler<Aga.Controls.Tree.TreePathEventArgs>(CheckStateChanged);
      this.m_treeView.NodeControls.Add(m_repertoireReadBox);

      m_repertoireWriteBox = new Aga.Controls.Tree.NodeControls.NodeCheckBox();
      m_repertoireWriteBox.Column = 8;
      m_repertoireWriteBox.EditEnabled = true;
      m_repertoireWriteBox.DataPropertyName = "RepertoireWrite";
      m_repertoireWriteBox.CheckStateChanged += new EventHandler<Aga.Controls.Tree.TreePathEventArgs>(CheckStateChanged);
      this.m_treeView.NodeControls.Add(m_repertoireWriteBox);

      m_valueControl = new Registers.AnimationRegister.AnimationRegisterValueControl();
      m_valueControl.Column = 9;
      this.m_treeView.NodeControls.Add(m_valueControl);
      m_valueControl.EditEnabled = true;
      m_valueControl.DataPropertyName = "Values";

      m_uniqueNamer = new UniqueNamer();
      
      m_treeModel = new Aga.Controls.Tree.TreeModel();
      this.m_treeView.Model = m_treeModel;

    }

    /// <summary>
    /// Repaints the whole tree after any check box toggles, so the changed row is drawn with its
    /// new state.
    /// </summary>
    private void CheckStateChanged(object sender, Aga.Controls.Tree.TreePathEventArgs e)
    {
      m_treeView.Refresh();
    }

    public String AnimationRegisterTypeName
    {
      // Only the group box's Name changes here. Its Text, which is the visible caption, stays
      // "AnimationRegister".
      set 
      {
        groupBox1.Name = value;
      }
    }

    /// <summary>
    /// Writes nothing unless a document with a provider and an object definition is bound.
    /// </summary>
    public void Save()
    {
      if (m_document != null)
      {
        if (m_document.DocumentProvider != null)
        {
          if (m_document.DocumentProvider.ObjectDef != null)
          {
            m_document.DocumentProvider.ObjectDef.Write();
          }
        }
      }
    }

    /// <summary>
    /// Passing null unbinds the control, so later calls do nothing. The tree still shows the
    /// previous rows, because clearing happens only inside the provider check.
    /// </summary>
    public void Bind(Document document)
    {
      m_document = document;
      if (m_document != null)
      {
        if (m_document.DocumentProvider != null)
        {
          // The model and the namer are reset together, so names from an earlier bind are not
          // counted as taken.
          m_treeModel.Nodes.Clear();
          m_uniqueNamer.Clear();

          foreach (System.Collections.Generic.KeyValuePair<String, Runtime.IRegister> pair in m_document.DocumentProvider.GetAnimationRegisters())
          {
            // Each key is reserved before its node is created. A register whose base type matches
            // none of the four checks below still takes its name but gets no row.
            if (m_uniqueNamer.IsTaken(pair.Key) == false)
            {
              m_uniqueNamer.Name(pair.Key);

              if (pair.Value.BaseType == typeof(Runtime.StringValue))
              {
                StringRegisterNode stringRegisterNode = new StringRegisterNode(pair.Value);
                m_treeModel.Nodes.Add(stringRegisterNode);

              }

              // Boolean registers use AnimationRegisterNode directly rather than a type-specific
              // node class.
              if (pair.Value.BaseType == typeof(Runtime.BooleanValue))
              {
                AnimationRegisterNode animationRegisterNode = new AnimationRegisterNode(pair.Value);
                m_treeModel.Nodes.Add(animationRegisterNode);
              }

              if (pair.Value.BaseType == typeof(Runtime.IntegerValue))
              {
                IntegerRegisterNode integerRegisterNode = new IntegerRegisterNode(pair.Value);
                m_treeModel.Nodes.Add(integerRegisterNode);


              }

              if (pair.Value.BaseType == typeof(Runtime.NumberValue))
              {
                NumberRegisterNode numberRegisterNode = new NumberRegisterNode(pair.Value);
                m_treeModel.Nodes.Add(numberRegisterNode);

              }
            }
            else
            {
              // A repeated key stops the rebuild and leaves the rows added so far in the model.
              // For example, keys A, B, A add rows for A and B, then throw on the second A.
              throw new Exception("Register " + pair + " has a non unique name");
            }

          }

          m_treeView.Refresh();
        }
      }
    }

    public void AddStringRegister()
    {
      if (m_document != null)
      {
        if (m_document.DocumentProvider != null)
        {
          // The name comes from the same namer Bind filled, seeded with "undefined", so it is
          // recorded alongside the loaded names before the provider builds the register with it.
          String name = m_uniqueNamer.Name("undefined");

          Runtime.IRegister register = m_document.DocumentProvider.CreateDefaultStringRegister(name);

          StringRegisterNode stringRegisterNode = new StringRegisterNode(register);

          m_treeModel.Nodes.Add(stringRegisterNode);

          m_treeView.Refresh();
        }
      }
    }

    public void AddIntegerRegister()
    {
      if (m_document != null)
      {
        if (m_document.DocumentProvider != null)
        {
          String name = m_uniqueNamer.Name("undefined");

          Runtime.IRegister register = m_document.DocumentProvider.CreateDefaultIntegerRegister(name);

          IntegerRegisterNode integerRegisterNode = new IntegerRegisterNode(register);

          m_treeModel.Nodes.Add(integerRegisterNode);

          m_treeView.Refresh();
        }
      }
    }

    public void AddBooleanRegister()
    {
      if (m_document != null)
      {
        if (m_document.DocumentProvider != null)
        {
          String name = m_uniqueNamer.Name("undefined");

          Runtime.IRegister register = m_document.DocumentProvider.CreateDefaultBooleanRegister(name);

          AnimationRegisterNode animationRegisterNode = new AnimationRegisterNode(register);

          m_treeModel.Nodes.Add(animationRegisterNode);

          m_treeView.Refresh();
        }
      }
    }

    public void AddNumberRegister()
    {
      if (m_document != null)
      {
        if (m_document.DocumentProvider != null)
        {
          String name = m_uniqueNamer.Name("undefined");

          Runtime.IRegister register = m_document.DocumentProvider.CreateDefaultNumberRegister(name);

          NumberRegisterNode numberRegisterNode = new NumberRegisterNode(register);

          m_treeModel.Nodes.Add(numberRegisterNode);

          m_treeView.Refresh();
        }
      }
    }

    public void DeleteSelectedRegister()
    {
      if (m_document != null)
      {
        if (m_document.DocumentProvider != null)
        {
          // The selection is copied first, so nodes can be detached inside the loop without
          // enumerating the live collection.
          System.Collections.Generic.List<Aga.Controls.Tree.TreeNodeAdv> list = new System.Collections.Generic.List<Aga.Controls.Tree.TreeNodeAdv>(m_treeView.SelectedNodes);

          foreach (Aga.Controls.Tree.TreeNodeAdv node in list)
          {
            // Each row's Tag is read as AnimationRegisterNode to reach both the register (Data)
            // and its Name.
            AnimationRegisterNode animationRegisterNode = node.Tag as AnimationRegisterNode;
            // Only when the provider reports the deletion is the name released and the node
            // removed. Otherwise the row stays.
            if (m_document.DocumentProvider.DeleteAnimationRegister(animationRegisterNode.Data) == true)
            {
              m_uniqueNamer.Retire(animationRegisterNode.Name);
              // Clearing Parent detaches the node from the model, which removes its row.
              animationRegisterNode.Parent = null;
            }
          }

          m_treeView.Refresh();
        }
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // Child components are disposed only on an explicit Dispose call, not on the finalizer path.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      Aga.Controls.Tree.NodeControls.NodeIcon nodeIcon1;
      Aga.Controls.Tree.NodeControls.NodeTextBox nodeTextBox1;
      Aga.Controls.Tree.NodeControls.NodeTextBox nodeTextBox2;
      Aga.Controls.Tree.TreeColumn treeColumn0 = new Aga.Controls.Tree.TreeColumn();
      Aga.Controls.Tree.TreeColumn treeColumn1 = new Aga.Controls.Tree.TreeColumn();
      Aga.Controls.Tree.TreeColumn treeColumn2 = new Aga.Controls.Tree.TreeColumn();
      Aga.Controls.Tree.TreeColumn treeColumn3 = new Aga.Controls.Tree.TreeColumn();
      Aga.Controls.Tree.TreeColumn treeColumn4 = new Aga.Controls.Tree.TreeColumn();
      Aga.Controls.Tree.TreeColumn treeColumn5 = new Aga.Controls.Tree.TreeColumn();
      Aga.Controls.Tree.TreeColumn treeColumn6 = new Aga.Controls.Tree.TreeColumn();
      Aga.Controls.Tree.TreeColumn treeColumn7 = new Aga.Controls.Tree.TreeColumn();
      Aga.Controls.Tree.TreeColumn treeColumn8 = new Aga.Controls.Tree.TreeColumn();
      Aga.Controls.Tree.TreeColumn treeColumn9 = new Aga.Controls.Tree.TreeColumn();
      Aga.Controls.Tree.TreeModel treeModel1 = new Aga.Controls.Tree.TreeModel();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.m_treeView = new Aga.Controls.Tree.TreeViewAdv();
      nodeIcon1 = new Aga.Controls.Tree.NodeControls.NodeIcon();
      nodeTextBox1 = new Aga.Controls.Tree.NodeControls.NodeTextBox();
      nodeTextBox2 = new Aga.Controls.Tree.NodeControls.NodeTextBox();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // nodeIcon1
      // 
      nodeIcon1.DataPropertyName = "Icon";
      // 
      // nodeTextBox1
      // 
      nodeTextBox1.Column = 1;
      nodeTextBox1.DataPropertyName = "Name";
      nodeTextBox1.EditEnabled = true;
      nodeTextBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      // 
      // nodeTextBox2
      // 
      nodeTextBox2.Column = 2;
      nodeTextBox2.DataPropertyName = "Type";
      nodeTextBox2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.m_treeView);
      this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.groupBox1.Location = new System.Drawing.Point(0, 0);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(950, 201);
      this.groupBox1.TabIndex = 2;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "AnimationRegister";
      // 
      // m_treeView
      // 
      this.m_treeView.BackColor = System.Drawing.SystemColors.Window;
      this.m_treeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
      treeColumn0.Header = "";
      treeColumn1.Header = "Name";
      treeColumn1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      treeColumn1.Width = 150;
      treeColumn2.Header = "Type";
      treeColumn2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      treeColumn2.Width = 100;
      treeColumn3.Header = "Min";
      treeColumn3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      treeColumn3.Width = 75;
      treeColumn4.Header = "Max";
      treeColumn4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      treeColumn4.Width = 75;
      treeColumn5.Header = "LuaRead";
      treeColumn5.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      treeColumn5.Width = 75;
      treeColumn6.Header = "LuaWrite";
      treeColumn6.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      treeColumn6.Width = 75;
      treeColumn7.Header = "RepertoireRead";
      treeColumn7.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      treeColumn7.Width = 125;
      treeColumn8.Header = "RepertoireWrite";
      treeColumn8.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      treeColumn8.Width = 100;
      treeColumn9.Header = "Values";
      treeColumn9.Width = 100;
      this.m_treeView.Columns.Add(treeColumn0);
      this.m_treeView.Columns.Add(treeColumn1);
      this.m_treeView.Columns.Add(treeColumn2);
      this.m_treeView.Columns.Add(treeColumn3);
      this.m_treeView.Columns.Add(treeColumn4);
      this.m_treeView.Columns.Add(treeColumn5);
      this.m_treeView.Columns.Add(treeColumn6);
      this.m_treeView.Columns.Add(treeColumn7);
      this.m_treeView.Columns.Add(treeColumn8);
      this.m_treeView.Columns.Add(treeColumn9);
      this.m_treeView.Cursor = System.Windows.Forms.Cursors.Default;
      this.m_treeView.DragDropMarkColor = System.Drawing.Color.Black;
      this.m_treeView.FullRowSelect = true;
      this.m_treeView.KeepNodesExpanded = true;
      this.m_treeView.LineColor = System.Drawing.SystemColors.ControlDark;
      this.m_treeView.Location = new System.Drawing.Point(6, 19);
      this.m_treeView.Model = treeModel1;
      this.m_treeView.Name = "m_treeView";
      this.m_treeView.NodeControls.Add(nodeIcon1);
      this.m_treeView.NodeControls.Add(nodeTextBox1);
      this.m_treeView.NodeControls.Add(nodeTextBox2);
      this.m_treeView.SelectedNode = null;
      this.m_treeView.SelectionMode = Aga.Controls.Tree.TreeSelectionMode.Multi;
      this.m_treeView.Size = new System.Drawing.Size(938, 176);
      this.m_treeView.TabIndex = 1;
      this.m_treeView.Text = "m_treeView";
      this.m_treeView.UseColumns = true;
      // 
      // AnimationRegisterControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.Controls.Add(this.groupBox1);
      this.Name = "AnimationRegisterControl";
      this.Size = new System.Drawing.Size(950, 201);
      this.groupBox1.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

  }
}
