/*
 * Starts a scripting host with its plugins and checks them through the menus the host builds. The
 * Scripts menu routes to ScriptsCommands, script commands registered by name run only when their
 * can-do handler agrees, and Python engine errors are told apart from other exceptions and written
 * to the output service. Each test makes its own ApplicationHostService, adds plugins, and calls
 * Start before touching the main form or registering commands.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Belravel.Atf.Applications;
using Pridaren.Editors.Host;
using Pridaren.Editors.Plugins;
using Xunit;
using PythonService = Pridaren.Editors.Services.PythonService;

namespace Home.Editors.Tests
{
    public class ScriptingPluginTests
    {
        /// <summary>
        /// Records the last command tag instead of acting on it, and makes the protected
        /// CompileScript callable from the test.
        /// </summary>
        class Scripts : ScriptsCommands
        {
            public static readonly object CompileAll = Command.CompileAllScripts;
            public object Done;
            /// <summary>
            /// Allowing every command keeps the menu items clickable whatever their state.
            /// </summary>
            public override bool CanDoCommand(object commandTag) { return true; }
            public override void DoCommand(object commandTag) { Done = commandTag; }
            public bool Compile(string path, out string message) { return CompileScript(path, out message); }
        }

        /// <summary>
        /// Finds one item by exact text under one top-level menu. Single fails if the menu or item
        /// is missing or appears twice, so the text must include any ampersand mnemonic, as in
        /// &amp;Edit.
        /// </summary>
        static ToolStripMenuItem Item(Form form, string menu, string text)
        {
            ToolStripMenuItem top = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == menu);
            return top.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
        }

        [Fact]
        public void ScriptsMenuRoutesToThePluginAndCompileNamesAMissingSource()
        {
            ApplicationHostService host = new ApplicationHostService("Scripts");
            Scripts scripts = new Scripts();
            host.Plugins.Add(scripts);
            host.Start();

            Assert.NotNull(Item(host.MainForm, "Scripts", "Switch scripts"));
            Item(host.MainForm, "Scripts", "Compile All Scripts").PerformClick();
            // The click reaches DoCommand with the same tag object as Command.CompileAllScripts.
            Assert.Equal(Scripts.CompileAll, scripts.Done);

            string message;
            // A .luac path whose .lua sibling does not exist; compiling looks for the source by
            // swapping the extension, so no_such_script.luac leads to no_such_script.lua.
            string compiled = Path.Combine(Path.GetTempPath(), "no_such_script.luac");
            Assert.False(scripts.Compile(compiled, out message));
            Assert.Contains("Failed to find source lua file '" + Path.ChangeExtension(compiled, ".lua") + "'", message);
        }

        [Fact]
        public void ScriptCommandRunsOnlyWhenItsCanDoHandlerAllows()
        {
            ApplicationHostService host = new ApplicationHostService("Scripts");
            ScriptCommandClient client = new ScriptCommandClient();
            host.Plugins.Add(client);
            host.Start();
            // The hello menu command is registered with the client as its handler, so clicks go
            // through the client's can-do and do methods.
            CommandServices.RegisterCommand(host.Plugins.GetPlugin<ICommandService>(), "hello", StandardMenu.Edit, null, "Hello", null, client);
            bool allowed = false;
            int runs = 0;
            EditorScriptCommand command = new EditorScriptCommand();
            command.CanDoCommand += (s, e) => e.CanDo = allowed;
            command.DoCommand += (s, e) => runs++;
            client.RegisterCommand("hello", command);
            // A second command under the same name does not take the place of the first, since
            // later clicks still reach the handlers attached above.
            client.RegisterCommand("hello", new EditorScriptCommand());

            ToolStripMenuItem hello = Item(host.MainForm, "&Edit", "Hello");
            // With allowed false the can-do handler refuses, so the click runs nothing.
            hello.PerformClick();
            Assert.Equal(0, runs);
            allowed = true;
            hello.PerformClick();
            Assert.Equal(1, runs);
            // A name with no registered command still reports that it can be done.
            Assert.True(client.CanDoCommand("unregistered"));
        }

        [Fact]
        public void ScriptErrorsGoToThePythonOutputOthersAreNotScripting()
        {
            ApplicationHostService host = new ApplicationHostService("Scripts");
            OutputService output = new OutputService();
            PythonService python = new PythonService();
            ScriptingUnhandledExceptionService service = new ScriptingUnhandledExceptionService();
            host.Plugins.Add(output);
            host.Plugins.Add(python);
            host.Plugins.Add(service);
            host.Start();

            // Evaluating an undefined name makes the engine throw; ThrowsAny accepts any exception
            // type derived from Exception.
            Exception scriptError = Assert.ThrowsAny<Exception>(() => python.Engine.Execute("undefined_name + 1", python.Scope));
            Assert.True(service.IsScriptingException(scriptError));
            // Handling the error writes its text, which names the undefined variable, to the
            // output service.
            service.HandleException(scriptError);
            Assert.Contains("undefined_name", output.Text);

            // An ordinary IO exception from a missing file is not treated as a scripting
            // exception.
            Exception plain = Assert.ThrowsAny<IOException>(() => File.ReadAllText("/no/such/file"));
            Assert.False(service.IsScriptingException(plain));
        }
    }
}
