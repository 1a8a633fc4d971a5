/*
 * A checkbox grid column that carries one material's name, its dynamic reflection id and a display
 * name.
 */
using System.Windows.Forms;

namespace DynRefEditor.View
{
    public class MaterialColumn : DataGridViewCheckBoxColumn
    {
        const string HackyPadding = "_material"; // HACK to make sure objects are unique

        string m_materialName;
        public string MaterialName
        {
            get { return m_materialName; }
            set { m_materialName = value; }
        }

        int m_dynamicReflectionId;
        public int DynamicReflectionId
        {
            get { return m_dynamicReflectionId; }
            set { m_dynamicReflectionId = value; }
        }

        string m_displayName;
        public string DisplayName
        {
            get { return m_displayName; }
            set { m_displayName = value; }
        }

        public MaterialColumn(int dynamicReflectionId, string materialName)
        {
            m_dynamicReflectionId = dynamicReflectionId;
            m_materialName = materialName;
            m_displayName = materialName;
            // Name is set only here, from the material name plus the "_material" suffix; changing
            // DisplayName later does not rename the column.
            Name = m_displayName + HackyPadding;
        }
    }
}
