/*
 * A process-wide image registry keyed by string. A single instance is created during static
 * initialization and reached through Instance; the private constructor blocks any other. Every
 * adding path overwrites on a duplicate key: Dictionary.Add throws, and the catch falls back to
 * indexer assignment. Reading a missing key writes a debug line and returns null instead of
 * throwing.
 */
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
        public Image this[string key]
        {
            set
            {
                try
                {
                    // Add fails on an existing key, and the catch then replaces the stored image.
                    _imgDict.Add(key, value);
                }
                catch
                {
                    _imgDict[key] = value;
                }
            }
            get
            {
                try
                {
                    // A missing key raises KeyNotFoundException, which is caught below, so callers
                    // must handle null.
                    return _imgDict[key];
                }
                catch
                {
                    Debug.WriteLine("Error getting Image with Key: " + key);
                    return null;
                }
            }
        }

        public void AddImageList(ImageList imageList)
        {
            // Iterates the list's keys and copies each image, replacing any image already stored
            // under the same key.
            foreach (string key in imageList.Images.Keys)
            {
                try
                {
                    _imgDict.Add(key, imageList.Images[key]);
                }
                catch
                {
                    _imgDict[key] = imageList.Images[key];
                }
            }
        }
        public void AddImageDict(Dictionary<string, Image> images)
        {
            // Copies each entry; a key already present gets the new image.
            foreach (string key in images.Keys)
            {
                try
                {
                    _imgDict.Add(key, images[key]);
                }
                catch
                {
                    _imgDict[key] = images[key];
                }
            }
        }
        public void AddImage(Image img, string key)
        {
            try
            {
                // Same add-or-replace rule as the indexer setter.
                _imgDict.Add(key, img);
            }
            catch
            {
                _imgDict[key] = img;
            }
        }
    }
}
