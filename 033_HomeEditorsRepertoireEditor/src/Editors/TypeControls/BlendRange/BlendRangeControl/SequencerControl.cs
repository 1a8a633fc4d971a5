/*
 * Hosts a Sequence inside a Windows Forms control and connects it to schema data and mouse input.
 * Bind creates one track per non-empty animation name and restores stored marker limits. Each
 * paint re-lays out the sequence into m_bounds and draws it, while SequencerResized only
 * recomputes m_bounds. Mouse down picks a marker and a mode (left handle, right handle or body),
 * mouse move applies the pixel delta since the previous event, and mouse up clears the selection.
 * Export turns the current marker positions into DOM nodes, splitting each marker into sub-markers
 * for the parts it shares with other markers and the parts it covers alone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Home.Core;
using Home.Editors.RepertoireEditor.schemas.SchemaTypes;
using Home.Editors.RepertoireEditor.Editors.TypeControls.BlendRange;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor.Editors.TypeControls.BlendRange.BlendRangeControl
{
    public partial class SequencerControl : System.Windows.Forms.UserControl
    {
        public SequencerControl()
        {
            InitializeComponent();
            // Double buffering, with all painting done in the Paint handler, avoids flicker while
            // dragging. ResizeRedraw makes a size change repaint, which is when the new m_bounds
            // is applied.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            
            // The bounds must exist before the Sequence is built, because the sequence takes its
            // initial layout from them.
            m_bounds = CalculateBounds();
            
            m_selectedMarker = null;
            m_selectedTrack = null;

            m_sequence = new Sequence(m_bounds);
        }

        /// <summary>
        /// Insets 10 px on the left and right and keeps the full height. Example: at 820x410 the
        /// sequence starts at ClientRectangle.X + 10 and is 800 wide.
        /// </summary>
        private RectangleF CalculateBounds()
        {
            RectangleF bounds = new RectangleF();
            bounds.X = ClientRectangle.X + 10;
            bounds.Y = ClientRectangle.Y;
            bounds.Width = Bounds.Width - 20;
            bounds.Height = Bounds.Height ;

            return bounds;
        }

        /// <summary>
        /// Calculates the area between rectA and all the rects that are not covered.
        /// </summary>
        /// <param name="rectA"></param>
        /// <param name="rects"></param>
        /// <returns></returns>
        public List<RectangleF> LeftOvers(RectangleF rectA, List<RectangleF> rects)
        {
            List<RectangleF> leftOvers = new List<RectangleF>();
            RectangleF leftOver = RectangleF.Empty;

            // Samples rectA from left to right in 0.1 px steps. A sample counts as covered when it
            // lies horizontally inside any of rects; each rect is tested at its own Y, so only x
            // ranges matter. Runs of uncovered samples become strips with rectA's Y and height,
            // and a strip closes at the next covered sample or at the last sample. Example: rectA
            // 0-10 with one rect 3-5 yields strips of about 0-3 and 5-10. Widths are summed in 0.1
            // steps, so edges are only accurate to about 0.1 px. With no rects, the whole width is
            // one strip.
            for (float x = rectA.Left; x <rectA.Right; x += 0.1f)
            {
                bool isInsideOfOneOfTheOtherRects = false;
                foreach (var rect in rects)
                {
                    if (rect.Contains(x, rect.Y))
                    {
                        isInsideOfOneOfTheOtherRects = true;
                    }
                }

                if (!isInsideOfOneOfTheOtherRects)
                {
                    // RectangleF.IsEmpty stays true while Width is zero, which marks that no strip
                    // is open. Opening a strip records its left edge, Y and height.
                    if (leftOver.IsEmpty)
                    {
                        leftOver.X = x;
                        leftOver.Y = rectA.Y;
                        leftOver.Height = rectA.Height;
                    }
                    leftOver.Width += 0.1f;
                }

                if (isInsideOfOneOfTheOtherRects || x + 0.1f > rectA.Right)
                {
                    if (!leftOver.IsEmpty)
                    {
                        leftOvers.Add(leftOver);
                        leftOver = new RectangleF();
                    }
                }
            }

            return leftOvers;
        }

        /// <summary>
        /// Matches on exact Start and End equality only, and returns null when no element matches.
        /// </summary>
        private SequenceSubMarkerData FindInList(List<SequenceSubMarkerData> collection, SequenceSubMarkerData data)
        {
            return collection.Find(subMarker => subMarker.Start == data.Start && subMarker.End == data.End);
        }

        /// <summary>
        /// Orders sub-markers by Start alone. Equal starts compare as equal, and List.Sort does not
        /// keep the original order of such items.
        /// </summary>
        public class OverlapComparer : IComparer<SequenceSubMarkerData>
        {
            public int Compare(SequenceSubMarkerData x, SequenceSubMarkerData y)
            {
                if (x.Start == y.Start)
                {
                    return 0;
                }

                if (x.Start < y.Start)
                {
                    return -1;
                }

                return 1;
            }
        }

        /// <summary>
        /// Exports the sequence into schema data.
        /// </summary>
        /// <returns>schema data.</returns>
        public DomNode Export()
        {
            SequenceData sequenceData = new DomNode(Schema.sequenceType.Type).As<SequenceData>();

            foreach (var track in m_sequence)
            {
                SequenceTrackData trackData = new DomNode(Schema.sequenceTrackType.Type).As<SequenceTrackData>();
                
                trackData.Identifier = track.Name;
                trackData.Index = track.TrackIndex;

                SequenceMarkerData markerData = new DomNode(Schema.sequenceMarkerType.Type).As<SequenceMarkerData>();                

                var limits = track.Marker.GetLimits();               
                // Limits are fractions of the track width, rounded to two decimals.
                markerData.Start = Math.Round(limits.X, 2);
                markerData.End = Math.Round(limits.Y, 2);

                var subMarkers = new List<SequenceSubMarkerData>();

                var overlapingTracks = m_sequence.GetSequenceTracksAt(track);
                var overlapingRects = new List<RectangleF>();

                // Check for overlaps
                foreach (var overlapingTrack in overlapingTracks)
                {
                    var overlapingRect = track.OverlapWith(overlapingTrack);
                    overlapingRects.Add(overlapingRect);

                    // Each shared range is emitted only by the lower-indexed track of the pair and
                    // carries the other track's index, so it appears once in the export.
                    if (track.TrackIndex < overlapingTrack.TrackIndex)
                    {
                        SequenceSubMarkerData subMarkerData = new DomNode(Schema.sequenceSubMarkerType.Type).As<SequenceSubMarkerData>();

                        subMarkerData.Start = Math.Round(track.Marker.Normalize(overlapingRect.Left), 2);
                        subMarkerData.End = Math.Round(track.Marker.Normalize(overlapingRect.Right), 2);
                        subMarkerData.Index = overlapingTrack.TrackIndex;

                        subMarkers.Add(subMarkerData);

                    }
                }
                
                // Parts of this marker outside every overlap are emitted with the track's own
                // index. Example: track 0 at 0.0-0.5 and track 1 at 0.4-0.9 give track 0 the
                // sub-markers 0.0-0.4 (index 0) and 0.4-0.5 (index 1). Track 1 gets only 0.5-0.9
                // (index 1).
                var leftOvers = LeftOvers(track.Marker.Bounds, overlapingRects);
                foreach (var leftOver in leftOvers)
                {
                    SequenceSubMarkerData subMarkerData = new DomNode(Schema.sequenceSubMarkerType.Type).As<SequenceSubMarkerData>();

                    subMarkerData.Start = Math.Round(track.Marker.Normalize(leftOver.Left), 2);
                    subMarkerData.End = Math.Round(track.Marker.Normalize(leftOver.Right), 2);
                    subMarkerData.Index = track.TrackIndex;

                    subMarkers.Add(subMarkerData);
                }
                
                // Sorting by Start puts shared and exclusive parts in position order before they
                // are added to the marker.
                subMarkers.Sort(new OverlapComparer());

                foreach(var subMarker in subMarkers)
                {
                    markerData.ConsistsOf.Add(subMarker);
                }

                trackData.Marker = markerData.As<DomNode>();

                sequenceData.Tracks.Add(trackData);
            }

            return sequenceData.As<DomNode>();            
        }

        public bool ValidateSequence()
        {
            return m_sequence.Validate();            
        }

        /// <summary>
        /// Binds the sequence with the particular schema node, animation data and register name.
        /// </summary>
        /// <param name="node">The schema data.</param>
        /// <param name="animation">The animation names.</param>
        /// <param name="registerName">The register name.</param>
        public void Bind(DomNode node, string[] animation, string registerName)
        {
            // Stored limits are keyed by track index; a later track with the same index replaces
            // an earlier one.
            Dictionary<int, PointF> values = new Dictionary<int, PointF>();

            if (node != null && node.Is<SequenceData>())
            {
                var sequenceData = node.As<SequenceData>();

                foreach (var track in sequenceData.Tracks)
                {
                    if (track.Marker != null)
                    {
                        var markerData = track.Marker.As<SequenceMarkerData>();
                        values[track.Index] = new PointF((float)markerData.Start, (float)markerData.End);
                    }
                }
            }

            m_sequence.RegisterName = registerName;

            // Each non-empty name gets a track whose index is its position in the array. Empty
            // names therefore leave gaps in the indices, while the default marker layout still
            // divides the width by the full array length. Tracks are added to the existing
            // sequence, which is not cleared here.
            for (int index = 0; index < animation.Length; index++)
            {
                string name = animation[index];
                if (!string.IsNullOrEmpty(name))
                {                    
                    SequenceTrack track = new SequenceTrack(name, m_bounds, index, animation.Length);

                    if (values.ContainsKey(index))
                    {
                        // SetLimits throws when a stored value is outside 0 to 1 or the end lies
                        // before the start.
                        track.Marker.SetLimits((float)values[index].X, (float)values[index].Y);
                    }

                    m_sequence.Add(track);
                }

            }
        }

        private void SequencerPaint(object sender, PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);

            if(m_sequence != null)
            {
                // Layout is recomputed on every paint, so a resize only needs to update m_bounds.
                // This also re-runs validation.
                m_sequence.Update(m_bounds);
                m_sequence.Paint(e.Graphics);
                
            }
        }


        private void SequencerControl_MouseDown(object sender, MouseEventArgs e)
        {
            
            // Select track and marker at start position
            m_selectedTrack = m_sequence.GetSequenceTrackAt(e.X, e.Y);
            if (m_selectedTrack != null)
            {
                m_selectedMarker = m_selectedTrack.GetSequenceMarkerAt(e.X, e.Y);

                if (m_selectedMarker != null)
                {
                    m_lastMouseLocation = e.Location;
                    m_mouseLocation = e.Location;

                    // Exactly one mode is set: a press on a handle resizes, and a press anywhere
                    // else on the marker drags it.
                    if (m_selectedMarker.HitLeftHandle(e.X, e.Y))
                    {
                        m_extendingLeft = true;
                    }
                    else
                    if (m_selectedMarker.HitRightHandle(e.X, e.Y))
                    {
                        m_extendingRight = true;
                    }
                    else
                    {
                        m_dragging = true;
                    }
                    
                }
            }
        }

        private void SequencerControl_MouseUp(object sender, MouseEventArgs e)
        {
            // Reset
            m_selectedTrack = null;
            m_selectedMarker = null;
            m_extendingLeft = false;
            m_extendingRight = false;
            m_dragging = false;
        }

        private void SequencerControl_MouseMove(object sender, MouseEventArgs e)
        {
            
            if (e.Button == MouseButtons.Left)
            {   
                if (m_selectedTrack != null && m_selectedMarker != null)
                {          
                    // Set current marker position.
                    // We'll use m_lastMouseLocation for applying deltas
                    m_mouseLocation = e.Location;

                    if (m_extendingLeft)
                    {
                        // ResizeLeft expects a positive amount when the left edge moves left,
                        // hence last minus current. Moving the mouse 5 px left gives +5 and widens
                        // the marker by 5.
                        m_selectedTrack.Marker.ResizeLeft(m_lastMouseLocation.X - m_mouseLocation.X);
                    }
                    
                    if(m_extendingRight)
                    {
                        m_selectedTrack.Marker.ResizeRight(m_mouseLocation.X - m_lastMouseLocation.X);
                    }

                    if(m_dragging)
                    {
                        // Dragging and right resizing use current minus last, so a move to the
                        // right is positive.
                        m_selectedTrack.MoveMarker(m_mouseLocation.X - m_lastMouseLocation.X);
                    }

                    // Make current position delta the last position
                    m_lastMouseLocation = m_mouseLocation;
                    
                    // m_lastMouseLocation now equals this position, so the next event applies only the
                    // movement since this one.
                    Invalidate();
                }
            }
            else
            {
                // Hover feedback without the left button: a horizontal resize cursor over either
                // handle, and a move cursor over the marker body.
                SequenceTrack track = m_sequence.GetSequenceTrackAt(e.X, e.Y);
                if (track != null)
                {
                    SequenceMarker marker = track.GetSequenceMarkerAt(e.X, e.Y);

                    if (marker != null)
                    {
                        if (marker.HitLeftHandle(e.X, e.Y) || marker.HitRightHandle(e.X, e.Y))
                        {
                            Cursor = Cursors.SizeWE;
                        }
                        else
                        {
                            Cursor = Cursors.SizeAll;
                        }


                        return;
                    }

                }

            }

            // Reached after a drag step as well as when the pointer is outside any marker, since
            // only the hover-over-marker branch returns early.
            Cursor = Cursors.Arrow;
        }

        private void SequencerResized(object sender, EventArgs e)
        {
            // Only the stored area changes here; the sequence picks it up on the next paint.
            m_bounds = CalculateBounds();            
        }

        private RectangleF m_bounds;
        private Sequence m_sequence;
        private SequenceMarker m_selectedMarker;
        private SequenceTrack m_selectedTrack;
        /// <summary>
        /// Position of the previous mouse event during a drag; each move applies only the
        /// difference from it.
        /// </summary>
        private Point m_lastMouseLocation;
        private Point m_mouseLocation;
        /// <summary>
        /// At most one of these three mode flags is set between a mouse down and the following
        /// mouse up.
        /// </summary>
        private bool m_extendingLeft;
        private bool m_extendingRight;
        private bool m_dragging;
    }
}
