using System;
using System.Collections.Generic;
namespace BrideLin.Common.Styles
{
    // SKELETON - to be completed
    public class StyleManager
    {
        public delegate void StyleChangedEventHandler(object sender);
        public event StyleChangedEventHandler StyleChanged;
        public static StyleManager Instance = new StyleManager();
        public List<Style> Styles = new List<Style>();
        public Style CurrentStyle { get; set; }
        public bool IsStyleLoaded { get { return false; } }
        public void LoadStyles(string filename) { throw new NotImplementedException(); }
        public Style FindStyleByGuid(Guid guid) { throw new NotImplementedException(); }
    }
}
