/*
 * An input pin that only holds the name, type name and index given at construction, and allows any
 * number of connections on both sides.
 */
using Belravel.Atf.Controls.Adaptable.Graphs;

namespace Home.Editors.RepertoireEditor.Repertoire.Pins
{
    public class MultipleInputPin : ICircuitPin, IEdgeRoute
    {
        private readonly string m_name;
        private readonly string m_typeName;
        private readonly int m_index;

        public MultipleInputPin(string name, string typeName, int index)
        {
            m_name = name;
            m_typeName = typeName;
            m_index = index;
        }

        public string Name
        {
            get { return m_name; }
        }

        public string TypeName
        {
            get { return m_typeName; }
        }

        public int Index 
        {
            get { return m_index; }
        }

        /// <summary>
        /// Both fan flags are hard-coded true, so several edges may end at, or start from, this
        /// pin.
        /// </summary>
        public bool AllowFanIn
        {
            get { return true; }
        }

        public bool AllowFanOut
        {
            get { return true; }
        }
        public delegate void HandleConnection(ModuleType module);
    }
}
