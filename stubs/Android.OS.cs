// Stand-in for Android: Android.OS, read from the device that the stand-in plays.
namespace Android.OS
{
    public enum BuildVersionCodes
    {
        M = 23,
        R = 30,
        S = 31,
        Tiramisu = 33
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => Device.SdkInt;
        }
    }

    public static class Environment
    {
        public static bool IsExternalStorageManager => Device.AllFilesAccess;
    }

    public class Bundle
    {
    }
}
