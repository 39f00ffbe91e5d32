using System;
namespace BrideLin.Common
{
    // SKELETON
    public class AsyncDownloader
    {
        public class DownloadCompletedEventArgs : EventArgs { public DownloadObject DownloadObject; }
        public event EventHandler<DownloadCompletedEventArgs> DownloadCompleted;
        public void DownloadData(string identifier, string url) { throw new NotImplementedException(); }
    }
}
