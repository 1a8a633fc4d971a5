/*
 * Models a four-cornered screen surface whose corners are stored as point children, each carrying
 * an index attribute from 0 to 3. OnAfterAttach creates any missing corners as a unit square and
 * maps each index to a corner name. The editor then reads and moves corners through the
 * point-manipulation members, and a move is rejected when it would land on another corner. After
 * each accepted change, ValidateQuad records whether the corners still form a quad and the
 * renderer's bounding box is recomputed. ResetToValidShape squares the corners back up, and edits
 * to the name attribute are reverted to keep it read-only.
 */
using System.Collections.Generic;

using Pridaren.Dom;
using Pridaren.Dom.Rendering;
using Pridaren.Dom.Editors;
using Pridaren.Games.Editors;

using Belravel.Atf.VectorMath;

using Home.Scene;


namespace SceneEditor
{
    public class ClubBulletinScreen : DomObjectInterface, IHierarchical, IPointManipulatable
    {
        [DomComplexType("ClubBulletinType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;
        [DomMetaAttribute("trigger_radius", "ClubBulletinType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaAttribute TriggerRadiusAttribute;
        [DomMetaElement("rotate", "ClubBulletinType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaElement rotate;
        [DomMetaAttribute("locked", "ClubBulletinType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaAttribute _LockedAttribute;

        [DomMetaElement("point", "ClubBulletinType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaElement PointElement;

        
        public bool ShowSoundVolume
        {
            get { return false; }
        }

        public bool ApplyToGeometry
        {
            get { return false; }    
        }

        /// <summary>
        /// Returns the point children only when there are exactly four; any other count yields an
        /// empty list, so the corner mapping sees no corners at all.
        /// </summary>
        public IList<DomObject> Points
        {
            get
            {
                IList<DomObject> points = InternalObject.GetChildren("point");
                if (points.Count == m_numPoints)
                {
                    return points;
                }
                return new List<DomObject>(0);
            }
        }

        /// <summary>
        /// Unboxing cast, so the stored attribute value must be a float.
        /// </summary>
        public float TriggerRadius
        {
            get { return (float)InternalObject.GetAttribute(TriggerRadiusAttribute); }
        }

        public Matrix4F ReferenceTransform
        {
            get { return m_referenceTransform; }
        }

        public bool IsScreenQuad
        {
            get { return m_isScreenQuad; }
        }

        public void ResetToValidShape()
        {
            // Corners are rounded to two decimals before the checks, so tiny drift is not treated
            // as a bent corner.
            Vec3F topLeft = m_pointsMap["topLeft"].GetVector();
            Vec3F topRight = m_pointsMap["topRight"].GetVector();
            Vec3F bottomRight = m_pointsMap["bottomRight"].GetVector();
            Vec3F bottomLeft = m_pointsMap["bottomLeft"].GetVector();

            topRight = PointUtils.RoundPoint(topRight, 2);
            topLeft = PointUtils.RoundPoint(topLeft, 2);
            bottomRight = PointUtils.RoundPoint(bottomRight, 2);
            bottomLeft = PointUtils.RoundPoint(bottomLeft, 2);

            // Ordered around the quad, so index neighbours are edge neighbours and index plus two
            // is the diagonal corner; the index helpers depend on this.
            Vec3F[] points = new Vec3F[] { topLeft, bottomLeft, bottomRight, topRight };

            // Moves at most one corner. The first corner that is not square and whose reset keeps
            // the order ends the loop; a reset that fails is undone and the next corner is tried.
            for (int i = 0; i < m_numPoints; ++i)
            {
                if (PointRequiresReset(i, points))
                {
                    if (ResetPoint(i, points))
                    {
                        break;
                    }
                }
            }

            // If resetting a single corner did not produce a quad, the fallback moves three
            // corners to equal distances around the centroid.
            if (!PointUtils.PointsFormQuad(points[0], points[1], points[2], points[3]))
            {
                FixSkewedQuad(points);
            }

            m_pointsMap["topLeft"].SetVector(points[0]);
            m_pointsMap["bottomLeft"].SetVector(points[1]);
            m_pointsMap["bottomRight"].SetVector(points[2]);
            m_pointsMap["topRight"].SetVector(points[3]);

            // Revalidates, refreshes the renderer's bounding box, and marks the design view
            // context dirty so the document counts as modified.
            ValidateQuad();
            RenderClubBulletinScreen renderScreen = InternalObject.CreateInterface<RenderClubBulletinScreen>();
            renderScreen.BoundingBox = renderScreen.CalculateBoundingBox();
            
            DesignView dv = LevelEditorApplication.Plugins.GetPlugin<DesignView>();
            if (dv != null && dv.Context != null)
            {
                dv.Context.Dirty = true;
            }
        }

        protected override void OnAfterAttach()
        {
            // 4 points of a square in the XY plane
            Vec3F[] points = new Vec3F[]
                        {
                            new Vec3F(0.5f, -0.5f, 0.0f), 
                            new Vec3F(-0.5f, -0.5f, 0.0f),
                            new Vec3F(0.5f, 0.5f, 0.0f),
                            new Vec3F(-0.5f, 0.5f, 0.0f),
                        };

            // Only indices at or above the current count are created, so existing corners keep
            // their positions; index i receives the i-th default point, e.g. index 0 at (0.5,
            // -0.5, 0) and index 3 at (-0.5, 0.5, 0).
            IList<DomObject> currentPoints = InternalObject.GetChildren("point");
            if (currentPoints.Count != m_numPoints)
            {
                int currentCount = currentPoints.Count;

                //Ordered DomChildren haven't been created, so create them now
                for (int i = 0; i < m_numPoints; ++i)
                {
                    //If points have already been created, skip to next
                    if (currentCount > i)
                    {
                        continue;
                    }

                    //Create default point
                    DomObject newChild = new DomObject(PointElement);
                    DomMetaAttribute index = newChild.Type.GetAttribute("index");
                    newChild.SetVector(points[i]);
                    newChild.SetAttributeIfDefault(index, i);
                    InternalObject.AddChild(PointElement, newChild);
                }
            }

            //Create mapping to point elements
            m_pointsMap.Clear();
            // Rebuilt from scratch on each attach. Each index from 0 to 3 must appear once,
            // because Dictionary.Add throws on a repeated key, and an index outside that range is
            // skipped.
            foreach (DomObject point in Points)
            {
                int pointIndex = (int)point.GetAttribute("index");

                if (pointIndex == 0)
                {
                    m_pointsMap.Add("bottomLeft", point);
                }
                else if (pointIndex == 1)
                {
                    m_pointsMap.Add("bottomRight", point);
                }
                else if (pointIndex == 2)
                {
                    m_pointsMap.Add("topLeft", point);
                }
                else if (pointIndex == 3)
                {
                    m_pointsMap.Add("topRight", point);
                }
            }

            //Make sure quad is drawable
            ValidateQuad();
        }

        protected override void OnAttributeChanged(Pridaren.Dom.AttributeEventArgs e)
        {
            // Can't allow people to directly modify name of club bulletin screen since export process is dependent on name, i.e. clubBulletinSetup.lua screenName = me:getName()
            if( e.MetaAttribute.Name == "name" && !m_changingName )
            {
                Home.Editors.Reporting.Message.Show("Export process is dependent on Screen name so it is read only in the Scene Editor. Please edit at export time.");
                // The flag is set before the old value is written back, because that write raises
                // this handler again. The nested call sees the flag, passes the restored value to
                // base and clears the flag, while the return keeps base from seeing the rejected
                // name.
                m_changingName = true;
                e.DomObject.SetAttribute("name", e.OldValue );  
                return;           
            }
            
            
            base.OnAttributeChanged(e);
            m_changingName = false;
        }

        /// <summary>
        /// Allows a move only for a known corner name and only if the target is not equal, within
        /// Vec3F.Equals with a 0.1 tolerance, to any other corner; e.g. moving topLeft to a point
        /// 0.05 from bottomLeft is refused.
        /// </summary>
        private bool IsPointValid(string pointName, Vec3F position)
        {
            if (!m_pointsMap.ContainsKey(pointName))
            {
                return false;
            }
            foreach (string name in m_pointsMap.Keys)
            {
                if (pointName == name)
                {
                    continue;
                }
                Vec3F currentPos = m_pointsMap[name].GetVector();
                if (currentPos.Equals(position, 0.1f))
                {
                    return false;
                }
            }

            return true;
        }

        private void ValidateQuad()
        {
            Vec3F topRight = m_pointsMap["topRight"].GetVector();
            Vec3F topLeft = m_pointsMap["topLeft"].GetVector();
            Vec3F bottomRight = m_pointsMap["bottomRight"].GetVector();
            Vec3F bottomLeft = m_pointsMap["bottomLeft"].GetVector();

            m_isScreenQuad = PointUtils.PointsFormQuad(topLeft, bottomLeft, bottomRight, topRight);
        }

        /// <summary>
        /// True when the corner is not exactly square after rounding: the edge vectors to both
        /// neighbours are normalised and their dot product compared with zero. A corner at (0,0,0)
        /// with neighbours (1,0,0) and (0,1,0) gives 0, so no reset; neighbours (1,0,0) and (1,1,0)
        /// give about 0.707, so it needs one.
        /// </summary>
        private bool PointRequiresReset(int pointIndex, Vec3F[] points)
        {
            int prevAxisIndex = GetNextPointIndex(pointIndex);
            Vec3F prevAxis = points[prevAxisIndex];
            int nextAxisIndex = GetPreviousPointIndex(pointIndex);
            Vec3F nextAxis = points[nextAxisIndex];
            Vec3F current = points[pointIndex];

            prevAxis = PointUtils.RoundPoint(prevAxis, 2);
            nextAxis = PointUtils.RoundPoint(nextAxis, 2);
            current = PointUtils.RoundPoint(current, 2);

            Vec3F vPrevCurrent = prevAxis - current;
            Vec3F vNextCurrent = nextAxis - current;
            vPrevCurrent.Normalize();
            vNextCurrent.Normalize();

            return (Vec3F.Dot(vPrevCurrent, vNextCurrent) != 0);
        }

        /// <summary>
        /// Each consecutive pair must share some axis on which both corners lie strictly on the
        /// same side of the bounding-box centroid. For (0,0),(0,1),(1,1),(1,0) with centre
        /// (0.5,0.5), the first pair both have x below 0.5; a pair (0,0),(1,1) agrees on no axis
        /// and is rejected. An axis equal to the centre, such as z for a flat quad, never counts.
        /// </summary>
        private bool PointsCorrectlyOrdered(Vec3F[] points)
        {
            Box bound = new Box();
            for (int i = 0; i < m_numPoints; ++i)
            {
                bound.Extend(points[i]);
            }

            Vec3F center = bound.Centroid;
            for (int i = 0; i < m_numPoints; ++i)
            {
                int nextI = GetNextPointIndex(i);

                bool correctlyOrdered = false;
                for (int j = 0; j < 3; ++j) //For each axis, check that the points aren't to the same side of the centroid
                {
                    if ((points[i][j] < center[j] && points[nextI][j] < center[j]) ||
                        (points[i][j] > center[j] && points[nextI][j] > center[j]))
                    {
                        correctlyOrdered = true;
                        break;
                    }
                }
                if (!correctlyOrdered)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Moves the corner at pointIndex itself, the next of its previous, to complete a
        /// parallelogram: previous neighbour plus next neighbour minus the diagonal corner. With
        /// tl(0,1), bl(0,0), br(1,0), tr(1,1), index 0 becomes (1,1)+(0,0)-(1,0) = (0,1).
        /// </summary>
        private bool ResetPoint(int pointIndex, Vec3F[] points)
        {
            int prevPointIndex = GetPreviousPointIndex(pointIndex);
            int prevNextPointIndex = GetNextPointIndex(prevPointIndex);
            Vec3F prevNextPoint = points[prevNextPointIndex]; //cache original value so we can reset
            int prevPrevIntIndex = GetPreviousPointIndex(prevPointIndex);
            Vec3F prevPrevPoint = points[prevPrevIntIndex];
            int oppositeIndex = GetOppositePointIndex(prevPointIndex);
            Vec3F oppositePoint = points[oppositeIndex];

            Vec3F newPoint = oppositePoint - prevPrevPoint;
            Vec3F final = points[prevPointIndex] + newPoint;
            //Apply Rounding to 2 decimal places
            final = PointUtils.RoundPoint(final, 2);
            points[prevNextPointIndex] = final;

            // If the moved corner breaks the cyclic order, the cached value is restored and false
            // tells the caller to try another corner.
            if (!PointsCorrectlyOrdered(points))
            {
                points[prevNextPointIndex] = prevNextPoint; //Reset to starting value
                return false;
            }
            return true;
        }

        /// <summary>
        /// Keeps the corner nearest the rounded bounding-box centroid and places every other corner
        /// at that same distance from the centroid, along the nearest corner's direction mirrored
        /// on each axis where the two lie on opposite sides.
        /// </summary>
        private void FixSkewedQuad(Vec3F[] points)
        {
            Box bound = new Box();
            for (int i = 0; i < m_numPoints; ++i)
            {
                bound.Extend(points[i]);
            }

            Vec3F center = bound.Centroid;
            center = PointUtils.RoundPoint(center, 2);

            //Find the nearest Point
            int nearest = 0;
            // Ties keep the lower index, since only a strictly smaller distance replaces the
            // current nearest.
            float minDist = Vec3F.Distance(points[0], center);
            for (int i = 1; i < m_numPoints; ++i)
            {
                float newDist = Vec3F.Distance(points[i], center);
                if (newDist < minDist)
                {
                    minDist = newDist;
                    nearest = i;
                }
            }

            //Find the direction of the first
            Vec3F direction = points[nearest] - center;
            direction.Normalize();

            //Ignore the nearest point and make lengths the same and on both sides of the centroid
            for (int i = GetNextPointIndex(nearest); i != nearest; i = GetNextPointIndex(i))
            {
                // Per-axis sign: +1 where this corner and the nearest share a side of the centroid
                // (equal counts as shared), -1 otherwise. E.g. with centre (0,0,0) and nearest
                // (0.6,0.8,0) at distance 1, a corner at (-2,-1,0) gets (-1,-1,1) and moves to
                // (-0.6,-0.8,0).
                Vec3F dSide = new Vec3F(-1.0f, -1.0f, -1.0f);
                //Make sure they are on opposite sides
                if ((points[nearest].X <= center.X && points[i].X <= center.X) || //Both less than centre
                    (points[nearest].X >= center.X && points[i].X >= center.X)) //Both greater than centre
                {
                    dSide.X = 1.0f;
                }
                if ((points[nearest].Y <= center.Y && points[i].Y <= center.Y) ||
                    (points[nearest].Y >= center.Y && points[i].Y >= center.Y))
                {
                    dSide.Y = 1.0f;
                }
                if ((points[nearest].Z <= center.Z && points[i].Z <= center.Z) ||
                    (points[nearest].Z >= center.Z && points[i].Z >= center.Z))
                {
                    dSide.Z = 1.0f;
                }

                Matrix4F invert = new Matrix4F();
                Vec3F dir, temp;
                temp = new Vec3F();
                // Applies the signs as a scale to the unit direction, then scales by the nearest
                // distance and offsets from the centroid.
                invert.Scale(dSide);
                invert.TransformVector(direction, out temp);
                dir = temp;
                dir = dir * minDist + center;
                dir = PointUtils.RoundPoint(dir, 2);
                points[i] = (dir);
            }
        }

        /// <summary>
        /// Wraps modulo four, e.g. 3 goes to 0.
        /// </summary>
        private int GetNextPointIndex(int currentIndex)
        {
            int nextIndex = (currentIndex + 1) % m_numPoints;
            return nextIndex;
        }

        /// <summary>
        /// 0 wraps to 3; any other index steps down by one.
        /// </summary>
        private int GetPreviousPointIndex(int currentIndex)
        {
            int prevIndex;
            if (currentIndex != 0)
            {
                prevIndex = currentIndex - 1;
            }
            else
            {
                prevIndex = m_numPoints - 1;
            }
            return prevIndex;
        }

        /// <summary>
        /// Subtracts half the count and wraps, giving the diagonal corner: 0 and 2, 1 and 3.
        /// </summary>
        private int GetOppositePointIndex(int currentIndex)
        {
            int oppositeIndex = currentIndex - (m_numPoints / 2);
            if (oppositeIndex < 0)
            {
                oppositeIndex = oppositeIndex + m_numPoints;
            }
            return oppositeIndex;
        }

        #region IHierarchical implementation
        /// <summary>
        /// Only texture children appear in the hierarchy; the corner point children stay hidden.
        /// </summary>
        public override IEnumerable<DomObject> GetChildren()
        {
            return InternalObject.GetChildren("texture");
        }
        #endregion

        #region IPointManipulatable Implementation
        /// <summary>
        /// Copies the mapped corner names into a new list, which is empty when no corners were
        /// mapped.
        /// </summary>
        public IList<string> ManipulatablePoints
        {
            get
            {
                IList<string> points = new List<string>();
                foreach (string pointName in m_pointsMap.Keys)
                {
                    points.Add(pointName);
                }
                return points;
            }
        }

        /// <summary>
        /// An invalid move is ignored without feedback; an accepted move updates the point child,
        /// then revalidates and refreshes the renderer's bounding box.
        /// </summary>
        public void PointUpdated(string point, Vec3F newPosition)
        {
            if (IsPointValid(point, newPosition))
            {
                if (m_pointsMap.ContainsKey(point))
                {
                    m_pointsMap[point].SetVector(newPosition);
                }
                ValidateQuad();
                RenderClubBulletinScreen renderScreen = InternalObject.CreateInterface<RenderClubBulletinScreen>();
                renderScreen.BoundingBox = renderScreen.CalculateBoundingBox();
            }
        }
        
        /// <summary>
        /// An unknown name returns a new default Vec3F rather than failing.
        /// </summary>
        public Vec3F GetPointPosition(string point)
        {
            Vec3F result = new Vec3F();
            if (m_pointsMap.ContainsKey(point))
            {
                result = m_pointsMap[point].GetVector();
            }
            return result;
        }
        #endregion

        private Matrix4F m_referenceTransform = new Matrix4F();
        /// <summary>
        /// Corner name to point child, filled by OnAfterAttach; the named lookups in ValidateQuad
        /// and ResetToValidShape expect all four names.
        /// </summary>
        private Dictionary<string, DomObject> m_pointsMap = new Dictionary<string, DomObject>();
        private readonly int m_numPoints = 4;
        /// <summary>
        /// Set while OnAttributeChanged writes back a rejected name, so the nested change it
        /// triggers passes through.
        /// </summary>
        private bool m_changingName = false;
        private bool m_isScreenQuad = false;

        
    }

}
