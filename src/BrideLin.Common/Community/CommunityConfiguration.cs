using System;
using System.Collections.Generic;
using System.IO;
namespace BrideLin.Common.Community
{
    // SKELETON
    public class CommunityConfiguration
    {
        public static CommunityConfiguration Inst = new CommunityConfiguration();
        public string CommunityName, IrcServerAddress, LogoImageUrl, LogoTargetUrl;
        public ushort IrcServerPort;
        public List<string> AutojoinChannels = new List<string>();
        public Guid CommunityStyleGuid;
        public void Load(Stream stream) { throw new NotImplementedException(); }
        public void SaveToFile(string filename) { throw new NotImplementedException(); }
        public void LoadFromFile(string filename) { throw new NotImplementedException(); }
    }
}
