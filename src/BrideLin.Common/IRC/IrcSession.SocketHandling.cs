using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Timers;
using System.Collections.Specialized;

namespace BrideLin.Common.IRC {
	public partial class IrcSession {
		#region Private Helper Methods
		/// <summary>Sends raw data to an IRC server.</summary>
		/// <param name="rawMsg">Line of data to send to the server.</param>
		public void SendRaw(string rawMsg) {
			SendRaw(true, rawMsg);
		}
		/// <summary>Sends raw data to an IRC server.</summary>
		/// <param name="enqueue">Enqueue when sending rapidly?</param>
		/// <param name="rawMsg">Line of data to send to the server.</param>
		public void SendRaw(bool enqueue, string rawMsg) {
			// Empty lines and anything sent while not connected are dropped without notice, in
			// simulation mode as well.
			if(rawMsg.Length == 0 || !_connected) return;

			// Either simulate the sent command or actually send it to IRC server
			if(_simulation)
				fireSimulateSend(rawMsg);
			else {
				// First check if we're queueing...
				// KNOWN ISSUE: With antiflood enabled, if the class sends more than a packet per second the main
				// app will freeze momentarily while the send queue is being flushed. Avoid sending more than one
				// line per second if you're using async (or make a good async to avoid these artifacts).
				// Turn it off by default for now, since the problem is a bit annyoying.
				if(AntifloodEnabled && enqueue && _messageTimer.Enabled) {
					// Lines are queued only while the message timer is running, and the queue is
					// processed while the same lock is held.
					lock(_sendQueueLock) {
						_sendQueue.Enqueue(rawMsg);
						processSendQueue();
					}
					return;
				}

				byte[] sendbuff;

				try {
					// Encode string as UTF-8 byte array terminated by a line feed
					sendbuff = Encoding.UTF8.GetBytes(rawMsg + '\n');
					lock(_socketSync)
						_sock.Send(sendbuff);
					_charactersSent += sendbuff.Length;
				} catch(SocketException exception) {
					// If we're trying to send to a connection that has been shut down we're have the problem
					// that regardless if we disconnect later in this function, the event may have processed
					// before - in that scenario we want to attempt to disconnect again, at least once.
					if(exception.SocketErrorCode == SocketError.Shutdown) {
						// Disconnected is raised before Disconnect(false) runs. Any other socket
						// error is rethrown. A line that failed to send is neither logged nor
						// passed to RawSend.
						fireDisconnected(exception.SocketErrorCode, "SendRaw: " + exception.Message);
						Disconnect(false);
						return;
					}
					else
						throw;
				}

				// Raw log, the authentication message is hidden
				if(!string.IsNullOrEmpty(_debugLogFileName)) {
					// Only the logged copy is masked, and RawSend still receives the full line. An
					// empty AuthMessage is skipped because String.Replace rejects an empty search
					// string.
					string logMsg = (!string.IsNullOrEmpty(_authMessage) && rawMsg.Contains(_authMessage)) ? rawMsg.Replace(_authMessage, "***") : rawMsg;
					_debugLogFile.WriteLine("[" + String.Format("{0:T}", DateTime.Now) + "] --> " + logMsg);
				}
				// Raise event for outgoing data
				fireRawSend(rawMsg);
			}
		}

		/// <summary>Checks if a channel name is a valid name.</summary>
		/// <param name="channelName">The string to check if is a valid channel name.</param>
		/// <returns>True if connected and <paramref name="channelName"/> is a valid channel name, otherwise false.</returns>
		public bool IsChannel(string channelName) {
			if(channelName.Length == 0)
				return false;
			string chanTypes = isupport.GetParamValue(iSupport.Parameters.ChanTypes.ToString());
			// Only the first character is tested against CHANTYPES. If no CHANTYPES value is
			// advertised, every non-empty name counts as a channel.
			return (string.IsNullOrEmpty(chanTypes) || chanTypes.Contains(channelName.Substring(0, 1)));
		}
		/// <summary>
		/// Auto joins configured channels.
		/// </summary>
		public void AutoJoin() {
			if(AutoJoinChannels.Count == 0) return;
			int maxChannels = int.MaxValue;
			try {
				// If MAXCHANNELS can't be converted, the limit stays at int.MaxValue.
				maxChannels = Convert.ToInt32(isupport.GetParamValue(iSupport.Parameters.MaxChannels.ToString()));
			} catch { }
			string[] channels = new string[AutoJoinChannels.Count];
			AutoJoinChannels.CopyTo(channels, 0);
			channels = ListToBulkStringList(channels, ",", maxChannels, 1);
			foreach(string chan in channels)
			   if(!string.IsNullOrEmpty(chan)) Join(chan);
		}
		/// <summary>Send IRC PROTOTCL message/command</summary>
		/// <param name="parameter">String to append after PROTOCTL</param>
		public void ProtoCtl(string parameter) {
			// The parameter is upper-cased before sending.
			SendRaw("PROTOCTL " + parameter.ToUpper());
		}
		/// <summary>Change nick on server (at connect attempt nick)</summary>
		/// <param name="newNick">New requested nick</param>
		public void ChangeNick(string newNick) {
			// Before connecting, the nick is only stored for the next connection attempt.
			if(_connected)
				SendRaw("NICK " + newNick);
			else
				_nickName = newNick;
		}
		/// <summary>Wrapper for sending notice messages.</summary>
		/// <param name="target">Nick or channel to send the message to.</param>
		/// <param name="message">Text message.</param>
		/// <remarks>Uses StringCollection constraints, uses default size exception action (private message length only).</remarks>
		public void SendNotice(string target, string message) {
			SendNotice(target, message, SizeExceededAction);
		}
		/// <summary>Sends a notice to target.</summary>
		/// <param name="target">Nick or channel to send the message to.</param>
		/// <param name="message">Text message.</param>
		/// <param name="sizeExceededAction">Action to take in case the length of the message exceeds the maximum allowed message length.</param>
		/// <remarks>Uses StringCollection constraints.</remarks>
		public void SendNotice(string target, string message, SizeExceededActions sizeExceededAction) {
			string raw = "";
			if(!IsChannel(target)) target = Nick.ExtractShort(target);
			raw = "NOTICE " + target + " :";
			int prefixLength = raw.Length;
			raw += message;
			if(sizeExceededAction == SizeExceededActions.None) {
				SendRaw(raw);
			} else if(sizeExceededAction == SizeExceededActions.Cut) {
				// Lengths are counted in characters, not bytes. A sent line stays shorter than
				// MaxMessageLength before SendRaw appends the line feed.
				if(raw.Length >= MaxMessageLength)
					SendRaw(raw.Substring(0, MaxMessageLength - 1));
				else
					SendRaw(raw);
			} else if(sizeExceededAction == SizeExceededActions.Split) {
				if(raw.Length >= MaxMessageLength) {
					// Each pass sends MaxMessageLength - 1 characters and removes that many, minus
					// the prefix, from the front of the message. With MaxMessageLength 512 and
					// target "#a", the prefix "NOTICE #a :" is 11 characters, so a 1000-character
					// message goes out as two lines carrying 500 characters each.
					while(raw.Length >= MaxMessageLength) {
						SendRaw(raw.Substring(0, MaxMessageLength - 1));
						message = message.Remove(0, MaxMessageLength - 1 - prefixLength);
						raw = string.Format("NOTICE {0} :{1}", target, message);
					}
					if(message.Length >= 0) SendRaw(raw);
				} else
					SendRaw(raw);
			}
		}
		#endregion
	}
}
