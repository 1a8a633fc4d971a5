using System.Drawing;
using System.Drawing.Drawing2D;

namespace Belravel.StateMachine
{
    /// <summary>
    /// Giving support to customized transition GDI renderer. </summary>
    public interface ICustomTransitionGdiRenderer
    {
        /// <summary>
        /// Draws a customized transition</summary>
        /// <param name="renderer">The current database item renderer</param>
        /// <param name="g">Graphics object</param>
        /// <param name="highlight">Flag to signal if the transition is currently highlighted</param>
        void Draw(IStateMachineRenderer renderer, Graphics g, bool highlight);

        /// <summary>
        /// Draws the guard of a customized transition</summary>
        /// <param name="renderer">IStateMachineRenderer</param>
        /// <param name="g">Graphics object</param>
        /// <param name="machineToRender">State Machine to be rendered</param>
        /// <param name="renderingThumbnail">Are we rendering thumbnails</param>
        void DrawGuard(IStateMachineRenderer renderer, Graphics g, IStateMachine machineToRender, bool renderingThumbnail);

        /// <summary>
        /// Determine if the Point is inside or on the ICustomTransitionGdiRenderer</summary>
        /// <param name="p">The point of interest</param>
        /// <param name="transform">The matrix for transforming the object</param>
        /// <returns>Object hit by the cursor</returns>
        HitRecord Pick(Point p, Matrix transform);
    }
}
