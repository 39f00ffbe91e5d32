using System;
namespace BrideLin.Common
{
    // SKELETON
    public static class Text { public static string GetDurationText(TimeSpan duration) { throw new NotImplementedException(); } }
}
