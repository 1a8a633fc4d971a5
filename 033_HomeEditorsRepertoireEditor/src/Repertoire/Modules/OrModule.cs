/*
 * Defines the Or logic node, storing one node type and its pin handles in static Metadata shared
 * by every instance. RegisterType adds the image, an input pin and an output pin, then keeps the
 * DomNodeType built by the base class. Validate uses the stored input pin to count connections
 * ending on this node inside its parent sub circuit, and adds a fatal message when fewer than two
 * are found. InPin is only assigned by RegisterType, so registration must happen before
 * validation.
 */
using System;
using System.Collections.Generic;

using Belravel.Atf;
using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;

using Home.Editors.RepertoireEditor.Editors.TypeConvertors;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    /// <summary>
    /// Or logic module.
    /// Any number of condition inputs can link to the Or node; more than one is required.</summary>
    public class OrModule : ModuleType, IValidatable
    {
        /// <summary>
        /// Shared statics written by RegisterType and by the InPin and OutPin setters.
        /// </summary>
        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_inPin;
            public static ElementType.Pin s_outPin;
        }

        /// <summary>
        /// Hands the identifying strings and the Logic palette category to ModuleType.
        /// </summary>
        public OrModule()
            : base("orType", "Or", "Or", PaletteCategory.Logic)
        { }

        /// <summary>
        /// For some of the internal pins defined by this type, provide C# handles.
        /// This is not strictly necessary, but it may be convenient.</summary>
        public static ElementType.Pin InPin
        {
            get { return Metadata.s_inPin; }
            // Setting this changes the pin that Validate matches for every instance.
            set { Metadata.s_inPin = value; }
        }

        public static ElementType.Pin OutPin
        {
            get { return Metadata.s_outPin; }
            set { Metadata.s_outPin = value; }
        }

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // The image and pins are registered before base.RegisterType, which returns the node
            // type.
            RegisterImage(Resources.OrImage);

            // Validate looks up inbound connections against this handle.
            Metadata.s_inPin = RegisterInputPin(string.Empty, new ValuePin(), 0, true, true);
            Metadata.s_outPin = RegisterOutputPin(string.Empty, new ValuePin(), 0);

            // Stored so the type is reachable without an instance.
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            return Metadata.s_type;
        }

        /// <summary>
        /// Explicit interface implementation, reachable only through IValidatable. The result is
        /// never null and is empty on success.
        /// </summary>
        PluginResult IValidatable.Validate()
        {
            PluginResult result = new PluginResult();
            DomNode parent = this.DomNode.Parent;
            // Nodes without a SubCircuit parent skip the check and return an empty result.
            if (parent != null && parent.Is<SubCircuit>())
            {
                SubCircuit subCircuit = parent.As<SubCircuit>();
                if (subCircuit != null)
                {
                    // Keeps only the sub circuit connections that end on this module's input pin.
                    IList<Connection> inboundConnections = ConnectionListHelper.GetInBoundConnectionsFor(this, OrModule.InPin, subCircuit.Connections);

                    // 0 or 1 inbound connections produce a fatal message, while 2 or more pass.
                    if (inboundConnections.Count <= 1)
                    {
                        PluginMessage pluginMessage = new PluginMessage("More than one condition input is needed for Or modules.", PluginResult.PluginLevel.Fatal);
                        // Tags the module and its sub circuit so the message can be traced to its
                        // location.
                        pluginMessage.SetTag<Module>(this);
                        pluginMessage.SetTag(subCircuit.As<SubCircuit>());
                        result.Fatals.Add(pluginMessage);
                    }
                }
            }

            return result;
        }

    }
}
