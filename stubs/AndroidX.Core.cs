// Stand-in for AndroidX.Core: permission checks and requests and system colours, answered from the
// device that the stand-in plays.
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        /// <summary>
        /// Shows a dialog for the request; one that asks only for permissions the manifest doesn't
        /// declare is denied at once without asking.
        /// </summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            if (permissions.Any(Device.Declares))
                activity.PermissionRequests.Add((permissions, requestCode));
            else
                activity.AnswerPermissionRequest(permissions, requestCode, false);
        }

        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) =>
            Device.DeniedPermissions.Contains(permission) && !Device.GrantedPermissions.Contains(permission);
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) =>
            Device.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;

        public static int GetColor(Context context, int id) =>
            Device.SystemColors.TryGetValue(id, out var color) ? color : throw new KeyNotFoundException($"Resource ID #0x{id:x}");
    }
}
