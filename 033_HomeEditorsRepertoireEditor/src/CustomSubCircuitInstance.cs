/*
 * Gives each custom sub-circuit instance its own copy of the sub-circuit template tagged on its
 * node type. The template's modules and connections are copied into a new SubCircuit that is added
 * to the document, with this instance as its facade. The copy needs the node to sit under a
 * Document, so OnNodeSet skips the base setup while there is none. A label change on the instance
 * is passed on to the copy's root module.
 */
using System.Collections.Generic;
using Home.Editors.RepertoireEditor.Helpers;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor
{
    public class CustomSubCircuitInstance : Module
    {
        protected override void OnNodeSet()
        {
            // Subscribed before the copy is attempted, so renames are followed even when the copy
            // is deferred.
            DomNode.AttributeChanged += FacadeAttributeChanged;
            if (!CopySubCircuit()) return;
            base.OnNodeSet();
        }

        /// <summary>
        /// The copy OnNodeSet makes, also run by SubCircuitModuleType.GetSubCircuit for a node
        /// that had no Document root when its adapters were made. False when there is still none.
        /// </summary>
        public bool CopySubCircuit()
        {
            Document document = DomNode.GetRoot().As<Document>();
            if (document == null) return false;

            // An existing reference means the copy was already made, so repeated calls add
            // nothing.
            if(SubCircuit == null)
            {
                SubCircuit circuit = DomNode.Type.GetTag<SubCircuit>();
                List<DomNode> nodesToCopy = new List<DomNode>();
                nodesToCopy.AddRange(circuit.Modules.AsIEnumerable<DomNode>());
                nodesToCopy.AddRange(circuit.Connections.AsIEnumerable<DomNode>());

                // Modules and connections go through a single copy call, so the copied connections
                // can refer to the copied modules.
                IEnumerable<DomNode> copiedNodes = DomNode.Copy(nodesToCopy);

                SubCircuit newCircuit = new DomNode(Schema.subCircuitType.Type).As<SubCircuit>();
                newCircuit.Name = UniqueNameHelper.Namer.Name(circuit.Name);
                newCircuit.Facade = DomNode.As<Module>();
                document.SubCircuits.Add(newCircuit);
                CircuitPartition partition = new CircuitPartition(new System.Drawing.Size(2000, 2000), 20, 20);
                foreach (ModuleType module in copiedNodes.AsIEnumerable<ModuleType>())
                {
                    // The root is found by comparing against the template root's Id, which has to
                    // happen before the module's Id is replaced below.
                    if (module.Id == circuit.Root.Id)
                    {
                        newCircuit.Root = module;
                        module.Name = newCircuit.Facade.Name;
                    }

                    // Each copied module gets a fresh id from the shared namer, built from the
                    // instance name plus "_sub". Modules that have no name take the instance name.
                    module.Id = UniqueNameHelper.Namer.Name(Name + "_sub");
                    if (string.IsNullOrEmpty(module.Name))
                        module.Name = Name;
                    module.Synchronize();
                    newCircuit.Modules.Add(module);
                }
                foreach(Connection connection in copiedNodes.AsIEnumerable<Connection>())
                {
                    newCircuit.Connections.Add(connection);
                }
                SubCircuit = newCircuit;
            }
            return true;
        }

        /// <summary>
        /// The root module of the sub-circuit carries the facade's name, which the export reads, so
        /// a rename of the facade renames the root too.
        /// </summary>
        private void FacadeAttributeChanged(object sender, AttributeEventArgs e)
        {
            if (e.DomNode == DomNode && e.AttributeInfo == Schema.moduleType.labelAttribute && SubCircuit != null && SubCircuit.Root != null)
            {
                SubCircuit.Root.Name = Name;
                SubCircuit.Root.Synchronize();
            }
        }

        public SubCircuit SubCircuit
        {
            get { return GetReference<SubCircuit>(Schema.customSubCircuitInstanceType.subCircuitAttribute); }
            set { SetReference(Schema.customSubCircuitInstanceType.subCircuitAttribute, value); }
        }
    }
}
