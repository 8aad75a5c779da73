using UnityEngine;

/// <summary>Picks at random one of the segments that start where the current one ends.</summary>
public class SegmentSelectionManager : AbstractSegmentSelectionManager<string>
{
    public override string GetNextSegment(string currentSegmentIdentifier)
    {
        string[] names = GetSegmentNames(currentSegmentIdentifier);
        return names[Random.Range(0, names.Length)];
    }
}
