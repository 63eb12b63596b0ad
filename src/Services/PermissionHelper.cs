/*
 * Wraps Android checks and requests for storage and notification permissions, choosing a path by
 * OS level. Storage has three tiers: Android 11 and later use the all-files-access state, Android
 * 6 to 10 use the runtime write permission, and older versions report access as granted. Requests
 * either open a settings screen or show the system permission dialog, each tagged with one of the
 * request codes below so the hosting activity can tell the results apart. Nothing is cached, so a
 * check made after a result reflects the new state. The remaining methods return user-facing text
 * that follows the same tiers.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Views;
using AndroidX.Core.App;
using AndroidX.Core.Content;

namespace AdrenoDriverDownloader.Services
{
    public class PermissionHelper
    {
        private readonly Activity _activity;
        /// <summary>
        /// The same activity object, held as a Context for calls that need only that.
        /// </summary>
        private readonly Context _context;
        
        /// <summary>
        /// Results from the runtime-permission dialog come back with 1001 or 1002, while the
        /// all-files settings screen returns through the activity-result path with 1003, so
        /// handlers must match these values.
        /// </summary>
        public const int STORAGE_PERMISSION_REQUEST = 1001;
        public const int NOTIFICATION_PERMISSION_REQUEST = 1002;
        public const int MANAGE_STORAGE_PERMISSION_REQUEST = 1003;

        public PermissionHelper(Activity activity)
        {
            _activity = activity;
            _context = activity;
        }

        /// <summary>
        /// On Android 11+ only all-files access counts, so holding the old write permission there
        /// still gives false.
        /// </summary>
        public bool HasStoragePermissions()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.R) // Android 11+
            {
                // Check if app has MANAGE_EXTERNAL_STORAGE permission
                return Android.OS.Environment.IsExternalStorageManager;
            }
            else if (Build.VERSION.SdkInt >= BuildVersionCodes.M) // Android 6+
            {
                // Check regular storage permission for older versions
                return ContextCompat.CheckSelfPermission(_context, Manifest.Permission.WriteExternalStorage) == Permission.Granted;
            }
            else
            {
                return true; // Permissions granted at install time on older versions
            }
        }

        /// <summary>
        /// Checks if the app can access the public Downloads folder (not just app-specific folder)
        /// </summary>
        public bool CanAccessPublicDownloads()
        {
            // Same tier logic as HasStoragePermissions; keep the two in step if either changes.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.R)
            {
                // On Android 11+, need MANAGE_EXTERNAL_STORAGE permission for full access
                return Android.OS.Environment.IsExternalStorageManager;
            }
            else if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                // On Android 6-10, need WRITE_EXTERNAL_STORAGE permission
                return ContextCompat.CheckSelfPermission(_context, Manifest.Permission.WriteExternalStorage) == Permission.Granted;
            }
            else
            {
                return true;
            }
        }

        public bool HasNotificationPermission()
        {
            // True on any version below 13, where notifications need no runtime grant.
            return Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu || // Android < 13
                   ContextCompat.CheckSelfPermission(_context, Manifest.Permission.PostNotifications) == Permission.Granted;
        }

        public void RequestStoragePermissions()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.R) // Android 11+
            {
                // Request MANAGE_EXTERNAL_STORAGE for full storage access
                if (!Android.OS.Environment.IsExternalStorageManager)
                {
                    // Any exception from launching the settings screen is swallowed, so the call
                    // simply returns with storage still ungranted.
                    try
                    {
                        var intent = new Intent(Settings.ActionManageAppAllFilesAccessPermission);
                        // The package: URI opens the toggle for this app instead of the list of
                        // all apps.
                        intent.SetData(Android.Net.Uri.Parse("package:" + _context.PackageName));
                        // The return from settings reaches the activity with
                        // MANAGE_STORAGE_PERMISSION_REQUEST but does not report the grant, so the
                        // state must be read again.
                        _activity.StartActivityForResult(intent, MANAGE_STORAGE_PERMISSION_REQUEST);
                    }
                    catch
                    {
                    }
                }
            }
            else if (Build.VERSION.SdkInt >= BuildVersionCodes.M) // Android 6+
            {
                // Request regular storage permissions for older versions
                string[] permissions = {
                    Manifest.Permission.WriteExternalStorage,
                    Manifest.Permission.ReadExternalStorage
                };
                // Asks for write and read together under one code; the answer arrives later in the
                // activity's permission-result callback, not here.
                ActivityCompat.RequestPermissions(_activity, permissions, STORAGE_PERMISSION_REQUEST);
            }
        }

        public void RequestNotificationPermission()
        {
            // Below Android 13 nothing is requested, matching HasNotificationPermission, which
            // already returns true there.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu) // Android 13+
            {
                ActivityCompat.RequestPermissions(_activity, 
                    new[] { Manifest.Permission.PostNotifications }, 
                    NOTIFICATION_PERMISSION_REQUEST);
            }
        }

        public bool ShouldShowStoragePermissionRationale()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.R) // Android 11+
            {
                return false; // MANAGE_EXTERNAL_STORAGE doesn't show rationale
            }
            else if (Build.VERSION.SdkInt >= BuildVersionCodes.M) // Android 6+
            {
                // Only the write permission is consulted, even though read is requested alongside
                // it.
                return ActivityCompat.ShouldShowRequestPermissionRationale(_activity, 
                    Manifest.Permission.WriteExternalStorage);
            }
            // Below Android 6 permissions are granted at install, so there is no rationale to
            // show.
            return false;
        }

        public bool ShouldShowNotificationPermissionRationale()
        {
            // False below Android 13; from 13 on it defers to the system's rationale flag, which
            // reflects an earlier denial.
            return Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu && // Android 13+
                   ActivityCompat.ShouldShowRequestPermissionRationale(_activity, 
                       Manifest.Permission.PostNotifications);
        }

        public string GetStoragePermissionRationale()
        {
            // The wording follows the request path: on Android 11+ it describes the all-files
            // toggle, and on every other version the ordinary storage prompt.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.R) // Android 11+
            {
                return "To save driver files directly to your Downloads folder, this app needs 'All files access' permission. " +
                       "Without this permission, files will be saved to the app's private storage folder instead. " +
                       "You can still access downloaded files through the app.";
            }
            else
            {
                return "Storage permission is required to download and save Adreno driver files to your device's Downloads folder. " +
                       "Without this permission, files will be saved to the app's private storage instead of your Downloads folder.";
            }
        }

        public string GetNotificationPermissionRationale()
        {
            return "Notification permission allows the app to show download progress and completion notifications. " +
                   "This helps you track download status even when the app is in the background.";
        }

        /// <summary>
        /// Gets a user-friendly status message about storage access
        /// </summary>
        public string GetStorageAccessStatus()
        {
            // Mirrors HasStoragePermissions branch for branch, so the message agrees with the
            // boolean checks.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.R) // Android 11+
            {
                if (Android.OS.Environment.IsExternalStorageManager)
                {
                    return "✓ Full storage access granted - files will be saved to Downloads folder";
                }
                else
                {
                    return "⚠ Limited storage access - files will be saved to app storage folder";
                }
            }
            else if (Build.VERSION.SdkInt >= BuildVersionCodes.M) // Android 6+
            {
                if (ContextCompat.CheckSelfPermission(_context, Manifest.Permission.WriteExternalStorage) == Permission.Granted)
                {
                    return "✓ Storage permission granted - files will be saved to Downloads folder";
                }
                else
                {
                    return "⚠ Storage permission needed - files will be saved to app storage folder";
                }
            }
            else
            {
                return "✓ Storage access available - files will be saved to Downloads folder";
            }
        }

        /// <summary>
        /// Gets instructions for enabling full storage access
        /// </summary>
        public string GetStorageAccessInstructions()
        {
            // The steps describe the two paths in RequestStoragePermissions: a settings toggle on
            // Android 11+ and a system dialog before it.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.R) // Android 11+
            {
                return "To save files to Downloads folder:\n" +
                       "1. Tap 'Grant Permission' below\n" +
                       "2. Find this app in the list\n" +
                       "3. Toggle 'Allow access to manage all files' ON\n" +
                       "4. Return to the app\n\n" +
                       "Note: This is optional - the app works without this permission.";
            }
            else
            {
                return "To save files to Downloads folder:\n" +
                       "1. Tap 'Grant Permission' below\n" +
                       "2. Allow storage access when prompted\n\n" +
                       "Note: This is optional - the app works without this permission.";
            }
        }

        public void OpenAppSettings()
        {
            var intent = new Intent(Settings.ActionApplicationDetailsSettings);
            intent.SetData(Android.Net.Uri.Parse("package:" + _context.PackageName));
            // Started without a result, so the activity gets no callback and has to check again on
            // return.
            _activity.StartActivity(intent);
        }
    }
}
