/*
 * Builds a clipboard data object for cutting and copying circuit elements. DeepCopy keeps only
 * those modules whose DOM type carries a ModuleActionsTag that allows copying, and it adds the
 * selected annotations. It then walks each kept sub-circuit module recursively to include its
 * sub-circuit definitions, and adds the connections whose two ends are both among the kept
 * modules. The gathered nodes become the data object's default contents and are also stored,
 * serialized with DomNodeSerializer, under Editor.CircuitFormat.
 */
using System.Collections.Generic;
using System.Linq;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.Adaptable;
using Home.Editors.RepertoireEditor.Custom;
using System.Windows.Forms;



namespace Home.Editors.RepertoireEditor
{
    using Belravel.Atf.Applications;
    using Belravel.Atf.Controls.Adaptable;
    using Belravel.Atf.Dom;

    /// <summary>Helper class for creating top-level copy commands (cut, copy, paste, etc.)</summary>
    internal static class CircuitCopyHelper
    {
        /// <summary>
        /// A connection is copied only when both its output and its input module are in the set, so
        /// no copied connection refers to a module that was left out.
        /// </summary>
        private static bool IsConnectionCopyable(Connection connection, HashSet<Module> modules)
        {
            return modules.Contains(connection.OutputModule) && modules.Contains(connection.InputModule);
        }
        /// <summary>
        /// Modules whose type has no ModuleActionsTag are dropped, the same as those with AllowCopy
        /// set to false.
        /// </summary>
        private static HashSet<Module> AllowCopyOnlyModules(HashSet<Module> selection)
        {
            var result = new HashSet<Module>();
            foreach (var circuitRolesItem in selection)
            {
                var moduleActionsTag = circuitRolesItem.DomNode.Type.GetTag<ModuleActionsTag>();
                if (moduleActionsTag != null && moduleActionsTag.AllowCopy)
                {
                    result.Add(circuitRolesItem);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns sub-circuit definitions depth-first, with nested ones before their container.
        /// For example, a module for A whose circuit holds a module for B, which in turn holds one
        /// for C, yields [C, B, A].
        /// </summary>
        private static List<object> DeepCopyCircuit(SubCircuitModuleType circuitModule)
        {
            SubCircuit subCircuit = circuitModule.GetSubCircuit();
            HashSet<Module> copyableModules = new HashSet<Module>(subCircuit.Modules);
            HashSet<Connection> copyableConnections = new HashSet<Connection>(subCircuit.Connections);
            HashSet<Annotation> copyableAnnotations = new HashSet<Annotation>(subCircuit.Annotations);

            List<object> returnValue = new List<object>();
            foreach (Module moduleNested in subCircuit.Modules)
            {
                if (moduleNested.Is<SubCircuitModuleType>())
                {
                    returnValue.AddRange(DeepCopyCircuit(moduleNested.As<SubCircuitModuleType>()));
                }
            }
            returnValue.Add(subCircuit.As<object>());
            return returnValue;
        }

        public static IDataObject DeepCopy(IEnumerable<Module> moduleSelection, IEnumerable<Connection> connectionSelection, IEnumerable<Annotation> annotationSelection)
        {
            HashSet<Module> roles = AllowCopyOnlyModules(new HashSet<Module>(moduleSelection));
            HashSet<object> allModuleNodes = new HashSet<object>(roles.AsIEnumerable<object>());
            // Ends up as the parent of the last kept module visited. Connections are read from
            // that circuit alone, and none are read when no module passes the filter.
            Circuit circuitParent = null;
            // Annotations are added as DOM nodes without any permission check.
            foreach (var annotation in annotationSelection)
            {                
                allModuleNodes.Add(annotation.As<DomNode>());
            }
            foreach (var module in roles)
            {
                circuitParent = module.DomNode.Parent.As<Circuit>();
                if (module.Is<SubCircuitModuleType>())
                {
                    var nestedCircuits = DeepCopyCircuit(module.As<SubCircuitModuleType>());
                    foreach (var circuitModule in nestedCircuits)
                    {
                        allModuleNodes.Add(circuitModule.As<DomNode>());
                    }
                }
            }
            if (circuitParent != null)
                foreach (Connection connection in circuitParent.Connections)
                {
                    if (IsConnectionCopyable(connection, roles))
                    {
                        allModuleNodes.Add(connection);
                    }
                }

            // Because the nodes are held in a set, a sub-circuit reached through two modules is
            // stored only once.
            DataObject dataObject = new DataObject(allModuleNodes.ToArray());
            DomNodeSerializer domNodeSerializer = new DomNodeSerializer();
            // Serialize using the copy format, not the typically used clipboard format.
            // This allows us to use a common paste function to handle both cut and paste.
            byte[] bytes = domNodeSerializer.Serialize(allModuleNodes.AsIEnumerable<DomNode>());
            dataObject.SetData(Editor.CircuitFormat, bytes);
            return dataObject;
        }
    }
}
