/*
 * Pushes view settings and selections between the scene model, the grid view and the DCC link.
 * Mesh display names and visibility are applied row by row, keyed by long mesh name, and followed
 * by one paint refresh. The view's current material or mesh selection is forwarded to the DCC as
 * an array of names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DynRefEditor.Model;
using DynRefEditor.View;
using DccComms;

namespace DynRefEditor.Convert
{
    class Misc
    {
        internal static void SetMeshDisplayNameType(
            ISceneModel sceneModel, 
            ISceneView sceneView, 
            MeshNameType meshNameType)
        {
            foreach (var mesh in sceneModel.Meshes)
            {
                // Full shows the whole path; any other value shows the leaf name.
                string displayName = meshNameType == MeshNameType.Full ? mesh.LongMeshName : mesh.ShortMeshName;
                sceneView.SetMeshDisplayName(mesh.LongMeshName, displayName);
            }
            sceneView.RefreshPaintOverrides();
        }

        internal static void ShowAllMeshes(
            ISceneModel sceneModel,
            ISceneView sceneView,
            MeshShowType meshShowType)
        {
            foreach (var mesh in sceneModel.Meshes)
            {
                // With any value other than All, only meshes whose Selected flag is set stay
                // shown.
                bool isShow = meshShowType == MeshShowType.All ? true : mesh.Selected;
                sceneView.ShowMesh(mesh.LongMeshName, isShow);
            }
            sceneView.RefreshPaintOverrides();
        }

        internal static void LiveSelectMaterial(
            ISceneView sceneView,
            DccCommsWrapper dccComms)
        {
            List<IMaterial>  materials = sceneView.GetSelectedMaterials();
            // An empty selection sends nothing to the DCC.
            if (materials.Count == 0) { return; }
            var materialNames = new List<string>();
            foreach (var material in materials)
                { materialNames.Add(material.MaterialName); }
            // The array is cast to object so it is handed over as a single argument.
            dccComms.TryCall("HIPC_SelectMaterialMeshes", (object)materialNames.ToArray());
        }

        internal static void LiveSelectMesh(
            SceneView sceneView,
            DccCommsWrapper dccComms)
        {
            List<string> meshNames = ((ISceneView)sceneView).GetSelectedMeshes();
            if (meshNames.Count == 0) { return; }
            dccComms.TryCall("HomeSelect", (object)meshNames.ToArray());
        }
    }
}
