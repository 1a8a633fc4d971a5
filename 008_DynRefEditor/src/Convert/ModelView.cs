/*
 * Maps the scene model onto the grid view and back. A mesh's ReflectCode is a bit mask in which
 * bit i is the checkbox of the material whose DynamicReflectionId is i. Reading the view renumbers
 * materials by column order and rebuilds each mask. A value of -1 marks a mesh with no code, or a
 * material ticked on every mesh.
 */
using DynRefEditor.Model;
using DynRefEditor.View;

namespace DynRefEditor.Convert
{
    class ModelView
    {
        internal const int DYNAMIC_REFLECTION_ID_MAXNUM = 31; // 32-bit, using negative sign for 'NONE'
        internal const int MESH_REFLECT_CODE_NONE = -1; // required in DCC as unsigned val in 32-bit
        internal const int MATERIAL_REFLECT_CODE_NONE = -1; // required in DCC as unsigned val in 32-bit
        
        internal static void ModelToView(ISceneModel model, ISceneView view)
        {
            // The view is rebuilt from scratch, and all columns and rows are added before any cell
            // is set.
            view.Clear();
            foreach (var material in model.Materials)
            {
                view.AddMaterial(material.DynamicReflectionId,
                    material.MaterialName);
            }
            foreach (var mesh in model.Meshes)
            {
                view.AddMesh(mesh.LongMeshName,
                    mesh.ShortMeshName,
                    mesh.Selected);
            }
            // Every cell starts checked, so cells that no bit reaches keep true: those of
            // materials with id -1, or with id 31 and up.
            foreach (var material in model.Materials)
            {
                foreach (var mesh in model.Meshes)
                {
                    view.SetValue(material.MaterialName,
                        mesh.LongMeshName,
                        true);
                }
            }
            foreach (var mesh in model.Meshes)
            {
                if (mesh.ReflectCode != MESH_REFLECT_CODE_NONE)
                {
                    // Example: code 5 with materials A, B and C at ids 0, 1 and 2 leaves A and C
                    // checked and B unchecked.
                    var reflectIds = BinaryUtils.Int32ToBoolArray(mesh.ReflectCode,
                        DYNAMIC_REFLECTION_ID_MAXNUM);
                    for (int i = 0; i < reflectIds.Length; i++)
                    {
                        foreach (var material in model.Materials)
                        {
                            if (material.DynamicReflectionId == i)
                            {
                                view.SetValue(material.MaterialName,
                                    mesh.LongMeshName,
                                    reflectIds[i]);
                            }
                        }
                    }
                }
                else
                {
                    foreach (var material in model.Materials)
                    {
                        view.SetValue(material.MaterialName,
                            mesh.LongMeshName,
                            true);
                    }
                }
            }
            view.AddHackyFillerColumn();
        }
        internal static ISceneModel ViewToModel(ISceneView view)
        {
            ISceneModel model = new SceneModel();
            // Meshes come back with their name only; Selected stays at its default.
            foreach (var longMeshName in view.GetLongMeshNames())
            {
                var mesh = new Mesh();
                mesh.LongMeshName = longMeshName;
                model.Meshes.Add(mesh);
            }
            var materialNames = view.GetMaterialNames();
            for (int i = 0; i < materialNames.Count; i++)
            {
                var material = new Material();
                material.MaterialName = materialNames[i];
                // Ids are reassigned by column order, so earlier ids are not kept; they must be
                // set before the mask loop, which indexes by them.
                material.DynamicReflectionId = i;
                model.Materials.Add(material);
            }
            foreach (var mesh in model.Meshes)
            {
                var reflectIds = new bool[materialNames.Count];
                foreach (var material in model.Materials)
                {
                    reflectIds[material.DynamicReflectionId] =
                        view.GetValue(
                            material.MaterialName,
                            mesh.LongMeshName);
                }
                // Checks [true, false, true] pack to 5.
                mesh.ReflectCode = BinaryUtils.BoolArrayToInt32(reflectIds);
            }
            // This runs after the masks are built, because an id of -1 would be out of range as an
            // array index; the masks still keep the bit of such a material.
            foreach (var material in model.Materials)
            {
                var assignedToAllMeshes = new bool[model.Meshes.Count];
                for (int i = 0; i < model.Meshes.Count; i++)
                {
                    // if the material is assigned to every mesh, then clear the dynamicReflectionId
                    assignedToAllMeshes[i] = view.GetValue(
                        material.MaterialName,
                        model.Meshes[i].LongMeshName);
                }
                // With no meshes the array is empty and IsAllTrue returns true, so every material
                // gets -1.
                if (BinaryUtils.IsAllTrue(assignedToAllMeshes))
                {
                    material.DynamicReflectionId = MATERIAL_REFLECT_CODE_NONE;
                }
            }
            return model;
        }
    }
}
