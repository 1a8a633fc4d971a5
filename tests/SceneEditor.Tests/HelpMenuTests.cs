/*
 * Hosts the scene editor shell as a plugin, starts it, and reads the Help menu through the host's
 * command service. The test checks the menu item texts, the F1 shortcut of Help Contents, and that
 * the first Help item is enabled.
 */
using System.Linq;
using System.Windows.Forms;
using Belravel.Atf.Applications;
using Pridaren.Editors.Host;
using Xunit;
using CommandService = Pridaren.Editors.Host.Internal.CommandService;

public class HelpMenuTests
{
    [Fact]
    public void ShellPutsAboutAndTheF1HelpInTheHelpMenu()
    {
        ApplicationHostService host = new ApplicationHostService("SceneEditor");
        host.Plugins.Add(new EditorShell.EditorShell());
        host.Start();

        CommandService commands = host.Plugins.GetPlugin<CommandService>();
        ToolStripItemCollection help = commands.GetMenuInfo(StandardMenu.Help).MenuItem.DropDownItems;
        // OfType keeps only menu items, so separators are not compared. In contrast, help[0] below
        // indexes the full collection.
        Assert.Equal(new[] { "&About...", "&Contents", "&Index" }, help.OfType<ToolStripMenuItem>().Select(i => i.Text).ToArray());
        Assert.Equal(Keys.F1, commands.GetCommandInfo(StandardCommand.HelpContents).Shortcut);
        Assert.True(help[0].Enabled);
    }
}
