using System;
namespace BrideLin.Resources
{
    // SKELETON
    public static class Win32
    {
        public static IntPtr SendMessage(IntPtr handle, int msg, int wParam, int lParam) { throw new NotImplementedException(); }
        public static void CreateShortcut(string targetPath, string shortcutPath) { throw new NotImplementedException(); }
    }
}
