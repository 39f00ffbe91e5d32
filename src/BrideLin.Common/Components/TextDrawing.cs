/*
 * Measures and draws text one character at a time with a shared static font, caching each
 * character's width separately for regular and bold. Font must be set before measuring or drawing:
 * it builds the bold, underlined and bold-underlined variants and fills both caches with the -1
 * "not measured" marker, which the freshly allocated zero arrays lack. MeasureString sums the same
 * per-character widths that DrawString advances by, so a measured width predicts where drawn text
 * ends. Changing Font or StringFormat clears the widths and the cached line height.
 */
using System;
using System.Drawing;

namespace BrideLin.Common.Components
{
	public static class TextDrawing
	{
		/// <summary>
		/// Indexed by character code, with -1 marking an unmeasured entry; code 65535 is past the
		/// end and is measured on every use.
		/// </summary>
		private static int[] _widthBufferRegular = new int[ushort.MaxValue];

	    private static int[] _widthBufferBold = new int[ushort.MaxValue];

	    /// <summary>
	    /// Zero means not yet computed; GetFontHeight fills it lazily.
	    /// </summary>
	    private static int _fontHeight = 0;

		public static Font Font
		{
			get { return _font; }
			set 
			{
				_font = value;
				// The derived fonts are created here and owned by this class, so the previous ones
				// are disposed; the assigned font itself is left to its owner.
				_boldFont?.Dispose();
				_underlinedFont?.Dispose();
				_boldUnderlinedFont?.Dispose();
				_boldFont = new Font(_font, FontStyle.Bold);
				_underlinedFont = new Font(_font, FontStyle.Underline);
				_boldUnderlinedFont = new Font(_font, FontStyle.Bold | FontStyle.Underline);
				ClearCache();
				_fontHeight = 0;
			}
		}
		
		public static StringFormat StringFormat
		{
			get { return _stringFormat; }
			set 
			{
				_stringFormat = value;
				ClearCache();
				_fontHeight = 0;
			}
		}

	    private const int _bufferSize = ushort.MaxValue;
		
		private static StringFormat _stringFormat;
		
		private static Font _font;
		private static Font _boldFont;
		private static Font _underlinedFont;
		private static Font _boldUnderlinedFont;

		public static void ClearCache()
		{
			for (int i = 0; i < _widthBufferRegular.Length; i++)
				_widthBufferRegular[i] = -1;
			for (int i = 0; i < _widthBufferBold.Length; i++)
				_widthBufferBold[i] = -1;
		}

		public static int GetFontHeight(Graphics graphics)
		{
			if (_fontHeight <= 0)
			{
				// Takes the larger of a measured "_" height and the font's own line height rounded
				// up, and keeps it until Font or StringFormat changes.
				int measureFontHeight = (int)graphics.MeasureString("_", _font, Point.Empty, _stringFormat).Height;
				int calculateFontHeight = (int)Math.Ceiling(_font.GetHeight());
				_fontHeight = Math.Max(measureFontHeight, calculateFontHeight);
			}
			return _fontHeight;
		}
		
		public static int GetCharacterWidth(Graphics graphics, char character, bool bold)
		{
			bool tmpIsItalic = _font.Italic;
			int length = -1;

			int key = character;
			// Italic fonts bypass the caches entirely, as do characters outside the buffer; those
			// are measured on every call.
			if (key < _bufferSize && !tmpIsItalic)
			{
				if (bold)
				{
					length = _widthBufferBold[key];
					if (length < 0)
					{
						// Width of "<c>" minus width of "<>" cancels the fixed padding that
						// MeasureString adds and keeps spaces measurable; if "<a>" measures 20 and
						// "<>" 12, then 8 is stored.
						length = (int)graphics.MeasureString("<" + character + ">", _boldFont, Point.Empty, _stringFormat).Width - 
							(int)graphics.MeasureString("<>", _boldFont, Point.Empty, _stringFormat).Width;
						_widthBufferBold[key] = length;
					}
					return length;
				}
				else
				{
					length = _widthBufferRegular[key];
					if (length < 0)
					{
						length = (int)graphics.MeasureString("<" + character + ">", _font, Point.Empty, _stringFormat).Width - 
							(int)graphics.MeasureString("<>", _font, Point.Empty, _stringFormat).Width;
						_widthBufferRegular[key] = length;
					}
					return length;
				}
			}
			else
				return (int)graphics.MeasureString("<" + character + ">", _font, Point.Empty, _stringFormat).Width - 
					(int)graphics.MeasureString("<>", _font, Point.Empty, _stringFormat).Width;
		}

