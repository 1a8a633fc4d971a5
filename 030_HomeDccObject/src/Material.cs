/*
 * Describes one material by shader type, shading group and texture maps. The maps are kept both as
 * a name-to-file dictionary and as a list of Map entries. A static check walks the materials of a
 * model template and reports, as text, each one that the object's materials do not cover. It
 * matches by shader type alone when that type occurs once in the template, and by type plus
 * shading group otherwise.
 */
using System;
using System.Collections.Generic;

namespace Home.Dcc.Object
{
    public class Material
    {
        private string _shaderType;

        public string ShaderType
        {
            get { return _shaderType; }
            set { _shaderType = value; }
        }

        private string _shadingGroupName;

        /// <summary>
        /// The important data about a material
        /// </summary>
        public string ShadingGroupName
        {

            get { return _shadingGroupName; }
            set { _shadingGroupName = value; }
        }

        private string _materialName;

        public string MaterialName
        {
            get { return _materialName; }
            set { _materialName = value; }
        }

        /// <summary>
        /// Keyed by map name, so one name holds one file; Maps keeps every entry in order,
        /// duplicates included.
        /// </summary>
        private Dictionary<string, string> _textureMaps = new Dictionary<string, string>();

        public Dictionary<string, string> TextureMaps
        {
            get { return _textureMaps; }
            set { _textureMaps = value; }
        }

        private List<Map> _maps = new List<Map>();
        
        public List<Map> Maps
        {
            get { return _maps; }
            set { _maps = value; }
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name; returns the first match, or null when no
        /// map has that name.
        /// </summary>
        public Map GetMap(string mapName)
        {
            foreach (var map in _maps)
            {
                if (map.Name == mapName)
                {
                    return map;
                }
            }

            return null;
        }

        /// <summary>
        /// Counts materials whose ShaderType equals shaderType; a null shadingGroupName counts
        /// every shading group, while any other value must match exactly.
        /// </summary>
        private static int GetNumMaterials(List<Material> materials, string shaderType, string shadingGroupName)
        {
            int num = 0;
            foreach (Material material in materials)
            {
                if (material.ShaderType == shaderType)
                {
                    bool shadingGroupMatch = (shadingGroupName == null) ? true : (material.ShadingGroupName == shadingGroupName);
                    if (shadingGroupMatch)
                    {
                        num++;
                    }
                }
            }
            return num;
        }

        public static string ModelMaterialsSupportObjectMaterials(string prefix, List<Material> modelMaterials, List<Material> objectMaterials)
        {
            string problems = "";

            foreach (Material modelMaterial in modelMaterials)
            {
                // The template material itself is in modelMaterials, so a count of 1 means its
                // shader type is unique there; with two 'lambert' entries, for example, each must
                // be matched by both type and shading group.
                bool solo = (GetNumMaterials(modelMaterials, modelMaterial.ShaderType, null) == 1);
                string editTail = " Either edit the original Artsource or choose Edit > Materials > Update From Maya Model Template";

                // If the template uses just one material, we check the shading group type, otherwise, we check both type and group.
                if (solo)
                {
                    // Do we have the shader on an object
                    int found = GetNumMaterials(objectMaterials, modelMaterial.ShaderType, null);
                    if (found == 0)
                    {
                        problems += String.Format("{0}Model uses a '{1}' Material, but this Object does not specify any textures for it.{2}\n", prefix, modelMaterial.ShaderType, editTail);
                    }
                }
                else
                {
                    // Do we have the shader and shading group on a model.
                    int found = GetNumMaterials(objectMaterials, modelMaterial.ShaderType, modelMaterial.ShadingGroupName);
                    if (found == 0)
                    {
                        problems += String.Format("{0}Model uses a '{1}' material named '{2}', but this Object does not specify any textures for it.{3}\n", prefix, modelMaterial.ShaderType, modelMaterial.ShadingGroupName, editTail);
                    }
                }
            }

            // Empty when every template material is covered; otherwise one line per uncovered
            // material, each starting with prefix and ending in a newline.
            return problems;
        }
    }
}
