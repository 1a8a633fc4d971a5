using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Belravel.Atf;

namespace Belravel.StateMachine
{
    /// <summary>
    /// Interface for Renderers used by the StateMachine Editor
    /// <para>Note that this interface is modeled after the assumptions used by the StateMachine Editor and is 
    /// subject to change in future StateMachine releases.</para></summary>
    public interface IStateMachineRenderer : System.IDisposable
    {
		/// <summary>
		/// Start all rendering methods. Set the xform matrix for all
		/// subsequent object transforms. Technically, it's premultiplied with any object-specific
		/// transforms. NOT recursive. Must be paired with an EndDraw.</summary>
		/// <param name="xform">General transform matrxix</param>
		/// <param name="g">Graphics</param>
		void BeginDraw(Matrix xform, Graphics g);

		/// <summary>
		/// End all rendering methods. Sometimes this will simply draw away the contents
		/// of a deferred rendering queue</summary>
		void EndDraw();

		/// <summary>
		/// Some renderers will queue various things to draw in a list. Whenever a new render
		/// state is desired, the list should be drupdated.</summary>
		void Flush();

        /// <summary>
        /// Draws a state machine</summary>
        /// <param name="stateMachine">State machine to draw</param>
        /// <param name="selection">Selection of objects</param>
        /// <param name="draggingTransition">If non-null, draw a 'dangling' transition going from a state to the cursor</param>
        void DrawStateMachine(IStateMachine stateMachine, Selection<IStateMachineObject> selection, IInternalTransition draggingTransition);

        /// <summary>
        /// Draws the string in untransformed coordinates </summary>
        /// <param name="str">String to draw</param>
        /// <param name="p">Point</param>
        /// <param name="c">Color to draw string</param>
        void DrawStringUntransformed(String str, Point p, Color c);

        /// <summary>
        /// Draws the string at the given point </summary>
        /// <param name="str">String to draw</param>
        /// <param name="p">Point</param>
        /// <param name="c">Color to draw string</param>
        void DrawString(String str, Point p, Color c);
        
        /// <summary>
        /// Draws a string centered in the given rectangle</summary>
        /// <param name="str">String</param>
        /// <param name="rect">Rectangle</param>
        /// <param name="c">Color</param>
		void DrawString(String str, Rectangle rect, Color c);

        /// <summary>Draws a standard state, in real world coordinates (i.e., with the scaling already applied)
        /// Both the shell and action take up the same rectangle, but can be in non opposing corners
        /// </summary>
        /// <param name="state">State</param>
        /// <param name="highlight">Whether to highlight the state's border</param>
        void DrawState(IState state, bool highlight);

        /// <summary>
        /// Draws a complex state, but draws just the shell or the state 
        /// (caller should also call DrawStateMachine to have the sub composite drawn)</summary>
        /// <param name="state">Complex state</param>
        void DrawComplexStateShell(IComplexState state);

        /// <summary>
        /// Draws a complex state, but draws just the body or the state 
        /// (caller should also call DrawStateMachine to have the sub composite drawn)</summary>
        /// <param name="state">Complex state</param>
        void DrawComplexStateBodyDetail(IComplexState state);

        /// <summary>
        /// Draws the stroke around a complex state
        /// (caller should also call DrawStateMachine to have the sub composite drawn)</summary>
        /// <param name="state">Complex state</param>
        /// <param name="highlight">Whether to highlight the state's stroke</param>
        void DrawComplexStateStroke(IComplexState state, bool highlight);

        /// <summary>
        /// Draws an internal transition</summary>
        /// <param name="internalTransition">Internal transition</param>
        /// <param name="color">Color</param>
        void DrawInternalTransition(IInternalTransition internalTransition, Color color);

        /// <summary>
        /// Draws the guard of a transition at its bezier midpoint</summary>
        /// <param name="transition">Transition containing the guard</param>
        /// <param name="color">Color to draw guard</param>
        /// <param name="machineToRender">state machine to be rendered</param>
        void DrawTransitionGuard(ITransition transition, Color color, IStateMachine machineToRender);

        /// <summary>
        /// Draws the sub machine thumbnails inside the complexState shell</summary>
        /// <param name="state">Complex state that owns the sub machine thumbnails</param>
		void DrawSubMachineThumbnails(IComplexState state);
		
		/// <summary>
		/// Gets the size of the string when it is rendered with the default renderer font</summary>
		SizeF MeasureString(String str);

        #region StateMachineRenderer specific features

        /// <summary>Gets or sets the color used for drawing canvas background</summary>
        Color CanvasColor { get; set; }

		/// <summary>Gets or sets the color used for drawing the grid lines</summary>
		Color GridColor { get; set; }
		
		/// <summary>
		/// Gets or sets the size of each grid cell</summary>
		Size GridCellSize { get; set; }

		/// <summary>
		/// Gets or sets whether the grid is on or off</summary>
		bool ShowGrid { get; set; }

        /// <summary>Gets or sets whether the transition guard should be shown when the transition is drawn</summary>
        bool ShowTransitionGuard { get; set; }

		/// <summary>
		/// Gets or sets the color used for drawing a highlighted state or mark</summary>
		Color HighlightColor { get; set; }

		/// <summary>
		/// Gets or sets the color used for drawing names that represent state machines</summary>
		Color SubMachineNameColor { get; set; }

        /// <summary>
        /// Gets or sets the color used for drawing transition guards</summary>
        Color TransitionGuardColor { get; set; }

		/// <summary>
		/// Gets or sets the color used for drawing transitions</summary>
		Color TransitionColor { get; set; }

		/// <summary>
		/// Gets or sets the thickness used for drawing transitions</summary>
		int TransitionThickness { get; set; }

		/// <summary>
		/// Gets the minimum zoom magnification factor</summary>
		float MinZoom { get; set; }

		/// <summary>
		/// Gets the maximum zoom magnification factor</summary>
		float MaxZoom { get; set; }

		/// <summary>
		/// Gets or sets the color used for state names</summary>
		Color StateNameColor { get; set; }

		/// <summary>
		/// Gets or sets whether transition arrows are shown</summary>
		bool ShowTransitionArrows { get; set; }
		#endregion
	}
}
