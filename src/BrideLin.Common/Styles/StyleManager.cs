using System;
using System.Collections.Generic;
using System.Xml;

namespace BrideLin.Common.Styles
{
	/// <summary>
	/// Holds the loaded styles and the style in use; controls restyle themselves on StyleChanged.
	/// </summary>
	public class StyleManager
	{
		public delegate void StyleChangedEventHandler(object sender);

		/// <summary>
		/// Raised when a style has been assigned to CurrentStyle.
		/// </summary>
		public event StyleChangedEventHandler StyleChanged;

		public static StyleManager Instance = new StyleManager();

		public List<Style> Styles = new List<Style>();

		Style _currentStyle;

		/// <summary>
		/// The style in use. Assigning a style raises StyleChanged; assigning null (style not found) raises nothing.
		/// </summary>
		public Style CurrentStyle
		{
			get { return _currentStyle; }
			set
			{
				_currentStyle = value;
				if (_currentStyle != null && StyleChanged != null)
					StyleChanged(this);
			}
		}

		/// <summary>
		/// True once a style has been applied.
		/// </summary>
		public bool IsStyleLoaded
		{
			get { return _currentStyle != null; }
		}

		/// <summary>
		/// Replaces Styles with the styles of the given styles file (root element holding Style elements).
		/// Throws when the file is missing or unreadable.
		/// </summary>
		public void LoadStyles(string filename)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load(filename);

			Styles.Clear();
			foreach (XmlNode xmlStyleNode in xmlDoc.DocumentElement.SelectNodes("Style"))
			{
				Style style = new Style();
				style.LoadFromXml(xmlStyleNode);
				Styles.Add(style);
			}
		}

		/// <summary>
		/// Returns the loaded style with the given guid, or null.
		/// </summary>
		public Style FindStyleByGuid(Guid guid)
		{
			foreach (Style style in Styles)
				if (style.Guid == guid)
					return style;

			return null;
		}
	}
}
