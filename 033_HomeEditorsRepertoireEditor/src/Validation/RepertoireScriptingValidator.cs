/*
 * Narrows the base Validator so it only accepts work on nodes whose tree root is a repertoire
 * Document. Adding a node, removing one, or changing an attribute anywhere else throws before the
 * base class sees the change.
 */
using System;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor.Validation
{
    /// <summary>
    /// Implements a validator for the Repertoire editor, based on the validator class of ATF
    /// </summary>
    public class RepertoireScriptingValidator : Validator
    {
        protected override void AddNode(DomNode node)
        {
            // GetRoot walks up to the top of the node's tree, so a detached node or one in another
            // kind of tree fails this check.
            if (!node.GetRoot().Is<Document>())
            {
                throw new Exception(s_openRepertoireException);
            }

            base.AddNode(node);
        }

        protected override void RemovingNode(DomNode node)
        {
            if (!node.GetRoot().Is<Document>())
            {
                throw new Exception(s_openRepertoireException);
            }

            base.RemovingNode(node);
        }

        protected override void OnAttributeChanged(object sender, AttributeEventArgs e)
        {
            if (!e.DomNode.GetRoot().Is<Document>())
            {
                throw new Exception(s_openRepertoireException);
            }

            base.OnAttributeChanged(sender, e);
        }

        /// <summary>
        /// One message is shared by all three checks.
        /// </summary>
        private static string s_openRepertoireException = "Attempt to perform an operation on an inaccessible module";
    }
}
