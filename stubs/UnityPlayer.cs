// Stand-in for the Unity player's Android activity, reached through AndroidJavaClass.
namespace com.unity3d.player
{
	public class UnityPlayer
	{
		public static UnityPlayer currentActivity = new UnityPlayer();

		public UnityPlayer getApplicationContext() => this;
	}
}
