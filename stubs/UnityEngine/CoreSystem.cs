// Stand-in for the engine's log, application, screen, quality and system settings and the
// inspector attributes, written for this project. Settings hold what is set on them; the screen
// mode and the quality level are kept between runs, as the engine's player keeps them.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine(message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception)
        {
            var trace = (exception.StackTrace ?? "").Split('\n');
            Console.WriteLine(exception.GetType().Name + ": " + exception.Message + (trace[0].Length > 0 ? "\n" + trace[0].TrimEnd() : ""));
        }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, LinuxPlayer = 13 }

    public static class Application
    {
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string unityVersion { get { return "2017.4.0f1"; } }
        public static string version { get { return "1.0"; } }
        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }
        /// <summary>
        /// Unity's persistent data path is a folder named after the company and product inside the
        /// user's data area; here it is the application data root itself.
        /// </summary>
        public static string persistentDataPath { get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData); } }
        /// <summary>
        /// In Unity this is the game's data folder beside the player; here it is the program's own
        /// folder.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static void Quit() { EngineLoop.QuitRequested = true; }
        /// <summary>
        /// Unity opens the URL in the system's handler, such as a browser; this stub does nothing.
        /// </summary>
        public static void OpenURL(string url) { }
    }

    public enum OperatingSystemFamily { Other, MacOSX, Windows, Linux }

    public static class SystemInfo
    {
        public static OperatingSystemFamily operatingSystemFamily
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return OperatingSystemFamily.Windows;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return OperatingSystemFamily.MacOSX;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux)) return OperatingSystemFamily.Linux;
                return OperatingSystemFamily.Other;
            }
        }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static string deviceName { get { return Environment.MachineName; } }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        static Resolution[] list =
        {
            new Resolution { width = 1024, height = 768, refreshRate = 60 },
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1366, height = 768, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        static Resolution current = list[list.Length - 1];
        static bool full = true;
        internal static void Reset() { current = list[list.Length - 1]; full = PlayerKept.Read(0, 1) == 1; }

        public static int width { get { return current.width; } }
        public static int height { get { return current.height; } }
        public static bool fullScreen { get { return full; } set { full = value; PlayerKept.Write(); } }
        /// <summary>
        /// Unity lists the modes the monitor supports; here the same five modes at 60 Hz are always
        /// given, as a copy.
        /// </summary>
        public static Resolution[] resolutions { get { return (Resolution[])list.Clone(); } }
        /// <summary>
        /// In windowed mode Unity reports the desktop's resolution here; this stub always reports
        /// the last resolution set.
        /// </summary>
        public static Resolution currentResolution { get { return current; } }
        /// <summary>
        /// Unity reports the display's measured dpi, or 0 when it is unknown; here it is always 96.
        /// </summary>
        public static float dpi { get { return 96f; } }
        public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            current = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate == 0 ? 60 : preferredRefreshRate };
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        static int level = 5;
        public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, names.Length - 1); PlayerKept.Write(); }
        public static int vSyncCount { get; set; } = 1;
        public static int masterTextureLimit { get; set; }
        public static int antiAliasing { get; set; }
        internal static void Reset() { level = PlayerKept.Read(1, 5); vSyncCount = 1; masterTextureLimit = 0; antiAliasing = 0; }
    }

    /// <summary>The screen mode and the quality level, which the engine's player keeps between runs: here a small file in the user's config folder.</summary>
    static class PlayerKept
    {
        static string File { get { return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "PlayerScreenQuality.txt"); } }
        internal static int Read(int index, int missing) { return System.IO.File.Exists(File) ? int.Parse(System.IO.File.ReadAllText(File).Split(' ')[index]) : missing; }
        internal static void Write() { System.IO.File.WriteAllText(File, (Screen.fullScreen ? 1 : 0) + " " + QualitySettings.GetQualityLevel()); }
    }

    // Inspector attributes: only markers here.
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }

    public static class ScreenCapture
    {
        /// <summary>Nothing is rendered here: the screenshot is a blank file at the path.</summary>
        public static void CaptureScreenshot(string filename) { System.IO.File.WriteAllBytes(filename, new byte[0]); }
    }
}
