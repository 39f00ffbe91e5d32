/*
 * Names numeric IRC server replies by their reply numbers, so a reply's numeric code can be cast
 * to and compared with these members.
 */
namespace BrideLin.Common.IRC
{
    /// <summary>
    /// Numeric IRC server replies; each value is the reply's number.
    /// </summary>
    public enum Numerics
    {
        /// <summary>
        /// None is zero, which makes it the default value of any Numerics field or variable that is
        /// never assigned.
        /// </summary>
        None = 0,
        RPL_WELCOME = 1,
        RPL_ISUPPORT = 5,
        RPL_WHOISHELPER = 310,
        RPL_WHOISUSER = 311,
        RPL_WHOISSERVER = 312,
        RPL_WHOISOPERATOR = 313,
        RPL_WHOISIDLE = 317,
        RPL_ENDOFWHOIS = 318,
        RPL_WHOISCHANNELS = 319,
        RPL_WHOISINFO = 320,
        RPL_CHANNELMODEIS = 324,
        RPL_WHOISAUTH = 330,
        RPL_TOPIC = 332,
        RPL_TOPICWHOTIME = 333,
        RPL_NAMREPLY = 353,
        RPL_ENDOFNAMES = 366,
        RPL_MOTD = 372,
        RPL_WHOISREALHOST = 378,
        RPL_WHOISMODES = 379,
        RPL_TIME = 391,
        ERR_NICKNAMEINUSE = 433
    }
}
