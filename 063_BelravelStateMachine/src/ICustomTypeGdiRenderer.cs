using System.Drawing;
using System.Drawing.Drawing2D;

namespace Belravel.StateMachine
{
    /// <summary>
    /// Giving support to customized type GDI renderer. </summary>
    public interface ICustomTypeGdiRenderer
    {
        /// <summary>
        /// Draws a customized type state</summary>
        /// <param name="renderer">The current database item renderer</param>
        /// <param name="g">Graphics object</param>
        /// <param name="highlight">Flag to signal if the state is currently highlighted</param>
        void Draw(IStateMachineRenderer renderer, Graphics g, bool highlight);

        /// <summary>
        /// Determine if the Point is inside or on the ICustomTypeGdiRenderer</summary>
        /// <param name="p">The point of interest</param>
        /// <param name="transform">The matrix for transforming the object</param>
        /// <returns>Object hit by the cursor</returns>
        HitRecord Pick(Point p, Matrix transform);
    }
}
