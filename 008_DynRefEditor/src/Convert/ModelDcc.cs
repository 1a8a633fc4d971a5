/*
 * Moves the scene model to and from the DCC as one delimited string, with records joined by "%"
 * and fields within a record by "$". Reading asks the DCC for the string and parses its "mat" and
 * "mesh" records into a new model. Writing formats the model back into that string and sends it. A
 * failed or non-string reply gives an empty model.
 */
using System;
using System.Collections.Generic;
using DccComms;
using DynRefEditor.Model;

namespace DynRefEditor.Convert
{
    class ModelDcc
    {
        const string g_instDelim = "%";
        const string g_tripDelim = "$";
        static ISceneModel StringToModel(string modelString)
        {
            ISceneModel sceneModel = new SceneModel();
            // Names must not contain "%" or "$", or their record splits apart; an empty string
            // gives one empty record, which no case matches.
            foreach (var objectString in modelString.Split(g_instDelim.ToCharArray()))
            {
                var segments = objectString.Split(g_tripDelim.ToCharArray());
                // Records tagged with anything other than "mat" or "mesh" are skipped.
                switch (segments[0])
                {
                    case "mat":
                        var material = new Material();
                        material.MaterialName = segments[1];
                        // A non-numeric id here throws, unlike the mesh code below.
                        material.DynamicReflectionId = Int32.Parse(segments[2]);
                        sceneModel.Materials.Add(material);
                        break;
                    case "mesh":
                        var mesh = new Mesh();
                        mesh.LongMeshName = segments[1];
                        try { mesh.ReflectCode = Int32.Parse(segments[2]); }
                        catch (FormatException) { mesh.ReflectCode = ModelView.MESH_REFLECT_CODE_NONE; }
                        // A mesh record is read as mesh$longName$code$selected, so it needs four
                        // fields; "1" marks it selected.
                        mesh.Selected = segments[3] == "1"; 
                        sceneModel.Meshes.Add(mesh);
                        break;
                }
            }
            return sceneModel;
        }
        static string ModelToString(ISceneModel sceneModel)
        {
            var instStrs = new List<string>();
            foreach (var material in sceneModel.Materials)
            {
                instStrs.Add(string.Format("mat{0}{1}{0}{2}",
                    g_tripDelim,
                    material.MaterialName,
                    material.DynamicReflectionId));
            }
            foreach (var mesh in sceneModel.Meshes)
            {
                // Meshes are written as mesh$longName$code, for example "mesh$|grp|box$5".
                instStrs.Add(string.Format("mesh{0}{1}{0}{2}",
                    g_tripDelim,
                    mesh.LongMeshName,
                    mesh.ReflectCode));
            }
            return string.Join(g_instDelim, instStrs.ToArray());
        }
        public static ISceneModel GetModelFromDccComms(DccCommsWrapper dccComms)
        {
            var serialized = dccComms.TryCall("HIPC_Serialize_GetString") as string;
            if (serialized == null) // unsuccessful retrieve - create empty model
                { return new SceneModel(); }
            return StringToModel(serialized);
        }
        public static void SetModelFromDccComms(DccCommsWrapper dccComms, ISceneModel model)
        {
            var serialized = ModelToString(model);
            dccComms.TryCall("HIPC_Serialize_SetString", serialized);
        }
    }
}
