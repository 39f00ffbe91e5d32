using System;
namespace BrideLin.Common
{
    // SKELETON
    public static class Unix { public static DateTime UnixToDateTime(long seconds) { throw new NotImplementedException(); } }
}
