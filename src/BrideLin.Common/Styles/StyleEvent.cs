using System;
using System.Collections.Generic;
namespace BrideLin.Common.Styles
{
    // SKELETON - to be completed
    public class StyleEvent
    {
        public StyleEvent(DateTime time, Style.EventTypes eventType, Dictionary<string, string> parameters) { }
        /// <summary>The chat line of this event in the given style.</summary>
        public string ToString(Style style) { throw new NotImplementedException(); }
    }
}
