/*
 * Holds a scene's meshes and materials in two lists exposed through ISceneModel, finds a material
 * by name, and can build a small randomised sample scene for working on the editor without real
 * scene data.
 */
namespace DynRefEditor.Model {
    using System;
    using System.Collections.Generic;

    public class SceneModel : ISceneModel {
        private List<IMesh> m_meshes = new List<IMesh>();
        private List<IMaterial> m_materials = new List<IMaterial>();

        List <IMesh> ISceneModel.Meshes {
            get { return m_meshes; }
        }

        List<IMaterial> ISceneModel.Materials {
            get { return m_materials; }
        }

        /// <summary>
        /// The match is ordinal and case-sensitive. If names repeat, the first material in list
        /// order wins, and null comes back when nothing matches.
        /// </summary>
        IMaterial ISceneModel.GetMaterial(string materialName) {
            foreach(var m in m_materials) {
                if(String.Equals(m.MaterialName, materialName)) {
                    return m;
                }
            }

            return null; // not found
        }

        /// <summary>
        /// Both counts are clamped to the built-in name lists, so at most three meshes and two
        /// materials are made; asking for 10 meshes gives 3, and a zero or negative count adds
        /// none.
        /// </summary>
        public static ISceneModel GetMock(int numMeshes, int numMaterials) {
            ISceneModel sceneModel = new SceneModel();
            Random rand = new Random();
                   
            // mock meshes
            string[] names = { "|ClockBehind", "|ClockFront", "|Ghost" };
            numMeshes = Math.Min(numMeshes, names.Length);
            for(int i = 0; i < numMeshes; i++) {
                IMesh mesh = new Mesh();
                mesh.LongMeshName = names[i];
                mesh.ReflectCode = rand.Next();
                // Only a remainder of zero passes, so about one mesh in fifty starts selected.
                mesh.Selected = (rand.Next() % 50) == 0;
                sceneModel.Meshes.Add(mesh);
            }

            // mock materials
            var matNames = new List<string>();
            matNames.Add("NormalMirror");
            matNames.Add("TrickMirror");
            numMaterials = Math.Min(numMaterials, matNames.Count);
            for(int i = 0; i < numMaterials; i++) {
                IMaterial mat = new Material();
                // Integer division pairs the materials: indices 0 and 1 both get id 0.
                mat.DynamicReflectionId = i/2;
                mat.MaterialName = matNames[i];
                sceneModel.Materials.Add(mat);
            }

            return sceneModel;
        }
    }
}
