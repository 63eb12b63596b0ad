/*
 * Tests RepositoryManagementService over a fresh data folder. Each Start builds a new service on a
 * bare Activity, so a second Start sees only what the first saved in shared preferences. The cases
 * cover adding from several URL forms, duplicate and malformed input, enabling, renaming and
 * removal, the rule that the default can't be removed and one source stays enabled, reset, and
 * falling back to the default list when stored data can't be parsed.
 */
using AdrenoDriverDownloader.Models;
using AdrenoDriverDownloader.Services;
using Android.App;
using Android.Content;
using Xunit;

namespace AdrenoDriverDownloader.Tests
{
    public class RepositoryTests : DeviceTest
    {
        private static RepositoryManagementService Start() => new RepositoryManagementService(new Activity());

        [Fact]
        public void ReleaseSourcesAreManagedAndKeptForTheNextStart()
        {
            var service = Start();
            Assert.Equal("Default repository", service.GetRepositorySummary());
            // A full releases URL, a host with path, and a bare owner/name are all accepted; a
            // case-only difference counts as a duplicate, and text with no owner/name pair is
            // refused.
            Assert.True(service.AddRepository(Repository.FromUrl("https://github.com/one/first/releases", "Mine")));
            Assert.True(service.AddRepository(Repository.FromUrl("github.com/two/second")));
            Assert.True(service.AddRepository(Repository.FromUrl("three/third")));
            Assert.False(service.AddRepository(Repository.FromUrl("THREE/Third")));
            Assert.False(service.AddRepository(Repository.FromUrl("not a repository")));
            var second = service.GetAllRepositories().Single(r => r.FullName == "two/second");
            Assert.True(service.SetRepositoryEnabled(second.Id, false));
            Assert.True(service.UpdateRepositoryName(second.Id, "Renamed"));
            Assert.True(service.RemoveRepository(service.GetAllRepositories().Single(r => r.FullName == "three/third").Id));

            var restarted = Start();
            // The default stays first, the others keep their adding order, and the removed third
            // entry is gone.
            Assert.Equal(new[] { "DORVIREN/AdrenoToolsDrivers", "one/first", "two/second" }, restarted.GetAllRepositories().Select(r => r.FullName));
            // Two/second was disabled, leaving the default and one/first, which shows the name
            // given when it was added.
            Assert.Equal(new[] { "Adreno Tools Drivers (Default)", "Mine" }, restarted.GetEnabledRepositories().Select(r => r.DisplayName));
            Assert.Equal("Renamed", restarted.GetRepository(second.Id)?.Name);
            Assert.True(restarted.RepositoryExists("ONE/first"));
            // The summary counts enabled over all: 2 of 3.
            Assert.Equal("2/3 repositories active", restarted.GetRepositorySummary());
        }

        [Fact]
        public void DefaultCannotBeRemovedNorLastEnabledDisabled()
        {
            var service = Start();
            var defaultId = service.GetAllRepositories().Single().Id;
            Assert.False(service.RemoveRepository(defaultId));
            Assert.False(service.SetRepositoryEnabled(defaultId, false));
            service.AddRepository(Repository.FromUrl("one/first"));
            // With a second source present the default can be disabled, but the one source left
            // enabled then cannot be.
            Assert.True(service.SetRepositoryEnabled(defaultId, false));
            Assert.False(service.SetRepositoryEnabled(service.GetEnabledRepositories().Single().Id, false));
            Assert.Equal(1, service.GetEnabledRepositoryCount());
            Assert.False(service.SetRepositoryEnabled("unknown", true));
        }

        [Fact]
        public void ResetLeavesOnlyTheDefault()
        {
            var service = Start();
            service.AddRepository(Repository.FromUrl("one/first"));
            service.ResetToDefault();
            Assert.True(Start().GetAllRepositories().Single().IsDefault);
        }

        [Fact]
        public void UnreadableDataGivesTheDefaultList()
        {
            // Stores text that is not valid JSON under managed_repositories in the
            // AdrenoDriverDownloader preferences before the service starts.
            new Activity().GetSharedPreferences("AdrenoDriverDownloader", FileCreationMode.Private)
                .Edit().PutString("managed_repositories", "{not json").Apply();
            Assert.Equal("DORVIREN/AdrenoToolsDrivers", Start().GetAllRepositories().Single().FullName);
        }
    }
}
