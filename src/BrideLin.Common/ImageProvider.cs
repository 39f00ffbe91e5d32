using System.Drawing;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BrideLin.Common
{
    public sealed class ImageProvider
    {
        // singleton
        static ImageProvider instance = new ImageProvider();
        // constructor private for singelton
        private ImageProvider() { }

        private Dictionary<string, Image> _imgDict = new Dictionary<string, Image>();

        public static ImageProvider Instance
        {
            get { return instance; }
        }
        public Image this[string s]
        {
            set
            {
                try
                {
                    _imgDict.Add(s, value);
                }
                catch
                {
                    _imgDict[s] = value;
                }
            }
            get
            {
                try
                {
                    return _imgDict[s];
                }
                catch
                {
                    Debug.WriteLine("Error getting Image with Key: " + s);
                    return null;
                }
            }
        }

        public void AddImageList(ImageList im)
        {
            foreach (string key in im.Images.Keys)
            {
                try
                {
                    _imgDict.Add(key, im.Images[key]);
                }
                catch
                {
                    _imgDict[key] = im.Images[key];
                }
            }
        }
        public void AddImageDict(Dictionary<string, Image> im)
        {
            foreach (string key in im.Keys)
            {
                try
                {
                    _imgDict.Add(key, im[key]);
                }
                catch
                {
                    _imgDict[key] = im[key];
                }
            }
        }
        public void AddImage(Image img, string key)
        {
            try
            {
                _imgDict.Add(key, img);
            }
            catch
            {
                _imgDict[key] = img;
            }
        }
    }
}
