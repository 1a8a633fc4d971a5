/*
 * Plain data holder for one material's name and its dynamic reflection id.
 */
using System.Collections.Generic;

namespace DynRefEditor.Model
{
    public class Material : IMaterial
    {
        private string m_name;
        public string MaterialName
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Bit position in each mesh's ReflectCode, or -1 when the material applies to every mesh.
        /// </summary>
        private int m_dynamicReflectionId;
        public int DynamicReflectionId
        {
            get { return m_dynamicReflectionId; }
            set { m_dynamicReflectionId = value; }
        }

        List<string> m_assignedMeshes = new List<string>();
    }
}
