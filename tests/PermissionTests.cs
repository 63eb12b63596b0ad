using AdrenoDriverDownloader.Services;
using Android;
using Android.App;
using Android.OS;
using Android.Provider;
using Xunit;

namespace AdrenoDriverDownloader.Tests
{
    public class PermissionTests : DeviceTest
    {
        /// <summary>
        /// A plain Activity rather than MainActivity, so no OnCreate runs and the only requests
        /// recorded are the ones each test makes.
        /// </summary>
        private readonly Activity _activity = new Activity();
        private readonly PermissionHelper _helper;

        public PermissionTests()
        {
            _helper = new PermissionHelper(_activity);
        }

        [Fact]
        public void Android11AndLaterAsksForAllFilesAccessInSettings()
        {
            Assert.False(_helper.HasStoragePermissions());
            Assert.StartsWith("⚠ Limited storage access", _helper.GetStorageAccessStatus());
            _helper.RequestStoragePermissions();
            var (intent, requestCode) = Assert.Single(_activity.StartedActivities);
            Assert.Equal((Settings.ActionManageAppAllFilesAccessPermission, PermissionHelper.MANAGE_STORAGE_PERMISSION_REQUEST), (intent.Action, requestCode));
            Assert.Equal("package:com.adrenodriverdownloader", intent.Data?.ToString());

            Device.AllFilesAccess = true;
            Assert.True(_helper.HasStoragePermissions() && _helper.CanAccessPublicDownloads());
            Assert.StartsWith("✓ Full storage access granted", _helper.GetStorageAccessStatus());
            Assert.False(_helper.ShouldShowStoragePermissionRationale());
            Assert.Contains("'All files access'", _helper.GetStoragePermissionRationale());
            Assert.Contains("Toggle 'Allow access to manage all files' ON", _helper.GetStorageAccessInstructions());
            // StartedActivities was never cleared, so a single entry means this second request
            // opened no new screen once access was held.
            _helper.RequestStoragePermissions();
            Assert.Single(_activity.StartedActivities);
        }

        [Fact]
        public void Android6To10MakesTheRuntimeRequestAndShowsRationaleAfterDenial()
        {
            Device.SdkInt = (BuildVersionCodes)29;
            Assert.Contains("Allow storage access when prompted", _helper.GetStorageAccessInstructions());
            _helper.RequestStoragePermissions();
            var (permissions, requestCode) = Assert.Single(_activity.PermissionRequests);
            Assert.Equal(PermissionHelper.STORAGE_PERMISSION_REQUEST, requestCode);
            Assert.Equal(new[] { Manifest.Permission.WriteExternalStorage, Manifest.Permission.ReadExternalStorage }, permissions);
            // Denial puts both declared permissions in the denied set and leaves the granted set
            // empty, which is what turns the rationale on.
            _activity.AnswerPermissionRequests(false);
            Assert.False(_helper.HasStoragePermissions());
            Assert.True(_helper.ShouldShowStoragePermissionRationale());
            Assert.StartsWith("⚠ Storage permission needed", _helper.GetStorageAccessStatus());

            _helper.RequestStoragePermissions();
            // Once granted, the rationale turns off even though the permissions stay in the denied
            // set, because a grant outranks an earlier denial.
            _activity.AnswerPermissionRequests(true);
            Assert.True(_helper.HasStoragePermissions() && _helper.CanAccessPublicDownloads());
            Assert.False(_helper.ShouldShowStoragePermissionRationale());
        }

        [Fact]
        public void BelowAndroid6StorageAndNotificationsNeedNoRequest()
        {
            // At API 22 both checks report access with no dialog, and the requests below record
            // nothing.
            Device.SdkInt = (BuildVersionCodes)22;
            Assert.True(_helper.HasStoragePermissions() && _helper.HasNotificationPermission());
            Assert.StartsWith("✓ Storage access available", _helper.GetStorageAccessStatus());
            _helper.RequestStoragePermissions();
            _helper.RequestNotificationPermission();
            Assert.Empty(_activity.PermissionRequests);
        }

        [Fact]
        public void NotificationsAreRequestedOnAndroid13AndLater()
        {
            Assert.False(_helper.HasNotificationPermission());
            _helper.RequestNotificationPermission();
            Assert.Equal(PermissionHelper.NOTIFICATION_PERMISSION_REQUEST, Assert.Single(_activity.PermissionRequests).RequestCode);
            _activity.AnswerPermissionRequests(false);
            Assert.True(_helper.ShouldShowNotificationPermissionRationale());
            // At 31 the same helper reports notification access held and shows no rationale
            // despite the stored denial, so here the answer depends on the level.
            Device.SdkInt = BuildVersionCodes.S;
            Assert.True(_helper.HasNotificationPermission());
            Assert.False(_helper.ShouldShowNotificationPermissionRationale());
        }

        [Fact]
        public void OpenAppSettingsShowsThisAppsDetails()
        {
            _helper.OpenAppSettings();
            var (intent, _) = Assert.Single(_activity.StartedActivities);
            Assert.Equal(Settings.ActionApplicationDetailsSettings, intent.Action);
            Assert.Equal("package:com.adrenodriverdownloader", intent.Data?.ToString());
        }
    }
}
