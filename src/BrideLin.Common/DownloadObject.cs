using System;
namespace BrideLin.Common
{
    /// <summary>
    /// Explicit values keep each member's underlying int fixed even if members are reordered.
    /// </summary>
    public enum DownloadObjectType : int { File = 0, Data = 1 }

    /// <summary>
    /// <para>One download of the AsyncDownloader and its outcome.</para>
    /// </summary>
    public class DownloadObject
    {
        public string Identifier;
        public DownloadObjectType Type;
        /// <summary>
        /// <para>The downloaded bytes; null if the download failed or was cancelled.</para>
        /// </summary>
        public byte[] Data;
        /// <summary>
        /// Check this and DownloadError before reading Data.
        /// </summary>
        public bool DownloadCancelled;
        /// <summary>
        /// <para>The exception the download failed with, or null.</para>
        /// </summary>
        public Exception DownloadError;
    }
}
