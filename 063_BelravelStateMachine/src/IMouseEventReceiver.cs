using System.Windows.Forms;

namespace Belravel.StateMachine
{
    /// <summary>
    /// Receives mouse clicks on objects in the state machine editor</summary>
    public interface IMouseEventReceiver
    {
        /// <summary>
        /// Called when an object is clicked</summary>
        /// <param name="e">Mouse event arguments</param>
        /// <param name="hitRecord">Information about what was under the cursor</param>
        void Clicked(MouseEventArgs e, HitRecord hitRecord);

        /// <summary>
        /// Called when an object is double-clicked</summary>
        /// <param name="e">Mouse event arguments</param>
        /// <param name="hitRecord">Information about what was under the cursor</param>
        void DoubleClicked(MouseEventArgs e, HitRecord hitRecord);
    }
}
