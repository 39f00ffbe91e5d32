using System;
namespace BrideLin.Common
{
    public enum DownloadObjectType : int { File = 0, Data = 1 }
    // SKELETON
    public class DownloadObject { public string Identifier; public byte[] Data; public bool DownloadCancelled; public Exception DownloadError; }
}
