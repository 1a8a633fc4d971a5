using System.IO;
using System.Linq;
using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.Adaptable;
using Belravel.Atf.Controls.Adaptable.Graphs;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.IO.Adapters;
using Home.Editors.RepertoireEditor.Runtime;
using Xunit;
using Repertoire = Home.Editors.RepertoireEditor.Runtime.Repertoire;

public partial class RepertoireEditorTests
{
    class Palette : IPaletteService
    {
        public void AddItem(object item, string categoryName, IPaletteClient client) { }
        public void RemoveItem(object item) { }
    }

    static SchemaLoader s_loader;

    // The schema is loaded and the module types registered once, as the MEF shell does.
    static SchemaLoader Loader()
    {
        if (s_loader == null)
        {
            // The editor runs from the tools root's bin folder, where ..\config and ../schema are.
            Home.Core.FileUtils.Primer.Initialise();
            System.Environment.CurrentDirectory = Path.Combine(Home.Core.PathUtils.GetToolsRoot(), "bin");
            s_loader = new SchemaLoader();
            ((IInitializable)new ModulePlugin(new Palette(), s_loader, new DiagramTheme())).Initialize();
        }
        return s_loader;
    }

    static Document Import(string repertoireXml)
    {
        string path = Path.Combine(Path.GetTempPath(), "rep_" + System.Guid.NewGuid().ToString("N") + ".xml");
        File.WriteAllText(path, repertoireXml);
        Repertoire repertoire = Repertoire.Import(path, RepertoireConfig.GetInstance());
        DomNode root = new DomNode(Schema.circuitDocumentType.Type, Schema.circuitRootElement);
        RepertoireAdapter.Import(null, repertoire, null, root.As<Circuit>());
        return root.As<Document>();
    }

    const string c_repertoire =
        "<repertoire version='1.00.00'><behaviours><behaviour><name>idle</name><initial_state>stand</initial_state>" +
        "<state><name>stand</name><animation type='skeletal'>stand_anim</animation></state></behaviour>" +
        "<behaviour><name>empty</name></behaviour></behaviours>" +
        "<actions><action><name>wave</name><priority>1</priority><state><name>w</name><animation type='skeletal'>wave_anim</animation></state></action></actions>" +
        "<transitions/></repertoire>";

    [Fact]
    public void RepertoireDocumentSavesLoadsAndExportsThroughTheSchema()
    {
        SchemaLoader loader = Loader();

        Document document = Import(c_repertoire);

        string circuitPath = Path.Combine(Path.GetTempPath(), "rep_" + System.Guid.NewGuid().ToString("N") + ".repertoire_circuit");
        new DomXmlWriter(loader.TypeCollection).Write(document.DomNode, circuitPath);
        DomNode read = new DomXmlReader(loader).Read(circuitPath);
        Document loaded = read.As<Document>();

        Assert.Contains(loaded.Cast<Circuit>().Modules, m => m.Name == "Repertoire");
        Assert.True(loaded.SubCircuits.Count >= 3);

        Repertoire exported;
        Emotes emotes;
        RepertoireAdapter.Export(loaded, out exported, out emotes);
        Assert.Equal(new[] { "idle", "empty" }, exported.Behaviours.Select(b => b.Name).ToArray());
        Assert.Equal("stand_anim", exported.Behaviours[0].States[0].Animations[0].Resource);
        Assert.Equal("wave", exported.Actions.Single().Name);
    }

    [Fact]
    public void ValidationWarnsOfEachStateWithoutDuration()
    {
        Loader();
        Document document = Import(c_repertoire);
        var warnings = document.Validate().Results.SelectMany(r => r.Warnings).Select(m => m.Message).ToList();
        Assert.Equal(new[] { "Duration attribute not set", "Duration attribute not set" }, warnings.ToArray());
    }
}
