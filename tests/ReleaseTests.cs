/*
 * Checks values derived by DriverRelease and DownloadAsset: the size text, whether a release
 * counts as a Mesa driver, and owner and name joined as a full name, which is empty when only the
 * owner is set.
 */
using AdrenoDriverDownloader.Models;
using Xunit;

namespace AdrenoDriverDownloader.Tests
{
    public class ReleaseTests
    {
        [Fact]
        public void ReleaseDetailsShowSizeKindAndRepository()
        {
            var release = new DriverRelease
            {
                DriverType = DriverType.Mesa,
                RepositoryOwner = "owner",
                RepositoryName = "drivers",
                Assets = { new DownloadAsset { Size = 1536 } }
            };
            Assert.Equal("1.5 KB", release.Assets[0].SizeFormatted);
            Assert.True(release.IsMesaDriver);
            Assert.Equal("owner/drivers", release.RepositoryFullName);
            Assert.False(new DriverRelease().IsMesaDriver);
            Assert.Equal(string.Empty, new DriverRelease { RepositoryOwner = "owner" }.RepositoryFullName);
        }

        /// <summary>
        /// The unit is picked after rounding: 1000 bytes is about 0.98 KB, one decimal makes it
        /// 1.0, so it shows as 1.0 KB; 500 bytes stays as 500.0 B, and zero gives Unknown size.
        /// </summary>
        [Theory]
        [InlineData(0, "Unknown size")]
        [InlineData(500, "500.0 B")]
        [InlineData(1000, "1.0 KB")]
        [InlineData(5L * 1024 * 1024 * 1024, "5.0 GB")]
        public void SizesUseTheLargestRoundedUnit(long bytes, string expected)
        {
            Assert.Equal(expected, new DownloadAsset { Size = bytes }.SizeFormatted);
        }
    }
}
