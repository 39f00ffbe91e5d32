/*
 * Holds one run of text with its font, colours and line number, and measures its pixel width
 * lazily against a shared Graphics. A run can be cut at a character index through SplitAtChar, for
 * example one found by SpaceWrapIndex, or at the widest fitting prefix through Split; each cut
 * shortens this run and returns the remainder as a new run with the same style. The ToIrcText
 * methods turn a run back into IRC text, adding format codes only where its style differs from the
 * one passed in.
 */
using System;
using System.Drawing;

using BrideLin.Common.IRC;

namespace BrideLin.Common.Components
{
    /// <summary>
    /// Summary description for TextStyle.
    /// </summary>
    public class TextStyle : System.ICloneable
    {
        #region Constructor
        /// <summary>
        /// The graphics context is kept for all later width measurements and is handed on to every
        /// run made by Clone, Split and SplitAtChar.
        /// </summary>
        public TextStyle(Graphics graphics)
        {
            this._graphics = graphics;
        }
        #endregion

        #region Graphics property

        private Graphics _graphics;
        #endregion

        #region Fields and properties

        private string _text;
        private string _removedText;
        /// <summary>
        /// Cache sentinels: -1 means width or length is not computed yet; int.MinValue is used for
        /// the last space index because -1 is a real result meaning the text has no space.
        /// </summary>
        private int _width = -1;
        private int _lastSpaceIndex = int.MinValue;
        private int _textLength = -1;
        
        public int LineNumber;

        public int Height;

        public Color ForeColor;

        public Color BackColor;

        public Font TextFont;

        public bool WidthSwitch;

        public string Text
        {
            get { return this._text; }
            set 
            {
                // Changing the text clears all three caches so the next read recomputes them;
                // RemovedText is only set to an empty string when unset, so whitespace stripped by
                // an earlier split is kept.
                this._text = value;
                if (this._removedText == null)
                    this._removedText = "";
                this._width = -1;
                this._textLength = -1;
                this._lastSpaceIndex = int.MinValue;
            }
        }

        public string RemovedText
        {
            get { return this._removedText; }
            set { this._removedText = value; }
        }

        public string OriginalText
        {
            get
            {
                // Restores the leading whitespace SplitAtChar stripped, e.g. RemovedText " " and
                // Text "world" give " world".
                return this._removedText + this._text;
            }
        }
        public int TextLength
        {
            get
            {
                if (this._textLength < 0)
                    this._textLength = this._text.Length;
                return this._textLength;
            }
        }

        public int Width
        {
            get
            {
                // Measured once through TextDrawing from the text and the font's bold flag, then
                // cached until Text changes or the setter overrides it; TextFont must be set
                // before the first read.
                if (this._width < 0)
                    this._width = TextDrawing.MeasureString(this._graphics, this._text, this.TextFont.Bold);
                return this._width;
            }
            set 
            {
                this._width = value;
            }
        }

        public int LastSpaceIndex
        {
            get
            {
                if (this._lastSpaceIndex == int.MinValue)
                    this._lastSpaceIndex = this._text.LastIndexOf(' ');
                return this._lastSpaceIndex;
            }
            set { this._lastSpaceIndex = value; }
        }

        #endregion

        #region System.ICloneable Members
        /// <summary>
        /// The cached width, length and last space index are copied too, so the clone does not
        /// remeasure; the Graphics and Font references are shared.
        /// </summary>
        public object Clone()
        {
            return new TextStyle(this._graphics)
            {
                _graphics = this._graphics,
                LineNumber = this.LineNumber,
                ForeColor = this.ForeColor,
                BackColor = this.BackColor,
                TextFont = this.TextFont,
                WidthSwitch = this.WidthSwitch,
                Height = this.Height,
                _lastSpaceIndex = this._lastSpaceIndex,
                _width = this._width,
                _text = this._text,
                _removedText = this._removedText,
                _textLength = this._textLength
            };
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns the rightmost space whose preceding text fits in maxWidth, measuring ever
        /// shorter prefixes; returns -1 when the text has no space or no prefix ending at a space
        /// fits.
        /// </summary>
        public int SpaceWrapIndex(int maxWidth)
        {
            int index = this._text.LastIndexOf(' ');
            if (index < 0)
                return index;

            while(TextDrawing.MeasureString(this._graphics, this._text.Substring(0, index), this.TextFont.Bold) > maxWidth)
            {
                // Searches backward from just before the current space across all characters
                // before it. Example: "ab cd ef" starts at 5; if "ab cd" is too wide, the search
                // from 4 finds 2 and "ab" is measured next.
                index = this._text.LastIndexOf(' ', index-1, index);
                if (index < 0)
                    break;
            }
            return index;
        }

        /// <summary>
        /// Cuts this run at charIndex: this keeps the characters before it, and the returned run
        /// gets the rest with its leading whitespace moved to RemovedText. Example: "hello world"
        /// at 5 leaves "hello" here and returns Text "world" with RemovedText " ".
        /// </summary>
        public TextStyle SplitAtChar(int charIndex)
        {
            TextStyle nextLine = new TextStyle(this._graphics)
                                     {
                                        _graphics = this._graphics,
                                        LineNumber = this.LineNumber,
                                        ForeColor = this.ForeColor, 
                                        BackColor = this.BackColor,
                                        TextFont = this.TextFont, 
                                        Height = this.Height
                                     };

            string text = this._text.Substring(charIndex);

            nextLine.Text = text.TrimStart();
            int removed = text.Length - nextLine.Text.Length;
            if (removed > 0)
                nextLine.RemovedText = text.Substring(0, removed);

            // Assigning through the property rather than the field clears this run's cached width,
            // length and last space index for the shorter text.
            this.Text = this._text.Remove(charIndex);
            nextLine.WidthSwitch = false;
            return nextLine;
        }

