using System.Drawing;
using Belravel.Atf.VectorMath;

namespace Belravel.StateMachine
{
    /// <summary>
    /// Lets you know what kind of objects are at a given point in a 2D graph control</summary>
    [System.Flags]
    public enum HitType
    {
        /// <summary>
        /// Nothing there </summary>
        None = 0,
        /// <summary>
        /// User-defined </summary>
        Custom = 1,
        /// <summary>
        /// The grip to resize the object </summary>
        ResizeGrip = 2,
        /// <summary>
        /// The state machine (even if there's a state in it) </summary>
        StateMachine = 4,
        /// <summary>
        /// The state border (edge) </summary>
        StateBorder = 8,
        /// <summary>
        /// The title bar of a state</summary>
        StateTitleBar = 16,
        /// <summary>
        /// The icon that is tied to a C# script </summary>
        ScriptIcon = 32,
        /// <summary>
        /// The state in general </summary>
        StateClient = 64,
        /// <summary>
        /// The transition in general </summary>
        Transition = 128,
        /// <summary>
        /// The connection point </summary>
        TransitionConnectionPoint = 256,
        /// <summary>
        /// The transition source </summary>
        TransitionSource = 512,
        /// <summary>
        /// The transition destination </summary>
        TransitionDestination = 1024,
        /// <summary>
        /// The guard anchor for a transition</summary>
        TransitionGuardAnchor = 2048,
        /// <summary>
        /// A tree node </summary>
        TreeNode = 4096,
    };

    /// <summary>
    /// Describes external transition located at a given point.
    /// If the external transition's origins are on a different machine,
    /// the external transition mode indicates whether the arrow is pointing
    /// into or out of this machine.</summary>
    public enum ExternalTransitionMode
    {
        /// <summary>
        /// Doesn't apply</summary>
        None,
        /// <summary>
        /// Each side is not the parent machine</summary>
        SourceSide,
        /// <summary>
        /// Each side is not the parent machine</summary>
        DestinationSide
    }

    /// <summary>
    /// Lets you know what kind of objects are at a given point.</summary>
    public class HitRecord
    {
        #region Constructors

        /// <summary>
        /// Constructs the HitRecord with type and object</summary>
        /// <param name="type">Type of hit object</param>
        /// <param name="hitObject">Object hit</param>
        public HitRecord(HitType type, IStateMachineObject hitObject)
        {
            // The other fields keep their defaults: SubStmIndex is -1, ConnectionPosition is
            // (0,0), Curve is default and TransitionMode is None.
            m_type = type;
            m_hitObject = hitObject;
        }

        /// <summary>
        /// Constructs the HitRecord with type and object</summary>
        /// <param name="type">Type of hit object</param>
        /// <param name="hitObject">Object hit</param>
        /// <param name="stmIndex">Index of the sub machine</param>
        public HitRecord(HitType type, IStateMachineObject hitObject, int stmIndex)
        {
            m_type = type;
            m_hitObject = hitObject;
            // The default of -1 means no sub machine was hit, so callers can tell that apart from
            // index 0.
            m_subStmIndex = stmIndex;
        }

        /// <summary>
        /// Constructs the HitRecord with type and object</summary>
        /// <param name="type">Type of hit object</param>
        /// <param name="hitObject">Object hit</param>
        /// <param name="connectionPosition">If the hit object is a connection point, the point</param>
        public HitRecord(HitType type, IStateMachineObject hitObject, Point connectionPosition)
        {
            m_type = type;
            m_hitObject = hitObject;
            m_connectionPosition = connectionPosition;
        }

        /// <summary>
        /// Constructs the HitRecord with type and object</summary>
        /// <param name="type">Type of hit object</param>
        /// <param name="hitObject">Object hit</param>
        /// <param name="stmIndex">Sub Machine Index</param>
        /// <param name="connectionPosition">If the hit object is a connection point, the point</param>
        public HitRecord(HitType type, IStateMachineObject hitObject, int stmIndex, Point connectionPosition)
        {
            m_type = type;
            m_hitObject = hitObject;
            m_subStmIndex = stmIndex;
            m_connectionPosition = connectionPosition;
        }

        /// <summary>
        /// Constructs the HitRecord with type and object</summary>
        /// <param name="type">Type of hit object</param>
        /// <param name="hitObject">Object hit</param>
        /// <param name="p1">Point1 in a bezier curve</param>
        /// <param name="p2">Point2 in a bezier curve</param>
        /// <param name="p3">Point3 in a bezier curve</param>
        /// <param name="p4">Point4 in a bezier curve</param>
        public HitRecord(HitType type, IStateMachineObject hitObject, Point p1, Point p2, Point p3, Point p4)
        {
            m_type = type;
            m_hitObject = hitObject;
            // The four points are converted into a float Bezier curve, so hit tests on it work in
            // float coordinates.
            m_curve = new BezierCurve2F(p1, p2, p3, p4);
        }

        /// <summary>
        /// Constructs the HitRecord with type and object</summary>
        /// <param name="type">Type of hit object</param>
        /// <param name="hitObject">Object hit</param>
        /// <param name="mode">External transition mode</param>
        /// <param name="p1">Point1 in a bezier curve</param>
        /// <param name="p2">Point2 in a bezier curve</param>
        /// <param name="p3">Point3 in a bezier curve</param>
        /// <param name="p4">Point4 in a bezier curve</param>
        public HitRecord(HitType type, IStateMachineObject hitObject, ExternalTransitionMode mode, Point p1, Point p2, Point p3, Point p4)
        {
            m_type = type;
            m_hitObject = hitObject;
            m_curve = new BezierCurve2F(p1, p2, p3, p4);
            // Mode is set only by this constructor. Every other hit record reports
            // ExternalTransitionMode.None.
            m_transitionMode = mode;
        }

        #endregion

        #region Properties

        /// <summary>
        /// If the hit object is a connection point, the point</summary>
        public Point ConnectionPosition
        {
            get { return m_connectionPosition; }
        }

        /// <summary>
        /// Which submachine is being selected</summary>
        public int SubStmIndex
        {
            get { return m_subStmIndex; }
        }

        /// <summary>
        /// External transition mode at the current coordinate. If the external transition's
        /// origins are on a different machine, the external transition mode indicates whether
        /// the arrow is pointing into or out of this machine</summary>
        public ExternalTransitionMode TransitionMode
        {
            get { return m_transitionMode; }
        }

        /// <summary>
        /// If the hit object is a transition, the transition's Bezier curve</summary>
        public BezierCurve2F Curve
        {
            get { return m_curve; }
        }

        /// <summary>
        /// Type of hit object</summary>
        public HitType Type
        {
            get { return m_type; }
        }

        /// <summary>
        /// Object hit</summary>
        public IStateMachineObject HitObject
        {
            get { return m_hitObject; }
        }

        /// <summary>
        /// An auxilliary object used to store other user information</summary>
        public object Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }
        #endregion

        #region Private Fields

        private HitType m_type;
        private IStateMachineObject m_hitObject;
        /// <summary>
        /// A value of -1 marks that no sub machine index was supplied.
        /// </summary>
        private int m_subStmIndex = -1;
        private Point m_connectionPosition = new Point();
        private BezierCurve2F m_curve;
        private object m_tag;
        /// <summary>
        /// new ExternalTransitionMode() is the zero value, which is None.
        /// </summary>
        private ExternalTransitionMode m_transitionMode = new ExternalTransitionMode();
        #endregion
    }
}
