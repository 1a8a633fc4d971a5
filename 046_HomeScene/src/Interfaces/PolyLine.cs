/*
 * Models a polyline as a DOM node whose "point" children are control points and whose "modifier"
 * children are modifiers. Attaching the node makes sure there are at least two points, so there is
 * always a segment. Interpolate maps a value t from 0 to 1 onto arc length: it uses cumulative
 * segment lengths that are recomputed on every call, because Invalidate keeps no cache. Rendering
 * draws the points in order as an OpenGL line strip, or as a loop when IsClosed is set. The tree
 * view lists only the modifiers, not the points.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using Belravel.Atf;
using Belravel.Atf.VectorMath;
using Belravel.Atf.Rendering;
using Belravel.Atf.Rendering.OpenGL;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Rendering;
using Pridaren.Games.Editors.Linears;
using Pridaren.Games.Viewers;
using Tao.OpenGl;

namespace Home.Scene.Interfaces
{
	public class PolyLine : RenderObject, ILinear, ITreeListable
	{
		#region Fields, Constants, Properties
		
		[DomComplexType("polyLineType", "gap", Mandatory = true)]
		public static DomComplexType Type;

		[DomMetaElement("point", "polyLineType", "gap")]
		internal static DomMetaElement PointsElement;
		
		[DomMetaElement("modifier", "polyLineType", "gap")]
		internal static DomMetaElement ModifierElement;
		
		[DomMetaAttribute("isClosed", "polyLineType", "gap")]
		internal static DomMetaAttribute IsClosedAttribute;
			
		#endregion
		
		#region Attach
		
		protected override void OnAfterAttach()
		{
			IList<IControlPoint> controlPoints = ControlPoints;

			// An empty line gets a point at the origin and then a second point at (1,0,0). A line
			// that already has one point gets only the (1,0,0) point.
			if (controlPoints.Count < 1)
			{
				IControlPoint cp = CreatePoint();
				cp.Translation = new Vec3F(0.0f, 0.0f, 0.0f);
				controlPoints.Add(cp);
			}

			if (controlPoints.Count < 2)
			{
				IControlPoint cp = CreatePoint();
				cp.Translation = new Vec3F(1.0f, 0.0f, 0.0f);
				ControlPoints.Add(cp);
			}
		}

		public IControlPoint CreatePoint()
		{
			// The new point starts at the origin. OnAfterAttach then adds it to ControlPoints
			// itself.
			DomObject child = InternalObject.CreateChild(PointsElement);
			IControlPoint cp = child.CreateInterface<IControlPoint>();
			cp.Translation = new Vec3F(0.0f, 0.0f, 0.0f);
			return cp;
		}
		
		public IList<IControlPoint> ControlPoints
		{
			get { return GetChildren<IControlPoint>(PointsElement); }
		}
		
		public IList<IModifier> Modifiers
		{
			get { return GetChildren<IModifier>(ModifierElement); }
		}
		
		public bool IsClosed
		{
			get
			{
				return (bool)InternalObject.GetAttribute(IsClosedAttribute);
			}

			set
			{
				InternalObject.SetAttribute(IsClosedAttribute, value);
			}
		}
		
		#endregion
		
		#region ILinear Members
		
		public void Invalidate()
		{
		}
		
		public Matrix4F Interpolate(float t)
		{
			return Interpolate(CalcSegmentLengths(), t);
		}
		
		public Vec3F InterpolateSegment(int segmentIndex, float t)
		{
			Vec3F pointA;
			Vec3F pointB;

			// When the line is closed, the segment index equal to the last point index names the
			// closing segment from the last point back to the first. Any other index runs from
			// point i to point i+1. The value t is not clamped.
			if (IsClosed && segmentIndex == ControlPoints.Count - 1)
			{
				pointA = ControlPoints[ControlPoints.Count - 1].Translation;
				pointB = ControlPoints[0].Translation;
			}
			else
			{
				pointA = ControlPoints[segmentIndex].Translation;
				pointB = ControlPoints[segmentIndex + 1].Translation;
			}

			Vec3F dir = pointB - pointA;

			Vec3F translation = pointA + dir * t;
			return translation;
		}

		public float GetLength()
		{
			// calculate length of line segments
			float[] lengths = CalcSegmentLengths();
			// The last cumulative entry is the total length along the points in order. IsClosed is
			// not consulted.
			return lengths[ControlPoints.Count - 1];
		}

		// Note: could be somewhat slow when called in a loop.
		private float[] CalcSegmentLengths()
		{
			// Entry i holds the distance from point 0 to point i along the line, and entry 0 stays
			// 0. For example, points (0,0,0), (3,0,0) and (3,4,0) give {0,3,7}.
			float[] segmentLengths = new float[ControlPoints.Count];
		

			for (int i = 1; i < ControlPoints.Count; i++)
			{
				IControlPoint cpA = ControlPoints[i - 1];
				IControlPoint cpB = ControlPoints[i];

				Vec3F len = (cpB.Translation - cpA.Translation);
				segmentLengths[i] = segmentLengths[i - 1] + len.Length;
			}

			return segmentLengths;
		}

		private Matrix4F Interpolate(float[] lengths, float t)
		{
			Matrix4F result = null;
			float length = lengths[ControlPoints.Count - 1];
			// An exact hit moves to the next segment, except a hit on the last length, which stays
			// in the last segment; a miss uses the insertion point. With
			// {0,3,7} and t=0.5 (distance 3.5) the index is 2, the second segment.
			int index = Array.BinarySearch(lengths, t * length);
			if (index < 0)
				index = -index - 1;
			else if (index < lengths.Length - 1 || length == 0)
				index += 1;
			
			// Beyond t=1, or with a zero total length, no segment matches and null is
			// returned.
			if (index < lengths.Length)
			{
				Vec3F pointA = ControlPoints[index - 1].Translation;
				Vec3F pointB = ControlPoints[index].Translation;
				// Both ends of the segment are converted to fractions of the total length, so t
				// can be rescaled within the segment. With {0,3,7} and t=0.5, the segment runs
				// from 3/7 to 1, and the local fraction is (0.5−0.4286)/0.5714 = 0.125. That gives
				// (3,0,0) + 0.125·(0,4,0) = (3,0.5,0).
				float segmentStart = lengths[index - 1] / length;
				float segmentEnd = lengths[index] / length;
				Vec3F dir = pointB - pointA;
				Vec3F translation = pointA + Vec3F.Mul(dir, (t - segmentStart) / (segmentEnd - segmentStart));
				// The result's rotation looks along the segment direction, and its translation is
				// the interpolated point.
				result = Util3D.LookAtMatrix(dir / dir.Length);
				result.Translation = translation;
			}

			return result;
		}		

		#endregion
		
		#region DomChildren Members

		/// <summary>
		/// Returns modifiers first and then points.
		/// </summary>
		public override IEnumerable<DomObject> GetChildren()
		{
			var children = new List<DomObject>();
			children.AddRange(InternalObject.GetChildren(ModifierElement));
			children.AddRange(InternalObject.GetChildren(PointsElement));
			return children;
		}
		
		#endregion
		
		#region IRenderObject Members

		public override TraverseState Traverse(Stack<SceneNode> graphPath, IRenderAction renderAction, Camera camera, ICollection<TraverseNode> traverseList)
		{
			// Runs the base traversal, then returns Stop whatever the base returned.
			base.Traverse(graphPath, renderAction, camera, traverseList);
			return TraverseState.Stop;
		}

		protected override void Render(SceneNode[] graphPath, RenderState state, IRenderAction action, Camera camera)
		{
			var color = state.WireframeColor;
			Gl.glColor4f(color.X, color.Y, color.Z, color.W);
			// The enable bits are pushed so that turning off lighting and blending for the wire
			// line is undone by the matching pop. Drawing with lighting on would shade the line
			// and ignore the wireframe color.
			Gl.glPushAttrib(Gl.GL_ENABLE_BIT);
			Gl.glDisable(Gl.GL_LIGHTING);
			Gl.glDisable(Gl.GL_BLEND);
			Gl.glPushMatrix();

			Util3D.glMultMatrixf(action.TopMatrix);

			if (IsClosed)
			{
				// GL_LINE_LOOP adds the edge from the last point back to the first, which
				// GL_LINE_STRIP leaves out.
				Gl.glBegin(Gl.GL_LINE_LOOP);
			}
			else
			{
				Gl.glBegin(Gl.GL_LINE_STRIP);
			}

			foreach (IControlPoint point in ControlPoints)
			{
				var pt = point.Translation;
				Gl.glVertex3f(pt.X, pt.Y, pt.Z);
			}

			Gl.glEnd();

			Gl.glPopMatrix();
			Gl.glPopAttrib();
		}

		#endregion

		#region ITreeListable Members

		public IEnumerable<DomObject> GetListableChildren()
		{
			// Only modifiers appear in the tree; control points are left out of the listing.
			return InternalObject.GetChildren(ModifierElement);
		}

		#endregion
	}


}