        /// <summary>
        /// Splits at character level: the loop shortens the prefix one character at a time until it
        /// fits maxWidth, one measurement per step. If no single character fits, charIndex reaches
        /// 0, this run becomes empty and the whole text moves to the returned run. Both parts are
        /// trimmed and the trimmed whitespace is dropped, unlike SplitAtChar.
        /// </summary>
        public TextStyle Split(int maxWidth)
        {
            int charIndex = this._text.Length;

            //Decrease the lenght of _text until a width match is found.
            for (; charIndex > 0; charIndex--)
            {
                if (TextDrawing.MeasureString(this._graphics, this._text.Substring(0, charIndex), this.TextFont.Bold) <= maxWidth)
                    break;


            }

            TextStyle nextLine = new TextStyle(this._graphics)
            {
                _graphics = this._graphics,
                LineNumber = this.LineNumber,
                ForeColor = this.ForeColor,
                BackColor = this.BackColor,
                TextFont = this.TextFont,
                Height = this.Height,
                Text = this._text.Substring(charIndex).Trim(),
                WidthSwitch = false
            };
            this.Text = this._text.Remove(charIndex).Trim();
            return nextLine;
        }

        public string ToIrcText(Color compareForeColor, Color compareBackColor, bool compareBold, bool compareUnderline, bool useOriginalText)
        {
            if (useOriginalText)
                return this.ToIrcText(compareForeColor, compareBackColor, compareBold, compareUnderline, 0, this.OriginalText.Length, useOriginalText);
            else
                return this.ToIrcText(compareForeColor, compareBackColor, compareBold, compareUnderline, 0, this.TextLength, useOriginalText);
        }

        /// <summary>
        /// Builds IRC text relative to the state given by the compare arguments: bold and underline
        /// codes are added only where this run differs, and a colour code only where its colour
        /// differs. Example: a bold run compared with compareBold false gets one bold code in
        /// front; compared with true it gets none.
        /// </summary>
        public string ToIrcText(Color compareForeColor, Color compareBackColor, bool compareBold, bool compareUnderline, int startIndex, int length, bool useOriginalText)
        {
            string localText = "";
            string fColor = "";
            string bColor = "";
            if (this.TextFont.Bold != compareBold)
                localText += (char)Formatting.FormatCodes.Bold;
            if (this.TextFont.Underline != compareUnderline)
                localText += (char)Formatting.FormatCodes.Underline;
            if (!this.ForeColor.Equals(compareForeColor))
            {
                fColor = Formatting.ColorToIrcColor(this.ForeColor, false);
                if (fColor != "")
                    localText += Formatting.GetColorCodeChar(this.ForeColor) + fColor;
            }

            if (!this.BackColor.Equals(compareBackColor))
            {
                // A background can only follow a foreground in the colour code, so when only the
                // background differs the unchanged foreground is written anyway; if no foreground
                // code could be produced, the background is left out.
                bColor = Formatting.ColorToIrcColor(this.BackColor, false);
                //A background color should only be added when foreground color is set.

                if (bColor != "")
                {
                    if (this.ForeColor.Equals(compareForeColor))
                    {
                        fColor = Formatting.ColorToIrcColor(this.ForeColor, false);
                        if (fColor != "")
                            localText += Formatting.GetColorCodeChar(this.ForeColor) + fColor;
                    }
                    if (fColor != "")
                        localText += "," + bColor;
                }
            }

            // startIndex and length index into OriginalText or Text according to useOriginalText,
            // so they must lie within that string.
            if (useOriginalText)
                localText += this.OriginalText.Substring(startIndex, length);
            else
                localText += this.Text.Substring(startIndex, length);
            return localText;
        }

        public string ToIrcRgbText(Color compareForeColor, Color compareBackColor, bool compareBold, bool compareUnderline, bool useOriginalText)
        {
            if(useOriginalText)
                return this.ToIrcRgbText(compareForeColor, compareBackColor, compareBold, compareUnderline, 0, this.OriginalText.Length, useOriginalText);
            else
                return this.ToIrcRgbText(compareForeColor, compareBackColor, compareBold, compareUnderline, 0, this.TextLength, useOriginalText);
        }

        /// <summary>
        /// Same layout as ToIrcText but with the Color format code and ColorToIrcColor called with
        /// true; the colour strings are not checked for being empty, so a differing background is
        /// always appended.
        /// </summary>
        public string ToIrcRgbText(Color compareForeColor, Color compareBackColor, bool compareBold, bool compareUnderline, int startIndex, int length, bool useOriginalText)
        {
            string localText = "";
            if (this.TextFont.Bold != compareBold)
                localText += (char)Formatting.FormatCodes.Bold;
            if (this.TextFont.Underline != compareUnderline)
                localText += (char)Formatting.FormatCodes.Underline;
            if (!this.ForeColor.Equals(compareForeColor))
                localText += (char)Formatting.FormatCodes.Color + Formatting.ColorToIrcColor(this.ForeColor, true);

            if (!this.BackColor.Equals(compareBackColor))
            {
                //A background color should only be added when foreground color is set.
                if (this.ForeColor.Equals(compareForeColor))
                    localText += (char)Formatting.FormatCodes.Color + Formatting.ColorToIrcColor(this.ForeColor, true);
                localText += "," + Formatting.ColorToIrcColor(this.BackColor, true);
            }

            if (useOriginalText)
                localText += this.OriginalText.Substring(startIndex, length);
            else
                localText += this.Text.Substring(startIndex, length);
            return localText;
        }

        #endregion
    }
}
