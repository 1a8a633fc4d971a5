/*
 * Pastes copies of DOM nodes into a circuit. Each copy is added to the circuit's connections,
 * annotations or modules according to the adapter it supports, and each copied sub-circuit
 * definition is renamed and added to the document that owns the circuit.
 */
using System.Collections.Generic;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;
using Belravel.Atf.Applications;
using Home.Editors.RepertoireEditor.Helpers;
using Belravel.Atf.Controls.Adaptable;
using Home.Editors.RepertoireEditor.Custom;
using System.Windows.Forms;



namespace Home.Editors.RepertoireEditor
{
    using Belravel.Atf.Applications;
    using Belravel.Atf.Controls.Adaptable;
    using Belravel.Atf.Dom;

    internal class CircuitInsertHelper
    {
        public static IEnumerable<object> Insert(Circuit circuit, IEnumerable<object> originals)
        {
            // The copies are made first, so the originals are not added anywhere and can be pasted
            // again.
            object[] copies = DomNode.Copy(originals.AsIEnumerable<DomNode>());
            IEnumerable<object> pasteNodes = copies.AsIEnumerable<object>();
            foreach (Connection connection in pasteNodes.AsIEnumerable<Connection>())
            {
                circuit.Connections.Add(connection);
            }
            foreach (Annotation annotation in pasteNodes.AsIEnumerable<Annotation>())
            {
                circuit.Annotations.Add(annotation);
            }
            foreach (Module module in pasteNodes.AsIEnumerable<Module>())
            {
                circuit.Modules.Add(module);
            }

            // The i-th SubCircuit among the copies is paired with the i-th SubCircuit among the
            // originals, and the original's name seeds the copy's new name.
            List<SubCircuit> originalCircuits = new List<SubCircuit>(originals.AsIEnumerable<SubCircuit>());
            List<SubCircuit> copiedCircuits = new List<SubCircuit>(pasteNodes.AsIEnumerable<SubCircuit>());
            for (var circuitIndex = 0; circuitIndex < copiedCircuits.Count; ++circuitIndex)
            {
                SubCircuit originalCircuit = originalCircuits[circuitIndex];
                SubCircuit circuitToPaste = copiedCircuits[circuitIndex];
                Document parentDocument = circuit.DomNode.GetRoot().As<Document>();
                circuitToPaste.Name = UniqueNameHelper.Namer.Name(originalCircuit.Name);
                // The root's id goes through the same namer, but starts from the copy's own id
                // rather than the original's.
                circuitToPaste.Root.Id = UniqueNameHelper.Namer.Name(circuitToPaste.Root.Id);
                parentDocument.SubCircuits.Add(circuitToPaste);
            }
            // Returns every copy, including any that matched none of the three collections and so
            // were not added to the circuit.
            return pasteNodes;
        }
    }
}
