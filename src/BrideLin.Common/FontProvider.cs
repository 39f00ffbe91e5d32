/*
 * Caches fonts in one shared instance: GetFont builds a key from family, size and style, then
 * returns the cached Font for that key or creates, stores and returns a new one.
 */
using System.Collections;
using System.Drawing;

namespace BrideLin.Common
{
	public sealed class FontProvider
	{
		public static FontProvider Instance
		{
			get
			{
				return instance;
			}
		}

		private FontProvider()
		{
		}

		public Font GetFont(string family, float size, FontStyle style)
		{
			string key = family + size.ToString() + ((int)style).ToString();

			Font font = (Font)_fontTable[key];

			if(font != null)
				return font;
			else
			{
				font = new Font(family, size, style);
				_fontTable.Add(key, font);
				return font;
			}
		}

		Hashtable _fontTable = new Hashtable();
		private static readonly FontProvider instance = new FontProvider();
	}
}
