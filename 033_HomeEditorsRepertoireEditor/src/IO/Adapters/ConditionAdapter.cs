/*
 * Converts between a ConditionTree and a circuit of logic and comparison modules inside a
 * condition sub-circuit. Import creates the sub-circuit and places its result module in the
 * rightmost requested column. It then walks the tree recursively, adding an And or Or module for
 * each operator node and a comparison module for each condition node, and wires each module's
 * out-pin into its parent's in-pin. Export goes the other way: starting from the result module it
 * follows connections backwards to rebuild the tree. ComparisonAdapter builds and reads the
 * comparison modules in both directions.
 */
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Object;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    public static class ConditionAdapter
    {
        public static ConditionSubCircuit Import(IObjectDef objectDef, ConditionTree conditions, SubCircuit parentSubCircuit)
        {
            var conditionSubCircuit = new DomNode(ConditionSubCircuit.Metadata.s_type).As<ConditionSubCircuit>();

            conditionSubCircuit.Id = UniqueNameHelper.Namer.Name("Condition");
            conditionSubCircuit.Name = "Condition";

            parentSubCircuit.Modules.Add(conditionSubCircuit);

            var circuit = conditionSubCircuit.GetSubCircuit();

            // The grid gets one column per tree level plus one for the result module; for example
            // a depth of 2 and a breadth of 3 give 3 columns, a 600 by 600 size, and 4 and 4 as
            // the partition's counts.
            var columns = conditions.GetDepth();
            columns++;
            var rows = conditions.GetBreadth();

            var partition = new CircuitPartition(new System.Drawing.Size(columns*200, rows*200), columns + 1, rows + 1);

            if (circuit != null)
            {
                var resultModule = circuit.Root.As<ResultModule>();
                // The result module takes column `columns`; each recursion level of
                // TraverseConditionTree decrements the column before requesting a position, so the
                // tree's root lands one column to its left and deeper nodes move further left.
                resultModule.Position = partition.Request(columns);
                resultModule.Synchronize();

                // The result module is the first parent and its InPin the first target; the parent
                // out-pin starts as null, and the traversal only passes it down and never uses it
                // in a connection.
                TraverseConditionTree(objectDef, conditions.Root, circuit, resultModule, null, ResultModule.InPin, columns, partition);
            }

            return conditionSubCircuit;
        }

        /// <summary>
        /// Builds an And module and replaces it with an Or module only when the node's type is Or,
        /// so every other operator maps to And; both modules draw a unique name from the shared
        /// namer.
        /// </summary>
        public static void AdaptOperatorNode(OperatorNode operatorNode, out ModuleType module, out ElementType.Pin outPin, out ElementType.Pin inPin)
        {
            module = new DomNode(AndModule.Metadata.s_type).As<ModuleType>();
            module.Name = "And";
            module.Id = UniqueNameHelper.Namer.Name("And");
            outPin = AndModule.OutPin;
            inPin = AndModule.InPin;

            if (operatorNode.Type == OperatorNode.Operator.Or)
            {
                module = new DomNode(OrModule.Metadata.s_type).As<ModuleType>();
                module.Name = "Or";
                module.Id = UniqueNameHelper.Namer.Name("Or");
                outPin = OrModule.OutPin;
                inPin = OrModule.InPin;
            }
        }

        /// <summary>
        /// Module creation is left to ComparisonAdapter.Import, which receives the partition too;
        /// no in-pin is produced, so the caller's in-pin stays null for a condition node.
        /// </summary>
        public static void AdaptConditionNode(IObjectDef objectDef, SubCircuit circuit, ConditionNode conditionNode,
            out ModuleType module, out ElementType.Pin outPin, CircuitPartition partition)
        {
            ComparisonAdapter.Import(objectDef, circuit, conditionNode.Value.Comparison, partition, out module, out outPin);
        }

        /// <summary>
        /// Only operator and condition nodes add a module; for any other node type no module is
        /// added and its children are connected to the parent module and in-pin.
        /// </summary>
        public static void TraverseConditionTree(IObjectDef objectDef, BaseNode node, SubCircuit circuit, ModuleType parentModule, ElementType.Pin parentOutPin, ElementType.Pin parentInPin, int columnIndex, CircuitPartition partition)
        {
            // Decrementing first puts a node one column left of its parent; nodes that add no
            // module still use up a column, so their children skip one.
            columnIndex--;
            ModuleType currentModule = null;
            ElementType.Pin outPin = null;
            ElementType.Pin inPin = null;

            if (node is OperatorNode)
            {
                AdaptOperatorNode(node as OperatorNode, out currentModule, out outPin, out inPin);

                currentModule.Position = partition.Request(columnIndex);
                currentModule.Synchronize();

                circuit.Modules.Add(currentModule);
                circuit.Connections.Add(currentModule.Connect(outPin, parentModule, parentInPin));
            }

            if (node is ConditionNode)
            {
                AdaptConditionNode(objectDef, circuit, node as ConditionNode, out currentModule, out outPin, partition);

                // This position is set after ComparisonAdapter.Import has already run with the
                // same partition.
                currentModule.Position = partition.Request(columnIndex);
                currentModule.Synchronize();

                circuit.Modules.Add(currentModule);
                circuit.Connections.Add(currentModule.Connect(outPin, parentModule, parentInPin));
            }

            // Children receive this node's in-pin as their target, so every child wires into the
            // module just created, or into the parent module when none was created.
            foreach (var baseNode in node.Children)
            {
                TraverseConditionTree(objectDef, baseNode, circuit, currentModule ?? parentModule,
                    currentModule != null ? outPin : parentOutPin, currentModule != null ? inPin : parentInPin, columnIndex, partition);
            }
        }

        public static ConditionTree Export(ConditionSubCircuit conditionSubCircuit)
        {
            var circuit = conditionSubCircuit.GetSubCircuit();
            var tree = new ConditionTree();

            if (circuit != null)
            {
                var resultModule = circuit.Root.As<ResultModule>();

                if (resultModule != null)
                {
                    // The sorted list is the order in which RecurseCircuit visits connections, and
                    // therefore the order in which each node's children are added.
                    var connections = ConnectionListHelper.SortByOutBoundModuleVerticalPosition(circuit.Connections);

                    tree.Root = RecurseCircuit(connections, resultModule.As<Module>());
                }
            }

            return tree;
        }

        /// <summary>
        /// Builds the node for a module and then, for each connection whose input side is this
        /// module, recursively builds the node for the module on the output side and adds it as a
        /// child, so a node's children are the modules wired into it. The result module yields a
        /// plain BaseNode, which matches a root node that Import turns into no module.
        /// </summary>
        private static BaseNode RecurseCircuit(System.Collections.Generic.IList<Connection> circuitConnections, Module module)
        {
            var currentConditionNode = new BaseNode();

            if (module.DomNode.Type != ResultModule.Metadata.s_type)
            {
                currentConditionNode = ProcessLogicModule(module);

                // ProcessLogicModule returns null for anything that is neither And nor Or, so
                // every other module that is not the result module is read as a comparison.
                if(currentConditionNode==null)
                {
                    currentConditionNode = ProcessConditionModule(module);
                }
            }


            foreach (var tuple in circuitConnections)
            {
                if (tuple.InputModule == module)
                {
                    currentConditionNode.AddChild(RecurseCircuit(circuitConnections, tuple.OutputModule ));
                }
            }


            return currentConditionNode;
        }

        private static bool IsLogicModule(Module module)
        {
            return (module.DomNode.Type == OrModule.Metadata.s_type || module.DomNode.Type == AndModule.Metadata.s_type);
        }

        /// <summary>
        /// Returns null for modules that are not logic modules; And is the default and is changed
        /// only for an Or module.
        /// </summary>
        private static OperatorNode ProcessLogicModule(Module module)
        {
            OperatorNode operatorNode = null;

            if (IsLogicModule(module))
            {
                operatorNode = new OperatorNode(OperatorNode.Operator.And);

                if ( module.DomNode.Type == OrModule.Metadata.s_type )
                {
                    operatorNode.Type = OperatorNode.Operator.Or;
                }
            }


            return operatorNode;
        }

        private static ConditionNode ProcessConditionModule(Module module)
        {
            var conditionNode = new ConditionNode();
            var condition = new Condition();

            condition.Comparison = ComparisonAdapter.Export(module);
            conditionNode.Value = condition;

            return conditionNode;
        }
    }
}
