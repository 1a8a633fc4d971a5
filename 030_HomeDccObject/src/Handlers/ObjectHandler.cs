using System;
using System.Collections.Generic;
using System.IO;
using Home.Object;

namespace Home.Dcc.Object.Handlers
{
    /// <summary>
    /// What the clothing and furniture handlers share: finding the objects that were made from
    /// one exported asset, by the model files the objects use.
    /// </summary>
    public abstract class ObjectHandler : IObjectHandler
    {
        /// <summary>
        /// The model files (relative to the build folder) that tie an object to its asset.
        /// </summary>
        protected abstract List<string> GetModelFiles(IObjectDef objectDef);

        public abstract ObjectType GetObjectType();

        /// <summary>
        /// Every object in the object folder with a model file in the asset folder named after
        /// the asset ("name.mdl", or "name_lodN.mdl" for its LODs). Folder and name ignore case.
        /// </summary>
        public List<Uuid> GetObjects(string assetFolder, string assetName)
        {
            List<Uuid> uuids = new List<Uuid>();
            string folder = ComparableFolder(assetFolder);
            string name = assetName.ToLower();

            foreach (string objectPath in Directory.GetDirectories(ObjectManager.ObjectFolder))
            {
                string uuidString = Path.GetFileName(objectPath);
                if (!Uuid.IsValid(uuidString))
                {
                    continue;
                }
                IObjectDef objectDef = ObjectManager.Instance.GetObject(uuidString);
                if (objectDef == null)
                {
                    continue;
                }
                foreach (string file in GetModelFiles(objectDef))
                {
                    if (file == null || ComparableFolder(Path.GetDirectoryName(file)) != folder)
                    {
                        continue;
                    }
                    string fileName = Path.GetFileNameWithoutExtension(file).ToLower();
                    if (fileName == name || fileName.StartsWith(name + "_lod"))
                    {
                        uuids.Add(objectDef.Uuid);
                        break;
                    }
                }
            }
            return uuids;
        }

        private static string ComparableFolder(string folder)
        {
            return (folder ?? "").Replace('\\', '/').Trim('/').ToLower();
        }

        // Making and updating objects from a scene is done by the exporter in the DCC; nothing
        // in the suite calls these through a handler.

        public virtual string[] GetResourcesUsed(SceneInfo sceneInfo)
        {
            throw new NotSupportedException("GetResourcesUsed");
        }

        public virtual Uuid Create(Uuid uuid, SceneInfo sceneInfo)
        {
            throw new NotSupportedException("Create");
        }

        public virtual bool AutoUpdate(Uuid uuid, SceneInfo sceneInfo, out string whatChanged)
        {
            throw new NotSupportedException("AutoUpdate");
        }

        public virtual bool NeedsManualUpdate(Uuid uuid, SceneInfo sceneInfo, out string why)
        {
            throw new NotSupportedException("NeedsManualUpdate");
        }

        public virtual int GetMaxNumObjects()
        {
            throw new NotSupportedException("GetMaxNumObjects");
        }
    }
}
