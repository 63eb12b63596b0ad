/*
 * Plain data holders for one fetched release and its files: DriverRelease carries the release
 * text, date, type flags and the owner and name of its source repository, while each DownloadAsset
 * turns its byte Size into readable text on demand, with 0 shown as unknown.
 */
namespace AdrenoDriverDownloader.Models
{
    public class DriverRelease
    {
        public string Version { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public DateTime ReleaseDate { get; set; }
        public List<DownloadAsset> Assets { get; set; } = new List<DownloadAsset>();
        public string ReleaseUrl { get; set; } = string.Empty;
        public DriverType DriverType { get; set; } = DriverType.Other;
        public bool IsQualcommDriver { get; set; } = false;
        public bool IsMesaDriver => DriverType == DriverType.Mesa;
        
        // Multi-repository support
        public string RepositorySource { get; set; } = string.Empty;
        public string RepositoryOwner { get; set; } = string.Empty; // GitHub repo owner
        public string RepositoryName { get; set; } = string.Empty; // GitHub repo name
        /// <summary>
        /// Empty unless both owner and name are set, so a half-filled release never yields a lone
        /// slash.
        /// </summary>
        public string RepositoryFullName => string.IsNullOrEmpty(RepositoryOwner) || string.IsNullOrEmpty(RepositoryName) 
            ? string.Empty 
            : $"{RepositoryOwner}/{RepositoryName}";
    }

    public class DownloadAsset
    {
        public string Name { get; set; } = string.Empty;
        public string DownloadUrl { get; set; } = string.Empty;
        public long Size { get; set; }
        public string SizeFormatted => FormatFileSize(Size);
        
        private static string FormatFileSize(long bytes)
        {
            if (bytes == 0) return "Unknown size";
            
            string[] sizes = { "B", "KB", "MB", "GB", "TB" };
            int order = 0;
            decimal len = bytes;
            
            // Divides by 1024 while the rounded quotient is at least 1: 600 bytes gives 0.586,
            // which rounds to 1, so it prints "0.6 KB"; 1536 bytes prints "1.5 KB".
            while (Math.Round(len / 1024) >= 1)
            {
                len /= 1024;
                order++;
            }
            
            return $"{len:n1} {sizes[order]}";
        }
    }
}
