using System;

namespace AdrenoDriverDownloader.Models
{
    /// <summary>
    /// Represents a GitHub repository configuration
    /// 表示GitHub仓库配置
    /// </summary>
    public class Repository
    {
        /// <summary>
        /// Unique identifier for this repository configuration
        /// </summary>
        public string Id { get; set; } = System.Guid.NewGuid().ToString();
        
        /// <summary>
        /// Display name for the repository
        /// </summary>
        public string Name { get; set; } = string.Empty;
        
        /// <summary>
        /// GitHub repository owner (username or organization)
        /// </summary>
        public string Owner { get; set; } = string.Empty;
        
        /// <summary>
        /// GitHub repository name
        /// </summary>
        public string RepositoryName { get; set; } = string.Empty;
        
        /// <summary>
        /// Whether this repository is enabled for operations
        /// </summary>
        public bool IsEnabled { get; set; } = true;
        
        /// <summary>
        /// Whether this is the default repository (cannot be deleted)
        /// </summary>
        public bool IsDefault { get; set; } = false;
        
        /// <summary>
        /// When this repository was added
        /// </summary>
        public DateTime DateAdded { get; set; } = DateTime.Now;
        
        /// <summary>
        /// Gets the full GitHub repository path (owner/repository)
        /// </summary>
        public string FullName => $"{Owner}/{RepositoryName}";
        
        /// <summary>
        /// Gets the GitHub releases URL for this repository
        /// </summary>
        public string ReleasesUrl => $"https://github.com/{Owner}/{RepositoryName}/releases";
        
        /// <summary>
        /// Gets the GitHub API URL for this repository's releases
        /// </summary>
        public string ApiUrl => $"https://api.github.com/repos/{Owner}/{RepositoryName}/releases";
        
        /// <summary>
        /// Display name with fallback to repository path
        /// </summary>
        public string DisplayName => string.IsNullOrEmpty(Name) ? FullName : Name;
        
        /// <summary>
        /// Creates a repository from a GitHub URL
        /// 从GitHub URL创建仓库
        /// </summary>
        public static Repository FromUrl(string input, string customName = "")
        {
            // Each new instance gets a fresh Id; a parsed input with neither form leaves Owner and
            // RepositoryName empty, so IsValid is false.
            var repo = new Repository();
            
            // Set custom name if provided, otherwise use default
            if (!string.IsNullOrEmpty(customName))
                repo.Name = customName;
            
            // Handle full GitHub URL
            if (input.Contains("github.com"))
            {
                // Adds a scheme to bare "github.com/..." input so the Uri parses as absolute.
                var url = input.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? input : "https://" + input;
                if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
                {
                    // Only the first two path segments are kept, so ".../owner/repo/releases"
                    // still gives owner and repo.
                    var segments = uri.AbsolutePath.Trim('/').Split('/');
                    if (segments.Length >= 2)
                    {
                        repo.Owner = segments[0];
                        repo.RepositoryName = segments[1];
                    }
                }
            }
            // Handle owner/repo format
            else if (input.Contains("/"))
            {
                // Splits on every slash and keeps only the first two parts, without trimming
                // spaces or slashes.
                var parts = input.Split('/');
                if (parts.Length >= 2)
                {
                    repo.Owner = parts[0];
                    repo.RepositoryName = parts[1];
                }
            }
            
            // Auto-generate name if not provided
            if (string.IsNullOrEmpty(repo.Name))
                repo.Name = repo.FullName;
            
            return repo;
        }
        
        /// <summary>
        /// Validates if the repository configuration is valid
        /// </summary>
        public bool IsValid => !string.IsNullOrEmpty(Owner) && !string.IsNullOrEmpty(RepositoryName);
    }
}
