/*
 * A pin that stands for a pin of an inner module: it stores a reference to that module, and the
 * index of the pin within that module, as DOM attributes.
 */
using System.Drawing.Design;
using Belravel.Atf;
using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;

namespace Home.Editors.RepertoireEditor
{
    public class GroupPin : Pin
    {
        public Module InternalModule
        {
            get { return GetReference<Module>(Schema.groupPinType.moduleAttribute); }
            set { SetReference(Schema.groupPinType.moduleAttribute, value); }
        }

        public int InternalPinIndex
        {
            get { return GetAttribute<int>(Schema.groupPinType.pinAttribute); }
            set { DomNode.SetAttribute(Schema.groupPinType.pinAttribute, value); }
        }
    }
}
