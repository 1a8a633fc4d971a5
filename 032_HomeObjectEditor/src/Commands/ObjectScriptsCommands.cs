using System;
using System.Collections.Generic;
using System.Linq;
using Belravel.Atf.Applications;
using Belravel.Atf;
using Pridaren.Dom.Editors;
using Home.Editors;


namespace Home.ObjectEditor.Commands
{
	/// <summary>
	/// Commands for Lua scripts
	/// </summary>
	class ObjectScriptsCommands : ScriptsCommands
	{
		/// <summary>
		/// Whether the command can be carried out at this time
		/// </summary>
		/// <param name="commandTag">the command to test</param>
		/// <returns>true iff the command can be executed</returns>
		public override bool CanDoCommand(object commandTag)
		{
			if (commandTag is Command)
			{
				switch ((Command)commandTag)
				{
					case Command.kSwitchLua:

						// Switching scripts needs a last selected object, even though the switch
						// acts on every selected object.
						return ObjectEditorApplication.Editor.LastSelectedObject != null;

					case Command.kCompileScripts:

						return ObjectEditorApplication.Editor.LastSelectedObject != null;
				}
			}

			// Tags that are not Command values, and Command values not listed above, are never
			// available here.
			return false;
		}

		/// <summary>
		/// Carry out a command
		/// </summary>
		/// <param name="commandTag">the command to carry out</param>
		public override void DoCommand(object commandTag)
		{
			if (commandTag is Command)
			{
				if ((Command)commandTag == Command.kSwitchLua)
				{
					SwitchScriptsOptions opts = new SwitchScriptsOptions();
					SwitchScriptsForm form = new SwitchScriptsForm(opts);
					// The switch runs only when the dialog is confirmed; cancelling leaves the
					// scripts untouched.
					if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						ObjectLuaScriptSwitcher.SwitchLuaScripts(ObjectEditorApplication.Editor.SelectedObjects, opts);
					}
				}
				else if ((Command)commandTag == Command.kCompileScripts)
				{
					CompileAllScripts(ObjectEditorApplication.Editor.SelectedObjects);
				}
			}
		}

		/// <summary>
		/// Compiles each object's "lua" resources, writing one output line per script and then a
		/// count per object.
		/// </summary>
		private void CompileAllScripts(List<Home.Object.IObjectDef> selectedObjects)
		{
			Pridaren.Editors.Host.OutputService outputService = ObjectEditorApplication.Editor.Plugins.GetPlugin<Pridaren.Editors.Host.OutputService>();
			string failureMessage = null;
			
			foreach (Home.Object.IObjectDef o in selectedObjects)
			{
				List<Home.Object.ObjectResource> luaResources = o.GetResources("lua");
				// The loop casts every "lua" resource to ObjectLocalResource, so a resource of
				// another type throws InvalidCastException.
				foreach (Home.Object.ObjectLocalResource resource in luaResources)
				{
					OutputMessageType outputType = OutputMessageType.Info;
					// failureMessage is set by CompileScript for each script.
					if (!base.CompileScript(resource.FullFilePath, out failureMessage))
						outputType = OutputMessageType.Error;

					// note there is an additional end-of-line in the message, so we can see errors from individual scripts
					outputService.Write(outputType, failureMessage + "\n");
				}
				// The count is the number of resources found, not the number that compiled
				// cleanly.
				outputService.Write(OutputMessageType.Info, string.Format("Compiled {0} scripts for object: {1}\n", luaResources.Count, o.Uuid.ToString()));
			}
		}
	}
}
