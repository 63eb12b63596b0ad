// Stand-in for Android: Android.Provider, Android.Net, Android.Graphics, Android.Views and
// Android.Widget. Colours convert between ARGB and HSV (hue 0-360, saturation and value 0-1).
namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionManageAppAllFilesAccessPermission = "android.settings.MANAGE_APP_ALL_FILES_ACCESS_PERMISSION";
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }
}

namespace Android.Net
{
    public sealed class Uri
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => _text;
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public static explicit operator int(Color color) => color._argb;

        public static int GetRedComponent(int color) => (color >> 16) & 0xFF;

        public static int GetGreenComponent(int color) => (color >> 8) & 0xFF;

        public static int GetBlueComponent(int color) => color & 0xFF;

        public static void ColorToHSV(Color color, float[] hsv)
        {
            float r = GetRedComponent(color._argb) / 255f, g = GetGreenComponent(color._argb) / 255f, b = GetBlueComponent(color._argb) / 255f;
            float max = Math.Max(r, Math.Max(g, b)), delta = max - Math.Min(r, Math.Min(g, b));
            float sector = delta == 0 ? 0 : max == r ? (g - b) / delta : max == g ? 2 + (b - r) / delta : 4 + (r - g) / delta;
            hsv[0] = (sector * 60 + 360) % 360;
            hsv[1] = max == 0 ? 0 : delta / max;
            hsv[2] = max;
        }

        public static Color HSVToColor(float[] hsv)
        {
            float h = (hsv[0] % 360 + 360) % 360 / 60, s = Math.Clamp(hsv[1], 0, 1), v = Math.Clamp(hsv[2], 0, 1);
            float c = v * s, x = c * (1 - Math.Abs(h % 2 - 1)), m = v - c;
            var (r, g, b) = (int)h switch
            {
                0 => (c, x, 0f),
                1 => (x, c, 0f),
                2 => (0f, c, x),
                3 => (0f, x, c),
                4 => (x, 0f, c),
                _ => (c, 0f, x)
            };
            int Channel(float f) => (int)Math.Round((f + m) * 255);
            return new Color(unchecked((int)0xFF000000) | Channel(r) << 16 | Channel(g) << 8 | Channel(b));
        }
    }
}

namespace Android.Views
{
    public class Window
    {
        public int StatusBarColor { get; private set; }

        public void SetStatusBarColor(Android.Graphics.Color color)
        {
            StatusBarColor = (int)color;
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short,
        Long
    }

    /// <summary>
    /// Shows its text on standard output.
    /// </summary>
    public class Toast
    {
        private readonly string _text;

        private Toast(string text)
        {
            _text = text;
        }

        /// <summary>
        /// The context and the duration are ignored here, and the text only goes to standard
        /// output; Android shows the toast on screen for a short or a long time.
        /// </summary>
        public static Toast MakeText(Android.Content.Context? context, string text, ToastLength duration) => new Toast(text);

        public void Show()
        {
            Console.WriteLine($"Toast: {_text}");
        }
    }
}
