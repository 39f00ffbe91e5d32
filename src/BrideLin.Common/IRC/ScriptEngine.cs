/*
 * ScriptEngine turns a command line typed by the user, given without its leading slash, into
 * actions on the linked Egal object. Process splits off the first word as the lowercased command
 * name, splits the rest into space-separated parameters, and dispatches through a switch in which
 * several names are aliases for one case. Each case checks its preconditions (connection,
 * parameter count, type of the active window) and either returns an error ScriptError or calls
 * into Egal.IrcSession plus Egal's window and style methods. IsCommand only tests for the slash; a
 * line passed to Process with the slash still on it gives a command name such as "/join", which
 * matches no case.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BrideLin.Common.IRC;
using BrideLin.Common.Forms;

namespace BrideLin.Common.IRC
{
  /// <summary>
  /// The result returned by the ScriptEngine.Process method.
  /// </summary>
  public struct ScriptError
  {
    /// <summary>
    /// Process sets IsError only when a case rejects its input. FoundCommand is false only for a
    /// name that matches no case. StackTrace is a new array made by ToArray from the list passed to
    /// Process.
    /// </summary>
    public readonly string Command;
    public readonly string ErrorMessage;
    public readonly string[] StackTrace;
    public readonly bool IsError;
    public readonly bool FoundCommand;

    public ScriptError(bool isError, bool foundCommand, string command, string errorMessage, string[] stackTrace)
    {
      this.IsError = isError;
      this.FoundCommand = foundCommand;
      this.Command = command;
      this.ErrorMessage = errorMessage;
      this.StackTrace = stackTrace;
    }
  }

  /// <summary>
  /// Provides basic scripting functionality.
  /// </summary>
  public class ScriptEngine
  {
    /// <summary>
    /// Stored by the constructor without a null check; every recognized command goes through it, so
    /// a null value would fail only when a command that uses it runs.
    /// </summary>
    Egal _egal = null;
    /// <summary>
    /// Initializes a new instance of the <see cref="ScriptEngine"/> class.
    /// </summary>
    /// <param name="egal">The <see cref="Egal"/> class that links to.</param>
    public ScriptEngine(Egal egal)
    {
      _egal = egal;
    }
    /// <summary>
    /// Returns whether the string is a command - that is, whether its first character is the command character.
    /// </summary>
    /// <param name="commandLine">The command string.</param>
    /// <returns><c>true</c> if the line is a command, else <c>false</c>.</returns>
    public bool IsCommand(string commandLine)
    {
      // Trim runs first, so "  /join #a" counts as a command. An empty or blank line returns
      // false, and a null line throws before any test is made.
      return commandLine.Trim().StartsWith("/");
    }
    /// <summary>
    /// Processes the given command string as a cmomand.
    /// </summary>
    /// <param name="commandLine">Command line to process, without the command character.</param>
    /// <returns></returns>
    public ScriptError Process(string commandLine)
    {
      // The caller of this overload cannot see haltdef, so it is discarded. The empty list gives
      // an empty StackTrace in the result.
      bool dummy;
      return Process(commandLine, new List<string>(), out dummy);
    }
    /// <summary>
    /// Processes the given command string as a cmomand.
    /// </summary>
    /// <param name="commandLine">Command line to process, without the command character.</param>
    /// <param name="haltdef">If set to <c>true</c> it indicates that further ouput of default text to a window is disabled.</param>
    /// <returns></returns>
    public ScriptError Process(string commandLine, out bool haltdef)
    {
      return Process(commandLine, new List<string>(), out haltdef);
    }
    /// <summary>
    /// Processes the given command string as a cmomand.
    /// </summary>
    /// <param name="commandLine">Command line to process, without the command character.</param>
    /// <param name="stackTrace">List of strings representing the error callstack.</param>
    /// <param name="haltdef">If set to <c>true</c> it indicates that further ouput of default text to a window is disabled.</param>
    /// <returns></returns>
    public ScriptError Process(string commandLine, List<string> stackTrace, out bool haltdef)
    {
      if (commandLine == null)
        throw new ArgumentNullException("commandLine");

      // Splitting with a count of 2 keeps everything after the command word as one string. For
      // "join #chan key one", cmd becomes "join" and paramstring becomes "#chan key one". An empty
      // or all-blank line gives no entries, so cmd is "" and no case matches.
      string[] split = commandLine.Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
      string cmd = split.Length > 0 ? split[0].ToLowerInvariant() : "";

      string paramstring = "";
      string[] parameters = null;
      if (split.Length > 1)
      {
        paramstring = split[1];
        // parameters holds the individual words, used for counting and for the first target.
        // paramstring keeps the full remainder for commands whose text may contain spaces.
        parameters = paramstring.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
      }
      if (parameters == null)
        parameters = new string[0];

      haltdef = false;

      if (haltdef)
      {
        return new ScriptError(false, true, cmd, "", stackTrace.ToArray());
      }

      bool foundcommand = false;

      // Cases that fail a check return at once. The others set foundcommand and fall through to
      // the common success result at the end.
      switch (cmd)
      {
      case "debug":
          _egal.ShowDebugWindow();
        foundcommand = true;
        break;

      case "j":
      case "join":
        if (!_egal.IrcSession.Connected)
          return new ScriptError(true, true, cmd, "Must be connected to execute this command.", stackTrace.ToArray());

        if (parameters.Length == 0)
          return new ScriptError(true, true, cmd, "No target specified.", stackTrace.ToArray());

        // The channel name is checked through the session, so which prefixes count as a channel is
        // decided by the current network rather than by this method.
        if (!_egal.IrcSession.IsChannel(parameters[0]))
          return new ScriptError(true, true, cmd, "Can't join \"" + parameters[0] + "\", not a valid channel name on the current network.", stackTrace.ToArray());

        // The key is taken by splitting paramstring again rather than joining parameters. With
        // "#chan a b", the key passed to Join is "a b", inner space included.
        if (parameters.Length > 1)
          _egal.IrcSession.Join(parameters[0], paramstring.Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries)[1]);
        else
          _egal.IrcSession.Join(parameters[0]);
        foundcommand = true;

        break;

      case "p":
      case "part":
        if (!_egal.IrcSession.Connected)
          return new ScriptError(true, true, cmd, "Must be connected to execute this command.", stackTrace.ToArray());

        if (parameters.Length == 0)
          return new ScriptError(true, true, cmd, "No target specified.", stackTrace.ToArray());

        if (!_egal.IrcSession.IsChannel(parameters[0]))
          return new ScriptError(true, true, cmd, "Can't part \"" + parameters[0] + "\", not a valid channel name on the current network.", stackTrace.ToArray());

        if (parameters.Length > 1)
          _egal.PartChannel(parameters[0], paramstring.Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries)[1]);
        else
          _egal.PartChannel(parameters[0]);
        foundcommand = true;

        break;

      case "partall":
        // The array is sized from Channels.Count and filled in enumeration order, one PrefixedName
        // per tracked channel.
        string[] chanlist = new string[_egal.Channels.Count];
        int m = 0;

        foreach (Egal.EgalChannel chan in _egal.Channels)
          chanlist[m++] = chan.Channel.PrefixedName;

        // The names are regrouped with a comma separator, using the session's MaxTargets as the
        // grouping limit. Each resulting string is sent as one PART, and any empty group is
        // skipped. No connection check is made for this case.
        chanlist = IrcSession.ListToBulkStringList(chanlist, ",", _egal.IrcSession.MaxTargets, int.MaxValue);

        foreach (string list in chanlist)
        {
          if (!string.IsNullOrEmpty(list))
            _egal.IrcSession.Part(list, "Left all channels");
        }
        foundcommand = true;

        break;

      case "hop":
      case "rejoin":
        if (!_egal.IrcSession.Connected)
          return new ScriptError(true, true, cmd, "Must be connected to execute this command.", stackTrace.ToArray());

        // Rejoining needs the channel record that belongs to the active window. Query and other
        // windows get an error result instead.
        if (_egal.ActiveWindow as ChannelWindow != null)
        {
          ChannelWindow cw = (ChannelWindow)_egal.ActiveWindow;
          Egal.EgalChannel chan = _egal.FindChannel(cw);
          if (chan != null)
          {
            _egal.ShowInfo("Rejoining channel...", cw);

            // When the user is still in the channel, Rejoin is set on the record before the PART
            // is sent, and this case issues no JOIN itself. When the user has already left, it
            // joins directly.
            if (chan.InChannel)
            {
              chan.Rejoin = true;
              _egal.IrcSession.Part(chan.Channel.PrefixedName, "Rejoining channel...");
            }
            else
            {
              _egal.IrcSession.Join(chan.Channel.PrefixedName);
            }
          }
          else _egal.ShowError("Internal error, couldn't find channel record", cw);
        }
        else
          return new ScriptError(true, true, cmd, "This command can only be used on channel windows.", stackTrace.ToArray());

        foundcommand = true;

        break;

      case "pm":
      case "w":
      case "query":
        if (!_egal.IrcSession.Connected)
          return new ScriptError(true, true, cmd, "Must be connected to execute this command.", stackTrace.ToArray());

        if (parameters.Length == 0)
          return new ScriptError(true, true, cmd, "No nick specified.", stackTrace.ToArray());

        // The query window is activated even when no text follows the nick. So "/query bob" only
        // opens or focuses the window.
        Egal.EgalQuery query = _egal.ActivateQuery(parameters[0]);
        if (parameters.Length > 1)
        {
          // For "/query bob hi there", splittext is ["bob", "hi there"]. The message goes to bob
          // and is echoed as OwnText in the query window with $nick set to the own nick.
          string[] splittext = paramstring.Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
          Dictionary<string, string> dict = new Dictionary<string, string>();
          dict.Add("$nick", _egal.IrcSession.NickName);
          dict.Add("$msg", splittext[1]);
          _egal.IrcSession.SendMessage(splittext[0], splittext[1]);
          _egal.AddStyleEvent(query.Window, new BrideLin.Common.Styles.StyleEvent(DateTime.Now, BrideLin.Common.Styles.Style.EventTypes.OwnText, dict), false, false);
        }
        foundcommand = true;

        break;

      case "raw":
      case "quote":
        if (!_egal.IrcSession.Connected)
          return new ScriptError(true, true, cmd, "Must be connected to execute this command.", stackTrace.ToArray());

        if (parameters.Length == 0)
          return new ScriptError(true, true, cmd, "No text specified.", stackTrace.ToArray());

        // The whole remainder goes to the server unchanged, with no parsing of its own.
        _egal.IrcSession.SendRaw(paramstring);

        foundcommand = true;

        break;

      case "nick":
        // This case does not require a connection. The new nick is assigned to the session's
        // NickName property, and any words after the first are ignored.
        if ( parameters.Length > 0 )
          _egal.IrcSession.NickName = parameters[0];
        else
          return new ScriptError(true, true, cmd, "No nick specified.", stackTrace.ToArray());
        foundcommand = true;
        break;

      case "msg":
        if (!_egal.IrcSession.Connected)
          return new ScriptError(true, true, cmd, "Must be connected to execute this command.", stackTrace.ToArray());

        if (parameters.Length < 1)
          return new ScriptError(true, true, cmd, "No target specified.", stackTrace.ToArray());
        // Both a target and at least one word of text are required, so the split below always
        // yields two entries.
        if (parameters.Length < 2)
          return new ScriptError(true, true, cmd, "No text specified.", stackTrace.ToArray());

        {
          string[] splittext = paramstring.Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
          Dictionary<string, string> dict = new Dictionary<string, string>();
          dict.Add("$dest", splittext[0]);
          dict.Add("$msg", splittext[1]);
          _egal.IrcSession.SendMessage(splittext[0], splittext[1]);
          // This overload of AddStyleEvent takes no window. The event carries $dest instead of
          // $nick, so the echo names the recipient.
          _egal.AddStyleEvent(new BrideLin.Common.Styles.StyleEvent(DateTime.Now, BrideLin.Common.Styles.Style.EventTypes.OwnMsg, dict));
        }
        foundcommand = true;

        break;

      case "notice":
        if (!_egal.IrcSession.Connected)
          return new ScriptError(true, true, cmd, "Must be connected to execute this command.", stackTrace.ToArray());

        if (parameters.Length < 1)
          return new ScriptError(true, true, cmd, "No target specified.", stackTrace.ToArray());
        if (parameters.Length < 2)
          return new ScriptError(true, true, cmd, "No text specified.", stackTrace.ToArray());

        {
          string[] splittext = paramstring.Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
          Dictionary<string, string> dict = new Dictionary<string, string>();
          dict.Add("$dest", splittext[0]);
          dict.Add("$msg", splittext[1]);
          // Same flow as msg, but the text is sent as a notice and echoed with the OwnNotice event
          // type.
          _egal.IrcSession.SendNotice(splittext[0], splittext[1]);
          _egal.AddStyleEvent(new BrideLin.Common.Styles.StyleEvent(DateTime.Now, BrideLin.Common.Styles.Style.EventTypes.OwnNotice, dict));
        }

        foundcommand = true;

        break;

      case "s":
      case "say":
        if (!_egal.IrcSession.Connected)
          return new ScriptError(true, true, cmd, "Must be connected to execute this command.", stackTrace.ToArray());

        if ( paramstring == "" )
          return new ScriptError(true, true, cmd, "No text specified.", stackTrace.ToArray());

        // The target comes from the active window: the channel name for a channel window, or the
        // query's short nick for a chat window. If the active window is neither, or has no query
        // record, nothing is sent, but the command still counts as found without an error.
        if (_egal.ActiveWindow is ChannelWindow)
        {
          var chanwnd = (ChannelWindow)_egal.ActiveWindow;
          {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("$nick", _egal.IrcSession.NickName);
            dict.Add("$msg", paramstring);
            _egal.IrcSession.SendMessage(chanwnd.ChannelName, paramstring);
            _egal.AddStyleEvent(chanwnd, new BrideLin.Common.Styles.StyleEvent(DateTime.Now, BrideLin.Common.Styles.Style.EventTypes.OwnText, dict), false, false);
          }
        }
        else if (_egal.ActiveWindow is ChatWindow)
        {
          var chatQuery = _egal.FindQuery( (ChatWindow)_egal.ActiveWindow );
          if (chatQuery != null)
          {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("$nick", _egal.IrcSession.NickName);
            dict.Add("$msg", paramstring);
            _egal.IrcSession.SendMessage(chatQuery.QueryNick.Short, paramstring);
            _egal.AddStyleEvent(chatQuery.Window, new BrideLin.Common.Styles.StyleEvent(DateTime.Now, BrideLin.Common.Styles.Style.EventTypes.OwnText, dict), false, false);
          }
        }

        foundcommand = true;

        break;

      case "slap":
        if (!_egal.IrcSession.Connected)
          return new ScriptError(true, true, cmd, "Must be connected to execute this command.", stackTrace.ToArray());
        if (parameters.Length < 1)
          return new ScriptError(true, true, cmd, "No target specified.", stackTrace.ToArray());

        // The whole remainder is placed in the sentence, so "/slap bob" yields "slaps bob around a
        // bit with a large trout". It is then sent as an action to the active channel or query,
        // like me.
        string action = "slaps " + paramstring + " around a bit with a large trout";

        if (_egal.ActiveWindow as ChannelWindow != null)
        {
          ChannelWindow chanwnd = (ChannelWindow)_egal.ActiveWindow;
          {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("$nick", _egal.IrcSession.NickName);
            dict.Add("$msg", action);
            _egal.IrcSession.SendMessageAction(chanwnd.ChannelName, action);
            _egal.AddStyleEvent(chanwnd, new BrideLin.Common.Styles.StyleEvent(DateTime.Now, BrideLin.Common.Styles.Style.EventTypes.OwnAction, dict), false, false);
          }
        }
        else if (_egal.ActiveWindow as ChatWindow != null)
        {
          var chatQuery = _egal.FindQuery( (ChatWindow)_egal.ActiveWindow );
          if (chatQuery != null)
          {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("$nick", _egal.IrcSession.NickName);
            dict.Add("$msg", action);
            _egal.IrcSession.SendMessageAction(chatQuery.QueryNick.Short, action);
            _egal.AddStyleEvent(chatQuery.Window, new BrideLin.Common.Styles.StyleEvent(DateTime.Now, BrideLin.Common.Styles.Style.EventTypes.OwnAction, dict), false, false);
          }
        }

        foundcommand = true;

        break;

      case "me":
        if (!_egal.IrcSession.Connected)
          return new ScriptError(true, true, cmd, "Must be connected to execute this command.", stackTrace.ToArray());
        if (paramstring == "")
          return new ScriptError(true, true, cmd, "No text specified.", stackTrace.ToArray());

        // The target window is chosen the same way as in say. The text is sent through
        // SendMessageAction and echoed as OwnAction rather than OwnText.
        if (_egal.ActiveWindow as ChannelWindow != null)
        {
          ChannelWindow chanwnd = (ChannelWindow)_egal.ActiveWindow;
          {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("$nick", _egal.IrcSession.NickName);
            dict.Add("$msg", paramstring);
            _egal.IrcSession.SendMessageAction(chanwnd.ChannelName, paramstring);
            _egal.AddStyleEvent(chanwnd, new BrideLin.Common.Styles.StyleEvent(DateTime.Now, BrideLin.Common.Styles.Style.EventTypes.OwnAction, dict), false, false);
          }
        }
        else if (_egal.ActiveWindow as ChatWindow != null)
        {
          var chatQuery = _egal.FindQuery((ChatWindow)_egal.ActiveWindow);
          if (chatQuery != null)
          {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("$nick", _egal.IrcSession.NickName);
            dict.Add("$msg", paramstring);
            _egal.IrcSession.SendMessageAction(chatQuery.QueryNick.Short, paramstring);
            _egal.AddStyleEvent(chatQuery.Window, new BrideLin.Common.Styles.StyleEvent(DateTime.Now, BrideLin.Common.Styles.Style.EventTypes.OwnAction, dict), false, false);
          }
        }

        foundcommand = true;

        break;

      case "quit":
        if (!_egal.IrcSession.Connected)
          return new ScriptError(true, true, cmd, "Must be connected to execute this command.", stackTrace.ToArray());
        
        // With no text after the command, the application's VersionString becomes the quit
        // message.
        if (paramstring != "")
          _egal.IrcSession.Quit(paramstring);
        else
          _egal.IrcSession.Quit(_egal.VersionString);

        foundcommand = true;

        break;

      case "exit":
        // This case runs with or without a connection and passes the remainder, possibly "", to
        // ExitApplication.
        _egal.ExitApplication(paramstring);
        foundcommand = true;

        break;
      }

      // Reached both by recognized commands that completed and by unknown names. The two are told
      // apart only by FoundCommand, since IsError is false in both.
      return new ScriptError(false, foundcommand, cmd, "", stackTrace.ToArray());
    }
  }
}
