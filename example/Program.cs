// The host's part: starts the app's launcher activity on the stand-in device, as Android does, and
// answers as a user who grants what is asked. An optional argument sets the API level.
using System.Reflection;
using Android;
using Android.App;
using Android.OS;
using Android.Provider;

Device.SdkInt = (BuildVersionCodes)(args.Length > 0 ? int.Parse(args[0]) : 33);
Console.WriteLine($"Android API {(int)Device.SdkInt}; app data in {Device.DataDirectory}");

var activity = Activity.LaunchMain(Assembly.Load("AdrenoDriverDownloader"));
Console.WriteLine($"Title: {activity.Title}");
Console.WriteLine($"Status bar colour: #{activity.Window.StatusBarColor:X8}");
foreach (var (permissions, requestCode) in activity.PermissionRequests)
    Console.WriteLine($"Permission dialog ({requestCode}): {string.Join(", ", permissions)} - granted");
foreach (var (intent, requestCode) in activity.StartedActivities)
{
    Console.WriteLine($"Settings screen ({requestCode}): {intent.Action} {intent.Data}");
    if (intent.Action == Settings.ActionManageAppAllFilesAccessPermission)
    {
        Device.AllFilesAccess = true;
        Console.WriteLine("All files access turned on");
    }
}
activity.AnswerPermissionRequests(true);
activity.ReturnFromStartedActivities();
