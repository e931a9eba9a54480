// Stands in for UnityEngine.Screen: the screen size the host sets (1280 x 720 by default) and the cursor lock.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
		public static bool lockCursor { get; set; }
	}
}
