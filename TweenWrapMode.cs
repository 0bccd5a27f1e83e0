namespace ALTEVEL
{
	public enum TweenWrapMode { Once, Loop, PingPong, PingPongOnce }
}
