namespace BrideLin.Common
{
    public enum DownloadObjectType : int { File = 0, Data = 1 }
}
