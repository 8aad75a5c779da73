using UnityEngine;

/// <summary>A piece of track; the segments that may follow it start with its end ID.</summary>
public class TrackSegment : AbstractSegment<string>
{
    [SerializeField] private string segmentId;
    [SerializeField] private string segmentEndId;

    public override string SegmentID { get { return segmentId; } }
    public override string SegmentEndID { get { return segmentEndId; } }
}
