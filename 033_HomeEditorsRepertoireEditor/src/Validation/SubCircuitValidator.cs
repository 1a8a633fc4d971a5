namespace Home.Editors.RepertoireEditor.Validation
{
    using Belravel.Atf.Dom;

    /// <summary>
    /// Validator for the removal of a subcircuit
    /// </summary>
    public class SubCircuitValidator : Validator
    {

        /// <summary>
        /// Removing a subcircuit instance also hides its subcircuit in the editor and detaches the
        /// subcircuit's node, before the instance itself is removed.
        /// </summary>
        protected override void RemoveNode(DomNode node)
        {
            // if wrangling subcircuit, cleanup circuit editor
            if (node.Is<CustomSubCircuitInstance>())
            {
                CustomSubCircuitInstance subCircuitInstance = node.As<CustomSubCircuitInstance>();

                if (subCircuitInstance.SubCircuit != null)
                {
                    CircuitEditorControl.HideSubCircuit(subCircuitInstance.SubCircuit);

                    //Remove the children
                    subCircuitInstance.SubCircuit.DomNode.RemoveFromParent();
                }
            }

            base.RemoveNode(node);
        }
    }
}
