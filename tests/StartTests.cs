using Android;
using Android.App;
using Android.OS;
using Android.Provider;
using Xunit;

namespace AdrenoDriverDownloader.Tests
{
    public class StartTests : DeviceTest
    {
        private static string Start(BuildVersionCodes sdk, Action<Activity> check)
        {
            Device.SdkInt = sdk;
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                var activity = Activity.LaunchMain(typeof(MainActivity).Assembly);
                check(activity);
                // All-files access is turned on only if the activity opened that settings screen;
                // at API 29 nothing is opened, so it stays off.
                Device.AllFilesAccess = activity.StartedActivities.Any(s => s.Intent.Action == Settings.ActionManageAppAllFilesAccessPermission);
                activity.AnswerPermissionRequests(true);
                activity.ReturnFromStartedActivities();
            }
            finally
            {
                // Restored even when an assertion inside check fails, so later tests write to the
                // real console.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void StartOnAndroid13AsksForAllFilesAccessAndNotifications()
        {
            var output = Start(BuildVersionCodes.Tiramisu, activity =>
            {
                Assert.Equal("Default repository", activity.Title);
                Assert.Equal(unchecked((int)0xFF942121), activity.Window.StatusBarColor);
                // 1003 is the settings-screen request code and 1002 the notification dialog; at
                // 33, storage makes no runtime dialog.
                var (intent, requestCode) = Assert.Single(activity.StartedActivities);
                Assert.Equal(1003, requestCode);
                Assert.Equal("package:com.adrenodriverdownloader", intent.Data?.ToString());
                Assert.Equal(1002, Assert.Single(activity.PermissionRequests).RequestCode);
            });
            // This toast follows a settings screen that returns Canceled, so the status is read
            // from the device and not from the result code.
            Assert.Contains("Toast: ✓ Full storage access granted", output);
        }

        [Fact]
        public void StartOnAndroid10MakesTheRuntimeStorageRequest()
        {
            var output = Start((BuildVersionCodes)29, activity =>
            {
                Assert.Empty(activity.StartedActivities);
                Assert.Equal(1001, Assert.Single(activity.PermissionRequests).RequestCode);
            });
            Assert.Contains("Toast: ✓ Storage permission granted", output);
        }
    }
}
