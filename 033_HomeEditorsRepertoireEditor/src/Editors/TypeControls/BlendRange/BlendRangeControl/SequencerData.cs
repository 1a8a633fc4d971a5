/*
 * Models a track row and the single marker inside it, and converts between pixel positions and
 * fractions of the row width. SequenceTrack owns one SequenceMarker, passes its row bounds to it
 * on Update, and draws the row background, the grid and then the marker. The marker keeps its own
 * x and width in pixels across updates but takes its y and height from the row. It recomputes its
 * start and end text and its resize handles on each Update, which must run before Paint and before
 * handle hit tests. Move, ResizeLeft and ResizeRight change the marker in pixels within the row,
 * while GetLimits and SetLimits express it as fractions from 0 to 1.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

namespace Home.Editors.RepertoireEditor.Editors.TypeControls.BlendRange.BlendRangeControl
{
    using Graphics = System.Drawing.Graphics;
    public class SequenceMarker
    {
        public SequenceMarker(string label, RectangleF trackBounds, int index, int count)
        {
            m_label = label;
            m_parentBounds = trackBounds;
            m_font = new Font(FontFamily.GenericSerif, 10.0f, FontStyle.Bold);
            m_startRectangle = new RectangleF();
            m_endRectangle = new RectangleF();
            m_labelRectangle = new RectangleF();
            m_leftScaleRectangle = new RectangleF(0, 0, 25, 0);
            m_rightScaleRectangle = new RectangleF(0, 0, 25, 0);            

            m_bounds = new RectangleF();
            // Markers start out tiling the width in index order. Example: a width of 800 and count
            // 4 put index 2 at Left + 400 with width 200.
            m_bounds.Width = trackBounds.Width / count;
            m_bounds.X = trackBounds.Left + (m_parentBounds.Width / count) * index;
            // This 10 px inset is replaced by a 5 px inset on the first Update.
            m_bounds.Y = trackBounds.Y + 10;
            m_bounds.Height = trackBounds.Height - 20;

            m_brush = Brushes.Gray;
        }

        public RectangleF Bounds
        {
            get { return m_bounds; }
            set { m_bounds = value; }
        }

        /// <summary>
        /// Same mapping as Normalize: (value - parent X) / parent width. Example: parent X 10 and
        /// width 800 map x 410 to 0.5.
        /// </summary>
        private float ClampValue(float value)
        {
           return (1.0f/m_parentBounds.Width) * (value - m_parentBounds.X);
        }

        /// <summary>
        /// Needs a Graphics to measure text, so it runs at paint time. The label is centered at the
        /// top. The start value is placed at the left and the end value right-aligned, both at half
        /// the marker height.
        /// </summary>
        private void CalculateLabelRectangles(Graphics graphics)
        {            
            // Label
            SizeF labelSize = graphics.MeasureString(m_label, m_font);
            m_labelRectangle.X = m_bounds.X + (m_bounds.Width - labelSize.Width) * 0.5f;
            m_labelRectangle.Y = m_bounds.Y;
            m_labelRectangle.Width = labelSize.Width;
            m_labelRectangle.Height = labelSize.Height;
            
            // Start
            SizeF startStrSize = graphics.MeasureString(m_start, m_font);
            m_startRectangle.X = m_bounds.X;
            m_startRectangle.Y = m_bounds.Y + m_bounds.Height * 0.5f;
            m_startRectangle.Width = startStrSize.Width;
            m_startRectangle.Height = startStrSize.Height;

            // End
            SizeF endStrSize = graphics.MeasureString(m_end, m_font);
            m_endRectangle.X = (Bounds.Right) - endStrSize.Width;
            m_endRectangle.Y = m_bounds.Y + m_bounds.Height * 0.5f;
            m_endRectangle.Width = endStrSize.Width;
            m_endRectangle.Height = endStrSize.Height;
        }

        /// <summary>
        /// Updates the marker bounds, content and clamped results.
        /// </summary>
        /// <param name="bounds"></param>
        public void Update(RectangleF bounds)
        {
            m_parentBounds = bounds;
            
            // Only y and height follow the row; x and width are the marker's own state and survive
            // every layout update.
            m_bounds.Height = bounds.Height - 10;
            m_bounds.Y = bounds.Y + 5;

            m_start = ClampValue(m_bounds.Left).ToString("F2");
            m_end = ClampValue(m_bounds.Right).ToString("F2");
            
            // Each handle is the outer eighth of the marker, so a 200 px marker has 25 px handles.
            // Before the first Update the handles have zero height, so no hit test succeeds.
            m_leftScaleRectangle.X = m_bounds.X;
            m_leftScaleRectangle.Y = m_bounds.Y;
            m_leftScaleRectangle.Height = m_bounds.Height;
            m_leftScaleRectangle.Width = m_bounds.Width/8;

            m_rightScaleRectangle.X = Bounds.Right - (m_bounds.Width / 8);
            m_rightScaleRectangle.Y = m_bounds.Y;
            m_rightScaleRectangle.Height = m_bounds.Height;
            m_rightScaleRectangle.Width = m_bounds.Width / 8;
        }

        public void Paint(Graphics graphics)
        {
            // Text rectangles are refreshed first. The fill is drawn before the outline and the
            // text, so the text stays visible.
            CalculateLabelRectangles(graphics); 

            // Maker rect
            graphics.FillRectangle(m_brush, Bounds);
            graphics.DrawRectangle(Pens.Black, m_bounds.X, m_bounds.Y, m_bounds.Width, m_bounds.Height);

            graphics.DrawString(m_label, m_font, Brushes.Black, m_labelRectangle);
            graphics.DrawString(m_start, m_font, Brushes.Black , m_startRectangle);
            graphics.DrawString(m_end, m_font, Brushes.Black , m_endRectangle);
            
        }

        public float Normalize(float controlPosition)
        {
            return (1.0f / m_parentBounds.Width) * (controlPosition - m_parentBounds.X);
        }

        /// <summary>
        /// X holds the start fraction and Y the end fraction.
        /// </summary>
        public PointF GetLimits()
        {           
            PointF limits = new PointF();

            limits.X = Normalize(Bounds.Left);
            limits.Y = Normalize(Bounds.Right);

            return limits;
        }

        public void SetLimits(float clampedStart, float clampedEnd)
        {
            // Throws on values outside 0 to 1 or on a reversed range; y and height are left as
            // they are.
            if(clampedStart > 1.0f || clampedStart < 0.0f || clampedEnd > 1.0f || clampedEnd < 0.0f || clampedEnd < clampedStart)
            {
                throw new Exception("Value must be clamped");
            }

            // Example: parent X 10 and width 800 with 0.25 to 0.5 give x 210 and width 200.
            m_bounds.X = m_parentBounds.X + clampedStart * m_parentBounds.Width;
            m_bounds.Width = (clampedEnd - clampedStart) * m_parentBounds.Width;            
        }

        public bool HitLeftHandle(int x, int y)
        {
            return m_leftScaleRectangle.Contains(x, y);
        }

        public bool HitRightHandle(int x, int y)
        {
            return m_rightScaleRectangle.Contains(x, y);
        }

        /// <summary>
        /// A positive amount moves the left edge left and widens the marker by the same amount,
        /// keeping the right edge in place. Example: x 100, width 200 and amount 30 give x 70,
        /// width 230.
        /// </summary>
        public void ResizeLeft(float amount)
        {
            RectangleF r = Bounds;
            r.X += -amount;
            r.Width += (amount);

            // Past the row's left edge, the marker snaps to that edge and keeps its previous
            // width.
            if (r.Left < m_parentBounds.Left)
            {
                r.X = m_parentBounds.Left;
                r.Width = m_bounds.Width;
            }

            // Checked last, so the 50 px minimum overrides the left-edge snap; the previous x is
            // kept.
            if (r.Width < 50)
            {
                r.Width = 50;
                r.X = m_bounds.X;
            }

            m_bounds.X = r.X;
            m_bounds.Width = r.Width;
        }

        public void ResizeRight(float amount)
        {
            RectangleF r = Bounds;
            r.Width += amount;

            // The 50 px minimum is applied before the right-edge limit. Near the row's right edge
            // the limit wins, so the width can drop below 50.
            if (r.Width < 50)
            {
                r.Width = 50;
            }

            if (r.Right > m_parentBounds.Right)
            {
                r.Width = m_parentBounds.Right - r.X;                                
            }

            m_bounds.Width = r.Width;            
        }

        /// <summary>
        /// Shifts the marker by a pixel delta rounded to two decimals, then clamps it inside the
        /// row. Example: row 10 to 810, width 200 at x 600, delta 50: 650 + 200 exceeds 810, so x
        /// becomes 610. The right clamp runs second, so it wins for a marker wider than the row.
        /// </summary>
        public void Move(int x)
        {
            float position = m_bounds.X + x;
            position = (float)Math.Round(position, 2);

            if(position < m_parentBounds.Left)
            {
                position = m_parentBounds.Left;
            }

            if(position + m_bounds.Width > m_parentBounds.Left + m_parentBounds.Width)
            {
                position = m_parentBounds.Right - m_bounds.Width;
            }

            m_bounds.X = position;
        }

        private RectangleF m_parentBounds;

        private RectangleF m_bounds;
        private Font m_font;
        private String m_label;
        private String m_start;
        private String m_end;
        private RectangleF m_startRectangle;
        private RectangleF m_endRectangle;
        private RectangleF m_labelRectangle;
        private RectangleF m_leftScaleRectangle;
        private RectangleF m_rightScaleRectangle;
        private Brush m_brush;
    }

    public class SequenceTrack
    {
        public SequenceTrack(string name, RectangleF sequenceBounds, int index, int count)
        {
            m_name = name;
            // The marker is created against the sequence bounds, so its fractions refer to those
            // until the first Update passes the row bounds.
            m_bounds = sequenceBounds;
            m_trackIndex = index;
            m_marker = new SequenceMarker(name, sequenceBounds, index, count);
            // The gradient's geometry is fixed to the bounds given here and does not follow later
            // Update calls.
            m_brush = new LinearGradientBrush(m_bounds, Color.White, Color.Gray, LinearGradientMode.Vertical);
        }

        public RectangleF Bounds
        {
            get { return m_bounds; }
            set { m_bounds = value; }
        }

        public SequenceMarker Marker
        {
            get { return m_marker; }
            set { m_marker = value; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public int TrackIndex
        {
            get { return m_trackIndex; }
            set { m_trackIndex = value; }
        }

        public void Update(RectangleF bounds)
        {
            m_bounds = bounds;
            
            // Marker
            if(Marker != null)
            {
                Marker.Update(bounds);
            }
            
        }

        public void Paint(Graphics graphics)
        {
            graphics.FillRectangle(m_brush, m_bounds);

            // Eleven grid lines at tenths of the width, including both edges.
            for(int i = 0; i <= 10 ; ++i)
            {
                float pos = m_bounds.X + (i * m_bounds.Width/10.0f);
                graphics.DrawLine(Pens.LightGray, pos, m_bounds.Bottom, pos, m_bounds.Top);
            }

            graphics.DrawRectangle(Pens.Black, m_bounds.X, m_bounds.Y, m_bounds.Width, m_bounds.Height);

            if (Marker != null)
            {
                Marker.Paint(graphics);
            }
        }

        /// <summary>
        /// Gets the bounds of intersection of this track and another.
        /// </summary>
        /// <param name="track">The other track</param>
        /// <returns>The intersection of the bounds of both tracks.</returns>
        public RectangleF OverlapWith(SequenceTrack track)
        {
            // Copy bounds
            Debug.Assert(m_marker != null);
            var aBounds = m_marker.Bounds;
            RectangleF boundsA = new RectangleF(aBounds.X,
                                                    m_marker.Bounds.Y,
                                                    m_marker.Bounds.Width,
                                                    m_marker.Bounds.Height);

            Debug.Assert(track.Marker != null);
            var bBounds = track.Marker.Bounds;
            // Both rectangles use this marker's y, so the intersection depends only on the x
            // ranges of markers in different rows. It is empty when they do not overlap
            // horizontally.
            RectangleF boundsB = new RectangleF(bBounds.X,
                                                    m_marker.Bounds.Y,
                                                    track.Marker.Bounds.Width,
                                                    track.Marker.Bounds.Height);

            // Compute overlap
            boundsA.Intersect(boundsB);
            return boundsA;
        }

        public SequenceMarker GetSequenceMarkerAt(int x, int y)
        {
            // Hit test against the marker's current pixel bounds; returns null when the point is
            // outside them.
            if (Marker.Bounds.Contains(x, y))
            {
                return Marker;
            }

            return null;
        }

        public void MoveMarker(int x)
        {
            // The delta is in pixels, and the marker clamps the result to the row.
            Marker.Move(x);
        }

        private SequenceMarker m_marker;
        private RectangleF m_bounds;
        private int m_trackIndex;
        private string m_name;
        private LinearGradientBrush m_brush;
    }
}
