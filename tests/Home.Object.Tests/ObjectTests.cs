using System;
using System.Collections.Generic;
using System.IO;
using Home.Core;
using Home.Object;
using Xunit;

namespace Home.Object.Tests
{
    [Collection("ContentProject")]
    public class ObjectTests
    {
        [Fact]
        public void ObjectIsWrittenReloadedClonedAndDeleted()
        {
            ObjectManager om = ObjectManager.Instance;

            IObjectDef o = om.CreateObject();
            om.SetDefaultHeaderData(o, "Chair", "A chair", true);
            ObjectComponent furniture = o.CreateComponent("furniture");
            o.AddComponent(furniture);
            furniture.SetValue("model", "chair.mdl", true);
            o.AddLocalResource(o.CreateLocalResource("model", "models/chair.mdl"));
            ObjectLocalisedItem name = o.GetLocalisedItem("kName");
            name.SetLocalisedPhrase("fr-FR", "Chaise");
            o.Write();

            Uuid uuid = o.Uuid;
            om.ClearCache();
            IObjectDef back = om.GetObject(uuid);
            Assert.NotNull(back);
            Assert.Equal("kName", back.GetComponent("header").GetData("name"));
            Assert.Equal("chair.mdl", back.GetComponent("furniture").GetData("model"));
            Assert.Equal("models/chair.mdl", ((ObjectLocalResource)back.GetResource(back.Resources[0].Name)).File);
            Assert.Equal("model", back.Resources[0].Type);
            Assert.Equal("Chaise", back.GetLocalisedItem("kName").GetLocalisedPhrase("fr-FR"));
            Assert.Equal("Chaise", back.GetName("fr-FR"));

            IObjectDef clone = om.Clone(back);
            clone.Write();
            Assert.NotEqual(uuid, clone.Uuid);
            Assert.True(om.DoesObjectExist(clone.Uuid));
            om.ClearCache();
            Assert.Equal("chair.mdl", om.GetObject(clone.Uuid).GetComponent("furniture").GetData("model"));

            om.DeleteObject(uuid);
            Assert.False(om.DoesObjectExist(uuid));
            Assert.False(Directory.Exists(Path.Combine(ObjectManager.ObjectFolder, uuid.ToString())));
            Assert.Null(om.GetObject(uuid));
        }
    }
}
