/*
 * Checks StateMachineRendererUtilities.Pick on a machine with one final state, at (100, 100) with
 * size 40×40, under a 2× zoom. Screen points are mapped back through the matrix before hit
 * testing.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using Belravel.StateMachine;
using Moq;
using Xunit;

public class StateMachineRendererUtilitiesTests
{
    [Fact]
    public void PickFindsRoundStateClientAndBorderThroughTheViewTransformElseTheMachine()
    {
        var none = new ReadOnlyCollection<ITransition>(new ITransition[0]);
        IFinalState final = Mock.Of<IFinalState>(s => s.TopLeft == new Point(100, 100) && s.Size == new Size(40, 40) && s.OutgoingTransitions == none);
        IStateMachine machine = Mock.Of<IStateMachine>(m => m.States == new ReadOnlyCollection<IState>(new IState[] { final }));
        var zoom = new Matrix();
        zoom.Scale(2, 2);

        // (240, 250) on screen is (120, 125) in the model: 5 px from the centre, nearest the bottom edge.
        HitRecord client = StateMachineRendererUtilities.Pick(machine, null, new Point(240, 250), zoom);
        Assert.Equal(HitType.StateClient | HitType.TransitionConnectionPoint, client.Type);
        Assert.Same(final, client.HitObject);
        // The connection point is the middle of the bottom edge: x = 100 + 40 / 2 = 120 and y =
        // 100 + 40 = 140.
        Assert.Equal(new Point(120, 140), client.ConnectionPosition);

        // (240, 278) maps to (120, 139), 1 px inside the bottom edge, so it hits only the
        // connection point and not the client area.
        HitRecord border = StateMachineRendererUtilities.Pick(machine, null, new Point(240, 278), zoom);
        Assert.Equal(HitType.TransitionConnectionPoint, border.Type);

        // (240, 300) maps to (120, 150), outside the state, so the machine itself is hit.
        HitRecord empty = StateMachineRendererUtilities.Pick(machine, null, new Point(240, 300), zoom);
        Assert.Equal(HitType.StateMachine, empty.Type);
        Assert.Same(machine, empty.HitObject);
    }
}
