/*
 * Holds one mesh's full path name, its selection flag and its reflect code, and keeps the leaf
 * name in step whenever the full name is set.
 */
namespace DynRefEditor.Model
{
    public class Mesh : IMesh
    {
        private string m_shortMeshName;
        private string m_longMeshName;

        public string LongMeshName
        {
            get { return m_longMeshName; }
            set
            {
                m_longMeshName = value;
                // ShortMeshName has no setter, so this is the only place it changes.
                m_shortMeshName = GetLeaf(value);
            }
        }

        public string ShortMeshName
        {
            get { return m_shortMeshName; }
        }

        /// <summary>
        /// Splits on "|" and returns the last piece: "|grp|box" gives "box"; null or empty gives
        /// "".
        /// </summary>
        static string GetLeaf(string fullPath)
        {
            if (string.IsNullOrEmpty(fullPath))
                { return ""; }
            var splitPath = fullPath.Split("|".ToCharArray());
            if (splitPath.Length == 0)
                { return ""; }
            return splitPath[splitPath.Length - 1];
        }

        private bool m_selected;
        public bool Selected
        {
            get { return m_selected; }
            set { m_selected = value; }
        }

        private int m_reflectCode;
        public int ReflectCode
        {
            get { return m_reflectCode; }
            set { m_reflectCode = value; }
        }
    }
}
