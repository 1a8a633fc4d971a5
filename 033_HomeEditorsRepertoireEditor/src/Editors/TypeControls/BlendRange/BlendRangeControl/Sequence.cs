/*
 * Lays out and validates a vertical stack of sequence tracks, with a shared horizontal axis
 * underneath. The owning control calls Update with its drawing area on every repaint. Update
 * stacks each track in a fixed 42 px row, places the axis under the last row, passes the register
 * name to the axis label and re-runs Validate. Paint then draws the tracks followed by the axis.
 * Validate and GetSequenceTracksAt compare the x ranges of track markers to find places where more
 * than two markers overlap, and GetSequenceTrackAt maps a mouse point to the track row under it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using Home.Editors.RepertoireEditor.Editors.TypeControls.BlendRange.BlendRangeControl.Sequencer;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.schemas.SchemaTypes;

namespace Home.Editors.RepertoireEditor.Editors.TypeControls.BlendRange.BlendRangeControl
{
    using Graphics = System.Drawing.Graphics;
    /// <summary>
    /// The list order is the row order: the track at list position i is drawn in row i, whatever
    /// its TrackIndex is.
    /// </summary>
    public class Sequence : List<SequenceTrack>
    {
        public Sequence(RectangleF bounds)
        {
            // Assign sequence bounds
            m_bounds.X = bounds.X;
            m_bounds.Y = bounds.Y;
            m_bounds.Width = bounds.Width;
            // Only the top 85% of the given area becomes the sequence area; the 15% below it
            // becomes the axis area. Update recomputes both later.
            m_bounds.Height = bounds.Height * 0.85f;

            // Figure out the x axis bounds
            m_xAxisBounds = new RectangleF(bounds.X, bounds.Y + m_bounds.Height , bounds.Width, bounds.Height * 0.15f);

            // Create x axis
            m_xAxis = new XAxis(m_xAxisBounds);
            // Rows have a fixed pixel height rather than a share of the area, so the stack grows
            // with the track count.
            m_trackHeight = 42;

            // Filled by Validate with the regions that three markers share.
            m_issues = new List<RectangleF>();
            m_errorBrush = new HatchBrush(HatchStyle.Trellis, Color.FromArgb(126, 255, 0, 0));
        }
        
        public RectangleF Bounds
        {
            get { return m_bounds; }
            set { m_bounds = value; }
        }

        public string RegisterName
        {
            get { return m_registerName; }
            set { m_registerName = value; }
        }

        public void Update(RectangleF bounds)
        {
            float sequenceHeight = bounds.Height * 0.85f;
            float xAxisHeight = bounds.Height * 0.15f;

            m_bounds.X = bounds.X;
            m_bounds.Y = bounds.Y;
            m_bounds.Width = bounds.Width;
            m_bounds.Height = sequenceHeight;

            // Rows start at the top of the given area and step by m_trackHeight. Example: with
            // bounds.Y 0, the track at position 2 gets the row from y 84 to 126.
            for (int i = 0; i < Count; ++i)
            {
                SequenceTrack track = this[i];
                RectangleF r = new RectangleF(bounds.X, bounds.Y + (i * m_trackHeight), bounds.Width , m_trackHeight);
                track.Update(r);                
            }

            // Update X Axis
            m_xAxisBounds.X = bounds.X;
            // The axis follows the last row rather than the 85% split, so with 3 tracks and
            // bounds.Y 0 it starts at y 126.
            m_xAxisBounds.Y = bounds.Y + (Count * m_trackHeight);
            m_xAxisBounds.Width = bounds.Width;
            m_xAxisBounds.Height = xAxisHeight;

            m_xAxis.Label = m_registerName;
            m_xAxis.Update(m_xAxisBounds);

            // Validation runs on every layout update, so m_issues matches the marker positions
            // about to be painted.
            Validate();
        }

        public void Paint(Graphics graphics)
        {
            foreach(var track in this)
            {
                track.Paint(graphics);
            }

            // Drawn after the tracks, so it lies on top if rows reach into the axis area.
            m_xAxis.Draw(graphics);

        }

        /// <summary>
        /// Returns false when a track's marker shares some x range with two other markers at once.
        /// An overlap between just two markers passes, because it adds only one entry to
        /// overlapingRects and entries are only tested against each other. m_issues is cleared
        /// first.
        /// </summary>
        public bool Validate()
        {
            m_issues.Clear();
            bool result = true;
                       
            foreach (var track in this)
            {
                var overlapingTracks = GetSequenceTracksAt(track);
                
                if (overlapingTracks.Length > 1)
                {
                    List<RectangleF> overlapingRects = new List<RectangleF>();

                    // Check for overlaps
                    foreach (var overlapingTrack in overlapingTracks)
                    {
                        // Each rectangle is the x range this marker shares with one other marker,
                        // placed on this marker's row.
                        var overlapingRect = track.OverlapWith(overlapingTrack);                        
                        overlapingRects.Add(overlapingRect);
                    }

                    // Report issues
                    foreach(var rect in overlapingRects)
                    {
                        foreach(var otherRect in overlapingRects)
                        {
                            // This is a value comparison, so two overlaps with identical geometry
                            // are never tested against each other.
                            if (rect != otherRect)
                            {
                                // Example: markers spanning x 0-300, 200-500 and 250-400 give the
                                // first track the overlaps 200-300 and 250-300. These intersect,
                                // so 250-300 is recorded and the result becomes false.
                                if (rect.IntersectsWith(otherRect))
                                {
                                    var issueRect = new RectangleF(rect.Location, rect.Size);
                                    var otherIssueRect = new RectangleF(otherRect.Location, otherRect.Size);

                                    // Show a rectangle over the overlaping area

                                    issueRect.Intersect(otherRect);
                                    otherIssueRect.Intersect(rect);

                                    m_issues.Add(issueRect);
                                    m_issues.Add(otherIssueRect);
                                    result = false;
                                }
                            }
                        }
                    }
                }                                               
            }

            return result;
        }

        /// <summary>
        /// Collects the other tracks whose marker meets a vertical band as wide as this track's
        /// marker and as tall as the sequence area. Tracks with the same TrackIndex are skipped, so
        /// a track never lists itself. The result is empty when nothing overlaps.
        /// </summary>
        public SequenceTrack[] GetSequenceTracksAt(SequenceTrack track)
        {
            var bounds = track.Marker.Bounds;
            RectangleF r = new RectangleF(bounds.X, m_bounds.Y, track.Marker.Bounds.Width, m_bounds.Height);
            List<SequenceTrack> selectedTracks = new List<SequenceTrack>();

            foreach(var t in this)
            {
                if( track.TrackIndex != t.TrackIndex && r.IntersectsWith(t.Marker.Bounds))
                {
                    if (!selectedTracks.Contains(t))
                    {
                        selectedTracks.Add(t);
                    }
                }
            }

            return selectedTracks.ToArray();
        }

        /// <summary>
        /// Returns the first track whose row contains the point, or null when the point lies
        /// outside every row.
        /// </summary>
        public SequenceTrack GetSequenceTrackAt(int x, int y)
        {
            foreach (var track in this)
            {
                if (track.Bounds.Contains(x, y))
                {
                    return track;
                }
            }

            return null;
        }

        #region Parent Container variables.
        private RectangleF m_bounds;        
        private string m_registerName;
        #endregion

        #region X Axis container
        private RectangleF m_xAxisBounds;
        private XAxis m_xAxis;
        #endregion

        #region Sequence container variables.
        private float m_trackHeight;
        #endregion

        #region Issues and warnings changes
        private List<RectangleF> m_issues;
        private Brush m_errorBrush;
        #endregion

    }
}
