/*
 * Empty MonoBehaviour base type that segment objects can derive from.
 */
using UnityEngine;

public abstract class AbstractSegmentObject : MonoBehaviour
{
}
