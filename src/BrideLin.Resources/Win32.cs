using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace BrideLin.Resources
{
    /// <summary>
    /// The few Windows functions the program uses, done without native calls so that
    /// they work wherever Windows Forms runs.
    /// </summary>
    public static class Win32
    {
        private const int HasLinkInfo = 0x02;
        private const int HasWorkingDir = 0x10;
        private const int IsUnicode = 0x80;
        private const int LinkInfoHeaderSize = 0x1C;
        private const int VolumeIDSize = 0x11;

        /// <summary>
        /// Delivers a window message to the Windows Forms control that owns the handle
        /// and returns the message's result.
        /// </summary>
        public static IntPtr SendMessage(IntPtr handle, int msg, int wParam, int lParam)
        {
            Message message = Message.Create(handle, msg, new IntPtr(wParam), new IntPtr(lParam));
            Control.FromHandle(handle).WindowTarget.OnMessage(ref message);
            return message.Result;
        }

        /// <summary>
        /// Writes a Windows shell link (.lnk) at shortcutPath that points to the local file targetPath
        /// and starts it in the target's folder.
        /// </summary>
        public static void CreateShortcut(string targetPath, string shortcutPath)
        {
            FileInfo target = new FileInfo(targetPath);
            int targetLength = (int)target.Length;
            byte[] localBasePath = Encoding.Default.GetBytes(targetPath + "\0");
            string workingDir = Path.GetDirectoryName(targetPath);
            int localBasePathOffset = LinkInfoHeaderSize + VolumeIDSize;
            int commonPathSuffixOffset = localBasePathOffset + localBasePath.Length;

            using (BinaryWriter writer = new BinaryWriter(File.Create(shortcutPath), Encoding.Unicode))
            {
                // ShellLinkHeader
                writer.Write(0x4C);
                writer.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
                writer.Write(HasLinkInfo | HasWorkingDir | IsUnicode);
                writer.Write((int)target.Attributes);
                writer.Write(target.CreationTimeUtc.ToFileTimeUtc());
                writer.Write(target.LastAccessTimeUtc.ToFileTimeUtc());
                writer.Write(target.LastWriteTimeUtc.ToFileTimeUtc());
                writer.Write(targetLength);
                writer.Write(0); // IconIndex
                writer.Write(1); // ShowCommand: SW_SHOWNORMAL
                writer.Write((short)0); // HotKey
                writer.Write((short)0); // Reserved1
                writer.Write(0); // Reserved2
                writer.Write(0); // Reserved3

                // LinkInfo with VolumeID and LocalBasePath
                writer.Write(commonPathSuffixOffset + 1); // LinkInfoSize
                writer.Write(LinkInfoHeaderSize);
                writer.Write(1); // LinkInfoFlags: VolumeIDAndLocalBasePath
                writer.Write(LinkInfoHeaderSize); // VolumeIDOffset
                writer.Write(localBasePathOffset);
                writer.Write(0); // CommonNetworkRelativeLinkOffset
                writer.Write(commonPathSuffixOffset);
                writer.Write(VolumeIDSize);
                writer.Write(3); // DriveType: DRIVE_FIXED
                writer.Write(0); // DriveSerialNumber
                writer.Write(0x10); // VolumeLabelOffset
                writer.Write((byte)0); // VolumeLabel: empty
                writer.Write(localBasePath);
                writer.Write((byte)0); // CommonPathSuffix: empty

                // StringData WORKING_DIR
                writer.Write((short)workingDir.Length);
                writer.Write(workingDir.ToCharArray());

                // ExtraData: TerminalBlock
                writer.Write(0);
            }
        }
    }
}
