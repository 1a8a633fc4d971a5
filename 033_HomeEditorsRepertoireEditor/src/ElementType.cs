using System.Collections.Generic;
using System.Drawing;
using Belravel.Atf.Controls.Adaptable.Graphs;

namespace Home.Editors.RepertoireEditor
{
    /// <summary>
    /// The circuit element type of a module node type: its display name, images and pins. Set as a
    /// tag on each module's DomNodeType when the type is registered.
    /// </summary>
    public class ElementType : ICircuitElementType
    {
        public ElementType(string name, bool isSingleInputSingleOutput, Size interiorSize, Image image, Image smallImage, Pin[] inputs, Pin[] outputs)
        {
            m_name = name;
            m_isSingleInputSingleOutput = isSingleInputSingleOutput;
            m_interiorSize = interiorSize;
            m_image = image;
            m_smallImage = smallImage;
            m_inputs = inputs;
            m_outputs = outputs;
        }

        public string Name { get { return m_name; } }
        public bool IsSingleInputSingleOutput { get { return m_isSingleInputSingleOutput; } }
        public Size InteriorSize { get { return m_interiorSize; } }
        public Image Image { get { return m_image; } }
        public Image SmallImage { get { return m_smallImage; } }

        /// <summary>
        /// The small image, as shown beside the module in lists and trees.
        /// </summary>
        public Image Thumbnail { get { return m_smallImage; } }
        public IList<ICircuitPin> Inputs { get { return m_inputs; } }
        public IList<ICircuitPin> Outputs { get { return m_outputs; } }

        /// <summary>
        /// A pin of an element type: a name, the name of its pin kind and its index on its side.
        /// </summary>
        public class Pin : ICircuitPin
        {
            public Pin(string name, string typeName, int index)
                : this(name, typeName, index, false, true)
            {
            }

            public Pin(string name, string typeName, int index, bool allowFanIn, bool allowFanOut)
            {
                m_name = name;
                m_typeName = typeName;
                m_index = index;
                m_allowFanIn = allowFanIn;
                m_allowFanOut = allowFanOut;
            }

            public string Name { get { return m_name; } }
            public string TypeName { get { return m_typeName; } }
            public int Index { get { return m_index; } }
            public bool AllowFanIn { get { return m_allowFanIn; } }
            public bool AllowFanOut { get { return m_allowFanOut; } }

            private readonly string m_name;
            private readonly string m_typeName;
            private readonly int m_index;
            private readonly bool m_allowFanIn;
            private readonly bool m_allowFanOut;
        }

        private readonly string m_name;
        private readonly bool m_isSingleInputSingleOutput;
        private readonly Size m_interiorSize;
        private readonly Image m_image;
        private readonly Image m_smallImage;
        private readonly ICircuitPin[] m_inputs;
        private readonly ICircuitPin[] m_outputs;
    }
}
