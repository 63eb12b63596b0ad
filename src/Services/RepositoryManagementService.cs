/*
 * Keeps the user's list of GitHub release sources in memory and mirrors it as one JSON string in
 * shared preferences. The constructor loads the stored list and then makes sure a default entry
 * exists. Every mutating method changes the in-memory list first and then rewrites the whole JSON.
 * Lookups go by Repository Id, while duplicates are found by owner/name compared without regard to
 * case. The public methods refuse to remove the default entry or to disable the last enabled one.
 */
using Android.Content;
using Newtonsoft.Json;
using AdrenoDriverDownloader.Models;

namespace AdrenoDriverDownloader.Services
{
    /// <summary>
    /// Service for managing GitHub repositories
    /// 管理GitHub仓库的服务
    /// </summary>
    public class RepositoryManagementService
    {
        /// <summary>
        /// The whole list lives under this single key, in the preferences file named in the
        /// constructor.
        /// </summary>
        private const string REPOSITORIES_PREF_KEY = "managed_repositories";
        private const string DEFAULT_REPO_OWNER = "DORVIREN";
        private const string DEFAULT_REPO_NAME = "AdrenoToolsDrivers";
        
        private readonly ISharedPreferences _preferences;
        /// <summary>
        /// The working copy that every read and change uses; stored JSON is rewritten only by
        /// SaveRepositories.
        /// </summary>
        private List<Repository> _repositories;

        public RepositoryManagementService(Context context)
        {
            _preferences = context.GetSharedPreferences("AdrenoDriverDownloader", FileCreationMode.Private);
            _repositories = LoadRepositories();
            // A default added here is not saved until the next mutating call.
            EnsureDefaultRepository();
        }

        /// <summary>
        /// Gets all repositories
        /// </summary>
        public List<Repository> GetAllRepositories() => _repositories.ToList();

        /// <summary>
        /// Gets enabled repositories
        /// </summary>
        public List<Repository> GetEnabledRepositories() => _repositories.Where(r => r.IsEnabled).ToList();

        /// <summary>
        /// Adds a new repository
        /// </summary>
        public bool AddRepository(Repository repository)
        {
            // Rejects null and entries lacking an owner or name; the passed object itself is
            // stored, so later edits to it change the managed entry without a save.
            if (repository == null || !repository.IsValid)
                return false;

            // Check if repository already exists
            if (_repositories.Any(r => r.FullName.Equals(repository.FullName, StringComparison.OrdinalIgnoreCase)))
                return false;

            _repositories.Add(repository);
            SaveRepositories();
            return true;
        }

        /// <summary>
        /// Removes a repository (except default)
        /// </summary>
        public bool RemoveRepository(string repositoryId)
        {
            var repository = _repositories.FirstOrDefault(r => r.Id == repositoryId);
            // Both an unknown Id and the default entry give false.
            if (repository == null || repository.IsDefault)
                return false;

            _repositories.Remove(repository);
            SaveRepositories();
            return true;
        }

        /// <summary>
        /// Enables or disables a repository
        /// </summary>
        public bool SetRepositoryEnabled(string repositoryId, bool enabled)
        {
            var repository = _repositories.FirstOrDefault(r => r.Id == repositoryId);
            if (repository == null)
                return false;

            // Don't allow disabling all repositories
            if (repository.IsEnabled && !enabled)
            {
                // Blocks disabling any repository while it is the last enabled one.
                var enabledCount = _repositories.Count(r => r.IsEnabled);
                // Only an enabled-to-disabled change is checked, so enabling, or setting the
                // current state again, succeeds for any known Id. With two enabled, disabling one
                // sees a count of 2 and is allowed; disabling the other then sees 1 and is
                // refused.
                if (enabledCount <= 1)
                    return false; // Keep at least one repository enabled
            }

            repository.IsEnabled = enabled;
            SaveRepositories();
            return true;
        }

        /// <summary>
        /// Updates repository name
        /// </summary>
        public bool UpdateRepositoryName(string repositoryId, string newName)
        {
            var repository = _repositories.FirstOrDefault(r => r.Id == repositoryId);
            if (repository == null)
                return false;

            // newName is not checked; an empty name makes DisplayName fall back to
            // owner/repository.
            repository.Name = newName;
            SaveRepositories();
            return true;
        }

        /// <summary>
        /// Gets repository by ID
        /// </summary>
        public Repository? GetRepository(string repositoryId)
        {
            return _repositories.FirstOrDefault(r => r.Id == repositoryId);
        }

        /// <summary>
        /// Checks if a repository exists by owner/name
        /// </summary>
        public bool RepositoryExists(string ownerRepo)
        {
            return _repositories.Any(r => r.FullName.Equals(ownerRepo, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Gets the count of enabled repositories
        /// </summary>
        public int GetEnabledRepositoryCount() => _repositories.Count(r => r.IsEnabled);

        /// <summary>
        /// Gets a summary of configured repositories
        /// </summary>
        public string GetRepositorySummary()
        {
            var total = _repositories.Count;
            var enabled = GetEnabledRepositoryCount();
            
            // A single entry is described as the default without checking IsDefault; otherwise
            // three entries with two enabled read "2/3 repositories active".
            if (total == 1)
                return "Default repository";
            
            return $"{enabled}/{total} repositories active";
        }

        /// <summary>
        /// Resets to default repository only
        /// </summary>
        public void ResetToDefault()
        {
            // Clearing first makes EnsureDefaultRepository build a new default with a fresh Id, so
            // Ids held from before no longer match.
            _repositories.Clear();
            EnsureDefaultRepository();
            SaveRepositories();
        }

        private void EnsureDefaultRepository()
        {
            // Matches on the IsDefault flag, not on owner and name.
            var defaultRepo = _repositories.FirstOrDefault(r => r.IsDefault);
            if (defaultRepo == null)
            {
                defaultRepo = new Repository
                {
                    Owner = DEFAULT_REPO_OWNER,
                    RepositoryName = DEFAULT_REPO_NAME,
                    Name = "Adreno Tools Drivers (Default)",
                    IsDefault = true,
                    IsEnabled = true,
                    DateAdded = DateTime.Now
                };
                _repositories.Add(defaultRepo);
            }
        }

        private List<Repository> LoadRepositories()
        {
            try
            {
                // A missing key, a JSON null and a parse error all yield an empty list, after
                // which the constructor adds the default again.
                var json = _preferences.GetString(REPOSITORIES_PREF_KEY, "");
                if (string.IsNullOrEmpty(json))
                    return new List<Repository>();

                return JsonConvert.DeserializeObject<List<Repository>>(json) ?? new List<Repository>();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine($"Error loading repositories: {ex.Message}");
                return new List<Repository>();
            }
        }

        private void SaveRepositories()
        {
            try
            {
                var json = JsonConvert.SerializeObject(_repositories, Formatting.Indented);
                var editor = _preferences.Edit();
                editor.PutString(REPOSITORIES_PREF_KEY, json);
                // Apply updates the in-memory preferences at once and writes to disk in the
                // background; exceptions are only logged.
                editor.Apply();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine($"Error saving repositories: {ex.Message}");
            }
        }
    }
}
