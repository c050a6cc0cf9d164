// Stand-in for UnityEngine.Time (Unity engine): game clock advanced by Engine.Frame, scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal static float frameTime, fixedTime;
		internal static bool inFixed;
		public static float time { get { return inFixed ? fixedTime : frameTime; } }
		internal static float frameDelta;
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
	}
}
