/*
 * Checks that the object service sees an object written through the shared ObjectManager. The
 * object is found by Uuid, by its clothing component and by a search for its name. After it is
 * renamed and rewritten, it is found under the new name once Update has run, and Delete removes
 * it.
 */
using System;
using System.Collections.Generic;
using Home.Object;
using Home.Object.Database;
using Home.Object.Search;
using Home.Object.Service;
using Xunit;

namespace Home.Object.Tests
{
    [Collection("ContentProject")]
    public class ObjectServiceTests
    {
        [Fact]
        public void DatabaseIndexesWrittenObjectsAndFindsThemByNameAndComponent()
        {
            ObjectManager om = ObjectManager.Instance;
            IObjectDef o = om.CreateObject();
            ObjectComponent clothing = o.CreateComponent("clothing");
            o.AddComponent(clothing);
            o.GetComponent("header").SetValue("name", "Raincoat", true);
            o.Write();

            // This is a static, set before the service is constructed, and it stays set for any
            // later test in the process.
            ObjectService.Synchronous = true;
            ObjectService service = new ObjectService();
            Assert.True(service.Exists(o.Uuid));

            List<ObjectInfo> byComponent = service.FindByComponent(new string[] { "clothing" });
            Assert.Contains(byComponent, i => i.Uuid.Equals(o.Uuid));
            SearchQuery query = new SearchQuery();
            query.Term = "Raincoat";
            // SetAll(true) is applied to each query before Find. The second search builds a fresh
            // query rather than reusing this one.
            query.SetAll(true);
            Assert.Contains(service.Find(query), i => i.Uuid.Equals(o.Uuid));

            // A later change reaches the index through Update
            o.GetComponent("header").SetValue("name", "Umbrella", true);
            o.Write();
            // The rewrite alone is followed by Update, and only then is the new name Umbrella
            // searched for.
            service.Update(o.Uuid);
            query = new SearchQuery();
            query.Term = "Umbrella";
            query.SetAll(true);
            Assert.Contains(service.Find(query), i => i.Uuid.Equals(o.Uuid));

            service.Delete(o.Uuid);
            Assert.False(service.Exists(o.Uuid));
        }
    }
}
