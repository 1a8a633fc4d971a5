/*
 * Lets the circuit graph code treat a connection DOM node as an edge, moving from module to module
 * and from pin to pin. The two modules are held as DOM references. A pin's setter stores only its
 * Index, and its getter rebuilds the pin from the referenced module's type, so a module must be
 * set before its pin can be read.
 */
using Belravel.Atf.Dom;
using Belravel.Atf.Controls.Adaptable.Graphs;

namespace Home.Editors.RepertoireEditor
{
    /// <summary>
    /// A wire from an output pin of one module to an input pin of another. Pins are stored by
    /// index and looked up on the modules' element types.
    /// </summary>
    public class Connection : DomNodeAdapter, IGraphEdge<Module, ICircuitPin>
    {
        public Module OutputModule
        {
            get { return GetReference<Module>(Schema.connectionType.outputModuleAttribute); }
            set { SetReference(Schema.connectionType.outputModuleAttribute, value); }
        }

        public ElementType.Pin OutputPin
        {
            // The stored integer is a position in the output module type's Outputs list. For
            // example, 1 reads back that type's second output pin, which is then cast to
            // ElementType.Pin.
            get { return (ElementType.Pin)OutputModule.Type.Outputs[GetAttribute<int>(Schema.connectionType.outputPinAttribute)]; }
            set { SetAttribute(Schema.connectionType.outputPinAttribute, value.Index); }
        }

        public Module InputModule
        {
            get { return GetReference<Module>(Schema.connectionType.inputModuleAttribute); }
            set { SetReference(Schema.connectionType.inputModuleAttribute, value); }
        }

        public ElementType.Pin InputPin
        {
            // Works the same way as OutputPin, but through the input module type's Inputs list.
            get { return (ElementType.Pin)InputModule.Type.Inputs[GetAttribute<int>(Schema.connectionType.inputPinAttribute)]; }
            set { SetAttribute(Schema.connectionType.inputPinAttribute, value.Index); }
        }

        #region IGraphEdge Members

        /// <summary>
        /// For the graph, the output module is the edge's source and the input module its target.
        /// No label is given, because Label returns null.
        /// </summary>
        Module IGraphEdge<Module>.FromNode { get { return OutputModule; } }
        Module IGraphEdge<Module>.ToNode { get { return InputModule; } }
        string IGraphEdge<Module>.Label { get { return null; } }
        ICircuitPin IGraphEdge<Module, ICircuitPin>.FromRoute { get { return OutputPin; } }
        ICircuitPin IGraphEdge<Module, ICircuitPin>.ToRoute { get { return InputPin; } }

        #endregion
    }
}
