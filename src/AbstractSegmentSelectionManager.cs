/*
 * Records which segment names belong to each identifier and leaves the choice of the next segment
 * to subclasses through GetNextSegment.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AbstractSegmentSelectionManager<T> {
    private Dictionary<T, List<string>> segmentNames;

    public void AddSegmentNames(T segmentIdentifier, string segmentName)
    {
        if (segmentNames == null){
            segmentNames = new Dictionary<T, List<string>>();
        }

        if (!segmentNames.ContainsKey(segmentIdentifier))
        {
            segmentNames.Add(segmentIdentifier, new List<string>());
        }

        // A name that is already listed under the identifier is not added again.
        if (!segmentNames[segmentIdentifier].Contains(segmentName))
        {
            segmentNames[segmentIdentifier].Add(segmentName);
        }
    }

    /// <summary>
    /// Returns a new array copy, or null for an identifier that was never added.
    /// </summary>
    protected string[] GetSegmentNames(T segmentIdentifier) {
        if (segmentNames.ContainsKey(segmentIdentifier)) {
            return segmentNames[segmentIdentifier].ToArray();
        }

        return null;
    }
    public abstract string GetNextSegment(T currentSegmentIdentifier);
}
