using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace BrideLin.Common.Styles
{
	/// <summary>
	/// One chat event (e.g. a message or a join) with its $variables, rendered through a style's event template.
	/// </summary>
	public class StyleEvent
	{
		DateTime _time;
		Style.EventTypes _eventType;
		Dictionary<string, string> _parameters;

		public StyleEvent(DateTime time, Style.EventTypes eventType, Dictionary<string, string> parameters)
		{
			_time = time;
			_eventType = eventType;
			_parameters = parameters;
		}

		/// <summary>The chat line of this event in the given style.</summary>
		public string ToString(Style style)
		{
			string timestamp = style.Timestamp
				.Replace("$hours", _time.ToString("HH"))
				.Replace("$minutes", _time.ToString("mm"))
				.Replace("$seconds", _time.ToString("ss"));

			// One pass, so a value containing "$" is not replaced again.
			string text = Regex.Replace(style.StyleEvents[_eventType], @"\$\w+", delegate(Match match)
			{
				string value;
				return _parameters.TryGetValue(match.Value, out value) ? value : match.Value;
			});

			return timestamp + text;
		}
	}
}
