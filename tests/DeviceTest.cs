using Android;
using Android.OS;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AdrenoDriverDownloader.Tests
{
    /// <summary>
    /// Sets the stand-in device back to Android 13 with nothing granted and a fresh data folder.
    /// </summary>
    public abstract class DeviceTest
    {
        protected DeviceTest()
        {
            Device.SdkInt = BuildVersionCodes.Tiramisu;
            Device.GrantedPermissions.Clear();
            Device.DeniedPermissions.Clear();
            Device.SystemColors.Clear();
            Device.AllFilesAccess = false;
            Device.DataDirectory = Directory.CreateTempSubdirectory().FullName;
        }
    }
}
