using System;
using System.Collections.Generic;
using DynRefEditor.Model;

namespace DynRefEditor.View
{
    /// <summary>
    /// Which mesh name the rows show: the full DCC path or its last part.
    /// </summary>
    public enum MeshNameType
    {
        Full,
        Short,
    }

    /// <summary>
    /// Which rows are shown: every mesh, or those selected in the DCC.
    /// </summary>
    public enum MeshShowType
    {
        All,
        Selected,
    }

    /// <summary>
    /// The mesh-by-material grid: rows keyed by long mesh name, columns by material name.
    /// </summary>
    public interface ISceneView
    {
        event EventHandler SelectionChanged;

        void Clear();
        void AddMaterial(int dynamicReflectionId, string materialName);
        void AddMesh(string longMeshName, string displayName, bool selected);
        void AddHackyFillerColumn();

        void SetValue(string materialName, string longMeshName, bool value);
        bool GetValue(string materialName, string longMeshName);

        List<string> GetMaterialNames();
        List<string> GetLongMeshNames();

        void ShowMesh(string longMeshName, bool show);
        void SetMeshDisplayName(string longMeshName, string displayName);

        List<IMaterial> GetSelectedMaterials();
        List<string> GetSelectedMeshes();

        void RefreshPaintOverrides();
    }
}
