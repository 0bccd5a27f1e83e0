namespace ALTEVEL
{
	public enum TweenMode { Linear, Smooth, SlowStart, SlowEnd, SlowStartEnd, Bounce }
}
