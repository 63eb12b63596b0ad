// Stand-in for Android: Android.App. LaunchMain, the recorded requests and the Answer methods are the
// host's and the user's part, which Android itself plays on a device.
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    public class Activity : Context
    {
        public string? Title { get; set; }

        public Window Window { get; } = new Window();

        /// <summary>
        /// Activities started and not yet returned from, with their request codes (-1 without one).
        /// </summary>
        public List<(Intent Intent, int RequestCode)> StartedActivities { get; } = new List<(Intent, int)>();

        /// <summary>
        /// Permission dialogs shown and not yet answered.
        /// </summary>
        public List<(string[] Permissions, int RequestCode)> PermissionRequests { get; } = new List<(string[], int)>();

        /// <summary>
        /// Creates the activity that the app marks MainLauncher and starts it, as the host does.
        /// </summary>
        public static Activity LaunchMain(Assembly app)
        {
            var type = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(type)!;
            activity.OnCreate(null);
            return activity;
        }

        protected virtual void OnCreate(Bundle? savedInstanceState)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent? data)
        {
        }

        public void StartActivity(Intent intent)
        {
            StartedActivities.Add((intent, -1));
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            StartedActivities.Add((intent, requestCode));
        }

        /// <summary>
        /// The user answers every open permission dialog; the results come back through
        /// OnRequestPermissionsResult.
        /// </summary>
        public void AnswerPermissionRequests(bool grant)
        {
            var requests = PermissionRequests.ToArray();
            PermissionRequests.Clear();
            foreach (var request in requests)
            {
                AnswerPermissionRequest(request.Permissions, request.RequestCode, grant);
            }
        }

        /// <summary>
        /// A permission the manifest doesn't declare is never granted.
        /// </summary>
        internal void AnswerPermissionRequest(string[] permissions, int requestCode, bool grant)
        {
            foreach (var permission in permissions.Where(Device.Declares))
            {
                (grant ? Device.GrantedPermissions : Device.DeniedPermissions).Add(permission);
            }
            OnRequestPermissionsResult(requestCode, permissions, permissions
                .Select(p => Device.GrantedPermissions.Contains(p) ? Permission.Granted : Permission.Denied).ToArray());
        }

        /// <summary>
        /// The user comes back from every started activity; those started for a result answer
        /// Canceled, as Android's settings screens do.
        /// </summary>
        public void ReturnFromStartedActivities()
        {
            var started = StartedActivities.ToArray();
            StartedActivities.Clear();
            foreach (var (_, requestCode) in started.Where(s => s.RequestCode >= 0))
            {
                OnActivityResult(requestCode, Result.Canceled, null);
            }
        }
    }
}
