using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace BrideLin.Common.Community
{
	/// <summary>
	/// <para>The community's customization information (Community.xml).</para>
	/// </summary>
	public class CommunityConfiguration
	{
		/// <summary>
		/// <para>The configuration of the running program's community.</para>
		/// </summary>
		public static CommunityConfiguration Inst = new CommunityConfiguration();

		public string CommunityName, IrcServerAddress, LogoImageUrl, LogoTargetUrl;
		public ushort IrcServerPort;
		public List<string> AutojoinChannels = new List<string>();
		/// <summary>
		/// <para>Guid of the community's default style, Guid.Empty if none is given.</para>
		/// </summary>
		public Guid CommunityStyleGuid;

		/// <summary>
		/// <para>Loads a Community.xml document; throws if it is malformed.</para>
		/// </summary>
		public void Load(Stream stream)
		{
			XmlDocument _document = new XmlDocument();
			_document.Load(stream);
			XmlNode _root = _document.SelectSingleNode("Community");

			CommunityName = _root.SelectSingleNode("CommunityName").InnerText;
			IrcServerAddress = _root.SelectSingleNode("IrcServerAddress").InnerText;
			IrcServerPort = Convert.ToUInt16(_root.SelectSingleNode("IrcServerPort").InnerText);
			AutojoinChannels.Clear();
			foreach (XmlNode _channelNode in _root.SelectNodes("AutojoinChannels/Channel"))
				AutojoinChannels.Add(_channelNode.InnerText);
			LogoImageUrl = _root.SelectSingleNode("LogoImageUrl").InnerText;
			LogoTargetUrl = _root.SelectSingleNode("LogoTargetUrl").InnerText;
			XmlNode _styleNode = _root.SelectSingleNode("CommunityStyleGuid");
			CommunityStyleGuid = _styleNode == null ? Guid.Empty : new Guid(_styleNode.InnerText);
		}

		/// <summary>
		/// <para>Saves the configuration as a Community.xml document.</para>
		/// </summary>
		public void SaveToFile(string filename)
		{
			XmlDocument _document = new XmlDocument();
			_document.AppendChild(_document.CreateXmlDeclaration("1.0", "utf-8", null));
			XmlNode _root = _document.AppendChild(_document.CreateElement("Community"));

			_root.AppendChild(_document.CreateElement("CommunityName")).InnerText = CommunityName;
			_root.AppendChild(_document.CreateElement("IrcServerAddress")).InnerText = IrcServerAddress;
			_root.AppendChild(_document.CreateElement("IrcServerPort")).InnerText = IrcServerPort.ToString();
			XmlNode _channelsNode = _root.AppendChild(_document.CreateElement("AutojoinChannels"));
			foreach (string _channel in AutojoinChannels)
				_channelsNode.AppendChild(_document.CreateElement("Channel")).InnerText = _channel;
			_root.AppendChild(_document.CreateElement("LogoImageUrl")).InnerText = LogoImageUrl;
			_root.AppendChild(_document.CreateElement("LogoTargetUrl")).InnerText = LogoTargetUrl;
			_root.AppendChild(_document.CreateElement("CommunityStyleGuid")).InnerText = CommunityStyleGuid.ToString();

			_document.Save(filename);
		}

		/// <summary>
		/// <para>Loads a Community.xml file; throws if it is missing or malformed.</para>
		/// </summary>
		public void LoadFromFile(string filename)
		{
			using (FileStream _stream = File.OpenRead(filename))
				Load(_stream);
		}
	}
}
