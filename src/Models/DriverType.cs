namespace AdrenoDriverDownloader.Models
{
    /// <summary>
    /// The kind of driver a release holds
    /// </summary>
    public enum DriverType
    {
        Mesa,
        Other
    }
}
