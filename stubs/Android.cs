// Stand-in for Android: the device that the stand-in plays, and Android.Manifest. Device is not part
// of Android's API; its settings are what a real device would hold.
using System.Xml.Linq;
using Android.OS;

namespace Android
{
    /// <summary>
    /// The device the stand-in plays and the app installed on it; a host or a test sets it up.
    /// </summary>
    public static class Device
    {
        private static readonly XNamespace AndroidNamespace = "http://schemas.android.com/apk/res/android";
        private static bool _allFilesAccess;

        /// <summary>
        /// The device's API level.
        /// </summary>
        public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Tiramisu;

        /// <summary>
        /// Runtime permissions the user has granted to the app.
        /// </summary>
        public static HashSet<string> GrantedPermissions { get; } = new HashSet<string>();

        /// <summary>
        /// Runtime permissions the user has denied at least once.
        /// </summary>
        public static HashSet<string> DeniedPermissions { get; } = new HashSet<string>();

        /// <summary>
        /// The system's colours by resource id.
        /// </summary>
        public static Dictionary<int, int> SystemColors { get; } = new Dictionary<int, int>();

        /// <summary>
        /// The folder that holds app data, a folder per package below it.
        /// </summary>
        public static string DataDirectory { get; set; } = Path.Combine(Path.GetTempPath(), "android-stand-in");

        /// <summary>
        /// The installed app's AndroidManifest.xml, from the app's build output.
        /// </summary>
        public static XElement AppManifest { get; } = XElement.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));

        public static string? PackageName => (string?)AppManifest.Attribute("package");

        public static bool Declares(string permission) =>
            AppManifest.Elements("uses-permission").Any(e => (string?)e.Attribute(AndroidNamespace + "name") == permission);

        /// <summary>
        /// All-files access, turned on by the user in system settings; it stays off unless the
        /// manifest declares MANAGE_EXTERNAL_STORAGE.
        /// </summary>
        public static bool AllFilesAccess
        {
            get => _allFilesAccess;
            set => _allFilesAccess = value && Declares("android.permission.MANAGE_EXTERNAL_STORAGE");
        }
    }

    public sealed class Manifest
    {
        public sealed class Permission
        {
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        }
    }
}
