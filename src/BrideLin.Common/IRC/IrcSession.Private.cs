using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Threading;
using System.Timers;
using System.IO;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace BrideLin.Common.IRC {
	public partial class IrcSession {
		#pragma warning disable 169, 414
		#region Private Variables
		// Socket connection to the server
		[NonSerialized]
		private Socket _sock;

		// Parts of the last parsed message
		[NonSerialized]
		private string _messagePrefix;
		[NonSerialized]
		private string _messageCommand;
		[NonSerialized]
		private string _messageTokenLine;
		[NonSerialized]
		private string _messageText;
		[NonSerialized]
		private string _messageParamString;

		// Raw debug log
		[NonSerialized]
		private StreamWriter _debugLogFile;

		// User identity
		[NonSerialized]
		private string _nickName;
		[NonSerialized]
		private string _userName;
		[NonSerialized]
		private string _realName;

        [NonSerialized]
        private object _socketSync = new object();

        // Buffer to hold receive data
        [NonSerialized]
		private string _receiveBuffer = String.Empty;

		// The tokenized parts of a message
		[NonSerialized]
		private readonly StringCollection _messageTokens = new StringCollection();

		// Numeric at start of messages
		[NonSerialized]
		private Numerics _messageNumeric = Numerics.None;

		// True after receiving ISUPPORT
		[NonSerialized]
		private bool _receivedSupportNumeric = false;

		// Ping and lag-checking
		private long _lastPingSent = 0;
		private long _lastPingReceived = 0;
		private long _lastPingUnreturned = 0;
		/// <summary>
		/// Lag in milliseconds, updated from PONG replies.
		/// </summary>
		private int _lag = 0;

		// Other stuff
		[NonSerialized]
		private int _maxChannels = 5;
		[NonSerialized]
		private int _maxModes = 1;
		[NonSerialized]
		private int _maxNickLength = 9;

		[NonSerialized]
		private StringCollection _namesList = new StringCollection();

		// Socket receive buffer
		[NonSerialized]
		private byte[] _sockReceiveBuffer = new byte[RECEIVEBUFFERSIZE];

		private object _pingTimerSync = new object();

        // Ping timer
        [NonSerialized]
        private System.Timers.Timer _pingTimer = new System.Timers.Timer(PINGINTERVAL);

        // Message timer
        [NonSerialized]
        private System.Timers.Timer _messageTimer = new System.Timers.Timer(1000);

		// The remote IP address as a dotted-decimal address
		[NonSerialized]
		private IPAddress _connectIp = IPAddress.None;

		// Antiflood message queue
		private object _sendQueueLock = new object();
		private readonly Queue<string> _sendQueue = new Queue<string>();

		// Antiflood control
		private bool _antifloodEnabled = false;
		private int _charactersSent = 0;

		// Wait before reconnecting
		private bool _quit = false;
		// Avoid re-setting timezone after eg. reconnect
		private bool _timeZoneReceived = false;
		[NonSerialized]
		private Thread _reconnectionThread = null;
		/// <summary>Number of reconnection threads. Only used internally. Interlock.Increment and Decrement uses it as an reference. Property not to risk someone browsing objects affecting the number.</summary>
		[NonSerialized]
		private long _reconnectionThreadsActive = 0;
		#endregion
		#pragma warning restore 169, 414

		#region Private Fields
		/// <summary>Required for binding to a common host name.</summary>
		[NonSerialized]
		private string _bindToHost = "";
		[NonSerialized]
		private string _serverAddress = "";
		[NonSerialized]
		private string _serverName = "";
		[NonSerialized]
		private bool _connected = false;
		[NonSerialized]
		private int _pingTimeout = 120;
		[NonSerialized]
		private string _pingTimeoutMessage = "Ping timeout";
		[NonSerialized]
		private bool _simulation = false;
		[NonSerialized]
		private ConnectState _connectionState = ConnectState.Disconnected;
		[NonSerialized]
		private string _debugLogFileName = "";
		[NonSerialized]
		private bool _autoReconnect = true;
		[NonSerialized]
		private int _autoReconnectDelay = 10000; // milliseconds
		[NonSerialized]
		private bool _autoAuth = false;
		[NonSerialized]
		private bool _authJoinDelay = true;
		[NonSerialized]
		private bool _authJoinOnError = true;
		[NonSerialized]
		private string _authTarget;
		[NonSerialized]
		private string _authMessage;
		[NonSerialized]
		private int _maxTargets = int.MaxValue;
		/// <summary>Server timezone offset. Set after connecting to a server.</summary>
		[NonSerialized]
		private int _serverTimeZoneOffset = 0;
		/// <summary>Channels to join after authenticating</summary>
		[NonSerialized]
		public readonly StringCollection AutoJoinChannels = new StringCollection();
		[NonSerialized]
		public readonly StringCollection AuthSuccessMessages = new StringCollection();
		[NonSerialized]
		public readonly StringCollection AuthErrorMessages = new StringCollection();
		public int AntifloodCharacters;
		public int AntifloodSeconds;
		/// <summary>RFC 1459's maximum exceeded action.</summary>
		[NonSerialized]
		public SizeExceededActions SizeExceededAction = SizeExceededActions.Split;

		[NonSerialized]
		public readonly iSupport isupport = new iSupport();
		/// <summary>List of network servers to connect to</summary>
		[NonSerialized]
		public readonly List<IrcServer> Servers = new List<IrcServer>();
		/// <summary>RFC1459's maximum length of a message to be sent to this IRC network</summary>
		[NonSerialized]
		public ushort MaxMessageLength = (ushort)IrcSession.MAXMESSAGELEN;
		#endregion

		#region Public variables and classes
		public class ModeParam {
			public char modifier;
			public char mode;
			public string param;

			public ModeParam(char modifier, char mode, string param) {
				this.modifier = modifier;
				this.mode = mode;
				this.param = param;
			}
		}
		#endregion

		#region Constructor and destructor
		public IrcSession() {
			// Timers stay off until the ISUPPORT block in handleEvent makes the session Ready and
			// enables both.
			_pingTimer.Enabled = false;
			_pingTimer.Elapsed += new ElapsedEventHandler(onPingTimerTick);
			_messageTimer.Elapsed += new ElapsedEventHandler(onMessageTimerTick);
		}

		~IrcSession() {
			// Close the debug log
			if(!string.IsNullOrEmpty(_debugLogFileName)) {
				_debugLogFileName = String.Empty;
				try {
					_debugLogFile.Close();
				} catch { }
				_debugLogFile.Dispose();
				_debugLogFile = null;
			}
		}
		#endregion

		#region Private Methods

		private bool isMessageMatch(StringCollection matchMessages, string message) {
			foreach(string match in matchMessages) {
				// "*" becomes ".*"; other regex characters keep their meaning, and the match is
				// unanchored, so a pattern matches anywhere in the message.
				if(Regex.IsMatch(message, match.Replace("*", ".*"))) return true;
			}
			return false;
		}
		/// <summary>Emulates a connection completion to an IRC server.</summary>
		/// <remarks>Causes IrcSession.ConnectState events to be emitted. Won't be able to receive IRC data until the <a href="IrcSession.html#SimulateReceive">IrcSession.SimulateReceive()</a> method is being used.</remarks>
		private void simulateConnect() {
			// Emits the same state sequence as a real connect without opening a socket, then
			// registers nick and user.
			fireConnectStateChanged(ConnectState.UsingDefaultInterface, "");
			fireConnectStateChanged(ConnectState.ResolvingDns, "localhost");
			fireConnectStateChanged(ConnectState.DnsResolved, "127.0.0.1");
			fireConnectStateChanged(ConnectState.Connecting, "127.0.0.1");
			_connected = true;
			fireConnectStateChanged(ConnectState.Connected, "127.0.0.1");
			ChangeNick(_nickName);
			RegisterUser(_userName, _realName);
		}

		/// <summary>Callback for connection request.</summary>
		/// <param name="ar">The state object that was passed to this method.</param>
		private void connectionCallback(IAsyncResult ar) {
			// AsyncState is the ConnectState passed to BeginConnect; Connect only ever passes
			// Connecting, so the other cases do nothing.
			switch((ConnectState)ar.AsyncState) {
				case ConnectState.ResolvingBindHost:
					// Already handled
					break;
				case ConnectState.ResolvingDns:
					// Already handled
					break;
				case ConnectState.Connecting:
					try {
						// Finish connection
                        lock (_socketSync) {
                            _sock.EndConnect(ar);
                            _connected = true;
                            fireConnectStateChanged(ConnectState.Connected, _sock.RemoteEndPoint.ToString());
                            // Start asynchronous receiving
                            _sock.BeginReceive(_sockReceiveBuffer, 0, RECEIVEBUFFERSIZE, SocketFlags.None, new AsyncCallback(receiveCallback), null);
                        }
						// Registration is sent only once the receive loop is running, so the
						// server's replies are read.
						ChangeNick(_nickName);
						RegisterUser(_userName, _realName);
					}
					catch(SocketException sockException) {
						fireError(IrcError.ConnectFailed, Servers[0].Address, sockException.Message, sockException, "");
						fireDisconnected(sockException.SocketErrorCode, "connectionCallback: " + sockException.Message);
						Disconnect(false); // might cause problems?
					}
					break;
				case ConnectState.DnsResolved:
					// Already handled
					break;
			}
		}

		/// <summary>Callback for data receiving.</summary>
		/// <param name="ar">The status of the asynchronous operation.</param>
		private void receiveCallback(IAsyncResult ar) {
			int recv = 0;
            try {
                lock (_socketSync) {
                    // A closed or cleared socket ends the receive loop without posting another
                    // BeginReceive.
                    if (_sock == null || !_sock.Connected)
                        return;
                    recv = _sock.EndReceive(ar);
                }
            }
			catch(SocketException socketException) {
				fireError(IrcError.SocketError, socketException.ErrorCode.ToString(), socketException.Message, socketException, "");
				if(socketException.SocketErrorCode == SocketError.ConnectionAborted || socketException.SocketErrorCode == SocketError.Shutdown || socketException.SocketErrorCode == SocketError.ConnectionReset) {
					fireDisconnected(socketException.SocketErrorCode, "<" + socketException.ErrorCode.ToString() + "> receiveCallback/EndReceive: " + socketException.Message);
					Disconnect(false); // might cause problems?
				}
			}
			// Size of received data == 0
			if(recv == 0) {
				// Connection shut down
				if(_quit) {
					// After receiving QUIT command from server
					_quit = false;
					fireDisconnected(SocketError.Success, "Disconnected as requested by client");
					Disconnect(false);
				}
				else if(_connected) {
					_quit = false;
					fireDisconnected(SocketError.Success, "Server has closed the connection");
					Disconnect(false);
				}
			} else {
				try {
					// On overflow the whole buffer is dropped; the return still runs the finally
					// block, so receiving continues.
					if(_receiveBuffer.Length + recv > MAXBUFFER) {
						fireError(IrcError.ReceiveBufferOverflow, (_receiveBuffer.Length + recv).ToString(), "", null, "");
						_receiveBuffer = "";
						return;
					}

					// Add received data to buffer and convert carriage returns to ASCII 10 (LFs)
					string receivedText = Strings.GetEncodedString(_sockReceiveBuffer, 0, recv);
					// CR and LF both become LF and runs collapse, so "PING x\r\n" becomes "PING
					// x\n". A CR ending one chunk with its LF starting the next leaves an empty
					// line, which the loop below skips.
					receivedText = receivedText.Replace(Convert.ToChar(13), Convert.ToChar(10)); // Convert CRs to LFs

					// Convert empty lines to '\n'
					string doubleLineFeed = '\n'.ToString() + '\n'.ToString();
					while(receivedText.IndexOf(doubleLineFeed) >= 0)
						receivedText = receivedText.Replace(doubleLineFeed, '\n'.ToString());

					_receiveBuffer += receivedText;

					// Any complete messages?
					int terminatorPos = -1;
					// Only complete lines are handled; text after the last LF stays buffered for
					// the next receive.
					while((terminatorPos = _receiveBuffer.IndexOf('\n')) >= 0) {
						// Complete message received
						string line = String.Empty;
						if(terminatorPos > 0) line = _receiveBuffer.Substring(0, terminatorPos);
						_receiveBuffer = _receiveBuffer.Remove(0, terminatorPos + 1);
						// Empty lines are removed from the buffer but never dispatched.
						if(terminatorPos > 0) handleEvent(line);
					}
				} finally {
						// Start receiving again
                        lock (_socketSync) {
                            // Re-armed even after a handling error, so one bad line doesn't stop
                            // reception.
                            if (_sock != null && _sock.Connected) {
                                try {
                                    _sock.BeginReceive(_sockReceiveBuffer, 0, RECEIVEBUFFERSIZE, SocketFlags.None, new AsyncCallback(receiveCallback), null);
                                } catch (SocketException receiveSocketException) {
                                    fireError(IrcError.SocketError, receiveSocketException.ErrorCode.ToString(), receiveSocketException.Message, receiveSocketException, "");
                                    if (receiveSocketException.SocketErrorCode == SocketError.ConnectionAborted || receiveSocketException.SocketErrorCode == SocketError.Shutdown) {
                                        fireDisconnected(receiveSocketException.SocketErrorCode, "<" + receiveSocketException.ErrorCode.ToString() + "> receiveCallback/BeginReceive: " + receiveSocketException.Message);
                                        Disconnect(false); // might cause problems?
                                    }
                                }
                            }
                        }
				}
			}
		}

        private void parseMessage(string rawtext) {
            _messagePrefix = "";
			_messageCommand = "";
			_messageTokenLine = "";
			_messageParamString = "";
			_messageTokens.Clear();

			// ":" and command detection
			if(rawtext.StartsWith(":")) {
                // The prefix is stored without its colon; lines without a prefix are attributed to
                // the server address.
                _messagePrefix = rawtext.Substring(1, rawtext.IndexOf(' ') - 1);
                rawtext = rawtext.Remove(0, rawtext.IndexOf(' ') + 1); // remove prefix and space
            } else
                _messagePrefix = _serverAddress;

            // A line with no space after the command throws here, and handleEvent reports it as
            // ParsingException. Upper-casing lets lower-case commands reach the switch.
            _messageCommand = rawtext.Substring(0, rawtext.IndexOf(' ')).ToUpper(); // to make server-send-stupidly-incorrect-valid-command work

			// Test if this message is in the numeric command format [:server.address.com] <Num> <TOK1: TOK2>
			int messageCmdInt;
			// Non-numeric commands give the numeric value 0.
			try { messageCmdInt = UInt16.Parse(_messageCommand); } catch { messageCmdInt = 0; };
			_messageNumeric = (Numerics)((messageCmdInt >= 0) ? messageCmdInt : 0);

			// Tokenize message
			_messageTokenLine = rawtext;
            _messageText = "";

			// Filter out PING's, since command and text are the same
			if(_messageTokenLine.StartsWith("PING")) _messageText = "";

			// Token 0 is the command, and the text after the first " :" is one token. Example:
			// ":n!u@h PRIVMSG #c :hi there" gives tokens PRIVMSG, #c, "hi there" and text "hi
			// there".
			if(_messageTokenLine.IndexOf(" :") >= 0) {
				// Message contains text part
				string[] messageParts = _messageTokenLine.Split(new string[] { " :" }, 2, StringSplitOptions.None);
				// At most 250 pieces; the 250th keeps the rest of the line.
				_messageTokens.AddRange(messageParts[0].Split(new char[] { ' ' }, 250, StringSplitOptions.RemoveEmptyEntries));
				if(messageParts.Length > 1) {
					_messageTokens.Add(messageParts[1]);
					_messageText = messageParts[1];
				}
			} else
				_messageTokens.AddRange(_messageTokenLine.Split(new char[] { ' ' }, 250, StringSplitOptions.RemoveEmptyEntries));

			_messageParamString = Strings.GetTokens(_messageTokenLine, 2, ' ');
			if(_messageParamString.StartsWith(" :")) _messageParamString = _messageParamString.Remove(0, 2);
			_messageParamString = _messageParamString.TrimStart(new char[] { ' ' });
        }
		/// <summary>Handles all events from the server.</summary>
		/// <param name="rawtext">The message sent by the server.</param>
		private void handleEvent(string rawtext) {
			// Parsing and dispatch are guarded separately, so a parse failure is reported and the
			// switch below still runs on whatever fields were set.
			try {
				// Raw log
				if(!string.IsNullOrEmpty(_debugLogFileName))
					_debugLogFile.WriteLine("[" + String.Format("{0:T}", DateTime.Now) + "] <-- " + rawtext);

				fireRawReceive(rawtext);

				parseMessage(rawtext);

				fireIrcEvent(rawtext, _messagePrefix, _messageCommand, _messageNumeric, _messageTokens, _messageText, _messageParamString);
			}
			catch(Exception e) {
				fireError(IrcError.ParsingException, rawtext, e.Message, e, rawtext);
			}
			try {
				bool isUnknownEvent = true;

				switch(_messageCommand) {
					case "PING":	// Server request ping
						// Echoes the server's token back with a leading colon.
						Pong(":" + _messageTokens[1]);
						isUnknownEvent = false;
						break;
					case "PONG":	// Pong response (after received from client pong) Lag detecting!
						try {
							// Handle an incoming ping response
							long pingTime = Int64.Parse(_messageTokens[2]);
							lock(_pingTimerSync) {
								_lastPingUnreturned = 0;
								_lastPingReceived = pingTime;
								_lag = (int)(DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond - pingTime / TimeSpan.TicksPerMillisecond);
								fireLagCheck(_lag);
							}
						} catch {
							// Ping reply contained invalid ping identify data, reset the lag
							_lag = 0;
							fireLagCheck(_lag);
						}
						isUnknownEvent = false;
						break;
					case "JOIN":	// user join channel / bot join channel
						fireUserJoin(_messagePrefix, _messageTokens[1]);
						isUnknownEvent = false;
						break;
					case "PART":	// user leave channel / me leave channel
						fireUserPart(_messagePrefix, _messageTokens[1], (_messageTokens.Count > 2) ? _messageTokens[2] : "");
						isUnknownEvent = false;
						break;
					case "KICK":		// User is kicked from channel
						fireUserKick(_messagePrefix, _messageTokens[1], _messageTokens[2], (_messageTokens.Count > 3) ? _messageTokens[3] : "");
						isUnknownEvent = false;
						break;
					case "NICK":
						fireNickChange(_messagePrefix, _messageTokens[1]);
						// Our own nick is tracked only when the prefix's short nick equals the
						// current one.
						if(Nick.ExtractShort(_messagePrefix) == _nickName)
							_nickName = _messageTokens[1]; // Change to new requested nick
						isUnknownEvent = false;
						break;
					case "MODE":
						if(IsChannel(_messageTokens[1])) {
							// New (user) channel modes
							List<ModeParam> modeParams = new List<ModeParam>();
							char modifier = '+';
							// Each mode letter takes the most recent + or -; e.g. "+o-v" gives +o
							// and -v.
							foreach(char modeChar in _messageTokens[2]) {
								if(modeChar == '+' || modeChar == '-') modifier = modeChar;
								else modeParams.Add(new ModeParam(modifier, modeChar, ""));
							}
							// Parameters are handed out in order to the modes isupport says take
							// one: "+ov a b" gives o→a and v→b.
							if(_messageTokens.Count > 3) {
								int i = 3;
								foreach(ModeParam mode in modeParams) {
									if(isupport.ModeHasParams(mode.modifier, mode.mode))
										mode.param = _messageTokens[i++];
								}
							}
							fireChannelMode(_messagePrefix, _messageTokens[1], modeParams);
						} else {
							// New user modes
							List<ModeParam> modeParams = new List<ModeParam>();
							char modifier = '+';
							foreach(char modeChar in _messageTokens[2]) {
								if(modeChar == '+' || modeChar == '-') modifier = modeChar;
								else modeParams.Add(new ModeParam(modifier, modeChar, ""));
							}
							// User modes carry no parameters here.
							fireOwnMode(modeParams);
						}
						isUnknownEvent = false;
						break;
					case "QUIT":
						fireUserQuit(_messagePrefix, _messageTokens[1]);
						isUnknownEvent = false;
						break;
					case "TOPIC":
						fireTopicChanged(_messagePrefix, _messageTokens[1], _messageTokens[2]);
						isUnknownEvent = false;
						break;
					case "PRIVMSG":
						{
							string message = _messageTokens[2];
							if(IsChannel(_messageTokens[1])) {
								// Channel message
								if(message.StartsWith(((char)1).ToString())) {
									// Action or CTCP message
									if(message.StartsWith("\u0001ACTION")) {
										// "\x01ACTION " is eight characters; the closing \x01 is
										// optional and dropped when present: "\x01ACTION
										// waves\x01" gives "waves".
										if(message[message.Length - 1] == 1)
											fireChannelAction(message.Substring(8, message.Length - 9), _messagePrefix, _messageTokens[1]);
										else
											fireChannelAction(message.Substring(8, message.Length - 8), _messagePrefix, _messageTokens[1]);
									}
									else {
										// Strips the leading and the optional trailing \x01 around
										// the CTCP text.
										if(message[message.Length - 1] == 1)
											fireChannelCtcp(message.Substring(1, message.Length - 2), _messagePrefix, _messageTokens[1]);
										else
											fireChannelCtcp(message.Substring(1, message.Length - 1), _messagePrefix, _messageTokens[1]);
									}
								}
								else {
									// Normal message
									fireChannelMessage(message, _messagePrefix, _messageTokens[1]);
								}
							}
							else {
								// Private message
								if(message.StartsWith(((char)1).ToString())) {
									// Action or CTCP message
									if(message.StartsWith("\u0001ACTION")) {
										if(message[message.Length - 1] == 1)
											fireQueryAction(message.Substring(8, message.Length - 9), _messagePrefix);
										else
											fireQueryAction(message.Substring(8, message.Length - 8), _messagePrefix);
									}
									else {
										if(message[message.Length - 1] == 1)
											fireQueryCtcp(message.Substring(1, message.Length - 2), _messagePrefix);
										else
											fireQueryCtcp(message.Substring(1, message.Length - 1), _messagePrefix);
									}
								}
								else {
									// Normal message
									fireQueryMessage(message, _messagePrefix);
									// Auth replies count only while joins wait on auth, channels
									// are queued and the sender is AuthTarget. Success joins;
									// failure joins only with AuthJoinOnError.
									if(_autoAuth && AuthJoinDelay && AutoJoinChannels.Count > 0 && AuthTarget == Nick.ExtractShort(_messagePrefix)) {
										if(isMessageMatch(AuthSuccessMessages, message)) {
											fireAuthFinished(true);
											AutoJoin();
										} else if(isMessageMatch(AuthErrorMessages, message)) {
											fireAuthFinished(false);
											if(AuthJoinOnError) AutoJoin();
										}
									}
								}
							}
						}
						isUnknownEvent = false;
						break;
					case "NOTICE":
						{
							string notice = _messageTokens[2];
							if(IsChannel(_messageTokens[1])) {
								// Channel notice
								fireChannelNotice(notice, _messagePrefix, _messageTokens[1]);
							}
							else {
								// Private notice
								if(notice.StartsWith(((char)1).ToString())) {
									if(notice[notice.Length - 1] == 1)
										fireCtcpReply(notice.Substring(1, notice.Length - 2), _messagePrefix);
									else
										fireCtcpReply(notice.Substring(1, notice.Length - 1), _messagePrefix);
								}
								else {
									// Normal notice
									fireQueryNotice(notice, _messagePrefix);
									if(_autoAuth && AuthJoinDelay && AutoJoinChannels.Count > 0 && AuthTarget == Nick.ExtractShort(_messagePrefix)) {
										if(isMessageMatch(AuthSuccessMessages, notice)) {
											fireAuthFinished(true);
											AutoJoin();
										} else if(isMessageMatch(AuthErrorMessages, notice)) {
											fireAuthFinished(false);
											if(AuthJoinOnError) AutoJoin();
										}
									}
								}
							}
						}
						isUnknownEvent = false;
						break;
					case "INVITE":
						if(_inviteEvent != null) {
							_inviteEvent(this, new IrcJoinEventArgs(_messagePrefix, _messageTokens[2]));
						}
						isUnknownEvent = false;
						break;
					case "ERROR":
						if(_serverErrorMessageEvent != null) {
							_serverErrorMessageEvent(this, new IrcMessageEventArgs(_messageTokens[1]));
						}
						isUnknownEvent = false;
						break;

				}

				// Server settings have been received, the session is ready
				if(_receivedSupportNumeric && _messageNumeric != Numerics.RPL_ISUPPORT) {
					_receivedSupportNumeric = false;
					fireConnectStateChanged(ConnectState.Ready, "");

					if(_autoAuth) SendMessage(_authTarget, _authMessage);

					try {
						// A missing or non-numeric target limit leaves _maxTargets unchanged.
						_maxTargets = Convert.ToInt32(isupport.GetParamValue(iSupport.Parameters.MaxTargets.ToString()));
					} catch { }

					// && binds tighter than ||: joins when channels are queued and auth doesn't
					// delay joining, or whenever auto-auth is off.
					if(AutoJoinChannels.Count > 0 && !AuthJoinDelay || !_autoAuth) AutoJoin();

					// Start lag checking and antiflood timers
					_lag = 0;
					_lastPingSent = 0;
					_lastPingReceived = 0;
					_lastPingUnreturned = 0;
					_pingTimer.Enabled = true;
					fireLagCheck(0);
					_messageTimer.Enabled = true;
				}

				// Commands handled by the switch skip numeric handling; unhandled non-numeric
				// commands are reported right away.
				if(!isUnknownEvent) return;

				if(_messageNumeric == Numerics.None) {
					fireUnhandledIrcEvent(rawtext, _messagePrefix, _messageCommand, _messageNumeric, _messageTokens, _messageText, _messageParamString);
					return;
				}

				// Custom connection session construction, don't know if we're completely in a connected
				// state until we see "003" and "004" numerics which all servers might not send

				// "Ready to send commands"
				// _serverName actually isn't needed since GetHostEntry includes it in addressList.Aliases[0],
				// but since it wasn't documented at the time of coding I still use it in case it's not precise
				// (which might result in a client not being able to register unless the endpoint wasn't added as
				// an allowed endpoint for the client).
				if(_messageNumeric == Numerics.RPL_WELCOME) {
					// Token 1 of 001 is the nick the server registered, which may differ from the
					// one requested.
					_nickName = _messageTokens[1];
					_serverName = _messagePrefix;

					fireConnectStateChanged(ConnectState.CanSendCommands, "");

					SendRaw("TIME");
				}
				// Server settings numeric
				else if(_messageNumeric == Numerics.RPL_ISUPPORT) {
					string isupportStr = "";

					// Might contain more than one numerics of a kind
					int i = 2;
					for(; i < (_messageTokens.Count - 2); i++)
						isupportStr += _messageTokens[i] + " ";
					// The last parameter is always the one before the text part
					isupportStr += _messageTokens[i];

					isupport.Parse(isupportStr);

					// Set default (temp) values according to ISUPPORT numeric
					string tmpMaxChannels = isupport.GetParamValue(iSupport.Parameters.MaxChannels.ToString());
					// Empty values keep the field defaults or the value from an earlier 005 line.
					if(tmpMaxChannels != "")
						_maxChannels = Convert.ToInt32(tmpMaxChannels);
					string tmpMaxModes = isupport.GetParamValue(iSupport.Parameters.Modes.ToString());
					if(tmpMaxModes != "")
						_maxModes = Convert.ToInt32(tmpMaxModes);
					string tmpMaxNickLength = isupport.GetParamValue(iSupport.Parameters.NickLen.ToString());
					if(tmpMaxNickLength != "")
						_maxNickLength = Convert.ToInt32(tmpMaxNickLength);

					_receivedSupportNumeric = true;

					isUnknownEvent = false;
				}
				// Add the names to the list
				else if(_messageNumeric == Numerics.RPL_NAMREPLY) {
					isUnknownEvent = false;
					// Names gather in one list across NAMREPLY lines until the next ENDOFNAMES,
					// whatever channel they belong to.
					_namesList.AddRange(_messageTokens[4].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
				}
				// End of names list
				else if(_messageNumeric == Numerics.RPL_ENDOFNAMES) {
					isUnknownEvent = false;
					string[] theNames = new string[_namesList.Count];
					_namesList.CopyTo(theNames, 0);

					fireNames(_messageTokens[2], theNames);

					// Cleared after firing so the next reply starts empty.
					_namesList.Clear();
				}
				// Topic is set, tokens are channel and topic
				else if(_messageNumeric == Numerics.RPL_TOPIC) {
					isUnknownEvent = false;
					fireTopic(_messageTokens[2], _messageTokens[3]);
				}
				// Topic time and date
				else if(_messageNumeric == Numerics.RPL_TOPICWHOTIME) {
					isUnknownEvent = false;
					long topicTime = 0;
					// Token 4 is Unix seconds; an unparsable value is reported as the current UTC
					// time.
					if(Int64.TryParse(_messageTokens[4], out topicTime))
						fireTopicWhoTime(_messageTokens[2], _messageTokens[3], Unix.UnixToDateTime(topicTime));
					else
						fireTopicWhoTime(_messageTokens[2], _messageTokens[3], DateTime.UtcNow);
				}
				// Channel modes
				else if(_messageNumeric == Numerics.RPL_CHANNELMODEIS) {
					isUnknownEvent = false;
					// "+nt" becomes "nt"; mode parameters after token 3 are not passed on.
					string modes = _messageTokens[3].Replace("+", "");
					if(modes != String.Empty) fireChannelModes(_messageTokens[2], modes);
				}
				// The message of the day
				else if(_messageNumeric == Numerics.RPL_MOTD) {
					isUnknownEvent = false;
				} else if(_messageNumeric == Numerics.RPL_WHOISHELPER) {
					isUnknownEvent = false;
					fireWhoisReply(_messageTokens[2], "Helper", _messageTokens[2] + " " + _messageTokens[3]);
				} else if(_messageNumeric == Numerics.RPL_WHOISUSER) { // [User] is [user@ip] *
					isUnknownEvent = false;
					fireWhoisReply(_messageTokens[2], "Host", _messageTokens[4]);
					fireWhoisReply(_messageTokens[2], "Username", _messageTokens[3]);
					fireWhoisReply(_messageTokens[2], "Real name", _messageTokens[6]);
				} else if(_messageNumeric == Numerics.RPL_WHOISSERVER) { // [User] is connected on [IP address] ([Location])
					isUnknownEvent = false;
					fireWhoisReply(_messageTokens[2], "Server", string.Format("{0} ({1})", _messageTokens[3], _messageTokens[4]));
				} else if(_messageNumeric == Numerics.RPL_WHOISOPERATOR) { // [User] [is an] IRC Operator o
					isUnknownEvent = false;
					fireWhoisReply(_messageTokens[2], "Network role", _messageTokens[2] + " " + _messageTokens[3]);
				} else if(_messageNumeric == Numerics.RPL_WHOISIDLE) { // [User] has been idle [Duration] and connected since [Idle since]
					isUnknownEvent = false;
					double idleTime = 0;
					// Token 3 is idle seconds, token 4 the Unix sign-on time; either is skipped
					// when it doesn't parse.
					if(double.TryParse(_messageTokens[3], out idleTime))
						fireWhoisReply(_messageTokens[2], "Idle", Text.GetDurationText(TimeSpan.FromSeconds(idleTime)));
					long unixTime = 0;
					if(long.TryParse(_messageTokens[4], out unixTime)) {
						var connectedTime = Unix.UnixToDateTime(unixTime);
						fireWhoisReply(_messageTokens[2], "Connected", connectedTime.ToShortDateString() + " - " + connectedTime.ToLongTimeString());
					}
				} else if(_messageNumeric == Numerics.RPL_ENDOFWHOIS) { // End of WHOIS list.
					isUnknownEvent = false;
					fireWhoisReply(_messageTokens[2], _messageTokens[2], _messageTokens[3]);
				} else if(_messageNumeric == Numerics.RPL_WHOISINFO) { // is * [Additional info]
					isUnknownEvent = false;
					fireWhoisReply(_messageTokens[2], "Information", _messageTokens[3]);
				} else if(_messageNumeric == Numerics.RPL_WHOISAUTH) { // [Username] is auth as [Account name]
					isUnknownEvent = false;
					fireWhoisReply(_messageTokens[2], "Authentication", _messageTokens[2] + " " + _messageTokens[4] + " " + _messageTokens[3]);
				} else if(_messageNumeric == Numerics.RPL_WHOISCHANNELS) { // [Username] is on channels *
					isUnknownEvent = false;
					fireWhoisReply(_messageTokens[2], "Channels", _messageTokens[3]);
				} else if(_messageNumeric == Numerics.RPL_WHOISMODES) { // [username] has these user modes: o
					isUnknownEvent = false;
					fireWhoisReply(_messageTokens[2], "Modes", _messageTokens[3]);
				} else if(_messageNumeric == Numerics.RPL_WHOISREALHOST) { // [username] is connecting from [host]
					isUnknownEvent = false;
					fireWhoisReply(_messageTokens[2], "Real host", _messageTokens[3]);
				} else if(_messageNumeric == Numerics.ERR_NICKNAMEINUSE) { // Nickname is already in use
					fireNickInUse(_messageTokens[2]);
					isUnknownEvent = false;
				} else if(_messageNumeric == Numerics.RPL_TIME) {
					// Friendly Freenode implementations at least gives us the time as a ctime:
					// "the host" :Sun Jan 27 05:39:57 2008 +00:00
					// Hybrid8 style "the host" :Sunday January 27 2008 -- 05:41 +00:00
					// Recommended by RFC 1459 but who's using it?"
					// [date via asctime()] "/" [time zone in military terms]

					// We'll pick up the time zone part which is in a +/-00:00 format no matter what,
					// this is our time zone correction.
					try {
						int timezone = 0;
						// Takes the last six characters, e.g. "+01:00"; only the sign and hours
						// are read, so "-05:30" gives -5. Text shorter than six characters throws
						// and the catch ignores it.
						string timestr = _messageText.Substring(_messageText.Length - 6);
						if(timestr.StartsWith("+", StringComparison.InvariantCultureIgnoreCase) || timestr.StartsWith("-", StringComparison.InvariantCultureIgnoreCase)) {
							if(int.TryParse(timestr.Substring(0, 3), out timezone)) {
								_serverTimeZoneOffset = timezone;
								// The offset updates on every reply, but the event fires and the
								// numeric counts as handled only the first time per connection;
								// Disconnect resets the flag.
								if(!_timeZoneReceived) {
									_timeZoneReceived = true;
									isUnknownEvent = false;
									fireServerTimeZone(_serverTimeZoneOffset);
								}
							}
						}
					} catch { }
				}

				if(isUnknownEvent)
					fireUnhandledIrcEvent(rawtext, _messagePrefix, _messageCommand, _messageNumeric, _messageTokens, _messageText, _messageParamString);
			}
			catch(Exception e) {
				fireError(IrcError.EventException, _messageCommand, e.Message, e, rawtext);
			}
		}
		#endregion

        #region Static Methods
        /// <summary>Converts a DateTime object from one time zone to another</summary>
        /// <param name="sourceDate">Dastetime you'd like to convert</param>
        /// <param name="sourceUtcOffset">The current source UTC offset</param>
        /// <param name="targetUtcOffset">The target UTC offset</param>
        /// <returns>DateTime with the time difference between the source and target time zone applied</returns>
        public static DateTime ConvertDateTime2AnotherTimezone(DateTime sourceDate, int sourceUtcOffset, int targetUtcOffset) {
            // Offsets are whole hours. Example: 12:00 at +2 converted to -5 gives 10:00 UTC, then
            // 05:00.
            DateTime sourceDateUTC = sourceDate.AddHours(-sourceUtcOffset);
            DateTime targetDate = sourceDateUTC.AddHours(targetUtcOffset);
            return targetDate;
        }

        /// <summary>
        /// Joins a list of strings with a specified separator.
        /// Used to bulk a list of channel names.
        /// </summary>
        /// <param name="strings">Array of strings to bulk into string lists</param>
        /// <param name="separator">Character to use when joining strings</param>
        /// <param name="maxPerLine">Maximum allows strings of <paramref name="strings"/> to join per bulked string</param>
        /// <param name="maxLines">Maximum amount of bulked strings that are allowed to join. Limiting component preventing infinite loops.</param>
        /// <returns>String array with joined/bulked strings of <paramref name="strings"/>, each of which a maximum of <paramref name="maxPerLine"/> strings long and a max amount of array elements per <paramref name="maxLines"/></returns>
        public static string[] ListToBulkStringList(string[] strings, string separator, int maxPerLine, int maxLines) {
            List<string> res = new List<string>();
            res.Add("");

            // Example: ["a","b","c"], ",", 2, 10 gives ["a,b","c"]. Strings beyond maxLines lines
            // are dropped; empty input gives [""].
            int resPos = 0, joinPos = 0;
            foreach(string str in strings) {
                if(joinPos == maxPerLine) {
                    joinPos = 0;
                    if(resPos + 1 >= maxLines) break;
                    res.Add("");
                    resPos++;
                }
                res[resPos] = res[resPos] + (joinPos > 0 ? separator : "") + str;
                joinPos++;
            }
            return res.ToArray();
        }
        #endregion

		#region Public Methods
        /// <summary>Execute a received IRC message locally.</summary>
        /// <param name="receiveData">The IRC message received from the remote system and sent from the management client.</param>
        /// <remarks>Use in conjunction with <a href="IrcSession.html#Simulation">IrcSession.Simulation</a> = True and <a href="IrcSession.html#SimulateSend">SimulateSend event</a>.</remarks>
        public void SimulateReceive(String receiveData) {
            // Runs the full handling path, including any replies sent through SendRaw.
            handleEvent(receiveData);
        }

		/// <summary>Connect to the first IRC server in the list.</summary>
		public void Connect() {
			// Simulation skips the state check and all socket work.
			if(_simulation) {
				simulateConnect();
				return;
			}
			// Any state other than Disconnected returns without doing anything.
			if(_connectionState != ConnectState.Disconnected)
				return;

			_receiveBuffer = "";

			// Create socket for communication
			lock (_socketSync) {
				_sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				// Non-blocking; connecting and receiving are driven by the BeginConnect and
				// BeginReceive callbacks.
				_sock.Blocking = false;
				_sock.SendTimeout = 1000;
				_sock.ReceiveTimeout = IrcSession.RECEIVETIMEOUT; // only used outside async calls
				_sock.LingerState = new LingerOption(false, 0);
			}

			_receivedSupportNumeric = false;
			_connectIp = IPAddress.None;

			_charactersSent = 0;
			isupport.Clear();

			// Optionally bind to a specific address, must be used if multiple network interfaces
			// exists (LAN, WAN and/or ADSL) (..and/or QTH3 and the Death Star!)

			// Check if valid IP and bind to IP
			if(_bindToHost != "") {
				IPAddress bindIp = null;
				// Either an IP address or a host name
				try {
					bindIp = IPAddress.Parse(_bindToHost);
				} catch {
					// Not an IP address
					try {
						fireConnectStateChanged(ConnectState.ResolvingBindHost, _bindToHost);
						IPHostEntry ipBindEntry = Dns.GetHostEntry(_bindToHost);
						// Takes the first resolved address, whatever its family.
						bindIp = ipBindEntry.AddressList[0];
						fireConnectStateChanged(ConnectState.BindHostResolved, bindIp.ToString());
					} catch(Exception e) {
						fireError(IrcError.BindHostResolveFailed, _bindToHost, e.Message, e, "");
						fireConnectStateChanged(ConnectState.UsingDefaultInterface, "");
					}
				}
				// Change bind IP based on resolve attempt
				try {
					if(bindIp != null) {
						fireConnectStateChanged(ConnectState.BindingInterface, bindIp.ToString());
						IPEndPoint bindEp = new IPEndPoint(bindIp, 0);
						lock(_socketSync)
							_sock.Bind(bindEp);
						fireConnectStateChanged(ConnectState.InterfaceBound, bindIp.ToString());
					}
				} catch(Exception e) {
					fireError(IrcError.BindFailed, _bindToHost, e.Message, e, "");
					fireConnectStateChanged(ConnectState.UsingDefaultInterface, "");
				}

			} else {
				// Use default address / interface
				lock(_socketSync)
					_sock.Bind(new IPEndPoint(IPAddress.Any, 0));
				// Port 0 lets the operating system choose the local port.
				fireConnectStateChanged(ConnectState.UsingDefaultInterface, "");
			}



			// Check if valid IP, else resolve to IP
			try {
				_serverAddress = Servers[0].Address;
				// An IP literal skips DNS; otherwise the first IPv4 result is used, since the
				// socket is IPv4 only.
				_connectIp = IPAddress.Parse(_serverAddress);
			} catch {
				// Not an IP address
				try {
					fireConnectStateChanged(ConnectState.ResolvingDns, Servers[0].Address);
					// Dns.GetHostEntry blocks the calling thread until resolution finishes.
					IPHostEntry ipEntry = Dns.GetHostEntry(Servers[0].Address);
					bool found = false;
					foreach(IPAddress theIp in ipEntry.AddressList) {
						if(theIp.AddressFamily == AddressFamily.InterNetwork) {
							_connectIp = theIp;
							fireConnectStateChanged(ConnectState.DnsResolved, _serverAddress);
							found = true;
							break;
						}
					}
					if(!found)
						throw new Exception("No IPv4 host found in resolve list");
				} catch(Exception e) {
					fireError(IrcError.DnsResolveFailed, Servers[0].Address, e.Message, e, "");
				}
			}

			// Try to connect
			if(_connectIp == null || _connectIp == IPAddress.None) {
				lock(_socketSync) {
					_sock.Close();
					_sock = null;
				}
				fireDisconnected(SocketError.HostNotFound, "Connect: no address for " + Servers[0].Address);
				return;
			}
			IPEndPoint ep = new IPEndPoint(_connectIp, Servers[0].Port);
			try {
				fireConnectStateChanged(ConnectState.Connecting, _serverAddress + ":" + Servers[0].Port.ToString());
				// Async connect
				lock(_socketSync)
					_sock.BeginConnect(ep, connectionCallback, ConnectState.Connecting);
			} catch(SocketException exception) {
				_connected = false;
				fireError(IrcError.ConnectFailed, _serverAddress, exception.Message, exception, "");
				fireDisconnected(exception.SocketErrorCode, "Connect: " + exception.Message);
			}
		}

		/// <summary>Disconnect from the current IRC server.</summary>
		/// <param name="notification">Notify client applications with Disconnected event? Defaults to True.</param>
		public void Disconnect(bool notification) {
			// Timers stop first so no ping or queued message targets a closing socket.
			_pingTimer.Enabled = false;
			_messageTimer.Enabled = false;

			_connected = false;
			_lag = 0;
			_charactersSent = 0;
			// A reconnect reports its time zone again.
			_timeZoneReceived = false;

			if(!_simulation) {
				lock(_socketSync) {
					// Sending is shut down first and pending input drained until Receive returns
					// 0, letting queued data leave before the socket closes.
					if(_sock != null && _sock.Connected) {
						// Shutdown pending send operations
						_sock.Shutdown(SocketShutdown.Send);
						// Wait for socket to finish sending by attempting to receive pending packets
						// Note: We can't use SocketFlags.Partial or remote socket will throw connection
						// reset exceptions (http://msdn2.microsoft.com/library/632604ty.aspx)
						try {
							while(_sock.Receive(_sockReceiveBuffer, 0, RECEIVEBUFFERSIZE, SocketFlags.None) > 0) ;
							if(_sock.Connected) _sock.Disconnect(false);
						} catch { }
					}
					// Finish sockets
					if(_sock != null) _sock.Close();
					// Reset state
					_sock = null;
				}
			}

			if(notification)
				fireDisconnected(SocketError.Success, "Disconnect requested by client");

			// Start auto-reconnect thread
			if(_autoReconnect) {
				// Allows at most two reconnection threads; each thread increments the counter
				// itself once it starts.
				if(Interlocked.Read(ref _reconnectionThreadsActive) > 1) {
					fireError(IrcError.ConnectFailed, "AutoReconnect", "[Disconnect] Cannot auto-reconnect, already two connect threads running!", null, "");
				} else {

					_reconnectionThread = new Thread(() => {
						Interlocked.Increment(ref _reconnectionThreadsActive);
						// The delay runs on the new thread, so Disconnect returns immediately.
						Thread.Sleep(_autoReconnectDelay);
						fireReconnecting();
						Connect();
						Interlocked.Decrement(ref _reconnectionThreadsActive);
					});
					_reconnectionThread.Name = "IrcSession reconnection";
					_reconnectionThread.Start();
				}
			}
		}

		/// <summary>Wrapper for query messages.</summary>
		/// <param name="target">Nick or channel to send the message to.</param>
		/// <param name="message">Text message.</param>
		/// <remarks>Uses StringCollection constraints, uses default size exception action (private message length only).</remarks>
		public void SendMessage(string target, string message) {
			SendMessage(target, message, SizeExceededAction);
		}

		/// <summary>Sends a message to target.</summary>
		/// <param name="target">Nick or channel to send the message to.</param>
		/// <param name="message">Text message.</param>
		/// <param name="sizeExceededAction">Action to take in case the length of the message exceeds the maximum allowed message length.</param>
		/// <remarks>Uses StringCollection constraints.</remarks>
		public void SendMessage(string target, string message, SizeExceededActions sizeExceededAction) {
			if(!_connected) return;	// Send method must not be called before being connected.
			string raw = "";
			// Nick targets are reduced to their short form; channel names pass through unchanged.
			if(!IsChannel(target)) target = Nick.ExtractShort(target);
			raw = "PRIVMSG " + target + " :";
			int prefixLength = raw.Length;
			raw += message;
			if(sizeExceededAction == SizeExceededActions.None) {
				SendRaw(raw);
			} else if(sizeExceededAction == SizeExceededActions.Cut) {
				// Lines of MaxMessageLength or more are cut to MaxMessageLength - 1 characters,
				// prefix included.
				if(raw.Length >= MaxMessageLength)
					SendRaw(raw.Substring(0, MaxMessageLength - 1));
				else
					SendRaw(raw);
			} else if(sizeExceededAction == SizeExceededActions.Split) {
				if(raw.Length >= MaxMessageLength) {
					while(raw.Length >= MaxMessageLength) {
						// Each chunk is MaxMessageLength - 1 characters and carries that length
						// minus prefixLength of message. Example: limit 20 with "PRIVMSG #c :"
						// (12) sends 7 message characters per chunk. Requires prefixLength below
						// MaxMessageLength - 1.
						SendRaw(raw.Substring(0, MaxMessageLength - 1));
						message = message.Remove(0, MaxMessageLength - 1 - prefixLength);
						// The rebuilt prefix equals the original, so prefixLength stays valid on
						// each pass.
						raw = string.Format("PRIVMSG {0} :{1}", target, message);
					}
					if(message.Length >= 0) SendRaw(raw);
				} else
					SendRaw(raw);
			}
		}

		/// <summary>Sends a message action to and chat-window where to sender sees "* Botnick Message"</summary>
		/// <param name="target">Nick or channel to send the message to.</param>
		/// <param name="message">Text message.</param>
		/// <remarks>Uses StringCollection constraints, uses default size exception action (private message length only).</remarks>
		public void SendMessageAction(string target, string message) {
			SendMessageAction(target, message, SizeExceededAction);
		}
		/// <summary>Sends a message action to and chat-window where to sender sees "* Botnick message"</summary>
		/// <param name="target">Nick or channel to send the message to.</param>
		/// <param name="message">Text message.</param>
		/// <param name="sizeExceededAction">Action to take in case the length of the message exceeds the maximum allowed message length.</param>
		/// <remarks>Uses StringCollection constraints.</remarks>
		public void SendMessageAction(string target, string message, SizeExceededActions sizeExceededAction) {
			if(!_connected) return;	// Send method must not be called before being connected.
			string raw = "";

			if(!IsChannel(target)) target = Nick.ExtractShort(target);
			raw = "PRIVMSG " + target + " :" + ((char)1) + "ACTION ";

			// Length of message NOT including end delimiters and message
			int prefixLength = raw.Length;
			raw = raw + message + ((char)1); // Append message and end delimiter to command

			if(sizeExceededAction == SizeExceededActions.None) {
				SendRaw(raw);
			} else if(sizeExceededAction == SizeExceededActions.Cut) {
				if(raw.Length >= MaxMessageLength)
					SendRaw(raw.Substring(0, MaxMessageLength - 1));
				else
					SendRaw(raw);
			} else if(sizeExceededAction == SizeExceededActions.Split) {
				if(raw.Length >= MaxMessageLength) {
					// Keep sending the leading part until the rest of the message is short enough
					while(raw.Length >= MaxMessageLength) {
						// MaxMessageLength - 2 plus the closing \x01 keeps each chunk at
						// MaxMessageLength - 1 and every part a complete ACTION; continuations
						// start with a new "\x01ACTION ".
						SendRaw(raw.Substring(0, MaxMessageLength - 2) + ((char)1));
						message = message.Remove(0, MaxMessageLength - 2 - prefixLength);
						raw = "PRIVMSG " + target + " :" + ((char)1) + "ACTION " + message + ((char)1);
					}
					if(message.Length >= 0) SendRaw(raw);
				}
				else
					SendRaw(raw);
			}
		}
		/// <summary>Join one or more channels.</summary>
		/// <param name="channels">The channel to join. Multiple channels can be used with "chans1,chans2,etc" syntax.</param>
		public void Join(string channels) {
			SendRaw("JOIN :" + channels);
		}

		/// <summary>Join one or more channels with a password to the first channel.</summary>
		/// <param name="channels">The channels you want to join</param>
		/// <param name="password">Password to access first channel</param>
		public void Join(string channels, string password) {
			// The password applies to the first channel; the colon makes it the trailing
			// parameter.
			SendRaw("JOIN " + channels + " :" + password);
		}

		/// <summary>Leave one or more channels.</summary>
		/// <param name="channels">The channel(s) to leave, can be multiple channels with "chans1,chans2,etc" syntax.</param>
		public void Part(string channels) {
			SendRaw("PART :" + channels);
		}
		/// <summary>Leave one or more channels.</summary>
		/// <param name="channels">The channel(s) to leave</param>
		/// <param name="partMessage">The message to send to the channel when leaving</param>
		public void Part(string channels, string partMessage) {
			SendRaw("PART " + channels + " :" + partMessage);
		}
		/// <summary>Register as a valid user on an IRC server. Don't use directly.</summary>
		/// <remarks>The <a href="IrcSession.html#Connect">Connect()</a> method calls it implicitly. Make sure to set <a href="IrcSession.html#UserName">UserName</a> and <a href="IrcSession.html#RealName">RealName</a> before connecting.</remarks>
		private void RegisterUser(string username, string realname) {
			// "USER <username> <mode> <unused> :<realname>"
			// mode: 8 = invisible (requested per default as per params above)
			SendRaw("USER " + username + " " + ((uint)(BitModes.Invisible)).ToString() + " * :" + realname);
		}
		/// <summary>Simulates a server ping pong operation. Don't use directly</summary>
		/// <param name="pingparam">Ping string.</param>
		private void Pong(string pingparam) {
			SendRaw("PONG " + pingparam);
		}

		/// <summary>Sends a CTCP reply to target on <paramref name="ctcpCommand"/>. <seealso cref="QueryCtcp"/></summary>
		public void SendCtcpReply(string target, string ctcpCommand, string ctcpMessage) {
			SendRaw("NOTICE " + target + " :" + (char)0x01 + ctcpCommand + " " + ctcpMessage + (char)0x01);
		}
		
		/// <summary>Sends a server ping request.</summary>
		public void Ping(string pingIdentifier) {
			SendRaw(false, "PING " + pingIdentifier);
		}

		/// <summary>Send a channel KICK command</summary>
		/// <param name="nick">Nick to kick from channel</param>
		/// <param name="channel">Channel to kick nick from</param>
		/// <param name="kickMessage">Reason to give user being kicked</param>
		public void Kick(Nick nick, Channel channel, string kickMessage) {
			// Sends the full prefixed channel name and the short nick.
			SendRaw("KICK " + channel.PrefixedName + " " + nick.Short + " :" + kickMessage);
		}
		/// <summary>Send a channel KICK command</summary>
		/// <param name="nick">Nick to kick from channel</param>
		/// <param name="channel">Channel to kick nick from</param>
		/// <param name="kickMessage">Reason to give user being kicked</param>
		public void Kick(Nick nick, string channel, string kickMessage) {
			SendRaw("KICK " + channel + " " + nick.Short + " :" + kickMessage);
		}
		/// <summary>Bans a nick from a channel</summary>
		/// <param name="nick">Nick to ban from channel</param>
		/// <param name="channel">Channel to ban nick from</param>
		/// <remarks>Raises eXirc's <see cref="IrcSession.ChannelMode"/> event</remarks>
		public void BanNick(string nick, string channel) {
			SendRaw("MODE " + channel + " +b " + nick);
		}
		/// <summary>Removes a nick ban from a channel</summary>
		/// <param name="nick">Nick to remove ban on</param>
		/// <param name="channel">Channel to remove ban in</param>
		/// <remarks>Raises eXirc's <see cref="IrcSession.ChannelMode"/> event</remarks>
		public void UnbanNick(string nick, string channel) {
			SendRaw("MODE " + channel + " -b " + nick);
		}
		/// <summary>Wrapper for quitting the network. As per IRC standard does not make eXirc clients auto-reconnect.</summary>
		/// <param name="quitmessage">The message to display to when quitting.</param>
		public void Quit(string quitmessage) {
			Quit(quitmessage, false);
		}

		/// <summary>Sets the bot to connected = false after QUIT command</summary>
		public void Quit(string quitmessage, bool autoReconnect) {
			// Quit(message) passes false, so the session won't reconnect after the server closes
			// the link.
			_autoReconnect = autoReconnect;
			// Marks the coming close as requested, so receiveCallback reports it that way.
			_quit = true;
			SendRaw("QUIT :" + quitmessage);
		}

		/// <summary>Initiate a user info request.</summary>
		public void Whois(string shortNick, bool localWhois) {
			// Repeating the nick as the server argument asks the user's own server, which also
			// returns idle information.
			SendRaw("WHOIS " + shortNick + (localWhois ? " " + shortNick : ""));
		}

		#endregion
		
    }
}
