/*
 * Provides the geometry and hit testing for drawing state machines in a GDI+ view.
 * GetTransitionPoints turns a transition into four cubic Bezier control points. It snaps each end
 * onto a round state's outline or a complex state's rounded corner and pushes the inner control
 * points outward along the nearest side's normal; picking, hit testing and bounds all reuse those
 * points. Pick maps a view point back through the inverse view matrix and tries states, internal
 * transitions, then external transitions and their connectors, in an order set by the static
 * PickPriority, caching the result in the static LastHitRecord. Tolerances and pick priority are
 * mutable statics shared by every caller, while the remaining helpers compute bounding rectangles,
 * move states, place script icons and load embedded images.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.IO;
using Microsoft.Win32;
using Belravel.Atf;
using Belravel.Atf.VectorMath;
namespace Belravel.StateMachine
{
	public class StateMachineRendererUtilities
	{
		/// <summary>
		/// Corner arc diameter of complex states; the corner-square tests below use
		/// CornerDiameter/2, which is 14 in integer arithmetic.
		/// </summary>
		public const int CornerDiameter = 28; 
		public const int SizeGrip = 9; 
		public const int TitleBarHeight = 26; 
		public const int DebugArrowSize = 32; 
		public const int BreakpointSize = 32; 
		public static readonly Size ScriptIconSize = new Size(18, 18);
		/// <summary>
		/// Only its height, 20, is used here: scaled by zoom, it sets the minimum height per listed
		/// sub-machine when deciding whether the sub-machine rows are shown.
		/// </summary>
		public static readonly Rectangle s_subStateMachineImageRect = new Rectangle(0, 0, 20, 20);
		/// <summary>
		/// Inset of the 45-degree point on a corner arc from the bounding corner: 14 * (1 - sin
		/// 45°) = 14 * 0.293 ≈ 4.1, rounded to 4; the resize grip and sub-machine area are pulled
		/// in by this amount.
		/// </summary>
		public static readonly int CornerAdjust = (int)Math.Round(CornerDiameter / 2.0 * (1 - Math.Sin(Math.PI / 4)));
		/// <summary>
		/// Half-width in pixels of the band around a state's outline that counts as a border
		/// (connection point) hit rather than an interior hit.
		/// </summary>
		private const int s_statePickTolerance = 3;
		public enum PickPriorityType
		{
			States,
			Transitions
		}
		/// <summary>
		/// Decides whether a pure state border hit beats a transition under the same point; the
		/// default lets transitions win.
		/// </summary>
		public static PickPriorityType PickPriority = PickPriorityType.Transitions;
		/// <summary>
		/// Maximum distance from a transition curve that still counts as a hit; transition end
		/// squares use this value plus 2. Setting the property changes picking for every caller,
		/// and no range check is applied.
		/// </summary>
		private static int s_transPickTolerance = 4;
		public static int TransitionPickTolerance
		{
			get { return s_transPickTolerance; }
			set { s_transPickTolerance = value; }
		}
		/// <summary>
		/// Side length of the square hit area centred on a guard label's anchor point; half of it,
		/// rounded down, is the offset from that centre.
		/// </summary>
		private static int s_guardTextAnchorSize = 8;
		public static int GuardTextAnchorSize
		{
			get { return s_guardTextAnchorSize; }
			set { s_guardTextAnchorSize = value; }
		}
		/// <summary>
		/// Builds the cubic Bezier p1..p4 for a transition. The mode picks the pair of states and
		/// stored positions that form the ends: source state to source connector, destination
		/// connector to target state, or FromState to ToState for an ordinary transition, where a
		/// missing end falls back to DragPoint.
		/// </summary>
		public static void GetTransitionPoints(ITransition transition, ExternalTransitionMode mode, out Point p1, out Point p2, out Point p3, out Point p4)
		{
			Point normal1 = default(Point);
			Point normal2 = default(Point);
			p1 = default(Point);
			p4 = default(Point);
			IState state1 = null, state2 = null;
			if (mode == ExternalTransitionMode.SourceSide)
			{
				IExternalTransition extTrans = (IExternalTransition)transition;
				state1 = extTrans.FromState;
				state2 = extTrans.SourceConnector;
				p1 = extTrans.FromPosition;
				p4 = extTrans.SourceConnectorPosition;
			} else if (mode == ExternalTransitionMode.DestinationSide)
			{
				IExternalTransition extTrans = (IExternalTransition)transition;
				state1 = extTrans.DestinationConnector;
				state2 = extTrans.ToState;
				p1 = extTrans.DestinationConnectorPosition;
				p4 = extTrans.ToPosition;
			} else if (mode == ExternalTransitionMode.None)
			{
				state1 = transition.FromState;
				state2 = transition.ToState;
				if (state1 != null)
				{
					p1 = transition.FromPosition;
				} else
				{
					p1 = transition.DragPoint;
				}
				if (state2 != null)
				{
					p4 = transition.ToPosition;
				} else
				{
					p4 = transition.DragPoint;
				}
			}
			// Each attached end is snapped onto its state's outline and given the outward normal
			// of its nearest side; a null state keeps a zero normal, so that control point equals
			// its end point.
			if (state1 != null)
			{
				if (state1 is IComplexState)
				{
					p1 = AdjustSquareState(state1, p1);
				} else
				{
					p1 = AdjustRoundState(state1, p1);
				}
				normal1 = GetNormal(state1, p1);
			}
			if (state2 != null)
			{
				if (state2 is IComplexState)
				{
					p4 = AdjustSquareState(state2, p4);
				} else
				{
					p4 = AdjustRoundState(state2, p4);
				}
				normal2 = GetNormal(state2, p4);
			}
			float dx = p4.X - p1.X; 
			float dy = p4.Y - p1.Y; 
			// Control-point reach is half the end-to-end distance, clamped to 1..64; e.g. ends
			// (0,0) and (300,400) are 500 apart, giving 250, clamped to 64. The cast happens
			// before halving, so a length of 5.9 becomes 5 and then 2.
			int s = (int)Math.Sqrt(dx * dx + dy * dy) / 2;
			s = Math.Max(1, s);
			s = Math.Min(s, 64);
			p2 = new Point(p1.X + normal1.X * s, p1.Y + normal1.Y * s);
			p3 = new Point(p4.X + normal2.X * s, p4.Y + normal2.Y * s);
		}
		/// <summary>
		/// Moves p onto the circle of radius width/2 around the state's centre, along the ray from
		/// the centre; e.g. a 40x40 state at (0,0) and p (50,20) give centre (20,20), direction
		/// (1,0) and result (40,20).
		/// </summary>
		private static Point AdjustRoundState(IState state, Point p)
		{
			var bounds = new Rectangle(state.TopLeft, state.Size);
			var r = state.Size.Width / 2;
			var c = new Point((bounds.Left + bounds.Right) / 2, (bounds.Top + bounds.Bottom) / 2);
			var v = new Vec2F(p.X - c.X, p.Y - c.Y);
			v = Vec2F.Normalize(v);
			p.X = c.X + (int)Math.Round(r * v.X);
			p.Y = c.Y + (int)Math.Round(r * v.Y);
			return p;
		}
		/// <summary>
		/// Snaps p only when it lies in one of the four corner squares of side 14, projecting it
		/// onto that corner's arc of radius 14; points along straight edges come back unchanged.
		/// E.g. bounds (0,0,100,60) and p (2,3) use arc centre (14,14) and yield about (3.7,4.5),
		/// truncated to (3,4).
		/// </summary>
		private static Point AdjustSquareState(IState state, Point p)
		{
			Point pt = p;
			var vp = new Vec2F(p.X, p.Y);
			var bounds = new RectangleF(state.TopLeft, state.Size);
			if (vp.X < (bounds.X + CornerDiameter/2))
			{
				if (vp.Y < (bounds.Y + CornerDiameter/2))
				{
					Vec2F boundCenter = new Vec2F(bounds.X + CornerDiameter/2, bounds.Y + CornerDiameter/2);
					pt = ProjectPointOntoCircle(vp, boundCenter, CornerDiameter/2);
				} else if (vp.Y > (bounds.Bottom - CornerDiameter/2))
				{
					Vec2F boundCenter = new Vec2F(bounds.X + CornerDiameter/2, bounds.Bottom - CornerDiameter/2);
					pt = ProjectPointOntoCircle(vp, boundCenter, CornerDiameter/2);
				}
			} else if (vp.X > (bounds.Right - CornerDiameter/2))
			{
				if (vp.Y < (bounds.Y + CornerDiameter/2))
				{
					Vec2F boundCenter = new Vec2F(bounds.Right - CornerDiameter/2, bounds.Y + CornerDiameter/2);
					pt = ProjectPointOntoCircle(vp, boundCenter, CornerDiameter/2);
				} else if (vp.Y > (bounds.Bottom - CornerDiameter/2))
				{
					Vec2F boundCenter = new Vec2F(bounds.Right - CornerDiameter/2, bounds.Bottom - CornerDiameter/2);
					pt = ProjectPointOntoCircle(vp, boundCenter, CornerDiameter/2);
				}
			}
			return pt;
		}
		/// <summary>
		/// Returns the centre plus rad along the unit direction to pt; the result is truncated, not
		/// rounded, to integer pixels.
		/// </summary>
		private static Point ProjectPointOntoCircle(Vec2F pt, Vec2F center, float rad)
		{
			var v = pt - center;
			v.Normalize();
			v = center + rad*v;
			return new Point((int)v.X, (int)v.Y);
		}
		/// <summary>
		/// Returns the outward unit axis vector of the side nearest p, with Y growing downward:
		/// (-1,0) left, (1,0) right, (0,1) bottom, (0,-1) top, with ties resolved in that order.
		/// E.g. a (0,0,100,60) state and p (100,30) give distances 100, 0, 30, 30, so the right
		/// side and (1,0).
		/// </summary>
		private static Point GetNormal(IState state, Point p)
		{
			Point result = default(Point);
			int left = state.TopLeft.X;
			int right = state.TopLeft.X + state.Size.Width;
			int top = state.TopLeft.Y;
			int bottom = state.TopLeft.Y + state.Size.Height;
			int[] distances = new int[] {
				p.X - left, 
				right - p.X, 
				p.Y - top, 
				bottom - p.Y
			};
			// Sorting only exposes the smallest distance; the comparisons below map it back to its
			// side.
			Array.Sort(distances);
			if (distances[0] == (p.X - left))
				result = new Point(-1, 0);
			else if (distances[0] == (right - p.X))
				result = new Point(1, 0);
			else if (distances[0] == (bottom - p.Y))
				result = new Point(0, 1);
			else
				result = new Point(0, -1);
			return result;
		}
		/// <summary>
		/// Snaps one coordinate of p onto the nearest edge, comparing edge distances as fractions
		/// of the state's height and width rather than in pixels. E.g. a 100x40 state at (0,0) and
		/// p (50,8): 8/40 = 0.2 beats 50/100 = 0.5, so Y snaps to the top, giving (50,0).
		/// </summary>
		private static Point NearestBorderPosition(IState state, Point p)
		{
			int left = state.TopLeft.X;
			int right = state.TopLeft.X + state.Size.Width;
			int top = state.TopLeft.Y;
			int bottom = state.TopLeft.Y + state.Size.Height;
			var distToLeft = p.X - left;
			var distToRight = right - p.X;
			var distToTop = p.Y - top;
			var distToBottom = bottom - p.Y;
			var relDistToXBorder = Math.Min(distToBottom, distToTop) / (float)state.Size.Height;
			var relDistToYBorder = Math.Min(distToRight, distToLeft) / (float)state.Size.Width;
			var result = new Point(p.X, p.Y);
			if (relDistToXBorder < relDistToYBorder)
			{
				result.Y = distToTop > distToBottom ? bottom : top;
			} else
			{
				result.X = distToLeft > distToRight ? right : left;
			}
			return result;
		}
		/// <summary>
		/// Rebuilds the same curve the picker uses and checks it against rect through
		/// GdiUtil.Intersects, passing 1 as the tolerance argument.
		/// </summary>
		public static bool HitTestTransition(ITransition trans, ExternalTransitionMode mode, RectangleF rect)
		{
			Point p1, p2, p3, p4;
			GetTransitionPoints(trans, mode, out p1, out p2, out p3, out p4);
			BezierCurve2F bezier = new BezierCurve2F(p1, p2, p3, p4);
			return GdiUtil.Intersects(bezier, rect, 1.0f);
		}
		/// <summary>
		/// Returns a hit for view point p and never null. States are scanned from the end of the
		/// list backwards, and the first hit stops the scan. Transitions then take over unless
		/// PickPriority is States and the state hit is exactly a border connection point; combined
		/// flags such as StateClient with TransitionConnectionPoint still let transitions win. The
		/// state hit is returned only when no transition or external connector matches, and with no
		/// hit at all the result is a StateMachine record.
		/// </summary>
		public static HitRecord Pick(IStateMachine activeStateMachine, ReadOnlyCollection<IExternalTransition> extTrans, Point p, Matrix transform)
		{
			// States and curves live in state-machine space, so the point is mapped back through
			// the inverse view matrix; the original transform is still passed to PickState for
			// custom renderers.
			Point point = GdiUtil.InverseTransform(transform, p);
			HitRecord hitRecord = null;
			HitRecord transRecord = null;
			
			var states = activeStateMachine.States;
			for (int i = states.Count - 1; i >= 0 && hitRecord == null; --i)
				hitRecord = PickState(states[i], point, transform);
			if (PickPriority == PickPriorityType.States && hitRecord != null && hitRecord.Type == HitType.TransitionConnectionPoint)
				transRecord = hitRecord;
			else
			{
				transRecord = PickTransition(activeStateMachine, point);
				if (transRecord == null && extTrans != null)
				{
					// External transitions are tried in order; each is tested first as a curve
					// from the side lying in this machine, then by its connector on that side, and
					// the first match ends the loop.
					foreach (var extrn in extTrans)
					{
						var other = extrn.FromState.Parent;
						ExternalTransitionMode mode = GetExternalTransitionMode(activeStateMachine, extrn);
						transRecord = PickTransition(extrn, mode, point);
						if (transRecord == null)
						{
							if (mode == ExternalTransitionMode.SourceSide)
							{
								transRecord = PickState(extrn.SourceConnector, point, transform);
							} else if (mode == ExternalTransitionMode.DestinationSide)
							{
								transRecord = PickState(extrn.DestinationConnector, point, transform);
							}
						}
						if (transRecord != null)
							break;
					}
				}
			}
			if (transRecord == null)
				transRecord = hitRecord;
			if (transRecord == null)
				transRecord = new HitRecord(HitType.StateMachine, activeStateMachine);
			// Static cache read through LastHitRecord; every Pick call overwrites it.
			s_lastHitRecord = transRecord;
			return transRecord;
		}
		/// <summary>
		/// Gives SourceSide when the transition starts in stm, otherwise DestinationSide when it
		/// ends there, otherwise None; the source check runs first, so a transition with both ends
		/// in stm is SourceSide.
		/// </summary>
		public static ExternalTransitionMode GetExternalTransitionMode(IStateMachine stm, IExternalTransition trans)
		{
			ExternalTransitionMode mode = ExternalTransitionMode.None;
			if (trans.FromState != null && trans.FromState.Parent == stm)
			{
				mode = ExternalTransitionMode.SourceSide;
			} else if (trans.ToState != null && trans.ToState.Parent == stm)
			{
				mode = ExternalTransitionMode.DestinationSide;
			}
			return mode;
		}
		private static HitRecord s_lastHitRecord = null;
		public static HitRecord LastHitRecord { get { return s_lastHitRecord; } }
		/// <summary>
		/// Custom-rendered states do their own picking; start, final and connector states are
		/// picked as circles of radius width/2; any other state yields null here. E.g. for width
		/// 30, a rounded distance under 12 is an interior hit reported at the nearest border point,
		/// 12 to 17 is a border hit at p itself, and 18 or more is a miss.
		/// </summary>
		private static HitRecord PickState(IState state, Point p, Matrix xform)
		{
			var rect = new Rectangle(state.TopLeft, state.Size);
			HitRecord hitRecord = null;
			if (state is ICustomTypeGdiRenderer)
			{
				hitRecord = ((ICustomTypeGdiRenderer)state).Pick(p, xform);
			}
			else if (state is IStartState || state is IFinalState || state is IConnectorState)
			{
				int rad = state.Size.Width / 2;
				var center = new Point((rect.Left + rect.Right) / 2, (rect.Top + rect.Bottom) / 2);
				var v = new Vec2F(p.X - center.X, p.Y - center.Y);
				var mag = (int)Math.Round(v.Length);
				if (mag < (rad - s_statePickTolerance))
				{
					Point nearest = NearestBorderPosition(state, p);
					hitRecord = new HitRecord(HitType.StateClient | HitType.TransitionConnectionPoint, state, nearest);
				}
				else if (mag < (rad + s_statePickTolerance))
				{
					hitRecord = new HitRecord(HitType.TransitionConnectionPoint, state, p);
				}
			}
			return hitRecord;
		}
		/// <summary>
		/// Tests a complex state in layers: outside the rect grown by 3 is a miss (null), inside
		/// the rect shrunk by 3 is an interior hit, and anything between is a border hit at p.
		/// Interior hits split into the title bar (top 26 px), the resize grip, or the client area
		/// carrying the sub-machine row index, and each carries the nearest border point for
		/// connecting. E.g. rect (0,0,200,100) puts the 9x9 grip at (187,87).
		/// </summary>
		public static HitRecord PickComplexState(IComplexState state, Point p, Matrix transform)
		{
			var rect = new Rectangle(state.TopLeft, state.Size);
			
			// Same values as TitleBarHeight and SizeGrip; changing one pair leaves the other as it
			// is.
			const int TITLE_BAR_HEIGHT = 26;
			const int GRIP_SIZE = 9;
			HitRecord hitRecord = null;
			var outer = rect;
			outer.Inflate(s_statePickTolerance, s_statePickTolerance);
			bool hit = outer.Contains(p);
			if (!hit)
				return hitRecord;
			var inner = rect;
			inner.Inflate(-s_statePickTolerance, -s_statePickTolerance);
			bool inside = inner.Contains(p);
			if (inside)
			{
				Point nearest = NearestBorderPosition(state, p);
				var client = inner;
				client.Y += TITLE_BAR_HEIGHT;
				client.Height -= TITLE_BAR_HEIGHT;
				if (client.Contains(p))
				{
					Rectangle grip = new Rectangle();
					grip.X = rect.Right - GRIP_SIZE - CornerAdjust;
					grip.Y = rect.Bottom - GRIP_SIZE - CornerAdjust;
					grip.Width = GRIP_SIZE;
					grip.Height = GRIP_SIZE;
					if (grip.Contains(p))
					{
						hitRecord = new HitRecord(HitType.ResizeGrip | HitType.TransitionConnectionPoint, state, nearest);
					} else
					{
						Rectangle rectCandidate;
						int index = GetSubStateMachineIndex(state, p, transform, out rectCandidate);
						hitRecord = new HitRecord(HitType.StateClient | HitType.TransitionConnectionPoint, state, index, nearest);
					}
				} else
				{
					hitRecord = new HitRecord(HitType.StateTitleBar | HitType.TransitionConnectionPoint, state, nearest);
				}
			} else
			{
				hitRecord = new HitRecord(HitType.TransitionConnectionPoint, state, p);
			}
			return hitRecord;
		}
		/// <summary>
		/// Works in view space: p and the state's top-left go through xform, and sizes are scaled
		/// by the matrix's first element, used for both axes. Returns -1 with no sub-machines, 0
		/// when the client area is too short to list them (under count*20 scaled, or 40 px or
		/// less), otherwise the index of the equal-height row holding p, or -1 if none. rect
		/// receives that row in view space, or Empty.
		/// </summary>
		private static int GetSubStateMachineIndex(IComplexState state, Point p, Matrix xform, out Rectangle rect)
		{
			float scaleX = xform.Elements[0];
			const int TITLE_BAR_HEIGHT = 26;
			const int GRIP_SIZE = 9;
			rect = Rectangle.Empty;
			ReadOnlyCollection<IStateMachineReference> subStates = state.SubStateMachineReferences;
			int subStateCount = subStates.Count;
			if (subStateCount == 0)  
				return -1;  
			Point m = GdiUtil.Transform(xform, p);
			int width = (int)Math.Round(state.Size.Width * scaleX);
			int height = (int)Math.Round((state.Size.Height - GRIP_SIZE - CornerAdjust) * scaleX);
			int title = (int)Math.Round(TITLE_BAR_HEIGHT * scaleX);
			Point tl = GdiUtil.Transform(xform, state.TopLeft);
			Rectangle client = new Rectangle(tl.X, tl.Y, width, height);
			client.Y += title;
			client.Height -= title;
			Rectangle client2 = GdiUtil.InverseTransform(xform, client);
			bool showSubList = client.Height >= (int)Math.Round(subStateCount * s_subStateMachineImageRect.Height * scaleX) && client.Height > 40;
			if (!showSubList)
				return 0;  
			// E.g. at scale 1, a 200x150 state at (0,0) with 3 sub-machines: height is 150-9-4 =
			// 137, minus the title's 26 that leaves 111, so rows are 37 high starting at y 26, and
			// a point at y 66 lands in row 1.
			int subHeight = (int)Math.Round((float)client.Height / subStateCount);
			Rectangle subRect = new Rectangle(client.X, client.Y, client.Width, subHeight);
			for (int i = 0; i < subStateCount; ++i)
			{
				if (subRect.Contains(m))
				{
					rect = subRect;
					return i;
				}
				subRect.Offset(0, subHeight);
			}
			return -1;
		}
		/// <summary>
		/// Maps p through the inverse of transform, then scans every outgoing transition of this
		/// transition's source state, so the hit may be another transition from that state; a
		/// transition without a source returns null.
		/// </summary>
		public static HitRecord PickTransition(ITransition transition, Point p, Matrix transform)
		{
			Point point = GdiUtil.InverseTransform(transform, p);
			IState state = transition.FromState;
			if (state == null)
				return null;
			return PickTransition(state, point);
		}
		/// <summary>
		/// Checks states in list order and returns the first transition hit, whereas state picking
		/// scans backwards.
		/// </summary>
		private static HitRecord PickTransition(IStateMachine stateMachine, Point p)
		{
			foreach (IState state1 in stateMachine.States)
			{
				HitRecord result = PickTransition(state1, p);
				if (result != null)
					return result;  
			}
			return null;
		}
		/// <summary>
		/// Tests one external transition from the given side. It first checks the guard label's
		/// anchor square, when guard text exists, placed at curve parameter
		/// DestinationGuardTextPosition on the destination side and GuardTextPosition otherwise. It
		/// then checks the curve within the pick tolerance. A null transition or None mode returns
		/// null.
		/// </summary>
		private static HitRecord PickTransition(IExternalTransition trans, ExternalTransitionMode mode, Point p)
		{
			if (null == trans || mode == ExternalTransitionMode.None)
				return null;
			Point p1, p2, p3, p4;
			GetTransitionPoints(trans, mode, out p1, out p2, out p3, out p4);
			BezierCurve2F bezier = new BezierCurve2F(p1, p2, p3, p4);
			Vec2F closest = new Vec2F();
			if (!String.IsNullOrEmpty(trans.Guard))
			{
				float t = (mode == ExternalTransitionMode.DestinationSide) ? trans.DestinationGuardTextPosition : trans.GuardTextPosition;
				closest = bezier.Evaluate(t);
				var tl = GuardTextAnchorSize / 2;
				// E.g. anchor size 8 and curve point (100,50) give the square (96,46,8,8).
				var anchor = new Rectangle((int)closest.X - tl, (int)closest.Y - tl, GuardTextAnchorSize, GuardTextAnchorSize);
				if (anchor.Contains(p))
					return new HitRecord(HitType.TransitionGuardAnchor, trans, mode, p1, p2, p3, p4);
			}
			if (BezierCurve2F.Pick(bezier, new Vec2F(p), s_transPickTolerance, ref closest))
			{
				return new HitRecord(HitType.Transition, trans, mode, p1, p2, p3, p4);
			}
			return null;
		}
		/// <summary>
		/// Checks each outgoing transition in order with fixed precedence: guard anchor, source
		/// end, destination end, then the curve, so grabbing an end beats a curve hit next to it.
		/// The foreach casts each element to IInternalTransition.
		/// </summary>
		private static HitRecord PickTransition(IState state, Point p)
		{
			foreach (IInternalTransition t in state.OutgoingTransitions)
			{
				Point p1, p2, p3, p4;
				GetTransitionPoints(t, ExternalTransitionMode.None, out p1, out p2, out p3, out p4);
				BezierCurve2F b = new BezierCurve2F(p1, p2, p3, p4);
				Vec2F closest = new Vec2F();
				if (!String.IsNullOrEmpty(t.Guard))
				{
					Rectangle r = new Rectangle();
					closest = b.Evaluate(t.GuardTextPosition);
					int tl = GuardTextAnchorSize / 2;
					r.X = (int)closest.X - tl;
					r.Y = (int)closest.Y - tl;
					r.Width = GuardTextAnchorSize;
					r.Height = GuardTextAnchorSize;
					if (r.Contains(p))
						return new HitRecord(HitType.TransitionGuardAnchor, t, p1, p2, p3, p4);
				}
				// End squares grow from a zero-size rectangle by tolerance+2 on each side; with
				// the default 4 that is a 12x12 square around the end point.
				Rectangle anchor1 = new Rectangle(p1, Size.Empty);
				anchor1.Inflate(s_transPickTolerance + 2, s_transPickTolerance + 2);
				if (anchor1.Contains(p))
					return new HitRecord(HitType.TransitionSource, t, p1, p2, p3, p4);
				Rectangle anchor2 = new Rectangle(p4, Size.Empty);
				anchor2.Inflate(s_transPickTolerance + 2, s_transPickTolerance + 2);
				if (anchor2.Contains(p))
					return new HitRecord(HitType.TransitionDestination, t, p1, p2, p3, p4);
				if (BezierCurve2F.Pick(b, new Vec2F(p), s_transPickTolerance, ref closest))
				{
					return new HitRecord(HitType.Transition, t, p1, p2, p3, p4);
				}
			}
			return null;
		}
		public static Rectangle GetBounds(IStateMachine stateMachine)
		{
			return GetBounds(stateMachine, null);  
		}
		/// <summary>
		/// Unions all state rectangles with the connector rectangle each external transition shows
		/// in this machine: the source connector for SourceSide, the destination connector
		/// otherwise. A null machine or one without states gives Empty, so external connectors
		/// alone never produce bounds. The union starts from the first state rather than Empty,
		/// since Rectangle.Union with Empty would stretch the result to (0,0). A non-empty absPath
		/// is passed on to GetExternalTransitions.
		/// </summary>
		public static Rectangle GetBounds(IStateMachine stateMachine, string absPath)
		{
			Rectangle output = Rectangle.Empty;
			if (null != stateMachine)
			{
				var states = stateMachine.States;
				if (states.Count == 0)
					return Rectangle.Empty;
				var state = states[0];
				output = new Rectangle(state.TopLeft, state.Size);
				foreach (var s in states)
				{
					var rect = new Rectangle(s.TopLeft, s.Size);
					output = Rectangle.Union(output, rect);
				}
				ReadOnlyCollection<IExternalTransition>	extTrans = null;
				if (string.IsNullOrEmpty(absPath))
					extTrans = (ReadOnlyCollection<IExternalTransition>)stateMachine.GetExternalTransitions(ExternalTransitionListType.Both);
				else
					extTrans = (ReadOnlyCollection<IExternalTransition>)stateMachine.GetExternalTransitions(absPath, ExternalTransitionListType.Both);
				foreach (var e in extTrans)
				{
					var mode = GetExternalTransitionMode(stateMachine, e);
					var extstate = mode == ExternalTransitionMode.SourceSide ? e.SourceConnector : e.DestinationConnector;
					var rect = new Rectangle(extstate.TopLeft, extstate.Size);
					output = Rectangle.Union(output, rect);
				}
			}
			return output;
		}
		public static Rectangle GetBounds(IState state)
		{
			return new Rectangle(state.TopLeft, state.Size);
		}
		/// <summary>
		/// Bounds start from the first element, then the enumerator is reset and every state, the
		/// first included again, is unioned in; an empty collection gives Empty.
		/// </summary>
		public static Rectangle GetBounds(ICollection<IState> states)
		{
			Rectangle rect = Rectangle.Empty;
			IEnumerator<IState> itor = states.GetEnumerator();
			if (itor.MoveNext())
			{
				rect = GetBounds(itor.Current);
				itor.Reset();
				while (itor.MoveNext())
				{
					IState state = (IState)itor.Current;
					rect = Rectangle.Union(rect, GetBounds(state));
				}
			}
			return rect;
		}
		/// <summary>
		/// Grows a 1x1 cell at the first point, widening when a point falls left of X or beyond
		/// Right, and likewise vertically. E.g. (5,5) then (10,2): Right is 6, so Width grows by 4
		/// to 5; Y moves to 2 and Height grows by 3 to 4, giving (5,2,5,4). Null or empty input
		/// gives Empty.
		/// </summary>
		public static Rectangle GetBound(params Point[] pts)
		{
			if (null == pts || pts.Length == 0)
			{
				return Rectangle.Empty;
			}
			var pt = pts[0];
			var output = new Rectangle(pt.X, pt.Y, 1, 1);
			for (int i = 1; i < pts.Length; ++i)
			{
				pt = pts[i];
				if (pt.X < output.X)
				{
					var delta = output.X - pt.X;
					output.X = pt.X;
					output.Width += delta;
				} else if (pt.X > output.Right)
				{
					var delta = pt.X - output.Right;
					output.Width += delta;
				}
				if (pt.Y < output.Y)
				{
					var delta = output.Y - pt.Y;
					output.Y = pt.Y;
					output.Height += delta;
				} else if (pt.Y > output.Bottom)
				{
					var delta = pt.Y - output.Bottom;
					output.Height += delta;
				}
			}
			return output;
		}
		/// <summary>
		/// Moves each state by writing a new TopLeft; transitions and external connectors are not
		/// touched here.
		/// </summary>
		public static void Offset(IStateMachine stateMachine, Point offset)
		{
			foreach (IState state in stateMachine.States)
				Offset(state, offset);
		}
		public static void Offset(IState state, Point offset)
		{
			Point ul = state.TopLeft;
			state.TopLeft = new Point(ul.X + offset.X, ul.Y + offset.Y);
		}
		/// <summary>
		/// Places the 18x18 script icon 10 px in from the right edge and 4 px below the top; e.g. a
		/// width of 200 at (0,0) gives (172,4).
		/// </summary>
		public static void ComputeScriptImageRect(IComplexState cstate, out Rectangle rect)
		{
			Size size = cstate.Size;
			int height = size.Height;
			int width = size.Width;
			Point topleft = cstate.TopLeft;
			topleft.X += width - ScriptIconSize.Width - 10;
			topleft.Y += 4;
			rect = new Rectangle(topleft, ScriptIconSize);
		}
		/// <summary>
		/// Centres the icon in the state's bounds with integer halving; a 40x40 state at (0,0)
		/// gives (11,11).
		/// </summary>
		public static void ComputeScriptImageRect(IFinalState state, out Rectangle rect)
		{
			var bounds = new Rectangle(state.TopLeft, state.Size);
			Rectangle final = new Rectangle();
			final.Size = ScriptIconSize;
			final.X = bounds.X + (bounds.Width - final.Width) / 2;
			final.Y = bounds.Y + (bounds.Height - final.Height) / 2;
			rect = final;
		}
		/// <summary>
		/// Loads the named resource from the assembly that called this method, so the name must
		/// match a resource there. The image is copied into a new Bitmap before the stream closes,
		/// because an image from Image.FromStream needs its stream kept open for its lifetime.
		/// </summary>
		public static Image GetEmbeddedImage(string resourceName)
		{
			var assem = Assembly.GetCallingAssembly();
			Image image = null;
			Stream stm = null;
			try
			{
				stm = assem.GetManifestResourceStream(resourceName);
				image = Image.FromStream(stm);
				image = new Bitmap(image);
			}
			finally
			{
				if (stm != null)
					stm.Close();
			}
			return image;
		}
	}
}
