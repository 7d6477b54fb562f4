namespace QuaviZo.sources
{
    /// <summary>
    /// Represents the current status of the download
    /// </summary>
    public enum DownloadStatus
    {
        /// <summary>
        /// None is 0, so default(DownloadStatus) and an unset field read as None.
        /// </summary>
        None, Downloading, Paused, Success, Failed, Canceled
    };
}
