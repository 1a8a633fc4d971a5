/*
 * Defines the blend node module: one animation input pin and eight indexed animation output pins,
 * plus Register and Sequence children and a Curve flag, all edited through the property grid.
 * Validation first walks upstream from the input pin through chained blend nodes, and only nodes
 * whose chain reaches a blend tree module are checked at all. A checked node must have Register
 * and Sequence set, and every wired output must lead to a skeletal animation or another blend
 * node. Its sequence must also hold one track per outbound connection. All pins and schema info
 * live in static Metadata filled by RegisterType, so registration must precede any use of an
 * instance.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Home.Editors.RepertoireEditor.Controls;
using Home.Editors.RepertoireEditor.Controls.Registers;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.BlendTrees;
using Home.Editors.RepertoireEditor.Editors.TypeConvertors;
using Home.Editors.RepertoireEditor.Editors.TypeEditors;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.schemas.SchemaTypes;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    public class BlendNodeModule : ModuleType, IValidatable
    {
        public BlendNodeModule() : base("blendNodeModuleType", "BlendNode", "Join Animation blend modules to this module"
            , PaletteCategory.BlendTrees)
        {
        }

        /// <summary>
        /// The input side. IsModuleConnected follows this same static pin on each upstream blend
        /// node, which works because every instance shares it.
        /// </summary>
        public static ElementType.Pin AnimationInPin
        {
            get { return Metadata.s_animationInPin; }
            set { Metadata.s_animationInPin = value; }
        }

        /// <summary>
        /// One of eight output pins with indices 0 to 7. GetPin maps an integer back to one of
        /// them.
        /// </summary>
        public static ElementType.Pin AnimationOutPin0
        {
            get { return Metadata.s_animationOutPin0; }
            set { Metadata.s_animationOutPin0 = value; }
        }

        public static ElementType.Pin AnimationOutPin1
        {
            get { return Metadata.s_animationOutPin1; }
            set { Metadata.s_animationOutPin1 = value; }
        }

        public static ElementType.Pin AnimationOutPin2
        {
            get { return Metadata.s_animationOutPin2; }
            set { Metadata.s_animationOutPin2 = value; }
        }

        public static ElementType.Pin AnimationOutPin3
        {
            get { return Metadata.s_animationOutPin3; }
            set { Metadata.s_animationOutPin3 = value; }
        }

        public static ElementType.Pin AnimationOutPin4
        {
            get { return Metadata.s_animationOutPin4; }
            set { Metadata.s_animationOutPin4 = value; }
        }

        public static ElementType.Pin AnimationOutPin5
        {
            get { return Metadata.s_animationOutPin5; }
            set { Metadata.s_animationOutPin5 = value; }
        }

        public static ElementType.Pin AnimationOutPin6
        {
            get { return Metadata.s_animationOutPin6; }
            set { Metadata.s_animationOutPin6 = value; }
        }

        public static ElementType.Pin AnimationOutPin7
        {
            get { return Metadata.s_animationOutPin7; }
            set { Metadata.s_animationOutPin7 = value; }
        }

        /// <summary>
        /// Null until a register child is set, which Validate reports as fatal on connected nodes.
        /// </summary>
        public DomNode Register
        {
            get { return DomNode.GetChild(Metadata.s_registerChild); }
            set { DomNode.SetChild(Metadata.s_registerChild, value); }
        }

        public bool Curve
        {
            get { return (bool)DomNode.GetAttribute(Metadata.s_curveAttribute); }
            set { DomNode.SetAttribute(Metadata.s_curveAttribute, value); }
        }

        /// <summary>
        /// Expected to hold SequenceData. Validate compares its track count against the number of
        /// outbound connections.
        /// </summary>
        public DomNode Sequence
        {
            get { return DomNode.GetChild(Metadata.s_sequenceChild); }
            set { DomNode.SetChild(Metadata.s_sequenceChild, value); }
        }

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService,
            IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            RegisterImage(Resources.LeafImage);

            // Registered with the label "Out" but as an input pin; upstream blend nodes or the
            // blend tree connect into it.
            BlendNodeModule.Metadata.s_animationInPin = RegisterInputPin("Out", new AnimationPin(), 0, false, false);

            // Label and index agree for each pin, for example "3" at index 3, matching the case
            // values in GetPin.
            BlendNodeModule.Metadata.s_animationOutPin0 = RegisterOutputPin("0", new AnimationPin(), 0, false, false);
            BlendNodeModule.Metadata.s_animationOutPin1 = RegisterOutputPin("1", new AnimationPin(), 1, false, false);
            BlendNodeModule.Metadata.s_animationOutPin2 = RegisterOutputPin("2", new AnimationPin(), 2, false, false);
            BlendNodeModule.Metadata.s_animationOutPin3 = RegisterOutputPin("3", new AnimationPin(), 3, false, false);
            BlendNodeModule.Metadata.s_animationOutPin4 = RegisterOutputPin("4", new AnimationPin(), 4, false, false);
            BlendNodeModule.Metadata.s_animationOutPin5 = RegisterOutputPin("5", new AnimationPin(), 5, false, false);
            BlendNodeModule.Metadata.s_animationOutPin6 = RegisterOutputPin("6", new AnimationPin(), 6, false, false);
            BlendNodeModule.Metadata.s_animationOutPin7 = RegisterOutputPin("7", new AnimationPin(), 7, false, false);

            // Pins and image are registered before the base call builds the node type. The
            // children and attribute below are defined on the returned type, and their ChildInfo
            // and AttributeInfo are fetched only after Define.
            BlendNodeModule.Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            BlendNodeModule.Metadata.s_type.Define(new ChildInfo("Register", Schema.registerType.Type));
            BlendNodeModule.Metadata.s_type.Define(new ChildInfo("Sequence", Schema.sequenceType.Type));
            BlendNodeModule.Metadata.s_type.Define(CreateAttribute<bool>("Curve", "Curve"));

            BlendNodeModule.Metadata.s_registerChild = BlendNodeModule.Metadata.s_type.GetChildInfo("Register");
            BlendNodeModule.Metadata.s_sequenceChild = BlendNodeModule.Metadata.s_type.GetChildInfo("Sequence");
            BlendNodeModule.Metadata.s_curveAttribute = BlendNodeModule.Metadata.s_type.GetAttributeInfo("Curve");
            // Gives unset nodes a boolean value, so the cast in the Curve getter does not unbox
            // null.
            BlendNodeModule.Metadata.s_curveAttribute.DefaultValue = false;

            AllowCopy = true;
            AllowDelete = true;

            var properties = new List<Belravel.Atf.Dom.PropertyDescriptor>();
            // Register and Sequence are children edited with custom editors and converters, while
            // Curve is a plain bool attribute with the default editor.
            properties.Add(CreateChildPropertyDescriptor("Register", BlendNodeModule.Metadata.s_registerChild,
                "Details", "The register used to blend", false,
                new RegisterTypeEditor(RegisterControl.RegisterControlContext.GetRegister, true), new RegisterTypeConverter()));
            properties.Add(CreateAttributePropertyDescriptor("Curve", BlendNodeModule.Metadata.s_curveAttribute,
                "Details", "Use a curve"));
            properties.Add(CreateChildPropertyDescriptor("Sequence", BlendNodeModule.Metadata.s_sequenceChild,
                "Details", "The range of the blend node", false, new BlendRangeTypeEditor(),
                new BlendRangeTypeConverter()));

            BlendNodeModule.Metadata.s_type.SetTag(new PropertyDescriptorCollection(properties.ToArray()));

            return BlendNodeModule.Metadata.s_type;
        }

        /// <summary>
        /// Follows the inbound connection on the input pin upstream while its source is another
        /// blend node, then returns true only if the chain ends at a blend tree module. Example:
        /// the tree feeds node A and A feeds node B. From B the loop steps to A; A's source is the
        /// tree, so the loop stops and the result is true. Connections are looked up only in the
        /// parent circuit, and a parent that is not a Circuit gives false.
        /// </summary>
        public bool IsModuleConnected()
        {
            Circuit root = DomNode.Parent.As<Circuit>();
            if (root != null)
            {
                Connection conn = Home.Editors.RepertoireEditor.Helpers.ConnectionListHelper.GetInBoundConnectionFor(this, AnimationInPin, root.Connections);
                // Remembers blend nodes already stepped through. A loop where A feeds B and B
                // feeds A stops when Add returns false; the stopping connection then comes from a
                // blend node, so the result is false.
                var visited = new HashSet<DomNode>();
                while (conn != null && conn.OutputModule.Is<BlendNodeModule>() && visited.Add(conn.OutputModule.DomNode))
                {
                    // Each step uses the previous source module as the new target, so the walk
                    // moves one blend node upstream per iteration.
                    conn = Home.Editors.RepertoireEditor.Helpers.ConnectionListHelper.GetInBoundConnectionFor(conn.OutputModule, AnimationInPin, root.Connections);
                }
                // A missing inbound wire anywhere in the chain, or a source of any other type,
                // ends in false.
                if (conn != null && conn.OutputModule.Is<BlendTreeModule>())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the module on the receiving end of this module's outbound connection from
        /// outPin. Returns null when the pin is unwired or the parent is not a Circuit.
        /// </summary>
        public Module GetConnectedModule(ElementType.Pin outPin)
        {
            Circuit root = DomNode.Parent.As<Circuit>();
            if (root != null)
            {
                Connection conn = Home.Editors.RepertoireEditor.Helpers.ConnectionListHelper.GetOutBoundConnectionFor(this, outPin, root.Connections);
                if (conn != null)
                {
                    return conn.InputModule;
                }
            }

            return null;
        }

        #region Validation
        /// <summary>
        /// An unwired pin (null module) passes. A wired pin must lead to a skeletal animation
        /// module or another blend node; otherwise an error tagged with the sub-circuit and this
        /// module is returned for the caller to add.
        /// </summary>
        private PluginMessage ValidateAnimationOutputModule(Module module)
        {
            if (module != null && !module.Is<Home.Editors.RepertoireEditor.Repertoire.Modules.Animation.SkeletalAnimationModule>() && !module.Is<BlendNodeModule>())
            {
                var error = new PluginMessage("Animation pin must be skeletal or blend node", PluginResult.PluginLevel.Error);
                error.SetTag(DomNode.Parent.As<SubCircuit>());
                error.SetTag(DomNode.As<Module>());
                return error;
            }

            return null;
        }
        #endregion 

        #region IValidatable Members
        /// <summary>
        /// Maps 0–7 to the matching output pin, so 5 gives AnimationOutPin5; any other index,
        /// including a negative one, gives null. The returned values are only meaningful once
        /// RegisterType has run.
        /// </summary>
        public ElementType.Pin GetPin(int index)
        {
            switch (index)
            {
                case 0: return AnimationOutPin0;
                case 1: return AnimationOutPin1;
                case 2: return AnimationOutPin2;
                case 3: return AnimationOutPin3;
                case 4: return AnimationOutPin4;
                case 5: return AnimationOutPin5;
                case 6: return AnimationOutPin6;
                case 7: return AnimationOutPin7;
                default: return null;
            }
        }

        PluginResult IValidatable.Validate()
        {
            var result = new PluginResult();
            // Nodes not reached from a blend tree return an empty result, so unattached blend
            // nodes raise no errors.
            if (!IsModuleConnected())
            {
                return result;
            }

            // Register and Sequence are checked independently, so both errors can appear together.
            if (Register == null)
            {
                PluginMessage error = new PluginMessage("Register attribute cannot be null", PluginResult.PluginLevel.Error);
                error.SetTag(DomNode.Parent.As<SubCircuit>());
                error.SetTag(DomNode.As<Module>());
                result.Fatals.Add(error);
            }
            if (Sequence == null)
            {
                PluginMessage error = new PluginMessage("Sequence attribute cannot be null", PluginResult.PluginLevel.Error);
                error.SetTag(DomNode.Parent.As<SubCircuit>());
                error.SetTag(DomNode.As<Module>());
                result.Fatals.Add(error);
            }

            // IsModuleConnected only returns true with a Circuit parent, so this guard mainly
            // depends on the node adapting to Module.
            Circuit circuit = DomNode.Parent.As<Circuit>();
            Module module = DomNode.As<Module>();
            if (module != null && circuit != null)
            {
                // Every outbound connection from this module, across all eight pins. Its count is
                // compared with the sequence tracks at the end.
                IList<Connection> list = Home.Editors.RepertoireEditor.Helpers.ConnectionListHelper.GetOutBoundConnectionsFor(module, circuit.Connections);

                DomNodeType type = null;
                foreach (var conn in list)
                {
                    if (type == null)
                    {
                        type = conn.InputModule.DomNode.Type;
                    }
                }

                {
                    // The eight output pins are checked in order 0 to 7, each adding at most one
                    // fatal error from ValidateAnimationOutputModule. The nested blocks only scope
                    // the locals.
                    Module connection = GetConnectedModule(BlendNodeModule.Metadata.s_animationOutPin0);
                    {
                        PluginMessage error = ValidateAnimationOutputModule(connection);
                        if (error != null)
                        {
                            result.Fatals.Add(error);
                        }
                    }
                    {
                        Module connection1 = GetConnectedModule(BlendNodeModule.Metadata.s_animationOutPin1);
                        {
                            PluginMessage error = ValidateAnimationOutputModule(connection1);
                            if (error != null)
                            {
                                result.Fatals.Add(error);
                            }
                        }
                        {
                            Module connection2 = GetConnectedModule(BlendNodeModule.Metadata.s_animationOutPin2);
                            {
                                PluginMessage error = ValidateAnimationOutputModule(connection2);
                                if (error != null)
                                {
                                    result.Fatals.Add(error);
                                }
                            }
                            {
                                Module connection3 = GetConnectedModule(BlendNodeModule.Metadata.s_animationOutPin3);
                                {
                                    PluginMessage error = ValidateAnimationOutputModule(connection3);
                                    if (error != null)
                                    {
                                        result.Fatals.Add(error);
                                    }
                                }
                                {
                                    Module connection4 = GetConnectedModule(BlendNodeModule.Metadata.s_animationOutPin4);
                                    {
                                        PluginMessage error = ValidateAnimationOutputModule(connection4);
                                        if (error != null)
                                        {
                                            result.Fatals.Add(error);
                                        }
                                    }
                                    {
                                        Module connection5 = GetConnectedModule(BlendNodeModule.Metadata.s_animationOutPin5);
                                        {
                                            PluginMessage error = ValidateAnimationOutputModule(connection5);
                                            if (error != null)
                                            {
                                                result.Fatals.Add(error);
                                            }
                                        }
                                        {
                                            Module connection6 = GetConnectedModule(BlendNodeModule.Metadata.s_animationOutPin6);
                                            {
                                                PluginMessage error = ValidateAnimationOutputModule(connection6);
                                                if (error != null)
                                                {
                                                    result.Fatals.Add(error);
                                                }
                                            }
                                            {
                                                Module connection7 = GetConnectedModule(BlendNodeModule.Metadata.s_animationOutPin7);
                                                {
                                                    PluginMessage error = ValidateAnimationOutputModule(connection7);
                                                    if (error != null)
                                                    {
                                                        result.Fatals.Add(error);
                                                    }
                                                }
                                                {
                                                    // Tracks are matched to connections, not pins. With
                                                    // three outputs wired and a sequence of two tracks,
                                                    // the counts differ and a fatal error asks for the
                                                    // sequence to be updated. A null Sequence was
                                                    // already reported above, so it is skipped here.
                                                    if (Sequence != null)
                                                    {
                                                        var sequence = Sequence.As<SequenceData>();
                                                        if (sequence.Tracks.Count != list.Count)
                                                        {
                                                            var error = new PluginMessage("Sequence data must be updated to reflect the number of animation inputs", PluginResult.PluginLevel.Error);
                                                            error.SetTag(circuit.As<SubCircuit>());
                                                            error.SetTag(module);
                                                            result.Fatals.Add(error);
                                                        }
                                                    }

                                                    return result;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Reached only when the guard above fails, carrying just the Register and Sequence
            // errors.
            return result;
        }
        #endregion 

        /// <summary>
        /// Static schema and pin info filled by RegisterType and read by every instance. Each field
        /// is null until then, and re-running registration replaces it for all nodes.
        /// </summary>
        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_animationInPin;
            public static ElementType.Pin s_animationOutPin0;
            public static ElementType.Pin s_animationOutPin1;
            public static ElementType.Pin s_animationOutPin2;
            public static ElementType.Pin s_animationOutPin3;
            public static ElementType.Pin s_animationOutPin4;
            public static ElementType.Pin s_animationOutPin5;
            public static ElementType.Pin s_animationOutPin6;
            public static ElementType.Pin s_animationOutPin7;
            /// <summary>
            /// ChildInfo and AttributeInfo read by the Register, Sequence and Curve accessors.
            /// </summary>
            public static ChildInfo s_registerChild;
            public static ChildInfo s_sequenceChild;
            public static AttributeInfo s_curveAttribute;
        }
    }
}
