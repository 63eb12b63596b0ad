/*
 * Builds the theme, repository and permission services with the activity as their Context. It
 * colours the status bar from the theme's PrimaryDark, marks the theme applied, sets the title to
 * the repository summary, and then asks for any storage or notification access not yet held.
 * Replies come back through OnRequestPermissionsResult for the runtime storage dialog, or through
 * OnActivityResult for the all-files settings screen, and either one shows the current storage
 * status in a toast.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AdrenoDriverDownloader.Services;

namespace AdrenoDriverDownloader
{
    /// <summary>
    /// The launcher activity: creates the services with itself as the Context and sets them going.
    /// </summary>
    [Activity(MainLauncher = true)]
    public class MainActivity : Activity
    {
        private PermissionHelper? _permissionHelper;

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var themePreferences = new ThemePreferencesService(this);
            var repositoryManagement = new RepositoryManagementService(this);
            _permissionHelper = new PermissionHelper(this);

            Window.SetStatusBarColor(new Android.Graphics.Color(themePreferences.GenerateThemeColors().PrimaryDark));
            // This runs after the status bar has been coloured, so the stored flag is set only
            // once the theme is on screen.
            themePreferences.MarkThemeApplied();
            Title = repositoryManagement.GetRepositorySummary();

            if (!_permissionHelper.HasStoragePermissions())
                _permissionHelper.RequestStoragePermissions();
            if (!_permissionHelper.HasNotificationPermission())
                _permissionHelper.RequestNotificationPermission();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Only the storage request code leads to a toast; the notification reply is passed to
            // the base class and nothing else.
            if (requestCode == PermissionHelper.STORAGE_PERMISSION_REQUEST)
                ShowStorageAccessStatus();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent? data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == PermissionHelper.MANAGE_STORAGE_PERMISSION_REQUEST)
                ShowStorageAccessStatus();
        }

        private void ShowStorageAccessStatus()
        {
            // The null-forgiving operator relies on OnCreate having run before any result arrives,
            // since that is where _permissionHelper is set.
            Toast.MakeText(this, _permissionHelper!.GetStorageAccessStatus(), ToastLength.Long).Show();
        }
    }
}
