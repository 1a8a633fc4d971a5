/*
 * Base class for editor plugins that add a Scripts menu with Switch scripts and Compile All
 * Scripts commands, plus a helper that compiles one lua script and reports the outcome as a
 * message. Init registers the menu and both commands with the command service, naming this plugin
 * as their client, so a subclass must override CanDoCommand and DoCommand, because the versions
 * here throw. CompileScript maps a compiled script path back to its .lua source before compiling.
 */
using System;
using System.IO;

using Home.Core;
using Home.Object;

using Belravel;
using Belravel.Atf;
using Belravel.Atf.Applications;

using System.ComponentModel.Composition;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;
using Belravel.Atf.Dom;

namespace Home.Editors
{	
	/// <summary>
    /// Abstract base class for Scripts menu commands.
    /// </summary>
    public abstract class ScriptsCommands : CommandPlugin
    {
        protected enum Menu
        {
            ScriptsMenu
        };		
		
		protected enum Group
		{
			ScriptsGroup
		};
		
		// The Object Editor names these kSwitchLua/kCompileScripts and the Scene Editor
		// SwitchAll/CompileAll: same commands, same values.
		protected enum Command
		{
			SwitchScripts,
			CompileAllScripts,
			kSwitchLua = SwitchScripts,
			kCompileScripts = CompileAllScripts,
			SwitchAll = SwitchScripts,
			CompileAll = CompileAllScripts
		};

        protected override bool Init( PluginDictionary plugins )
        {
            // Base Init runs first; its result is returned unchanged, and the registrations below
            // run whatever it was.
            bool retVal = base.Init( plugins );

            ICommandService cmdService = plugins.GetPlugin<ICommandService>();

            // Register our atf commands and hook up the menus
            CommandServices.RegisterMenu(
                cmdService,
                Menu.ScriptsMenu,
                "Scripts",
                "Scripts Commands" );

            CommandServices.RegisterCommand(
                cmdService,
                Command.SwitchScripts,
                Menu.ScriptsMenu,
                Group.ScriptsGroup,
                "Switch scripts",
                "Switch between source and compiled lua scripts.",
                this );

            CommandServices.RegisterCommand(
                cmdService,
                Command.CompileAllScripts,
                Menu.ScriptsMenu,
                Group.ScriptsGroup,
                "Compile All Scripts",
                "Compile all lua scripts",
                this);

            return retVal;
        }

        #region ICommandClient overrides needed by CommandPlugin class

        public override bool CanDoCommand( object commandTag )
        {
            throw new Exception( "The method or operation is not implemented." );
        }

        public override void DoCommand( object commandTag )
        {
            throw new Exception( "The method or operation is not implemented." );
        }

        #endregion


        #region ICommandClient write functions

        /// <summary>
        /// Wraps compiling a script, handling messages, performing caching, etc.
        /// </summary>
        protected bool CompileScript( string scriptPath, out string message )
        {
            scriptPath = PathUtils.SimplifyPath( scriptPath );

            // Path.ChangeExtension replaces only the last extension, so scripts/ai.luac becomes
            // scripts/ai.lua.
            if ( LuaCompilerUtils.IsLuaScriptCompiled( scriptPath ) )
            {
                //
                // Switch to the source file of the compiled script
                //
                string sourceLuaPath = Path.ChangeExtension( scriptPath, ".lua" );

                scriptPath = sourceLuaPath;
            }

            //
            // Now check source exists (it should)
            //
            if ( !File.Exists( scriptPath ) )
            {
                // Both placeholders get the same path, which is the .lua source when the input was
                // compiled.
                message = string.Format( "Failed to compile lua script '{0}': Failed to find source lua file '{1}'",
                    scriptPath, scriptPath );
                return false;
            }

            //
            // Now actually perform the compilation
            //
            string compiledLuaPath;
            try
            {
                // The -s argument goes to the compiler unchanged; any exception from compiling
                // becomes a false result carrying its message, so callers only need to check the
                // return value.
                compiledLuaPath = LuaCompilerUtils.CompileLuaScript( scriptPath, "-s" );
            }
            catch ( Exception e )
            {
                message = string.Format( "Failed to compile lua script '{0}': {1}",
                    scriptPath, e.Message );
                return false;
            }
            // On success the message names the source and the compiled output path returned by the
            // compiler.
            message = string.Format( "Compiled script '{0}': Created file '{1}'",
                scriptPath,
                compiledLuaPath );
            return true;
        }
        #endregion

    }    
}
