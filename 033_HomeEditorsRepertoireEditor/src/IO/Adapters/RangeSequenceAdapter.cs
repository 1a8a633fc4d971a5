/*
 * Turns a flat list of blend ranges into a sequence document and back, where each range joins two
 * input indices over a Start to End span. Import files every range under both of its inputs. Each
 * input index becomes one track, whose marker spans the widest extent of its ranges and whose sub
 * markers name the partner input. Export reads every sub marker back as a range from the track's
 * index to the sub marker's index, then sorts the ranges by start. So a round trip returns each
 * range that joins two different inputs twice, once from each side.
 */
using System;
using System.Collections.Generic;
using Home.Editors.RepertoireEditor.Runtime;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.schemas.SchemaTypes;

namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    public class RangeSequenceAdapter
    {
        /// <summary>
        /// Orders ranges by Start alone, so ranges with equal starts compare as equal. Because
        /// List.Sort is not stable, their relative order after sorting is not fixed.
        /// </summary>
        private class RangeComparer: IComparer<BlendRange>
        {
            public int Compare(BlendRange x, BlendRange y)
            {
                if (x.Start == y.Start)
                {
                    return 0;
                }
                if (y.Start > x.Start)
                {
                    return -1;
                }
                return 1;
            }
        }

        public static SequenceData Import(List<BlendRange> ranges)
        {
            SequenceData sequenceData = new DomNode(Schema.sequenceType.Type).As<SequenceData>();
            // Maps each input index to every range that touches it.
            Dictionary<Int32, List<BlendRange>> indexToBlendRange = new Dictionary<int, List<BlendRange>>();
            foreach (BlendRange range in ranges)
            {
                int index0 = range.Input0;
                int index1 = range.Input1;
                if (!indexToBlendRange.ContainsKey(index0))
                {
                    indexToBlendRange[index0] = new List<BlendRange>();
                }
                if (!indexToBlendRange.ContainsKey(index1))
                {
                    indexToBlendRange[index1] = new List<BlendRange>();
                }
                indexToBlendRange[index0].Add(range);
                // A range whose two inputs are the same index is added twice to that one list; the
                // sub marker check below drops the copy.
                indexToBlendRange[index1].Add(range);
            }
            // Tracks are added in the dictionary's enumeration order, not sorted by index.
            foreach (KeyValuePair<Int32, List<BlendRange>> pair in indexToBlendRange)
            {
                // Every list holds at least one range, so these sentinels are always replaced.
                // Example: ranges 0→1 over 0.0–0.5 and 1→2 over 0.4–1.0 give track 1 a marker from
                // 0.0 to 1.0, track 0 a marker of 0.0–0.5 and track 2 a marker of 0.4–1.0.
                double start = Double.MaxValue;
                double end = Double.MinValue;
                foreach (BlendRange range in pair.Value)
                {
                    if (range.Start < start)
                    {
                        start = range.Start;
                    }
                    if (range.End > end)
                    {
                        end = range.End;
                    }
                }

                SequenceTrackData sequenceTrackData = new DomNode(Schema.sequenceTrackType.Type).As<SequenceTrackData>();
                sequenceTrackData.Index = pair.Key;

                // create marker with bounds
                SequenceMarkerData sequenceMarkerData = new DomNode(Schema.sequenceMarkerType.Type).As<SequenceMarkerData>();
                sequenceMarkerData.Start = start;
                sequenceMarkerData.End = end;

                // add sub markers
                List<SequenceSubMarkerData> subMarkerDatas = new List<SequenceSubMarkerData>();
                foreach (BlendRange range in pair.Value)
                {
                    SequenceSubMarkerData subMarkerData = new DomNode(Schema.sequenceSubMarkerType.Type).As<SequenceSubMarkerData>();
                    subMarkerData.Start = range.Start;
                    subMarkerData.End = range.End;
                    // The sub marker records the other input. In the example, track 1 gets sub
                    // markers with index 0 (0.0–0.5) and index 2 (0.4–1.0). When both inputs equal
                    // the key, Input1 is used, which is the key itself.
                    subMarkerData.Index = (range.Input0 == pair.Key) ? range.Input1 : range.Input0;
                    // Skips a sub marker whose index, start and end all match one already
                    // collected.
                    if (subMarkerDatas.Find(delegate(SequenceSubMarkerData marker)
                    {
                        return (marker.Index == subMarkerData.Index && marker.Start == subMarkerData.Start && marker.End == subMarkerData.End);
                    }) == null)
                    {
                        subMarkerDatas.Add(subMarkerData);
                    }
                }
                foreach (SequenceSubMarkerData subMarkerData in subMarkerDatas)
                {
                    sequenceMarkerData.ConsistsOf.Add(subMarkerData);
                }

                // The track refers to its marker through the marker's DOM node.
                sequenceTrackData.Marker = sequenceMarkerData.DomNode;
                sequenceData.Tracks.Add(sequenceTrackData);
            }
            return sequenceData;
        }

        public static List<BlendRange> Export(SequenceData sequenceData)
        {
            List<BlendRange> blendRanges = new List<BlendRange>();
            // For the example, Export returns four ranges before sorting: 0→1 and 1→0 over
            // 0.0–0.5, and 1→2 and 2→1 over 0.4–1.0.
            foreach (SequenceTrackData trackData in sequenceData.Tracks)
            {
                SequenceMarkerData marker = trackData.Marker.As<SequenceMarkerData>();
                IList<SequenceSubMarkerData> subMarkers = marker.ConsistsOf;
                foreach (SequenceSubMarkerData subMarker in subMarkers)
                {
                    BlendRange range = new BlendRange();
                    // The track index always becomes Input0, so which input came first in the
                    // imported range is not kept.
                    range.Input0 = trackData.Index;
                    range.Input1 = subMarker.Index;
                    range.Start = subMarker.Start;
                    range.End = subMarker.End;
                    blendRanges.Add(range);
                }
            }
            // After sorting, the two 0.0 ranges come before the two 0.4 ranges, each pair in no
            // fixed order.
            blendRanges.Sort(new RangeComparer());
            return blendRanges;
        }
    }
}
