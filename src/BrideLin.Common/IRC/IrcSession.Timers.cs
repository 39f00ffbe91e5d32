using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Timers;

namespace BrideLin.Common.IRC {
	public partial class IrcSession {
		#region Private Helper Methods
		/// <summary>
		/// Outputs contents of the <seealso cref="_sendQueue"/> to the IRC server.
		/// Note: You must lock <seealso cref="_sendQueueLock"/> before accessing <seealso cref="_sendQueue"/>
		/// </summary>
		private void processSendQueue() {
			lock(_sendQueueLock) {
				// A message is always sent when the window is empty, so one longer than
				// AntifloodCharacters cannot stall the queue.
				while(_sendQueue.Count > 0 && (_charactersSent == 0 || (_charactersSent + _sendQueue.Peek().Length) <= AntifloodCharacters))
					SendRaw(false, _sendQueue.Dequeue());
			}
		}
		/// <summary>Execute ping timer tick (regular interval).</summary>
		private void onPingTimerTick(object sender, EventArgs e) {
			lock(_pingTimerSync) {
				// Stop ping timer if no connection
				if(!_connected || ConnectionState != ConnectState.Ready) {
					_pingTimer.Enabled = false;
					return;
				}
				// If last ping wasn't returned raise lag event as if a null ping was returned
				if(_lastPingReceived != _lastPingSent) {
					// Update lag with last ping unreturned as timestamp
					_lag = (int)(DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond - _lastPingUnreturned / TimeSpan.TicksPerMillisecond);
					fireLagCheck(_lag);
				}
				_lastPingSent = DateTime.UtcNow.Ticks;
				// Kept only when zero, so lag counts from the oldest unanswered ping across
				// repeated misses.
				if(_lastPingUnreturned == 0) _lastPingUnreturned = _lastPingSent;
				Ping(_lastPingSent.ToString());
			}
		}

		/// <summary>Antiflood message timer handling.</summary>
		private void onMessageTimerTick(object sender, EventArgs e) {
			// Integer division, e.g. 500 characters over 10 seconds frees 50 per tick.
			_charactersSent -= AntifloodCharacters / AntifloodSeconds;
			if(_charactersSent < 0) _charactersSent = 0;
			processSendQueue();
		}
		#endregion
	}
}
