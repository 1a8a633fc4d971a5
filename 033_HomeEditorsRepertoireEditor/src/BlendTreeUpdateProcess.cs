/*
 * Adds the blend-tree list to a repertoire document that lacks one. Run adapts the document root
 * to a Circuit and, when that circuit holds a RepertoireModule but no BlendTreesListSubCircuit,
 * creates the list, places it and wires the repertoire's blend output into it.
 */
using Belravel.Atf;
using Belravel.Atf.Dom;
using System.Windows.Forms;

using Home.Object;
using Home.Core;

using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.BlendTrees;
using Home.Editors.RepertoireEditor.IO.Adapters;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;

namespace Home.Editors.RepertoireEditor
{
    public class BlendTreeUpdateProcess : IDocumentUpdateProcess
    {
        public BlendTreeUpdateProcess()
        {
        }

        #region IDocumentUpdateProcess Members
        public void Run(Document document)
        {
            Circuit circuit = document.DomNode.As<Circuit>();
            if (circuit != null)
            {
                // part the blend tree list subcircuit
                CircuitPartition part = new CircuitPartition(new System.Drawing.Size(1000, 1000), 5, 10);
                RepertoireModule repertoireModule = circuit.GetFirstModuleOfType<RepertoireModule>();
                BlendTreesListSubCircuit list = circuit.GetFirstModuleOfType<BlendTreesListSubCircuit>(); ;
                // A document that already has a list is left alone, so running this again on the
                // same document adds nothing. A circuit without a RepertoireModule also gets no
                // list.
                if (repertoireModule != null && list == null)
                {
                    // Building the module from BlendTreesListSubCircuit.Metadata.s_type and InPin
                    // requires that type's RegisterType to have run first.
                    list = new DomNode(BlendTreesListSubCircuit.Metadata.s_type).As<BlendTreesListSubCircuit>();
                    list.Name = "BlendTrees";
                    list.Id = UniqueNameHelper.Namer.Name("BlendTreesList");
                    list.Position = part.Request(2, 5);
                    list.Synchronize();

                    // The module goes into the circuit before its connection is added, so the
                    // connection refers to a module the circuit already holds.
                    circuit.Modules.Add(list);
                    circuit.Connections.Add(repertoireModule.Connect(RepertoireModule.OutBlendPin, list, BlendTreesListSubCircuit.InPin));
                }
            }
        }

        #endregion
    }
}
