/*
 * Checks that an asset's export flag follows its references. The scene plug-ins, lister, layer
 * lister and mode plug-in are registered and exposed through the program's static plug-in field.
 * An asset is then placed in a new asset folder and linked from a locator through an object
 * reference. The flag is read once after the reference is added and again after it is removed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Home.Scene.Interfaces;
using Pridaren.Dom;
using Pridaren.Editors.Host;
using Pridaren.Editors.Plugins;
using SceneEditor;
using SceneEditor.Controls;
using Xunit;

public class SceneListerTests
{
    [Fact]
    public void AssetIsNotExportedOnceNoObjectReferencesIt()
    {
        PluginDictionary plugins = new ApplicationHostService("SceneListerTests").Plugins;
        SceneConfigEditor editor = SceneEditorJobTests.Editor(plugins);
        plugins.Add(new SceneEditorSettingsPlugin());
        plugins.Add(new SceneLister());
        plugins.Add(new SceneLayerLister());
        // Removal asks the mode plug-in through the program's plug-ins (GameValidator.OnChildRemoving).
        plugins.Add((IPlugin)Activator.CreateInstance(typeof(SceneLister).Assembly.GetType("SceneEditor.Modes.SceneEditorModePlugin"), true));
        typeof(LevelEditorApplication).GetField("m_plugins", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, plugins);
        plugins.InitializeAll();
        DomDocument document = SceneEditorJobTests.Open(editor, "<gap:gameObject xsi:type=\"gap:locatorType\" name=\"locator\"/>");
        DomObject folder = new DomObject(AssetFolder.Type);
        document.RootDomObject.GetChildren("assetFolder").Add(folder);
        DomObject asset = new DomObject(Asset.Type);
        asset.SetAttribute(Asset.SourceAttribute, "file://resource_root/build/models/seat.mdl");
        folder.GetChildren(AssetFolder.AssetElement).Add(asset);
        // Typed as objectRefType in the gap namespace; its reference interface points it at the
        // asset.
        DomObject reference = new DomObject(DomSchemaRegistry.GetComplexType(new XmlQualifiedName("objectRefType", "gap")));
        reference.CreateInterface<IDomObjectReference>().InternalReference = asset;
        IList<DomObject> references = SceneEditorJobTests.GameObjects(document)[0].GetChildren("asset");

        references.Add(reference);
        Assert.True((bool)asset.GetAttribute(Asset.ExportAttribute));
        references.Remove(reference);
        Assert.False((bool)asset.GetAttribute(Asset.ExportAttribute));
    }
}
