/*
 * Declares the scene data the editor works on: meshes with a long and a short name, a selection
 * flag and a reflect code, and materials with a dynamic-reflection id that GetMaterial finds by
 * name.
 */
using System.Collections.Generic;

namespace DynRefEditor.Model
{
    /// <summary>
    /// The meshes and dynamic-reflection materials of the DCC scene.
    /// </summary>
    public interface ISceneModel
    {
        List<IMesh> Meshes { get; }
        List<IMaterial> Materials { get; }
        IMaterial GetMaterial(string materialName);
    }

    public interface IMesh
    {
        string LongMeshName { get; set; }
        string ShortMeshName { get; }
        bool Selected { get; set; }
        int ReflectCode { get; set; }
    }

    public interface IMaterial
    {
        string MaterialName { get; set; }
        int DynamicReflectionId { get; set; }
    }
}
