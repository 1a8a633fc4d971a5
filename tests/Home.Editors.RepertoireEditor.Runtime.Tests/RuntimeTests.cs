/*
 * Exercises the repertoire runtime model by writing XML to temporary files and reading it back. A
 * config supplies the enums, registers, events and rigs that repertoire import resolves names
 * against. Repertoires, emotes and single values are each exported and re-imported, so the
 * assertions check what survives the round trip. Factory lookups by XML name and number formatting
 * under another culture are also pinned down.
 */
using System.IO;
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime;
using Xunit;

public class RuntimeTests
{
    /// <summary>
    /// Each call makes a new file under the temp folder, named with a fresh GUID and ending in the
    /// given suffix, so tests never overwrite each other's input or output.
    /// </summary>
    static string Write(string name, string text)
    {
        string path = Path.Combine(Path.GetTempPath(), "rt_" + System.Guid.NewGuid().ToString("N") + name);
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>
    /// Builds the shared config from a minimal file: one enum Mood with two literals, the integer
    /// register speed, the event jump whose ui_type refers to Mood, and one target rig.
    /// </summary>
    static RepertoireConfig Config()
    {
        return RepertoireConfig.Import(Write(".xml",
            "<repertoire_config><enums><enum name='Mood'><enum_literal name='happy'/><enum_literal name='sad'/></enum></enums>" +
            "<registers><register name='speed' type='integer'/></registers>" +
            "<events><event name='jump' type='integer' ui_type='Mood'/></events>" +
            "<target_rigs><target name='male' id='11'/></target_rigs></repertoire_config>"));
    }

    [Fact]
    public void ConfigImportReadsRegistersAndEvents()
    {
        RepertoireConfig config = Config();
        Assert.Equal("speed", config.Registers.CreateRegisterInstance("speed").Name);
        // Assert.Throws matches the exact type, so an unknown register name must raise plain
        // System.Exception, not a subclass.
        Assert.Throws<System.Exception>(() => config.Registers.CreateRegisterInstance("nope"));
        Assert.NotNull(config.Events.CreateEventInstance("jump"));
    }

    [Fact]
    public void RepertoireRoundTripsBehaviourWithConditionsAndOutput()
    {
        RepertoireConfig config = Config();
        string src = Write(".xml",
            "<repertoire version='2.00.00'><behaviours><behaviour><name>idle</name><initial_state>stand</initial_state>" +
            "<attribute name='loop' type='bool'>true</attribute>" +
            "<state><name>stand</name><conditions><condition operator='or'>" +
            "<condition comparison='equal'><compare_register>speed</compare_register><compare_to type='integer'>3</compare_to></condition>" +
            "<condition comparison='equal'><compare_state_age/><compare_to type='number'>1.5</compare_to></condition></condition></conditions>" +
            "<animation type='skeletal'>stand_anim</animation></state></behaviour></behaviours>" +
            "<actions><action><priority>2</priority><blocking>true</blocking><name>wave</name>" +
            "<output><on_entry><set_next_behaviour><data type='string'>idle</data></set_next_behaviour></on_entry></output>" +
            "<state><name>w</name><animation type='blend'>wave_anim</animation></state></action></actions>" +
            "<transitions><transition from='stand' to='w'><animation type='skeletal'>t_anim</animation></transition></transitions></repertoire>");
        Repertoire repertoire = Repertoire.Import(src, config);
        // The empty file only reserves a unique path for the export.
        string dst = Write(".out.xml", "");
        repertoire.Export(dst);
        Repertoire again = Repertoire.Import(dst, config);

        Behaviour idle = again.Behaviours[0];
        Assert.Equal("stand", idle.InitialState);
        Assert.Equal(true, idle.Attributes[0].Value);
        // Root's first child is the outer 'or' condition, and its second child is the state-age
        // comparison, which has no register to compare.
        OperatorNode or = (OperatorNode)idle.States[0].ConditionTree.Root.Children[0];
        Assert.Equal(OperatorNode.Operator.Or, or.Type);
        Assert.IsType<CompareStateAge>(((ConditionNode)or.Children[1]).Value.Comparison);
        Action wave = again.Actions[0];
        Assert.Equal(2, wave.Priority);
        Assert.True(wave.IsBlocking);
        Assert.Equal(Animation.AnimationType.Blend, wave.States[0].Animations[0].Type);
        // The expected array fixes both the contents and the order of the returned resource names.
        Assert.Equal(new[] { "stand_anim", "wave_anim", "stand", "w", "t_anim" }, again.ListAnimResources().ToArray());
    }

    [Fact]
    public void EmotesRoundTripContextsAndRegions()
    {
        Emotes emotes = Emotes.Import(Write(".xml",
            "<EMOTES><CONTEXT name='chat'><GROUP name='g'><EMOTE name='hi' action='wave'/></GROUP></CONTEXT>" +
            "<REGION name='en-GB'><CONTEXT name='chat'/></REGION></EMOTES>"));
        string dst = Write(".emotes.xml", "");
        emotes.Export(dst);
        Emotes again = Emotes.Import(dst);
        Assert.Equal("chat", again.Contexts[0].Name);
        Assert.Single(again.Contexts[0].Groups[0].Emotes);
        Assert.Equal("en-GB", again.Regions[0].ToString());
    }

    [Fact]
    public void FactoriesBuildByXmlNameAndRejectUnknown()
    {
        Assert.IsType<SpawnAction>(RegisteredOutputItems.CreateOutputItemInstance("spawn_action"));
        Assert.IsType<CompareNetworkAge>(RegisteredComparisons.CreateComparisonInstance("compare_network_age"));
        Assert.Throws<System.Exception>(() => RegisteredComparisons.CreateComparisonInstance("compare_nothing"));
        // The instance reports the full qualified name it was created with, colon part included.
        Assert.Equal("integer:range", new RepertoireValueTypes().CreateValueTypeInstance("integer:range").Name);
    }

    [Fact]
    public void ValueFormatsItsTextThroughObjectReference()
    {
        RepertoireValue range = new RepertoireValueTypes().CreateValueTypeInstance("integer:range");
        range.Initialise("1,4");
        // string.Format calls the value's ToString, so this passes only if ToString returns the
        // text given to Initialise.
        Assert.Equal("range 1,4", string.Format("range {0}", range));
    }

    [Fact]
    public void EmptySelectionValueLoadsBackAfterExport()
    {
        // A selection with no items must export to something Import accepts and come back as an
        // empty list.
        Assert.Empty(ExportAndImport(new IntegerSelectionValue()).Value);
    }

    /// <summary>
    /// Writes the value into a detached data element of a new document and reads it into a fresh
    /// instance of the same type, which is why T needs a public parameterless constructor.
    /// </summary>
    static T ExportAndImport<T>(T value) where T : RepertoireValue, new()
    {
        XmlDocument document = new XmlDocument();
        XmlElement node = document.CreateElement("data");
        value.Export(document, node);
        T again = new T();
        again.Import(node);
        return again;
    }

    [Fact]
    public void NumberValuesLoadBackAfterExportUnderFrenchLocale()
    {
        System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        // fr-FR writes 1.5 as 1,5, so an export or import that follows the thread culture would
        // not read these numbers back. The finally block restores the culture for later tests on
        // this thread.
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
        try
        {
            NumberValue number = new NumberValue();
            number.Value = 1.5f;
            NumberRangeValue range = new NumberRangeValue();
            range.Max = 2.5f;
            NumberSelectionValue selection = new NumberSelectionValue();
            selection.Value.Add(0.5f);
            Assert.Equal(1.5f, ExportAndImport(number).Value);
            Assert.Equal(2.5f, ExportAndImport(range).Max);
            Assert.Equal(new[] { 0.5f }, ExportAndImport(selection).Value);
        }
        finally
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
        }
    }
}