		public static int MeasureString(Graphics graphics, string text, bool bold)
		{
			if (text.Length == 0) return 0;

			bool tmpIsItalic = _font.Italic;
			int tmpLength = text.Length;
			int clampedStringWidth;
			// The bracket width is measured once per call and subtracted from each character's
			// bracketed width.
			if (bold)
				clampedStringWidth = (int)graphics.MeasureString("<>", _boldFont, Point.Empty, _stringFormat).Width;
			else
				clampedStringWidth = (int)graphics.MeasureString("<>", _font, Point.Empty, _stringFormat).Width;
			int length = 0;
			for (int i = 0; i < tmpLength; i++)
			{
				char character = text[i];
				int tmpStringWidth = -1;
				int key = character;
				if (key < _bufferSize && !tmpIsItalic)
				{
					if (bold)
					{
						tmpStringWidth = _widthBufferBold[key];
						if (tmpStringWidth < 0)
						{
							tmpStringWidth = (int)graphics.MeasureString("<" + character + ">", _boldFont, Point.Empty, _stringFormat).Width - clampedStringWidth;
							_widthBufferBold[key] = tmpStringWidth;
						}
					}
					else
					{
						tmpStringWidth = _widthBufferRegular[key];
						if (tmpStringWidth < 0)
						{
							tmpStringWidth = (int)graphics.MeasureString("<" + character + ">", _font, Point.Empty, _stringFormat).Width - clampedStringWidth;
							_widthBufferRegular[key] = tmpStringWidth;
						}
					}
				}
				else
					tmpStringWidth = (int)graphics.MeasureString("<" + character + ">", bold ? _boldFont : _font, Point.Empty, _stringFormat).Width - clampedStringWidth;
				// The total is the sum of integer per-character widths, the same amounts
				// DrawString advances by.
				length += tmpStringWidth;
			}
			return length;
		}

		public static int MeasureString(Graphics graphics, string text, bool bold, int maxWidth, out int stringLength)
		{
			stringLength = text.Length;
			if (stringLength == 0) return 0;

			bool tmpIsItalic = _font.Italic;
			int tmpLength = text.Length;
			int clampedStringWidth;
			if (bold)
				clampedStringWidth = (int)graphics.MeasureString("<>", _boldFont, Point.Empty, _stringFormat).Width;
			else
				clampedStringWidth = (int)graphics.MeasureString("<>", _font, Point.Empty, _stringFormat).Width;
			int length = 0;
			for (int i = 0; i < tmpLength; i++)
			{
				char character = text[i];
				int tmpStringWidth = -1;
				int key = character;
				if (key < _bufferSize && !tmpIsItalic)
				{
					if (bold)
					{
						tmpStringWidth = _widthBufferBold[key];
						if (tmpStringWidth < 0)
						{
							tmpStringWidth = (int)graphics.MeasureString("<" + character + ">", _boldFont, Point.Empty, _stringFormat).Width - clampedStringWidth;
							_widthBufferBold[key] = tmpStringWidth;
						}
					}
					else
					{
						tmpStringWidth = _widthBufferRegular[key];
						if (tmpStringWidth < 0)
						{
							tmpStringWidth = (int)graphics.MeasureString("<" + character + ">", _font, Point.Empty, _stringFormat).Width - clampedStringWidth;
							_widthBufferRegular[key] = tmpStringWidth;
						}
					}
				}
				else
					tmpStringWidth = (int)graphics.MeasureString("<" + character + ">", bold ? _boldFont : _font, Point.Empty, _stringFormat).Width - clampedStringWidth;

				// Stops before the first character that would exceed maxWidth, and stringLength
				// then counts the characters that fit. With 7-pixel characters and maxWidth 20 the
				// totals are 7, 14, then 21 > 20, so stringLength is 2 and 14 is returned. If
				// everything fits, stringLength stays text.Length.
				if (length + tmpStringWidth > maxWidth)
				{
					stringLength = i;
					return length;
				}

				length += tmpStringWidth;
			}
			return length;
		}

		public static void DrawString(Graphics graphics, string text, bool bold, bool underlined, Brush brush, int x, int y)
		{
			bool tmpIsItalic = _font.Italic;
			int tmpLength = text.Length;
			int clampedStringWidth;
			if (bold)
				clampedStringWidth = (int)graphics.MeasureString("<>", _boldFont, Point.Empty, _stringFormat).Width;
			else
				clampedStringWidth = (int)graphics.MeasureString("<>", _font, Point.Empty, _stringFormat).Width;
			for (int i = 0; i < tmpLength; i++)
			{
				char character = text[i];
				// Each character is drawn on its own at x, in the font chosen by bold and
				// underlined; underline does not change the width, so only the regular and bold
				// caches are used.
				if (bold)
				{
					if (underlined)
						graphics.DrawString(character.ToString(), _boldUnderlinedFont, brush, x, y, _stringFormat);
					else
						graphics.DrawString(character.ToString(), _boldFont, brush, x, y, _stringFormat);
				}
				else
				{
					if (underlined)
						graphics.DrawString(character.ToString(), _underlinedFont, brush, x, y, _stringFormat);
					else
						graphics.DrawString(character.ToString(), _font, brush, x, y, _stringFormat);
				}
				int tmpCharWidth = -1;
				int key = character;
				if (key < _bufferSize && !tmpIsItalic)
				{
					if (bold)
					{
						tmpCharWidth = _widthBufferBold[key];
						if (tmpCharWidth < 0)
						{
							tmpCharWidth = (int)graphics.MeasureString("<" + character + ">", _boldFont, Point.Empty, _stringFormat).Width - clampedStringWidth;
							_widthBufferBold[key] = tmpCharWidth;
						}
					}
					else
					{
						tmpCharWidth = _widthBufferRegular[key];
						if (tmpCharWidth < 0)
						{
							tmpCharWidth = (int)graphics.MeasureString("<" + character + ">", _font, Point.Empty, _stringFormat).Width - clampedStringWidth;
							_widthBufferRegular[key] = tmpCharWidth;
						}
					}
				}
				else
					tmpCharWidth = (int)graphics.MeasureString("<" + character + ">", bold ? _boldFont : _font, Point.Empty, _stringFormat).Width - clampedStringWidth;
				// Advances by the same cached width that MeasureString uses, keeping drawn
				// positions in step with measured ones.
				x += tmpCharWidth;
			}
		}

	}
}
