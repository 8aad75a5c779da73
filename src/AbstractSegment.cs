/*
 * Base for placeable segments with local start and end alignment points, used to snap one segment
 * against another by moving only this segment.
 */
using UnityEngine;

public abstract class AbstractSegment<T> : MonoBehaviour {

    public abstract T SegmentID { get; }
    public abstract T SegmentEndID { get; }

    public Vector3 startAlignmentOffset;
    public Vector3 endAlignmentOffset;

    public LinePath linePath;

    public void ConnectFrontSegment(AbstractSegment<T> sourceSegment)
    {
        this.transform.position = sourceSegment.GetTransformedEndOffset();
        // Moves this segment so its start point lands on the source's end. With the end at
        // (0,0,10) and an unrotated start offset of (0,0,-5), the position becomes (0,0,15).
        this.transform.position += -(GetTransformedStartOffset() - this.transform.position);
    }

    public void ConnectBackSegment(AbstractSegment<T> sourceSegment) {
        this.transform.position = sourceSegment.GetTransformedStartOffset();
        this.transform.position += -(GetTransformedEndOffset() - this.transform.position);
    }

    public Vector3 GetTransformedEndOffset() {
        return transform.TransformPoint(endAlignmentOffset);
    }

    public Vector3 GetTransformedStartOffset() {
        return transform.TransformPoint(startAlignmentOffset);
    }


}
