using System;
namespace BrideLin.Common.Community
{
    // SKELETON
    public static class CommunityExecutable
    {
        public static string GetCommunityUrl(string executablePath) { throw new NotImplementedException(); }
        public static string GetCommunityShortName(string executablePath) { throw new NotImplementedException(); }
    }
}
