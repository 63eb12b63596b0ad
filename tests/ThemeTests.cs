/*
 * Tests ThemePreferencesService on a fresh data folder. Values set through properties are read
 * back by a new instance, so they are kept with no separate save call. The cases cover colours
 * derived from a custom primary, the Material You colour taken from the system at API 31 and its
 * fallback to the default red at 30, colour names in descriptions, and a reset that keeps the
 * applied flag.
 */
using AdrenoDriverDownloader.Services;
using Android;
using Android.App;
using Android.OS;
using Xunit;
using static AdrenoDriverDownloader.Services.ThemePreferencesService;

namespace AdrenoDriverDownloader.Tests
{
    public class ThemeTests : DeviceTest
    {
        private const int DefaultRed = unchecked((int)0xFFD32F2F);

        private static ThemePreferencesService Start() => new ThemePreferencesService(new Activity());

        [Fact]
        public void CustomThemeIsKeptAndItsColoursDerived()
        {
            var theme = Start();
            Assert.Equal("Default (Red)", theme.GetThemeDescription());
            theme.CurrentThemeType = ThemeType.Custom;
            theme.CustomPrimaryColor = unchecked((int)0xFF3366CC);
            theme.UseMaterialYou = true;

            var restarted = Start();
            Assert.Equal("Custom (Blue)", restarted.GetThemeDescription());
            Assert.True(restarted.UseMaterialYou);
            var colors = restarted.GenerateThemeColors();
            Assert.Equal(unchecked((int)0xFF3366CC), colors.Primary);
            // 0xFF3366CC is hue 220, saturation 0.75, value 0.80 in HSV; this darker colour keeps
            // hue and saturation and has value 143/255, about 0.56.
            Assert.Equal(unchecked((int)0xFF24478F), colors.PrimaryDark);
            Assert.Equal(unchecked((int)0xFF376EDB), colors.PrimaryLight);
            Assert.Equal(unchecked((int)0xFF3469D1), colors.Accent);
        }

        [Fact]
        public void MaterialYouUsesTheSystemColourOnAndroid12AndLater()
        {
            var theme = Start();
            theme.CurrentThemeType = ThemeType.MaterialYou;
            Device.SdkInt = BuildVersionCodes.S;
            // With no system colour set, the default red is given even at API 31.
            Assert.Equal(DefaultRed, theme.GetCurrentPrimaryColor());
            Device.SystemColors[17170495] = unchecked((int)0xFF6750A4);
            Assert.Equal(unchecked((int)0xFF6750A4), theme.GetCurrentPrimaryColor());
            Assert.Equal("Material You", theme.GetThemeDescription());
            // At API 30 the same setting falls back to red, and the description marks it
            // unavailable.
            Device.SdkInt = BuildVersionCodes.R;
            Assert.Equal(DefaultRed, theme.GetCurrentPrimaryColor());
            Assert.Equal("Material You (Not Available)", theme.GetThemeDescription());
        }

        [Fact]
        public void ColourNamesFallToTiesWhenNoChannelLeads()
        {
            var theme = Start();
            theme.CurrentThemeType = ThemeType.Custom;
            // Yellow has red and green tied at the top; mid grey has all three channels equal,
            // gets no colour name, and reads as Custom.
            theme.CustomPrimaryColor = unchecked((int)0xFFFFFF00);
            Assert.Equal("Custom (Yellow)", theme.GetThemeDescription());
            theme.CustomPrimaryColor = unchecked((int)0xFF808080);
            Assert.Equal("Custom (Custom)", theme.GetThemeDescription());
        }

        [Fact]
        public void ResetKeepsTheAppliedFlag()
        {
            var theme = Start();
            // A first start with nothing stored needs the theme applied.
            Assert.True(theme.NeedsThemeApplication());
            theme.MarkThemeApplied();
            theme.CurrentThemeType = ThemeType.Custom;
            theme.CustomPrimaryColor = 0;
            theme.UseMaterialYou = true;
            // Reset restores the type, the colour and Material You, but the applied flag set
            // before it survives, so NeedsThemeApplication stays false after a restart.
            theme.ResetToDefault();

            var restarted = Start();
            Assert.Equal(ThemeType.Default, restarted.CurrentThemeType);
            Assert.Equal(DefaultRed, restarted.CustomPrimaryColor);
            Assert.False(restarted.UseMaterialYou);
            Assert.False(restarted.NeedsThemeApplication());
        }
    }
}
