/*
 * Holds the connection settings for one IRC server: address, port and an SSL flag, each settable
 * after construction. Constructors fill any value not given with defaults: empty address, port
 * 6667 and SSL off. It is marked Serializable, so its three fields take part in binary
 * serialization.
 */
using System;

namespace BrideLin.Common.IRC
{
    // class IrcServer; represents an irc server
    [Serializable]
    public class IrcServer
    {
        private string  _address;
        /// <summary>
        /// ushort limits the port to 0–65535; 0 is not rejected.
        /// </summary>
        private ushort  _port;
        private bool    _ssl;
        
        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
            }
        }

        public ushort Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
            }
        }

        public bool Ssl
        {
            get
            {
                return _ssl;
            }
            set
            {
                _ssl = value;
            }
        }
        public IrcServer()
        {
            _address    = "";
            // 6667 is the common plaintext IRC port and the default for every constructor that
            // lacks a port.
            _port       = 6667;
            _ssl        = false;
        }

        public IrcServer(string serverAddress)
        {
            _address    = serverAddress;
            _port       = 6667;
            _ssl        = false;
        }

        public IrcServer(string serverAddress, ushort serverPort)
        {
            _address    = serverAddress;
            _port       = serverPort;
            _ssl        = false;
        }

        public IrcServer(string serverAddress, ushort serverPort, bool ssl)
        {
            _address = serverAddress;
            _port = serverPort;
            _ssl = ssl;
        }
    }
}
