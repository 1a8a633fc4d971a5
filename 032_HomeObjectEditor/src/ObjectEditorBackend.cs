/*
 * Switches the Lua resources of object definitions between source (.lua) and compiled (.luac)
 * files, and provides a control that shows an object's name, UUID, description and thumbnail.
 * SwitchLuaScripts walks every "lua" resource of every object, reports missing files to the output
 * writer and hands each existing file to one of two helpers. Each helper only repoints the
 * resource's File property at the sibling file, and the editor is refreshed once after all objects
 * are processed. ObjectOverview fills its read-only boxes from the object's localised data,
 * falling back to placeholder phrases.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Belravel.Atf;
using Belravel.Atf.Applications;

using Pridaren.Dom;
using Pridaren.Editors.Plugins;

using Home.Core;
using Home.Object;
using Home.Editors;
using Home.Editors.Viewer;

namespace Home.ObjectEditor
{
	public static class ObjectLuaScriptSwitcher
	{
		public static void SwitchLuaScripts(List<IObjectDef> objects, SwitchScriptsOptions switchScriptsOptions)
		{
			foreach (IObjectDef objectDef in objects)
			{
				List<ObjectResource> luaAssets = objectDef.GetResources("lua");

				// Each resource returned for "lua" must be an ObjectLocalResource, or the foreach
				// cast throws InvalidCastException.
				foreach (ObjectLocalResource luaAsset in luaAssets)
				{
					string filePath = PathUtils.SimplifyPath(luaAsset.FullFilePath);

					if (!File.Exists(filePath))
					{
						string message = string.Format("Failed to switch lua script '{0}': Failed to find file '{1}", filePath, filePath);

						IOutputWriter outputWriter = ObjectEditorApplication.Editor.Plugins.GetPlugin<IOutputWriter>();
						outputWriter.Write(OutputMessageType.Error, message + "\n");
					}
					else
					{
						// Any format other than Compiled or Source leaves the resource unchanged.
						if (switchScriptsOptions.ScriptFormatToSwitchTo == SwitchScriptsOptions.ScriptFormat.Compiled)
						{
							SwitchToCompiledLuaScript(luaAsset, filePath);
						}
						else if (switchScriptsOptions.ScriptFormatToSwitchTo == SwitchScriptsOptions.ScriptFormat.Source)
						{
							SwitchToSourceLuaScript(luaAsset, filePath);
						}
					}
				}
			}

			// ObjectEditor doesn't react to changes in luac/lua file :(
			// So we refresh explicitly.
			ObjectEditorApplication.Editor.Refresh();
		}

		/// <summary>
		/// Acts only on a file whose content is compiled and whose name ends in ".luac" (a
		/// case-sensitive check). For example, "scripts/a.luac" becomes "scripts/a.lua". If that
		/// file is missing, the error is logged and File keeps its old value. Nothing is compiled
		/// or deleted.
		/// </summary>
		private static void SwitchToSourceLuaScript(ObjectLocalResource luaAsset, string filePath)
		{
			if (LuaCompilerUtils.IsLuaScriptCompiled(filePath) && filePath.EndsWith(".luac"))
			{
				string sourceFilePath = Path.ChangeExtension(filePath, ".lua");

				if (!File.Exists(sourceFilePath))
				{
					string message = string.Format("Failed to switch lua script '{0}' from compiled to source: Failed to find source file '{1}", filePath, sourceFilePath);

					IOutputWriter outputWriter = ObjectEditorApplication.Editor.Plugins.GetPlugin<IOutputWriter>();
					outputWriter.Write(OutputMessageType.Error, message + "\n");
				}
				else
				{
					luaAsset.File = sourceFilePath;
				}
			}
		}

		/// <summary>
		/// Mirror of SwitchToSourceLuaScript. A source file ending in ".lua", such as
		/// "scripts/a.lua", is repointed to "scripts/a.luac" only if that file exists.
		/// </summary>
		private static void SwitchToCompiledLuaScript(ObjectLocalResource luaAsset, string filePath)
		{
			if (!LuaCompilerUtils.IsLuaScriptCompiled(filePath) && filePath.EndsWith(".lua"))
			{
				string compiledFilePath = Path.ChangeExtension(filePath, ".luac");
				if (!File.Exists(compiledFilePath))
				{
					string message = string.Format("Failed to switch lua script '{0}' from source to compiled: Failed to find compiled file '{1}", filePath, compiledFilePath);

					IOutputWriter outputWriter = ObjectEditorApplication.Editor.Plugins.GetPlugin<IOutputWriter>();
					outputWriter.Write(OutputMessageType.Error, message + "\n");
				}
				else
				{
					luaAsset.File = compiledFilePath;
				}
			}
		}
	}

	/// <summary>
	/// Control to display basic information about the object
	/// </summary>
	public class ObjectOverview : UserControl
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.PictureBox ThumbnailPictureBox;
		private System.Windows.Forms.TextBox UuidTextBox;
		private System.Windows.Forms.TextBox DescriptionTextBox;
		private Home.Editors.EllipsisTextBox ObjectNameTextBox;

		/// <summary>
		/// Constructor
		/// </summary>
		public ObjectOverview()
		{
			// The designer text "No Object Selected" set in InitializeComponent is replaced here
			// by the localised phrase.
			InitializeComponent();
			Text = ApplicationLocalisation.Instance.GetPhrase("ObjectOverviewTitle");
			ObjectNameTextBox.Text = ApplicationLocalisation.Instance.GetPhrase("NoObjectName");
			DescriptionTextBox.Text = "";
			UuidTextBox.Text = "";

			ThumbnailPictureBox.Image = ObjectManager.ThumbnailNotFound;
		}

		/// <summary>
		/// Sets the control to the multiple object settings
		/// </summary>
		public void SetToMultipleObjects()
		{
			ObjectNameTextBox.Text = ApplicationLocalisation.Instance.GetPhrase("MultipleObjects");
			DescriptionTextBox.Text = "";
			UuidTextBox.Text = "";

			ThumbnailPictureBox.Image = ObjectManager.ThumbnailNotFound;
		}

		/// <summary>
		/// Sets the object to be displayed
		/// </summary>
		/// <param name="uuid"></param>
		public void SetObject(Uuid uuid)
		{
			OdcData odc = null;

			// A null uuid leaves odc null, so the else branch shows the placeholders.
			if (uuid != null)
			{
				IObjectDef o = ObjectManager.Instance.GetObject(uuid);
				odc = o.Odc.GetLanguageData(Config.Instance.CurrentCulture.Name);

				// Falls back to the en-GB data when the current culture has none. If en-GB is also
				// missing, the placeholders are shown and the thumbnail set just above is replaced
				// by ThumbnailNotFound.
				if (odc == null)
				{
					odc = o.Odc.GetLanguageData("en-GB");
				}

				ThumbnailPictureBox.Image = SafeObjectAccess.GetSmallThumbnail(o);
			}

			if (odc != null)
			{
				string name = odc.Name;

				// An empty name becomes the NotLocalised phrase before the "[#Legal]" marker is
				// stripped. A name that is only "[#Legal]" therefore ends up blank.
				if (String.IsNullOrEmpty(name))
				{
					name = ApplicationLocalisation.Instance.GetPhrase("NotLocalised");
				}

				ObjectNameTextBox.Text = name.Replace("[#Legal]", String.Empty);
				UuidTextBox.Text = uuid.ToString();
				string desc = odc.Description;
				if (String.IsNullOrEmpty(desc))
				{
					desc = ApplicationLocalisation.Instance.GetPhrase("NotLocalised");
				}
				DescriptionTextBox.Text = desc.Replace("[#Legal]", String.Empty);
			}
			else
			{
				ObjectNameTextBox.Text = ApplicationLocalisation.Instance.GetPhrase("NoObjectName");
				DescriptionTextBox.Text = "";
				UuidTextBox.Text = "";

				ThumbnailPictureBox.Image = ObjectManager.ThumbnailNotFound;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The thumbnail is fixed at 128x128 on the left. The description stretches with all four
		/// edges, and the name and UUID boxes stretch horizontally.
		/// </summary>
		private void InitializeComponent()
		{
			this.ThumbnailPictureBox = new System.Windows.Forms.PictureBox();
			this.UuidTextBox = new System.Windows.Forms.TextBox();
			this.DescriptionTextBox = new System.Windows.Forms.TextBox();
			this.ObjectNameTextBox = new Home.Editors.EllipsisTextBox();
			((System.ComponentModel.ISupportInitialize)(this.ThumbnailPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// ThumbnailPictureBox
			// 
			this.ThumbnailPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ThumbnailPictureBox.Location = new System.Drawing.Point(8, 68);
			this.ThumbnailPictureBox.MaximumSize = new System.Drawing.Size(128, 128);
			this.ThumbnailPictureBox.MinimumSize = new System.Drawing.Size(128, 128);
			this.ThumbnailPictureBox.Name = "ThumbnailPictureBox";
			this.ThumbnailPictureBox.Size = new System.Drawing.Size(128, 128);
			this.ThumbnailPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.ThumbnailPictureBox.TabIndex = 0;
			this.ThumbnailPictureBox.TabStop = false;
			// 
			// UuidTextBox
			// 
			this.UuidTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.UuidTextBox.BackColor = System.Drawing.SystemColors.Control;
			this.UuidTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.UuidTextBox.Location = new System.Drawing.Point(8, 44);
			this.UuidTextBox.Multiline = true;
			this.UuidTextBox.Name = "UuidTextBox";
			this.UuidTextBox.ReadOnly = true;
			this.UuidTextBox.Size = new System.Drawing.Size(409, 20);
			this.UuidTextBox.TabIndex = 3;
			// 
			// DescriptionTextBox
			// 
			this.DescriptionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.DescriptionTextBox.BackColor = System.Drawing.SystemColors.Control;
			this.DescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.DescriptionTextBox.Location = new System.Drawing.Point(142, 68);
			this.DescriptionTextBox.Multiline = true;
			this.DescriptionTextBox.Name = "DescriptionTextBox";
			this.DescriptionTextBox.ReadOnly = true;
			this.DescriptionTextBox.Size = new System.Drawing.Size(275, 144);
			this.DescriptionTextBox.TabIndex = 4;
			// 
			// ObjectNameTextBox
			// 
			this.ObjectNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.ObjectNameTextBox.BackColor = System.Drawing.SystemColors.Control;
			this.ObjectNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.ObjectNameTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ObjectNameTextBox.Location = new System.Drawing.Point(8, 9);
			this.ObjectNameTextBox.Multiline = true;
			this.ObjectNameTextBox.Name = "ObjectNameTextBox";
			this.ObjectNameTextBox.ReadOnly = true;
			this.ObjectNameTextBox.Size = new System.Drawing.Size(409, 33);
			this.ObjectNameTextBox.TabIndex = 6;
			this.ObjectNameTextBox.Text = "No Object Selected";
			this.ObjectNameTextBox.WordWrap = false;
			// 
			// ObjectOverview
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.ObjectNameTextBox);
			this.Controls.Add(this.DescriptionTextBox);
			this.Controls.Add(this.UuidTextBox);
			this.Controls.Add(this.ThumbnailPictureBox);
			this.Name = "ObjectOverview";
			this.Size = new System.Drawing.Size(434, 223);
			((System.ComponentModel.ISupportInitialize)(this.ThumbnailPictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
