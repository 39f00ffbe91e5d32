using System;
using System.IO;
using System.Text;

namespace BrideLin.Common.Community
{
	/// <summary>
	/// <para>Reads the community block appended after the end of the executable.</para>
	/// <para>The block is one line of text at the end of the file:
	/// <c>eXirc.mini-community &lt;community base URL&gt; &lt;community short name&gt;</c>,
	/// e.g. appended with <c>echo "eXirc.mini-community http://127.0.0.1:8000/ example" &gt;&gt; eXirc.mini.exe</c>.</para>
	/// </summary>
	public static class CommunityExecutable
	{
		private const string BlockMarker = "eXirc.mini-community ";
		private const int TailLength = 1024;

		/// <summary>
		/// <para>The community base URL appended to the executable, or "" if it carries none.</para>
		/// </summary>
		public static string GetCommunityUrl(string executablePath)
		{
			return readBlock(executablePath)[0];
		}

		/// <summary>
		/// <para>The community short name appended to the executable, or "" if it carries none.</para>
		/// </summary>
		public static string GetCommunityShortName(string executablePath)
		{
			return readBlock(executablePath)[1];
		}

		/// <summary>
		/// <para>URL and short name from the text after the last block marker in the end of the file.</para>
		/// </summary>
		private static string[] readBlock(string executablePath)
		{
			string _tail;
			using (FileStream _stream = File.OpenRead(executablePath))
			{
				byte[] _bytes = new byte[Math.Min(TailLength, _stream.Length)];
				_stream.Seek(-_bytes.Length, SeekOrigin.End);
				_stream.Read(_bytes, 0, _bytes.Length);
				_tail = Encoding.UTF8.GetString(_bytes);
			}
			int _index = _tail.LastIndexOf(BlockMarker, StringComparison.Ordinal);
			if (_index < 0)
				return new string[] { "", "" };
			string[] _parts = _tail.Substring(_index + BlockMarker.Length).Trim().Split(new char[] { ' ' }, 2);
			return new string[] { _parts[0], _parts.Length > 1 ? _parts[1] : "" };
		}
	}
}
