/*
 * Stores the app's theme choice in its own preferences file and turns it into a set of colors.
 * Each setting is a property that reads straight from preferences and writes with Apply, so no
 * state is cached. GenerateThemeColors resolves the primary color from the chosen theme type,
 * falling back to the built-in default when the dynamic system color is unavailable. It then
 * derives darker and lighter shades by changing only HSV brightness. A separate applied flag
 * records whether the theme has been marked as applied.
 */
using Android.Content;
using Android.OS;
using AndroidX.Core.Content;

namespace AdrenoDriverDownloader.Services
{
    public class ThemePreferencesService
    {
        private readonly ISharedPreferences _preferences;
        private readonly Context _context;
        
        /// <summary>
        /// Separate from the file used for repositories, so resetting one never touches the other.
        /// </summary>
        private const string PREFS_NAME = "theme_preferences";
        private const string KEY_THEME_TYPE = "theme_type";
        private const string KEY_CUSTOM_PRIMARY_COLOR = "custom_primary_color";
        private const string KEY_USE_MATERIAL_YOU = "use_material_you";
        private const string KEY_THEME_APPLIED = "theme_applied";
        
        // Default theme colors
        private const int DEFAULT_PRIMARY_COLOR = unchecked((int)0xFFD32F2F); // Red 700

        // System dynamic color resource id (Android 12+)
        private const int MATERIAL_YOU_COLOR_RESOURCE_ID = 17170495;
        
        /// <summary>
        /// Stored as its integer value, so reordering or inserting members changes what saved
        /// settings mean.
        /// </summary>
        public enum ThemeType
        {
            Default,
            Custom,
            MaterialYou
        }

        public ThemePreferencesService(Context context)
        {
            _context = context;
            _preferences = context.GetSharedPreferences(PREFS_NAME, FileCreationMode.Private);
        }

        public ThemeType CurrentThemeType
        {
            // An unknown stored integer casts to an undefined ThemeType and falls to the default
            // branch of the switches below.
            get => (ThemeType)_preferences.GetInt(KEY_THEME_TYPE, (int)ThemeType.Default);
            set
            {
                var editor = _preferences.Edit();
                editor.PutInt(KEY_THEME_TYPE, (int)value);
                editor.Apply();
            }
        }

        public int CustomPrimaryColor
        {
            get => _preferences.GetInt(KEY_CUSTOM_PRIMARY_COLOR, DEFAULT_PRIMARY_COLOR);
            set
            {
                var editor = _preferences.Edit();
                editor.PutInt(KEY_CUSTOM_PRIMARY_COLOR, value);
                editor.Apply();
            }
        }

        public bool UseMaterialYou
        {
            get => _preferences.GetBoolean(KEY_USE_MATERIAL_YOU, false);
            set
            {
                var editor = _preferences.Edit();
                editor.PutBoolean(KEY_USE_MATERIAL_YOU, value);
                editor.Apply();
            }
        }

        public bool IsMaterialYouAvailable()
        {
            return Build.VERSION.SdkInt >= BuildVersionCodes.S; // Android 12+
        }

        public int GetCurrentPrimaryColor()
        {
            switch (CurrentThemeType)
            {
                case ThemeType.Custom:
                    return CustomPrimaryColor;
                    
                case ThemeType.MaterialYou:
                    // Choosing Material You below Android 12 gives the default color, not the
                    // custom one.
                    if (IsMaterialYouAvailable())
                    {
                        return GetMaterialYouPrimaryColor();
                    }
                    return DEFAULT_PRIMARY_COLOR;
                    
                case ThemeType.Default:
                default:
                    return DEFAULT_PRIMARY_COLOR;
            }
        }

