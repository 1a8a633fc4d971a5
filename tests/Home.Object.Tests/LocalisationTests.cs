/*
 * Round-trips one object's localised name through the master localisation file: the object is
 * written with a German name, the object folder is exported into a new master document, the
 * written file is read and edited as plain XML, and the converter imports the change back into
 * that object. The test belongs to the ContentProject collection, so it shares the process's one
 * ObjectManager and made tools root with the other tests there.
 */
using System;
using System.IO;
using System.Xml;
using Home.Object;
using Home.Object.Localisation;
using Xunit;

namespace Home.Object.Tests
{
    [Collection("ContentProject")]
    public class LocalisationTests
    {
        [Fact]
        public void PhrasesExportToTheMasterFileAndAChangedPhraseImportsBack()
        {
            ObjectManager om = ObjectManager.Instance;
            IObjectDef o = om.CreateObject();
            om.SetDefaultHeaderData(o, "Lamp", "A lamp", true);
            o.GetLocalisedItem("kName").SetLocalisedPhrase("de-DE", "Lampe");
            o.Write();

            LocalisationDocument master = LocalisationDocument.CreateNew(ObjectManager.MasterLocalisationUri);
            master.AddObjectDirectory(ObjectManager.ObjectFolder);
            master.Write();
            Assert.Empty(master.Errors);

            string path = ObjectManager.MasterLocalisationUri.LocalPath;
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("l", ObjectManager.ms_objectLocalisationNamespace);
            // Within the group named by the object's Uuid, picks the phrase whose REF entry holds
            // the key kName, then that phrase's de-DE entry.
            string phrase = string.Format("/l:LOCALISATION/l:GROUP[@name='{0}']/l:PHRASE[l:LANG[@ID='REF']='kName']/l:LANG[@ID='de-DE']", o.Uuid);
            XmlNode german = doc.SelectSingleNode(phrase, ns);
            Assert.Equal("Lampe", german.InnerText);

            german.InnerText = "Stehlampe";
            doc.Save(path);
            // Only this object's Uuid is converted, from the file just saved with the edited
            // German text.
            new LocalisationConverter(path).Convert(o.Uuid);

            // Cleared so that the next GetObject does not hand back the cached object and the
            // assertions see what the converter wrote.
            om.ClearCache();
            Assert.Equal("Stehlampe", om.GetObject(o.Uuid).GetLocalisedItem("kName").GetLocalisedPhrase("de-DE"));
            // en-GB was never set, so the phrase read is the NotLocalised phrase followed by the
            // default name, for example that prefix plus "Lamp".
            Assert.Equal(ApplicationLocalisation.Instance.GetPhrase("NotLocalised") + "Lamp", om.GetObject(o.Uuid).GetLocalisedItem("kName").GetLocalisedPhrase("en-GB"));
        }
    }
}
