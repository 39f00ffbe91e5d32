/*
 * A value locating a character in chat text by four indices (line, chat object, style and
 * character), compared field by field.
 */
using System;

namespace BrideLin.Common.Components
{
	public struct TextPosition : IEquatable<TextPosition>
	{
		private static TextPosition emptyTextPosition = new TextPosition();

		public override bool Equals(object obj)
		{
			if (obj is TextPosition) return Equals((TextPosition)obj);
			return false;
		}
		
		public bool Equals(TextPosition other)
		{
			return LineIndex == other.LineIndex && ChatObjectIndex == other.ChatObjectIndex && StyleIndex == other.StyleIndex && CharIndex == other.CharIndex;
		}

		public static TextPosition Empty
		{
			get { return emptyTextPosition; }
		}

		public int LineIndex;
		
		public int ChatObjectIndex;
		
		public int StyleIndex;
		
		public int CharIndex;

		public override int GetHashCode()
		{
			// XOR of the four indices: equal positions hash alike, while distinct ones such as
			// (1,2,0,0) and (2,1,0,0) may collide, and Equals then tells them apart.
			return LineIndex ^ ChatObjectIndex ^ StyleIndex ^ CharIndex;
		}

		public static bool operator ==(TextPosition left, TextPosition right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(TextPosition left, TextPosition right)
		{
			return !left.Equals(right);
		}

	}
}
