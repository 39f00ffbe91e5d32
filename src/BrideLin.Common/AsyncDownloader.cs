using System;
using System.Net;

namespace BrideLin.Common
{
    /// <summary>
    /// <para>Downloads in the background and reports each finished download with DownloadCompleted.</para>
    /// </summary>
    public class AsyncDownloader
    {
        public class DownloadCompletedEventArgs : EventArgs
        {
            public DownloadObject DownloadObject;
        }

        /// <summary>
        /// <para>Raised when a download has finished, failed or was cancelled.</para>
        /// </summary>
        public event EventHandler<DownloadCompletedEventArgs> DownloadCompleted;

        /// <summary>
        /// <para>Starts downloading the data at url in the background.</para>
        /// </summary>
        public void DownloadData(string identifier, string url)
        {
            WebClient _webClient = new WebClient();
            _webClient.DownloadDataCompleted += delegate(object sender, DownloadDataCompletedEventArgs e)
            {
                _webClient.Dispose();
                DownloadObject _downloadObject = new DownloadObject();
                _downloadObject.Identifier = identifier;
                _downloadObject.Type = DownloadObjectType.Data;
                _downloadObject.DownloadCancelled = e.Cancelled;
                _downloadObject.DownloadError = e.Error;
                if (!e.Cancelled && e.Error == null)
                    _downloadObject.Data = e.Result;
                if (DownloadCompleted != null)
                {
                    DownloadCompletedEventArgs _args = new DownloadCompletedEventArgs();
                    _args.DownloadObject = _downloadObject;
                    DownloadCompleted(this, _args);
                }
            };
            _webClient.DownloadDataAsync(new Uri(url));
        }
    }
}
