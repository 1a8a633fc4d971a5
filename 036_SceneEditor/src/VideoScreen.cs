using System;
using System.Collections.Generic;

using Home.Scene;
using Home.Scene.Interfaces;

using Belravel.Atf.VectorMath;

using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Rendering;
using Pridaren.Games.Editors;

namespace SceneEditor
{
	/// <summary>
	/// A video screen defined by four points or applied to geometry,
	/// with a default sound emitter.
	/// </summary>
	public class VideoScreen : DomObjectInterface, IHierarchical, IPointManipulatable
	{
		[DomComplexType("videoScreenType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
		public static DomComplexType Type;
		[DomMetaElement("point", "videoScreenType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
		public static DomMetaElement PointElement;

		[DomMetaAttribute("falloff_start", "videoScreenType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
		public static DomMetaAttribute FallOffStartAttribute;

		[DomMetaAttribute("falloff_end", "videoScreenType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
		public static DomMetaAttribute FallOffEndAttribute;

		[DomMetaAttribute("trigger_radius", "videoScreenType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
		public static DomMetaAttribute TriggerRadiusAttribute;

		[DomMetaAttribute("volume", "videoScreenType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
		public static DomMetaAttribute VolumeAttribute;

		[DomMetaAttribute("render_sound", "videoScreenType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
		public static DomMetaAttribute RenderSoundAttribute;

		[DomMetaAttribute("screenId", "videoScreenType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
		public static DomMetaAttribute ScreenIdAttribute;

		[DomMetaAttribute("editor", "videoScreenType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
		public static DomMetaAttribute EditorAttribute;

		[DomMetaAttribute("apply_to_geometry", "videoScreenType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
		public static DomMetaAttribute ApplyToGeometryAttribute;

		[DomMetaAttribute("material", "videoScreenType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
		public static DomMetaAttribute MaterialAttribute;

		[DomMetaAttribute("material_map", "videoScreenType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
		public static DomMetaAttribute MaterialMapAttribute;

		[DomMetaAttribute("model_index", "videoScreenType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
		public static DomMetaAttribute ModelIndexAttribute;

		/// <summary>
		/// This is a fresh list of corner names. It is empty when the points were never mapped or
		/// were removed for a geometry screen.
		/// </summary>
		public IList<string> ManipulatablePoints
		{
			get
			{
				var pointsList = new List<string>();
				foreach (string pointName in m_pointsMap.Keys)
				{
					pointsList.Add(pointName);
				}

				return pointsList;
			}
		}

		/// <summary>
		/// A move is ignored for an unknown name, or when it would bring the corner within
		/// TOLERANCE of another corner. After a move, the quad flag and bounding box are refreshed.
		/// </summary>
		public void PointUpdated(string point, Vec3F newPosition)
		{
			if (IsPointValid(point, newPosition))
			{
				if (m_pointsMap.ContainsKey(point))
				{
					DomObjectUtil.SetVector(m_pointsMap[point], newPosition);
				}

				ValidateQuad();


				var renderer = InternalObject.CreateInterface<RenderVideoScreen>();
				renderer.BoundingBox = renderer.CalculateBoundingBox();
			}
		}
		/// <summary>
		/// An unknown name gives the zero vector.
		/// </summary>
		public Vec3F GetPointPosition(string point)
		{
			Vec3F vec = new Vec3F();
			if (m_pointsMap.ContainsKey(point))
			{
				vec = DomObjectUtil.GetVector(m_pointsMap[point]);
			}

			return vec;
		}

		/// <summary>
		/// All four corner names must be in the map. The Dictionary indexer throws
		/// KeyNotFoundException otherwise, for example after ApplyToGeometry is set to true.
		/// </summary>
		public void ResetToValidShape()
		{
			// Make sure the points form the shape of a quad
			Vec3F topLeft = DomObjectUtil.GetVector(m_pointsMap["topLeft"]);
			Vec3F topRight = DomObjectUtil.GetVector(m_pointsMap["topRight"]);
			Vec3F bottomRight = DomObjectUtil.GetVector(m_pointsMap["bottomRight"]);
			Vec3F bottomLeft = DomObjectUtil.GetVector(m_pointsMap["bottomLeft"]);

			if (PointUtils.PointsFormQuad(topLeft, bottomLeft, bottomRight, topRight))
			{
				return;
			}

			// make sure no points are too close
			// round them off so they are identical if they are
			// this required so points in complex shapes don't 'miss-align'
			topRight = PointUtils.RoundPoint(topRight, 2);
			topLeft = PointUtils.RoundPoint(topLeft, 2);
			bottomRight = PointUtils.RoundPoint(bottomRight, 2);
			bottomLeft = PointUtils.RoundPoint(bottomLeft, 2);

			// Neighbours in this array are adjacent corners. The next, previous and opposite index
			// helpers depend on this order, and the write-back below uses the same order.
			Vec3F[] points = new Vec3F[] { topLeft, bottomLeft, bottomRight, topRight };
			for (int pointIdx = 0; pointIdx < m_numPoints; pointIdx++)
			{
				if (PointRequiresReset(pointIdx, points))
				{
					// normally one point needs resetting, then we can return
					if (ResetPoint(pointIdx, points))
					{
						// Only the first successful reset is kept. A failed reset restores its
						// point, and the loop goes on to the next index.
						break;
					}
				}
			}

			if (!PointUtils.PointsFormQuad(points[0], points[1], points[2], points[3]))
			{
				// swanning point fixes can still leave us with a non-square shape
				// If this is the case manually move the two outer points
				// to make into a quad
				FixSkewedQuad(points);
			}

			DomObjectUtil.SetVector(m_pointsMap["topLeft"], points[0]);
			DomObjectUtil.SetVector(m_pointsMap["bottomLeft"], points[1]);
			DomObjectUtil.SetVector(m_pointsMap["bottomRight"], points[2]);
			DomObjectUtil.SetVector(m_pointsMap["topRight"], points[3]);
			ValidateQuad();

			var renderer = InternalObject.CreateInterface<RenderVideoScreen>();
			renderer.BoundingBox = renderer.CalculateBoundingBox();

			// I've tried updating the viewer in many ways, this is the only one that works
			var validDesignView = LevelEditorApplication.Plugins.GetPlugin<Pridaren.Games.Editors.DesignView>();
			if (validDesignView != null)
			{
				if (validDesignView.Context != null)
				{
					validDesignView.Context.Dirty = true;
				}
			}
		}

		/// <summary>
		/// Points are only created for screens not applied to geometry. The emitter is always
		/// ensured, and the editor attribute is only written while it still holds its default.
		/// </summary>
		protected override void OnAfterAttach()
		{
			if (!ApplyToGeometry)
			{
				// when created through the ui the points do not always initialise properly
				// in this case create the points manually
				SetPoints();
			}

			SetDefaultEmitter();

			InternalObject.SetAttributeIfDefault(EditorAttribute, @"sceneeditor");
		}

		/// <summary>
		/// Only missing point objects are created, with indices counting up from the number already
		/// present. The initial corners span 1.6 by 0.9 and are centred on the origin.
		/// </summary>
		private void SetPoints()
		{
			// initial positions
			Vec3F[] points = new Vec3F[] { new Vec3F(0.8f, -0.45f, 0), new Vec3F(-0.8f, -0.45f, 0), new Vec3F(0.8f, 0.45f, 0), new Vec3F(-0.8f, 0.45f, 0) };
			int numPoints = m_numPoints;

			IList<DomObject> pointObjs = InternalObject.GetChildren("point");
			if (pointObjs.Count != numPoints)
			{
				int numFound = pointObjs.Count;
				for (int pointCnt = 0; pointCnt < numPoints; pointCnt++)
				{
					if (numFound <= pointCnt)
					{
						// Create new point object
						DomObject pointObj = new DomObject(PointElement);
						DomMetaAttribute metaIndex = pointObj.Type.GetAttribute("index");
						DomObjectUtil.SetVector(pointObj, points[pointCnt]);
						pointObj.SetAttributeIfDefault(metaIndex, pointCnt);
						// No need to include undo/redo, this is handled by the parent

						InternalObject.AddChild(PointElement, pointObj);
					}
				}
			}

			// Put points in dictionary on their index attribute
			m_pointsMap.Clear();
			foreach (var pointObj in Points)
			{
				int index = (int)pointObj.GetAttribute("index");
				// NOTE: This ordering is important for the shader
				if (index == 0)
				{
					m_pointsMap.Add("bottomLeft", pointObj);
				}
				else if (index == 1)
				{
					m_pointsMap.Add("bottomRight", pointObj);
				}
				else if (index == 2)
				{
					m_pointsMap.Add("topLeft", pointObj);
				}
				else if (index == 3)
				{
					m_pointsMap.Add("topRight", pointObj);
				}
			}

			ValidateQuad();
		}

		/// <summary>
		/// The emitter is only added when none exists, so attaching again does not duplicate it. It
		/// copies the screen's falloff values.
		/// </summary>
		private void SetDefaultEmitter()
		{
			// create a default emitter when the screen is first created
			const string emitterType = "sphereEmitterType";
			IList<DomObject> emitterChildren = InternalObject.GetChildren("emitter");
			if (emitterChildren.Count == 0)
			{
				float fallOffStart = (float)InternalObject.GetAttribute(FallOffStartAttribute);
				float fallOffEnd = (float)InternalObject.GetAttribute(FallOffEndAttribute);

				// We build the emitter DomObject manually instead of using CreateChildCommand because we need the parent object
				// to be attached already so it appears in the scene.
				DomObject emitter = new DomObject(DomSchemaRegistry.GetComplexType(new System.Xml.XmlQualifiedName(emitterType, "http://home.soltaza.net/schema/sceneeditor/1_3_0")));
				emitter.SetAttribute("falloff_start", fallOffStart);
				emitter.SetAttribute("falloff_end", fallOffEnd);

				var gameObject = emitter.CreateInterface<GameObject>();
				GameObjectUtils.Initialise(gameObject);

				// create emitter with a default name
				SetDefaultName.Invoke(emitter);

				InternalObject.AddChild("emitter", emitter);
			}
		}

		private bool IsPointValid(string pointName, Vec3F position)
		{
			bool valid = true;
			if (!m_pointsMap.ContainsKey(pointName))
			{
				return false;
			}

			foreach (string name in m_pointsMap.Keys)
			{
				if (pointName != name)
				{
					Vec3F otherPoint = DomObjectUtil.GetVector(m_pointsMap[name]);
					// A corner may not land within TOLERANCE (0.1) of any other corner, so two
					// corners can never merge.
					if (otherPoint.Equals(position, TOLERANCE))
					{
						valid = false;
						break;
					}
				}
			}

			return valid;
		}

		private void ValidateQuad()
		{
			Vec3F topRight = DomObjectUtil.GetVector(m_pointsMap["topRight"]);
			Vec3F topLeft = DomObjectUtil.GetVector(m_pointsMap["topLeft"]);
			Vec3F bottomRight = DomObjectUtil.GetVector(m_pointsMap["bottomRight"]);
			Vec3F bottomLeft = DomObjectUtil.GetVector(m_pointsMap["bottomLeft"]);

			m_isScreenQuad = PointUtils.PointsFormQuad(topLeft, bottomLeft, bottomRight, topRight);
		}

		/// <summary>
		/// False only when the two edges at this corner meet at an exact right angle after
		/// rounding, since the dot product is compared to 0 exactly.
		/// </summary>
		private bool PointRequiresReset(int pointIndex, Vec3F[] points)
		{
			// A point does not require a reset if the connecting lines in either direction 
			// are not perpendicular
			int point1 = GetNextPointIndex(pointIndex);
			Vec3F clockWisePoint = points[point1];
			int point2 = GetPreviousPointIndex(pointIndex);
			Vec3F countClockWisePoint = points[point2];
			Vec3F p = points[pointIndex];

			// round the points to reduce float rounding errors
			clockWisePoint = PointUtils.RoundPoint(clockWisePoint, 2);
			countClockWisePoint = PointUtils.RoundPoint(countClockWisePoint, 2);
			p = PointUtils.RoundPoint(p, 2);

			Vec3F v1 = clockWisePoint - p;
			Vec3F v2 = countClockWisePoint - p;
			v1.Normalize();
			v2.Normalize();
			if (Vec3F.Dot(v1, v2) == 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Every edge must have both endpoints on the same side of the box centre on at least one
		/// axis. An edge that crosses the centre on every axis is a diagonal, so the order is
		/// rejected. A coordinate equal to the centre never counts as being on a side.
		/// </summary>
		private bool PointsCorrectlyOrdered(Vec3F[] points)
		{
			var bBox = new Box();
			for (int pointCnt = 0; pointCnt < 4; pointCnt++)
			{
				bBox.Extend(points[pointCnt]);
			}
			Vec3F center = bBox.Centroid;

			for (int pointCnt = 0; pointCnt < 4; pointCnt++)
			{
				// continue until we have looped round all the points
				int nextPointIndex = GetNextPointIndex(pointCnt);
				bool bothPointsOnDifferntSides = false;
				for (int vecCnt = 0; vecCnt < 3; vecCnt++)
				{
					if ((points[pointCnt][vecCnt] < center[vecCnt] && points[nextPointIndex][vecCnt] < center[vecCnt]) ||
						(points[pointCnt][vecCnt] > center[vecCnt] && points[nextPointIndex][vecCnt] > center[vecCnt]))
					{
						// Both points are on the same side, meaning a quad is not formed (lies on a line)
						bothPointsOnDifferntSides = true;
						break;
					}
				}

				if (!bothPointsOnDifferntSides)
				{
					// Found a match on an edge, the points are not correctly ordered (should clockwise)
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// This moves points[pointIndex], because c equals pointIndex. It uses the parallelogram
		/// rule: previous + next - the point two steps back. With A(0,0), B(2,0) and C(2,1),
		/// resetting index 3 gives C + A - B = (0,1). If the order check fails, the original point
		/// is restored and false is returned.
		/// </summary>
		private bool ResetPoint(int pointIndex, Vec3F[] points)
		{
			// find next point
			int p = GetPreviousPointIndex(pointIndex);
			int c = GetNextPointIndex(p);
			Vec3F clockWisePoint = points[c];
			// find previous point
			int a = GetPreviousPointIndex(p);
			Vec3F countClockWisePoint = points[a];
			// find opposite point
			int o = GetOppositePointIndex(p);
			Vec3F oppositePoint = points[o];

			// update point - find pont on perpendicular line
			Vec3F diffOppositeMinus = oppositePoint - countClockWisePoint;
			Vec3F movedPoint = points[p] + diffOppositeMinus;
			movedPoint = PointUtils.RoundPoint(movedPoint, 2);

			// store the point for later (if things go wrong)
			points[c] = movedPoint;

			// determine if the connecting points form a quad, if not
			// return false
			if (!PointsCorrectlyOrdered(points))
			{
				//reset points array
				points[c] = clockWisePoint;
				return false;
			}

			return true;
		}

		/// <summary>
		/// The other three corners are rebuilt at the chosen corner's distance from the box centre,
		/// so all four corners are equidistant from it. Only indices 0 to 2 are compared when
		/// choosing that corner.
		/// </summary>
		private void FixSkewedQuad(Vec3F[] points)
		{
			var bBox = new Box();
			for (int pointCnt = 0; pointCnt < 4; pointCnt++)
			{
				bBox.Extend(points[pointCnt]);
			}
			Vec3F center = bBox.Centroid;
			center = PointUtils.RoundPoint(center, 2);
			int closestPoint = 0;

			float distanceFromCenter = Vec3F.Distance(points[0], center);
			for (int pointCnt = 1; pointCnt < 3; pointCnt++)
			{
				float newDist = Vec3F.Distance(points[pointCnt], center);
				if (newDist < distanceFromCenter)
				{
					distanceFromCenter = newDist;
					closestPoint = pointCnt;
				}
			}

			// Make a plane using the closest point
			// This will become the vector we use to generate the new points
			Vec3F planeVec = points[closestPoint] - center;
			planeVec.Normalize();

			// Use the axis that runs through the center to determine
			// which points to project the new points on to (reflected in the axis)
			// Any axis of the vector in between the opposite points is not flipped
			for (int pointIdx = GetNextPointIndex(closestPoint); pointIdx != closestPoint; pointIdx = GetNextPointIndex(pointIdx))
			{
				// An axis is flipped (-1) where this corner lies on the opposite side of the
				// centre from the chosen corner. A coordinate equal to the centre counts as being
				// on the same side.
				Vec3F vecAxis = new Vec3F(-1, -1, -1);
				if ((points[closestPoint].X <= center.X && points[pointIdx].X <= center.X)
					|| (points[closestPoint].X >= center.X && points[pointIdx].X >= center.X))
				{
					vecAxis.X = 1;
				}

				if ((points[closestPoint].Y <= center.Y && points[pointIdx].Y <= center.Y)
					|| (points[closestPoint].Y >= center.Y && points[pointIdx].Y >= center.Y))
				{
					vecAxis.Y = 1;
				}

				if ((points[closestPoint].Z <= center.Z && points[pointIdx].Z <= center.Z)
					|| (points[closestPoint].Z >= center.Z && points[pointIdx].Z >= center.Z))
				{
					vecAxis.Z = 1;
				}

				Matrix4F matrix = new Matrix4F();
				matrix.Scale(vecAxis);
				Vec3F reflectPoint = new Vec3F();
				matrix.TransformVector(planeVec, out reflectPoint);

				points[pointIdx] = PointUtils.RoundPoint(((reflectPoint * distanceFromCenter) + center), 2);
			}
		}
		private int GetNextPointIndex(int currentIndex)
		{
			// Wraps around, so 3 goes to 0.
			int pointIndex = (currentIndex + 1) % m_numPoints;
			return pointIndex;
		}

		private int GetPreviousPointIndex(int currentIndex)
		{
			int pointIndex;
			if (currentIndex != 0)
			{
				pointIndex = currentIndex - 1;
			}
			else
			{
				pointIndex = m_numPoints - 1;
			}

			return pointIndex;
		}

		private int GetOppositePointIndex(int currentIndex)
		{
			// The opposite corner is two steps away: 0 and 2, 1 and 3.
			int pointIndex = currentIndex - (m_numPoints / 2);
			if (pointIndex < 0)
			{
				pointIndex += m_numPoints;
			}

			return pointIndex;
		}

		public bool ShowSoundVolume
		{
			get { return (bool)InternalObject.GetAttribute(RenderSoundAttribute); }
		}

		public int ModelIndex
		{
			set
			{
				// ApplyToGeometry has to be set to true before ModelIndex, otherwise this throws.
				if (!ApplyToGeometry)
				{
					throw new Exception("Model index should only be set for geometry screens, 'ApplyToGeometry' must be set to 'true'");
				}

				InternalObject.SetAttribute(ModelIndexAttribute, value);
			}
		}

		public bool ApplyToGeometry
		{
			get { return (bool)InternalObject.GetAttribute(ApplyToGeometryAttribute); }
			set
			{
				InternalObject.SetAttribute(ApplyToGeometryAttribute, value);
				// Switching to geometry deletes the point children and empties the map. Setting it
				// back to false does not recreate them.
				if (value)
				{
					// Remove points if this has change to apply to geometry
					var pointsToRemove = InternalObject.GetChildren("point");
					// Removing from the end keeps the earlier indices valid, even if the list
					// reflects the removals.
					for (int pointCnt = pointsToRemove.Count - 1; pointCnt >= 0; pointCnt--)
					{
						InternalObject.RemoveChild(pointsToRemove[pointCnt]);
					}

					m_pointsMap.Clear();

					InternalObject.SetAttribute(MaterialMapAttribute, "emissiveMap");
				}
			}
		}

		public string Material
		{
			get { return InternalObject.GetAttribute(MaterialAttribute).ToString(); }
			set { InternalObject.SetAttribute(MaterialAttribute, value); }
		}

		public IList<DomObject> Points
		{
			get
			{
				IList<DomObject> points = InternalObject.GetChildren("point");
				if (points.Count == m_numPoints)
				{
					return points;
				}
				else
				{
					return new List<DomObject>(0);
				}
			}
		}

		public float TriggerRadius
		{
			get
			{
				return (float)InternalObject.GetAttribute(TriggerRadiusAttribute);
			}
		}

		public bool IsScreenQuad
		{
			get { return m_isScreenQuad; }
		}

		public Matrix4F ReferenceTransform
		{
			get { return m_referenceTransform; }
		}

		/// <summary>
		/// Only emitters are exposed as hierarchy children. Point objects are not.
		/// </summary>
		public override IEnumerable<DomObject> GetChildren()
		{
			return InternalObject.GetChildren("emitter");
		}

		private const float TOLERANCE = 0.1f;

		private Matrix4F m_referenceTransform = new Matrix4F();
		private Dictionary<string, DomObject> m_pointsMap = new Dictionary<string, DomObject>();
		private bool m_isScreenQuad = false;
		/// <summary>
		/// The index wrap helpers depend on this value, but some loops use a literal 4.
		/// </summary>
		private readonly int m_numPoints = 4;
	}
}
