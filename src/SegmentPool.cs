/// <summary>The pool that the track's segments are taken from and stored back in.</summary>
public class SegmentPool : AbstractObjectInstanceManager
{
}