        private int GetMaterialYouPrimaryColor()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.S)
            {
                try
                {
                    // Try to get dynamic primary color
                    return ContextCompat.GetColor(_context, MATERIAL_YOU_COLOR_RESOURCE_ID);
                }
                catch
                {
                    // A missing resource makes GetColor throw, and the default color is used
                    // instead.
                    return DEFAULT_PRIMARY_COLOR;
                }
            }
            return DEFAULT_PRIMARY_COLOR;
        }

        public ThemeColors GenerateThemeColors()
        {
            // At an HSV brightness of 0.8, PrimaryDark scales it by 0.7 to 0.56, PrimaryLight
            // moves 30% of the way toward 1 to 0.86, and Accent moves 10% to 0.82; hue and
            // saturation stay the same.
            var primaryColor = GetCurrentPrimaryColor();
            
            return new ThemeColors
            {
                Primary = primaryColor,
                PrimaryDark = DarkenColor(primaryColor, 0.3f),
                PrimaryLight = LightenColor(primaryColor, 0.3f),
                Accent = LightenColor(primaryColor, 0.1f)
            };
        }

        private int DarkenColor(int color, float factor)
        {
            var hsv = new float[3];
            Android.Graphics.Color.ColorToHSV(new Android.Graphics.Color(color), hsv);
            // Scaling keeps brightness within 0 to 1, and black stays black.
            hsv[2] *= (1.0f - factor); // Reduce brightness
            return unchecked((int)Android.Graphics.Color.HSVToColor(hsv));
        }

        private int LightenColor(int color, float factor)
        {
            var hsv = new float[3];
            Android.Graphics.Color.ColorToHSV(new Android.Graphics.Color(color), hsv);
            // Closes a fraction of the gap to full brightness, so the result never passes 1 and a
            // brightness of 1 stays unchanged.
            hsv[2] = Math.Min(1.0f, hsv[2] + factor * (1.0f - hsv[2])); // Increase brightness
            return unchecked((int)Android.Graphics.Color.HSVToColor(hsv));
        }

        public string GetThemeDescription()
        {
            switch (CurrentThemeType)
            {
                case ThemeType.Custom:
                    return $"Custom ({GetColorName(CustomPrimaryColor)})";
                    
                case ThemeType.MaterialYou:
                    return IsMaterialYouAvailable() ? "Material You" : "Material You (Not Available)";
                    
                case ThemeType.Default:
                default:
                    return "Default (Red)";
            }
        }

        private string GetColorName(int color)
        {
            var r = Android.Graphics.Color.GetRedComponent(color);
            var g = Android.Graphics.Color.GetGreenComponent(color);
            var b = Android.Graphics.Color.GetBlueComponent(color);
            
            // Simple color name detection
            if (r > g && r > b) return "Red";
            if (g > r && g > b) return "Green";
            if (b > r && b > g) return "Blue";
            if (r > 200 && g > 200 && b < 100) return "Yellow";
            if (r > 200 && g < 100 && b > 200) return "Magenta";
            if (r < 100 && g > 200 && b > 200) return "Cyan";
            if (r > 150 && g > 100 && b < 100) return "Orange";
            if (r > 100 && g < 100 && b > 100) return "Purple";
            if (r < 100 && g > 150 && b < 100) return "Lime";
            
            // Colors matching none of the rules, such as the gray (128, 128, 128), get the generic
            // name.
            return "Custom";
        }

        /// <summary>
        /// Writes all three settings but leaves the applied flag as it was.
        /// </summary>
        public void ResetToDefault()
        {
            CurrentThemeType = ThemeType.Default;
            CustomPrimaryColor = DEFAULT_PRIMARY_COLOR;
            UseMaterialYou = false;
        }

        public void MarkThemeApplied()
        {
            var editor = _preferences.Edit();
            editor.PutBoolean(KEY_THEME_APPLIED, true);
            editor.Apply();
        }

        /// <summary>
        /// True until MarkThemeApplied has run once; nothing in this class clears the flag again.
        /// </summary>
        public bool NeedsThemeApplication()
        {
            return !_preferences.GetBoolean(KEY_THEME_APPLIED, false);
        }
    }

    public class ThemeColors
    {
        public int Primary { get; set; }
        public int PrimaryDark { get; set; }
        public int PrimaryLight { get; set; }
        public int Accent { get; set; }
    }
}
