/*
 * BlendNode and BlendTree wrap editor modules so scripts can read and build blend trees. A
 * BlendNode has eight input pins, indexed 0 to 7. Each pin may be fed by one child blend node or
 * one skeletal animation. Lookups scan the connections of the module's parent circuit for a
 * connection that leaves this module on that pin. Creation builds a new DOM module in the same
 * circuit, adds a connection from the parent's pin into the child, and synchronizes the child.
 * BlendTree finds or creates the root node on its blend tree module's output pin, and the register
 * methods convert between script registers and the DOM node stored on the module.
 */
using System;
using System.Collections.Generic;

using LanvalioApi.Core.Collections;

namespace LanvalioApi.RepertoireEditor.Animation
{
    /// <summary>
    /// Script-facing wrapper around one BlendNodeModule. It caches no children: every query
    /// re-reads the parent circuit's connections, so results reflect edits made anywhere in the
    /// editor.
    /// </summary>
    [Home.Scripting.Attributes.LanvalioVersion("1.70")]
    [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
    [Home.Scripting.Attributes.LanvalioExample("Resources/Examples/blendtree_example.py")]
    [Home.Scripting.Attributes.LANVALIOLibrary("BlendTrees")]
    [Home.Scripting.Attributes.LanvalioClassDoc("BlendNode", "Blends up to 8 animations or blends together to produce one output")]
    [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
    public class BlendNode : BaseModule
    {
        #region Fields

        /// <summary>
        /// The wrapped module. Child lookups cast its DomNode.Parent to a Circuit, so it must sit
        /// inside a circuit before GetBlendNode, GetSkeletalAnimation or the create methods are
        /// used.
        /// </summary>
        private readonly Home.Editors.RepertoireEditor.Repertoire.Modules.BlendNodeModule m_module;
        /// <summary>
        /// Assigned only when the module already has a Circuit parent at construction time;
        /// otherwise it stays null and no child event handlers are attached.
        /// </summary>
        private readonly Home.Editors.RepertoireEditor.Circuit m_parentCircuit;
        /// <summary>
        /// Format string for the duplicate-input error. The pin index fills {0}, so index 3 gives
        /// "Blend node input 3 already exists".
        /// </summary>
        private string s_blendNodeInputExists = "Blend node input {0} already exists";

        #endregion
        
        #region Constructor


        /// <summary>
        /// Internal constructor of BlendNode
        /// </summary>
        /// <param name="module">Module this object is based off of</param>
        internal BlendNode(Home.Editors.RepertoireEditor.Repertoire.Modules.BlendNodeModule module)
            : base(module)
        {
            m_module = module;

            // The Is test keeps the subscription step from running for a module whose DOM node has
            // no parent, or whose parent is not a circuit.
            if (m_module.DomNode.Parent != null && m_module.DomNode.Parent.Is<Home.Editors.RepertoireEditor.Circuit>())
            {
                m_parentCircuit = m_module.DomNode.Parent.As<Home.Editors.RepertoireEditor.Circuit>();

                // Attaches this wrapper's handlers to child insert and remove events on the
                // circuit's DOM node.
                m_parentCircuit.DomNode.ChildInserted += DomNode_ChildInserted;
                m_parentCircuit.DomNode.ChildRemoved += DomNode_ChildRemoved;
            }
        }

        void DomNode_ChildRemoved(object sender, Belravel.Atf.Dom.ChildEventArgs e)
        {
        }

        void DomNode_ChildInserted(object sender, Belravel.Atf.Dom.ChildEventArgs e)
        {
        }


        #endregion

        #region Helper Functions

        /// <summary>
        /// Create a blend node based on the given specifications
        /// </summary>
        /// <param name="module">Module to connect the new blend node to</param>
        /// <param name="pin">Pin of the module to connect to</param>
        /// <param name="name">Name of the new blend node</param>
        /// <returns>New instance of a Blend node</returns>
        internal static BlendNode Create(Home.Editors.RepertoireEditor.Module module, Home.Editors.RepertoireEditor.ElementType.Pin pin, string name)
        {
            // The name is validated before anything is added to the circuit, so a null or empty
            // name throws and leaves the circuit untouched.
            if (String.IsNullOrEmpty(name))
            {
                throw new System.Exception("Name value must not be empty");
            }


            // The new node goes into the same circuit as the module it attaches to, which
            // therefore must have a Circuit parent.
            Home.Editors.RepertoireEditor.Circuit circuit = module.DomNode.Parent.As<Home.Editors.RepertoireEditor.Circuit>();

            // Builds a fresh DOM node of the blend node schema type and views it through the
            // BlendNodeModule adapter.
            Home.Editors.RepertoireEditor.Repertoire.Modules.BlendNodeModule blendNode = new Belravel.Atf.Dom.DomNode(Home.Editors.RepertoireEditor.Repertoire.Modules.BlendNodeModule.Metadata.s_type).As<Home.Editors.RepertoireEditor.Repertoire.Modules.BlendNodeModule>();
            blendNode.Name = name;
            // Name keeps the caller's text unchanged. Id is produced by the shared namer, seeded
            // with that text.
            blendNode.Id = Home.Editors.RepertoireEditor.Helpers.UniqueNameHelper.Namer.Name(name);

            // The module is added to the circuit before the connection that references it is built
            // and added.
            circuit.Modules.Add(blendNode);

            // The connection runs from the given module's pin into the new node's AnimationInPin.
            // GetBlendNode searches for exactly this shape: OutputModule is the parent, OutputPin
            // is the pin, and InputModule is the child.
            Home.Editors.RepertoireEditor.Connection blendNodeConnection = new Belravel.Atf.Dom.DomNode(Home.Editors.RepertoireEditor.Schema.connectionType.Type).As<Home.Editors.RepertoireEditor.Connection>();
            blendNodeConnection.OutputModule = module;
            blendNodeConnection.OutputPin = pin;
            blendNodeConnection.InputModule = blendNode;
            blendNodeConnection.InputPin = Home.Editors.RepertoireEditor.Repertoire.Modules.BlendNodeModule.AnimationInPin;

            circuit.Connections.Add(blendNodeConnection);

            // Synchronize runs only after both the module and its connection are in the circuit.
            blendNode.Synchronize();

            // The returned wrapper is constructed after the node has a Circuit parent, so its
            // constructor subscribes to that circuit's events.
            return new BlendNode(blendNode);
        }

        /// <summary>
        /// Returns a dictionary of blend node inputs
        /// </summary>
        /// <returns>A dictionary of blend node inputs</returns>
        [Home.Scripting.Attributes.LanvalioVersion("1.65")]
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [Home.Scripting.Attributes.LanvalioMethodDoc("GetBlendNodes", "Returns a list of blend nodes inputs to this blend node")]
        [return: Home.Scripting.Attributes.LanvalioReturnValueDoc("LanvalioDictionary<int, BlendNode>", "A dictionary of index to blend nodes inputs to this blend node")]
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        public LanvalioDictionary<int, BlendNode> GetBlendNodes()
        {
            IsOperationValid();

            Dictionary<int, BlendNode> blendNodes = new Dictionary<int, BlendNode>();

            // Probes pins 0 through 7, and pins without a blend node are left out. For example,
            // children on pins 1 and 4 give keys {1, 4}, not a dense list. Each probe rescans
            // every connection in the circuit.
            for (int i = 0; i < 8; i++)
            {
                BlendNode blendNodeResult = GetBlendNode(i);
                if (blendNodeResult != null)
                {
                    blendNodes[i] = blendNodeResult;
                }
            }

            return new LanvalioDictionary<int, BlendNode>(false, blendNodes);
        }

        /// <summary>
        /// Get the blend node at the specified index
        /// </summary>
        /// <param name="index">Pin index of the animation to get</param>
        /// <returns>Blend node at the specified index</returns>
        [Home.Scripting.Attributes.LanvalioVersion("1.65")]
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [Home.Scripting.Attributes.LanvalioMethodDoc("GetBlendNode", "Returns the blend node at the specified index")]
        [return: Home.Scripting.Attributes.LanvalioReturnValueDoc("BlendNode", "A blend node at the specified index")]
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        public BlendNode GetBlendNode([Home.Scripting.Attributes.LanvalioParameterDoc("index", "The pin index of the blend node to return")] int index)
        {
            IsOperationValid();

            BlendNode blendNode = null;

            // An index outside 0 to 7, such as -1 or 8, returns null instead of throwing.
            if (index >= 0 && index <= 7)
            {

                Home.Editors.RepertoireEditor.ElementType.Pin pin = Home.Editors.RepertoireEditor.Custom.Repertoire.SubCircuits.BlendTrees.BlendNodeAdapter.GetPin(index);

                // The parent circuit is read again on each call rather than taken from
                // m_parentCircuit.
                Home.Editors.RepertoireEditor.Circuit parent = m_module.DomNode.Parent.As<Home.Editors.RepertoireEditor.Circuit>();

                foreach (Home.Editors.RepertoireEditor.Connection connection in parent.Connections)
                {
                    // All three conditions must hold. If a skeletal animation sits on this pin,
                    // the Is test fails and the method returns null.
                    if (connection.OutputModule == m_module && connection.OutputPin == pin
                        && connection.InputModule.Is<Home.Editors.RepertoireEditor.Repertoire.Modules.BlendNodeModule>())
                    {

                        blendNode = new BlendNode(connection.InputModule.As<Home.Editors.RepertoireEditor.Repertoire.Modules.BlendNodeModule>());
                        // Stops at the first match, so only one child per pin is ever reported.
                        break;
                    }
                }
            }

            return blendNode;
        }

        /// <summary>
        /// Create a new blend node at the speciifed index
        /// </summary>
        /// <param name="name">Name of the new blend node</param>
        /// <param name="index">Index to create the blend node at</param>
        /// <returns>An instance of the blend node that was created</returns>
        [Home.Scripting.Attributes.LanvalioVersion("1.65")]
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [Home.Scripting.Attributes.LanvalioMethodDoc("CreateBlendNode", "Create a new blend node at the specified index")]
        [return: Home.Scripting.Attributes.LanvalioReturnValueDoc("BlendNode", "A new blend node")]
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        public BlendNode CreateBlendNode([Home.Scripting.Attributes.LanvalioParameterDoc("name", "the name of the new blend node")] string name,
            [Home.Scripting.Attributes.LanvalioParameterDoc("index", "the pin index for the new blend node")] int index)
        {

            IsOperationValid();

            // An index outside 0 to 7 creates nothing and returns null.
            if (index >= 0 && index <= 7)
            {
                // A pin holds at most one input of either kind. Both checks run before any DOM
                // change, so a rejected call leaves the circuit unchanged.
                if (GetSkeletalAnimation(index) != null || GetBlendNode(index) != null)
                {
                    throw new System.Exception(String.Format(s_blendNodeInputExists, index));
                }

                // Resolves the pin on this module that Create will connect from.
                Home.Editors.RepertoireEditor.ElementType.Pin pin = m_module.GetPin(index);

                // Create may still throw for an empty name after the index checks pass.
                return Create(m_module, pin, name);
            }

            return null;
        }

        /// <summary>
        /// Returns a dictionary of skeletal animation inputs
        /// </summary>
        /// <returns>A dictionary of skeletal animation inputs</returns>
        [Home.Scripting.Attributes.LanvalioVersion("1.65")]
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [Home.Scripting.Attributes.LanvalioMethodDoc("GetSkeletalAnimations", "Returns a list of skeletal animation inputs to this blend node")]
        [return: Home.Scripting.Attributes.LanvalioReturnValueDoc("LanvalioDictionary<int, SkeletalAnimation>", "A dictionary of index to skeletal animation inputs to this blend node")]
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        public LanvalioDictionary<int, SkeletalAnimation> GetSkeletalAnimations()
        {
            IsOperationValid();

            Dictionary<int, SkeletalAnimation> animations = new Dictionary<int, SkeletalAnimation>();

            // Works like GetBlendNodes: only occupied pins appear as keys, and each probe rescans
            // all connections.
            for (int i = 0; i < 8; i++)
            {
                SkeletalAnimation animationResult = GetSkeletalAnimation(i);
                if (animationResult != null)
                {
                    animations[i] = animationResult;
                }
            }


            return new LanvalioDictionary<int, SkeletalAnimation>(false, animations);
        }

        /// <summary>
        /// Get the skeletal animation at the specified index
        /// </summary>
        /// <param name="index">Pin index of the animation to get</param>
        /// <returns>A skeletal animation at the specified index</returns>
        [Home.Scripting.Attributes.LanvalioVersion("1.65")]
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [Home.Scripting.Attributes.LanvalioMethodDoc("GetSkeletalAnimation", "Returns the skeletal animation at the specified index")]
        [return: Home.Scripting.Attributes.LanvalioReturnValueDoc("BlendNode", "A skeletal animation at the specified index")]
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        public SkeletalAnimation GetSkeletalAnimation([Home.Scripting.Attributes.LanvalioParameterDoc("index", "The pin index of the blend node to return")] int index)
        {
            IsOperationValid();

            SkeletalAnimation animation = null;

            // An index outside 0 to 7 returns null rather than throwing.
            if (index >= 0 && index <= 7)
            {

                Home.Editors.RepertoireEditor.ElementType.Pin pin = Home.Editors.RepertoireEditor.Custom.Repertoire.SubCircuits.BlendTrees.BlendNodeAdapter.GetPin(index);

                Home.Editors.RepertoireEditor.Circuit parent = m_module.DomNode.Parent.As<Home.Editors.RepertoireEditor.Circuit>();

                foreach (Home.Editors.RepertoireEditor.Connection connection in parent.Connections)
                {
                    // Matches only connections from this module on this pin whose target is a
                    // skeletal animation module. A blend node on the same pin does not match.
                    if (connection.OutputModule == m_module && connection.OutputPin == pin
                        && connection.InputModule.Is<Home.Editors.RepertoireEditor.Repertoire.Modules.Animation.SkeletalAnimationModule>())
                    {

                        animation = new SkeletalAnimation(connection.InputModule.As<Home.Editors.RepertoireEditor.Repertoire.Modules.Animation.SkeletalAnimationModule>());
                        break;
                    }
                }
            }

            return animation;
        }

        /// <summary>
        /// Create a new skeletal animation at the specified index
        /// </summary>
        /// <param name="name">Name of the new skeletal animation</param>
        /// <param name="index">Index to create the skeletal animation at</param>
        /// <returns>An instance of the skeletal animation that was created</returns>
        [Home.Scripting.Attributes.LanvalioVersion("1.65")]
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [Home.Scripting.Attributes.LanvalioMethodDoc("CreateSkeletalAnimation", "Create a new skeletal animation at the specified index")]
        [return: Home.Scripting.Attributes.LanvalioReturnValueDoc("SkeletalAnimation", "A new skeletal animation")]
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        public SkeletalAnimation CreateSkeletalAnimation([Home.Scripting.Attributes.LanvalioParameterDoc("name", "the name of the new skeletal animation")] string name,
            [Home.Scripting.Attributes.LanvalioParameterDoc("index", "the pin index for the new skeletal animation")] int index)
        {
            IsOperationValid();

            if (index >= 0 && index <= 7)
            {
                // This guard is shared with CreateBlendNode, so an existing blend node blocks a
                // skeletal animation on the same pin, and the reverse is also true.
                if (GetSkeletalAnimation(index) != null || GetBlendNode(index) != null)
                {
                    throw new System.Exception(String.Format(s_blendNodeInputExists, index));
                }

                Home.Editors.RepertoireEditor.ElementType.Pin pin = m_module.GetPin(index);

                // Delegates to SkeletalAnimation.Create with the same module, pin and name
                // arguments that CreateBlendNode passes to Create.
                return SkeletalAnimation.Create(m_module, pin, name);
            }

            return null;
        }

        /// <summary>
        /// Set the register this blend node will use to blend information
        /// </summary>
        /// <param name="register">Register to use</param>
        [Home.Scripting.Attributes.LanvalioMethodDoc("SetRegister", "Set the register that this blend node uses to blend")]
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [Home.Scripting.Attributes.LanvalioVersion("1.70")]
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        public void SetRegister([Home.Scripting.Attributes.LanvalioParameterDoc("register", "The numeric register used to sequence the animation blend")] RepertoireRegister register)
        {
            IsOperationValid();

            if (m_module == null)
            {
                throw new System.NullReferenceException();
            }

            // Passing null clears the module's register instead of failing.
            if (register == null)
            {
                m_module.Register = null;
                return;
            }

            // Non-numeric registers are rejected before the module is changed.
            if (!register.IsNumericType)
            {
                throw new System.Exception("Only registers of numeric types may be used in blend nodes.");
            }

            // Imports the register by its data name into the object returned by GetObject(). If
            // the import yields null, the module's current register is left as it was.
            Home.Editors.RepertoireEditor.Repertoire.SchemaTypes.RegisterType registerType = Home.Editors.RepertoireEditor.IO.Adapters.RegisterAdapter.Import(GetObject(), register.Data.Name);

            if (registerType != null)
            {
                // The module stores the register's DOM node, not the RepertoireRegister passed in.
                // GetRegister rebuilds a wrapper from that node.
                m_module.Register = registerType.DomNode;
            }
        }

        /// <summary>
        /// Gets the register this node uses to blend animations
        /// </summary>
        /// <returns>Register that this blend node is using as a blend sequence register</returns>
        [Home.Scripting.Attributes.LanvalioMethodDoc("GetRegister", "Get the register that this blend node uses to blend")]
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [Home.Scripting.Attributes.LanvalioVersion("1.70")]
        [return: Home.Scripting.Attributes.LanvalioReturnValueDoc("RepertoireRegister", "The numeric register that sequences the blend of this animation blend node")]
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        public RepertoireRegister GetRegister()
        {
            IsOperationValid();

            if (m_module == null && m_module.Register == null)
            {
                throw new NullReferenceException();
            }

            // Views the stored DOM node as a RegisterType and exports it to a runtime register.
            // The result is a new RepertoireRegister, not the instance given to SetRegister.
            Home.Editors.RepertoireEditor.Repertoire.SchemaTypes.RegisterType exportedRegister = m_module.Register.As<Home.Editors.RepertoireEditor.Repertoire.SchemaTypes.RegisterType>();

            Home.Editors.RepertoireEditor.Runtime.IRegister runtimeRegister = Home.Editors.RepertoireEditor.IO.Adapters.RegisterAdapter.Export(exportedRegister);

            return new RepertoireRegister(GetObject(), runtimeRegister);
        }

        #endregion
    }
}

namespace LanvalioApi.RepertoireEditor.Animation
{
    /// <summary>
    /// Wraps a BlendTreeSubCircuit. Its root is the blend node connected to the blend tree module's
    /// OutputPin inside the sub-circuit.
    /// </summary>
    [Home.Scripting.Attributes.LANVALIOLibrary("Repertoire")]
    [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
    [Home.Scripting.Attributes.LanvalioClassDoc("BlendTree", "A circuit of blend node animations")]
    [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
    [Home.Scripting.Attributes.LanvalioExample("Resources/Examples/blendtree_example.py")]
    [Home.Scripting.Attributes.LanvalioVersion("1.70")]
    public class BlendTree : BaseModule
    {
        #region Fields

        private readonly Home.Editors.RepertoireEditor.Custom.Repertoire.SubCircuits.BlendTrees.BlendTreeSubCircuit m_module;

        #endregion

        #region Constructor

        /// <summary>
        /// Internal constructor of BlendTree
        /// </summary>
        /// <param name="module">Module this object is based off of</param>
        internal BlendTree(Home.Editors.RepertoireEditor.Custom.Repertoire.SubCircuits.BlendTrees.BlendTreeSubCircuit module) :
            base(module)
        {
            m_module = module;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Checks for an root blend node and returns if it exists
        /// </summary>
        /// <returns>If one exists the root blend node, else null</returns>
        [Home.Scripting.Attributes.LanvalioVersion("1.65")]
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        [Home.Scripting.Attributes.LanvalioMethodDoc("GetBlendNode", "Returns the root blend node")]
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [return: Home.Scripting.Attributes.LanvalioReturnValueDoc("BlendNode", "A blend node at the specified index")]
        public BlendNode GetBlendNode()
        {
            IsOperationValid();

            // The root is searched in the sub-circuit's connections, not in the circuit that
            // contains this module.
            Home.Editors.RepertoireEditor.SubCircuit subCircuit = m_module.GetSubCircuit();

            // Finds a connection leaving the blend tree module's OutputPin, or gets null when
            // there is none.
            Home.Editors.RepertoireEditor.Connection connection = Home.Editors.RepertoireEditor.Helpers.ConnectionListHelper.GetOutBoundConnectionFor(
                m_module.GetBlendTreeModule(), Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.BlendTrees.BlendTreeModule.OutputPin,
                subCircuit.Connections);

            // If the output pin feeds something other than a blend node, this also returns null.
            if (connection != null && connection.InputModule.Is<Home.Editors.RepertoireEditor.Repertoire.Modules.BlendNodeModule>())
            {
                Home.Editors.RepertoireEditor.Repertoire.Modules.BlendNodeModule blendNode = connection.InputModule.As<Home.Editors.RepertoireEditor.Repertoire.Modules.BlendNodeModule>();

                return new BlendNode(blendNode);
            }

            return null;
        }

        /// <summary>
        /// Create a root blend node in this blend tree
        /// </summary>
        /// <param name="name">Name of the blend node to create</param>
        /// <returns>An instance of the blend node that was created</returns>
        [Home.Scripting.Attributes.LanvalioVersion("1.65")]
        [Home.Scripting.Attributes.LanvalioAuthor("author@studio.example")]
        [Home.Scripting.Attributes.LanvalioMethodDoc("CreateBlendNode", "Creates the root blend node of this blend tree")]
        [return: Home.Scripting.Attributes.LanvalioReturnValueDoc("BlendNode", "The root blend node")]
        [Home.Scripting.Attributes.LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.SCRIPT)]
        public BlendNode CreateBlendNode(string name)
        {
            IsOperationValid();

            // Runs the inherited outbound-connection check on OutputPin before anything is
            // created, passing the message for an existing root.
            CheckIsConnectedOutBound(m_module.GetBlendTreeModule(), Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.BlendTrees.BlendTreeModule.OutputPin, "Root blend tree node already exists");

            // Create places the node in the blend tree module's parent circuit and connects it
            // from OutputPin, which is where GetBlendNode looks for it.
            return BlendNode.Create(m_module.GetBlendTreeModule(), Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.BlendTrees.BlendTreeModule.OutputPin, name);
        }

        #endregion
    }
}
