// Engine stand-in: UnityEngine.Time, advanced by the stand-in's frame loop (Unity is not on these machines).
namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Time, s_DeltaTime, s_UnscaledDeltaTime, s_FixedTime, s_Realtime, s_TimeScale = 1f, s_FixedDeltaTime = 0.02f;
		internal static int s_FrameCount;
		internal static bool s_InFixedStep;

		public static float time { get { return s_InFixedStep ? s_FixedTime : s_Time; } }
		public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		public static float fixedTime { get { return s_FixedTime; } }
		public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value; } }
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value; } }
		public static float realtimeSinceStartup { get { return s_Realtime; } }
		public static float timeSinceLevelLoad { get { return s_Time - Engine.s_LevelLoadTime; } }
		public static int frameCount { get { return s_FrameCount; } }
	}

	public static class Screen
	{
		/// <summary>
		/// Starts at 800 by 480 and changes only through SetResolution, whereas Unity reports the
		/// real size of the player window or display.
		/// </summary>
		static int s_Width = 800, s_Height = 480;
		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static bool fullScreen { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; }
		// The host sets the screen size as a player's window would.
		public static void SetResolution(int width, int height, bool fullscreen) { s_Width = width; s_Height = height; fullScreen = fullscreen; }
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public static class Debug
	{
		public static void Log(object message) { System.Console.WriteLine(message); }
		/// <summary>
		/// The context argument is ignored here, while Unity uses it to highlight that object in
		/// the editor when the message is selected.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { System.Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		/// <summary>
		/// Besides printing, each error's text is kept in Engine.s_Errors, with a null message
		/// stored as "Null"; Unity's LogError keeps no such list.
		/// </summary>
		public static void LogError(object message) { Engine.s_Errors.Add(message == null ? "Null" : message.ToString()); System.Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(System.Exception exception) { LogError(exception); }
		/// <summary>
		/// These draw methods and Break have empty bodies in this stub, while Unity draws the line
		/// or ray in the Scene view and Break pauses the editor.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void Break() { }
	}

	// Editor-only drawing: nothing to do outside the editor.
	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}
}
