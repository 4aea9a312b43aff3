// Stands in for the Unity engine's SystemInfo: plain values; the host may set the device id.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier = "00000000000000000000000000000001";

        public static string deviceModel { get { return "StandIn Device"; } }
        public static string graphicsDeviceName { get { return "StandIn GPU"; } }
        public static string graphicsDeviceVersion { get { return "OpenGL ES 2.0"; } }
        public static int graphicsMemorySize { get { return 512; } }
        public static int graphicsShaderLevel { get { return 30; } }
        public static string operatingSystem { get { return "Android OS 4.4"; } }
        public static string processorType { get { return "ARMv7"; } }
        public static int systemMemorySize { get { return 2048; } }
    }
}
