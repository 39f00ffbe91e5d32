/*
 * Splits separated text into tokens and picks a text encoding for raw bytes. StringOptions is an
 * ordered name/value list held in two parallel StringCollections. It is filled through Add or Set,
 * copied from another instance, or loaded from the child elements of an XmlNode. Index-based reads
 * assume both collections stay the same length, and Add, Set, Remove, RemoveAt and Clear all
 * change them in step.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections.Specialized;

namespace BrideLin.Common
{
    public static class Strings
    {
        // utility functions

        public static string GetToken(string text, int tokenIndex, char separator)
        {
            // Every separator splits, so adjacent separators give empty tokens; for "a,,b" with
            // ',' the tokens are "a", "" and "b". An index past the end returns "" instead of
            // throwing.
            string[] tokens = text.Split(separator);
            if (tokenIndex >= tokens.Length)
                return "";
            else
                return tokens[tokenIndex];
        }

        public static string GetTokens(string text, int tokenIndex, char separator)
        {
            string[] tokens = text.Split(separator);
            string rValue = "";
            for (int loopToken = tokenIndex; loopToken < tokens.Length; loopToken++)
            {
                // Tokens are rejoined with a single space whatever the separator was, so "a,b"
                // with ',' from index 0 gives "a b".
                rValue += ((loopToken == 0) ? "" : " ") + tokens[loopToken];
            }
            return rValue;
        }

        // sub to get an 'encoded' string - utf8 or ascii
        public static string GetEncodedString(byte[] buffer, int index, int count)
        {
            bool useAscii = true;
            for (int loopBytes = index; loopBytes < index + count; loopBytes++)
            {
                // Only bytes from index to index+count-1 are scanned. One byte of 128 or more is
                // enough to decode the whole range with Encoding.Default. Pure 7-bit input goes
                // through UTF8, which reads those bytes as ASCII.
                if (buffer[loopBytes] >= 128 && buffer[loopBytes] <= 255)
                {
                    useAscii = false;
                    break;
                }
            }
            if (useAscii)
                return Encoding.UTF8.GetString(buffer, index, count);
            else
                return Encoding.Default.GetString(buffer, index, count);
        }
    }

    public class StringOptions
    {
        // local values
        private StringCollection _optionNames = new StringCollection();
        private StringCollection _optionValues = new StringCollection();

        // constructor
        public StringOptions()
        {
        }

        public int Count
        {
            get { return _optionNames.Count; }
        }

        // clear subroutine
        public void Clear()
        {
            _optionNames.Clear();
            _optionValues.Clear();
        }

        // assign options from another stringoptions object
        public void Assign(StringOptions assignOptions)
        {
            Clear();
            for (int loopOptions = 0; loopOptions < assignOptions.Count; loopOptions++)
                Add(assignOptions.GetName(loopOptions), assignOptions.GetValue(loopOptions));
        }

        // subroutine to add a stringoption
        public void Add(string optionName, string optionValue)
        {
            // Add never checks for an existing name, so duplicates can be stored, and Find, Get,
            // Set and Remove then reach only the first one.
            _optionNames.Add(optionName);
            _optionValues.Add(optionValue);
        }

        // subroutine to set a string option
        public void Set(string optionName, string optionValue)
        {
            // IndexOf on a StringCollection compares names case-sensitively, so "Nick" and "nick"
            // count as separate options.
            int checkOption = Find(optionName);
            if (checkOption >= 0)
                _optionValues[checkOption] = optionValue;
            else
            {
                _optionNames.Add(optionName);
                _optionValues.Add(optionValue);
            }
        }

        // subroutine to remove a stringoption
        public void Remove(string optionName)
        {
            int optionIndex = Find(optionName);
            if (optionIndex >= 0)
            {
                _optionValues.RemoveAt(optionIndex);
                _optionNames.RemoveAt(optionIndex);
            }
        }

        public void RemoveAt(int optionIndex)
        {
            // An out-of-range index throws from the values collection before either collection is
            // changed.
            _optionValues.RemoveAt(optionIndex);
            _optionNames.RemoveAt(optionIndex);
        }

        // subroutine to set optionvalue at index
        public void SetValue(int optionIndex, string optionValue)
        {
            _optionValues[optionIndex] = optionValue;
        }

        // subroutine to find option index
        public int Find(string optionName)
        {
            return _optionNames.IndexOf(optionName);
        }

        // function to get a string option
        public string Get(string optionName)
        {
            int checkOption = Find(optionName);
            if (checkOption >= 0)
                return _optionValues[checkOption];
            // A missing name and a stored empty value both come back as "", so use Find to tell
            // them apart.
            return "";
        }

        // functions to get name or options by index
        public string GetName(int optionIndex)
        {
            return _optionNames[optionIndex];
        }

        public string GetValue(int optionIndex)
        {
            return _optionValues[optionIndex];
        }

        // subroutine to load from an xmlnode
        public void LoadXmlNode(XmlNode xmlNode)
        {
            Clear();
            for (int loopNodes = 0; loopNodes < xmlNode.ChildNodes.Count; loopNodes++)
                Add(xmlNode.ChildNodes[loopNodes].Name, xmlNode.ChildNodes[loopNodes].InnerText);
        }

        public void SaveToXmlNode(XmlNode xmlNode)
        {
            for (int loopNodes = 0; loopNodes < xmlNode.ChildNodes.Count; loopNodes++)
                xmlNode.ChildNodes[loopNodes].InnerText = Get(xmlNode.ChildNodes[loopNodes].Name);
        }
    }
}
