using System.Collections.Generic;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor.schemas.SchemaTypes
{
    /// <summary>
    /// A blend-range sequence (sequenceType): one track per blend input.
    /// </summary>
    public class SequenceData : DomNodeAdapter
    {
        public IList<SequenceTrackData> Tracks
        {
            get { return GetChildList<SequenceTrackData>(Schema.sequenceType.trackChild); }
        }
    }

    /// <summary>
    /// A track of a sequence (sequenceTrackType): its name, the blend input it stands for and its
    /// marker.
    /// </summary>
    public class SequenceTrackData : DomNodeAdapter
    {
        public int Index
        {
            get { return GetAttribute<int>(Schema.sequenceTrackType.indexAttribute); }
            set { SetAttribute(Schema.sequenceTrackType.indexAttribute, value); }
        }

        public string Identifier
        {
            get { return GetAttribute<string>(Schema.sequenceTrackType.identifierAttribute); }
            set { SetAttribute(Schema.sequenceTrackType.identifierAttribute, value); }
        }

        public DomNode Marker
        {
            get { return DomNode.GetChild(Schema.sequenceTrackType.markerChild); }
            set { DomNode.SetChild(Schema.sequenceTrackType.markerChild, value); }
        }
    }

    /// <summary>
    /// The span a track covers (sequenceMarkerType), made of the sub-markers it blends with.
    /// </summary>
    public class SequenceMarkerData : DomNodeAdapter
    {
        public double Start
        {
            get { return GetAttribute<double>(Schema.sequenceMarkerType.startAttribute); }
            set { SetAttribute(Schema.sequenceMarkerType.startAttribute, value); }
        }

        public double End
        {
            get { return GetAttribute<double>(Schema.sequenceMarkerType.endAttribute); }
            set { SetAttribute(Schema.sequenceMarkerType.endAttribute, value); }
        }

        public IList<SequenceSubMarkerData> ConsistsOf
        {
            get { return GetChildList<SequenceSubMarkerData>(Schema.sequenceMarkerType.subMarkerChild); }
        }
    }

    /// <summary>
    /// One blend range (sequenceSubMarkerType): the other input and the span.
    /// </summary>
    public class SequenceSubMarkerData : DomNodeAdapter
    {
        public int Index
        {
            get { return GetAttribute<int>(Schema.sequenceSubMarkerType.indexAttribute); }
            set { SetAttribute(Schema.sequenceSubMarkerType.indexAttribute, value); }
        }

        public double Start
        {
            get { return GetAttribute<double>(Schema.sequenceSubMarkerType.startAttribute); }
            set { SetAttribute(Schema.sequenceSubMarkerType.startAttribute, value); }
        }

        public double End
        {
            get { return GetAttribute<double>(Schema.sequenceSubMarkerType.endAttribute); }
            set { SetAttribute(Schema.sequenceSubMarkerType.endAttribute, value); }
        }
    }
}
