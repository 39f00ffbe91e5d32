/*
 * Keeps the feature list an IRC server advertises in RPL_ISUPPORT (005) lines and answers
 * questions about it. Parse splits each line into tokens and stores each one under an uppercased
 * name. It also caches the four CHANMODES groups and the PREFIX letters and symbols, which the
 * mode, prefix and nick helpers read. Parameters build up over successive Parse calls: later
 * tokens overwrite earlier ones, and a leading minus removes one. Clear resets the store to the
 * standard defaults, and the constructor calls it so the defaults exist before any Parse. An NUnit
 * fixture at the end feeds sample lines into a fresh instance before each test and checks the
 * lookups against them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace BrideLin.Common.IRC
{
    /// <summary>
    /// An instance holds state from every Parse call, so several 005 lines merge into one view
    /// instead of each replacing the last.
    /// </summary>
    public class iSupport
    {
        #region Enums

        /// <summary>
        /// Empty (-1) marks a character that is in no CHANMODES group; TypeA to TypeD are 0 to 3
        /// and are cast directly to indexes into _modeTypeList, so their order must match the group
        /// order in CHANMODES.
        /// </summary>
        public enum ModeTypes
        {
            Empty = -1,
            TypeA,
            TypeB,
            TypeC,
            TypeD
        }

        /// <summary>
        /// Clear turns these members into parameter names with ToString, and addParam uppercases
        /// them, so NickLen is stored as NICKLEN; renaming a member changes the stored key.
        /// </summary>
        public enum Parameters : int
        {
            AwayLen = 0,
            CaseMapping,
            ChanModes,
            Cmds,
            ChanLimit,
            ChannelLen,
            ChanTypes,
            ChIdLen,
            CNotice,
            CPrivMsg,
            EList,
            Excepts,
            Fnc,
            IdChan,
            Invex,
            KickLen,
            Knock,
            MaxBans,
            MaxChannels,
            MaxList,
            MaxTargets,
            Modes,
            NamesX,
            Network,
            NickLen,
            Penalty,
            Prefix,
            Rfc2812,
            SafeList,
            Silence,
            StatusMsg,
            TopicLen,
            UhNames,
            UserIp,
            WallChOps,
            WallVoices,
            Watch,
            WhoX
        }
        #endregion

        #region Member Fields

        /// <summary>
        /// Characters that may begin a bare nick; ModelessNick treats the leading run of any other
        /// characters as the prefix area to strip.
        /// </summary>
        private const string _validNickChars =
            "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz[]{}\\`_^|1234567890";
        /// <summary>
        /// Parameters keyed by uppercased name; a flag token without a value is stored with an
        /// empty value, so presence (FeatureSupported) and value (GetParamValue) are separate
        /// questions.
        /// </summary>
        private StringOptions _iSupportList = new StringOptions();
        private StringOptions _maxList = new StringOptions();
        /// <summary>
        /// The four CHANMODES groups, indexed by ModeTypes, each holding the mode letters of that
        /// group; Parse rewrites all four slots whenever CHANMODES arrives.
        /// </summary>
        private string[] _modeTypeList = { "", "", "", "" };
        /// <summary>
        /// Mode letters and their prefix symbols from PREFIX, paired by position: for
        /// (qaohv)~&amp;@%+ the letter at position 2, o, belongs to the symbol at position 2, @.
        /// Position also sets rank, with the lowest index ranking highest.
        /// </summary>
        private string _modes = "";
        private string _modePrefixes = "";
        /// <summary>
        /// Substrings that IsOffNick looks for, compared case-insensitively.
        /// </summary>
        private StringCollection _offNickIndicators = new StringCollection();

        #endregion

        #region Properties

        /// <summary>
        /// Ranks come from positions in _modes itself, so this returns the PREFIX letters in their
        /// own order with any repeats dropped.
        /// </summary>
        public string SortedModes
        {
            get { return SortModes(_modes); }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Calling Clear here means the default parameters are present before the first Parse.
        /// </summary>
        public iSupport()
        {
            Clear();
        }
        #endregion

        #region Methods
        #region Private

        private void addParam(string supportName)
        {
            addParam(supportName, "");
        }

        /// <summary>
        /// A leading minus removes the named parameter, which lets a later token such as -NETWORK
        /// cancel an earlier NETWORK value; the tests also pass -NEGATENOTHING, a name never set.
        /// Names are uppercased on both paths.
        /// </summary>
        private void addParam(string paramName, string paramValue)
        {
            if (paramName.StartsWith("-"))
                _iSupportList.Remove(paramName.Substring(1).ToUpper());
            else
                _iSupportList.Set(paramName.ToUpper(), paramValue);
        }
        #endregion
        #region Public

        /// <summary>
        /// Tokens are separated by single spaces and split only at their first equals sign, so
        /// SOMANYEQUALSIGNS======asdf=== keeps the value =====asdf===; a token without an equals
        /// sign becomes a flag.
        /// </summary>
        public void Parse(string rawLine)
        {
            string[] rawParams = rawLine.Split(new char[] { ' ' });
            foreach (string rawParam in rawParams)
            {
                string[] rawSplit = rawParam.Split(new char[] { '=' }, 2);
                if (rawSplit.Length > 1)
                {
                    // CMDS and CHANMODES are recognised here only in exactly that uppercase
                    // spelling, unlike names passed to addParam.
                    if (rawSplit[0] == "CMDS")
                    {
                        // Each listed command becomes its own flag, so CMDS=KNOCK,USERIP makes
                        // FeatureSupported("KNOCK") true; CMDS itself is still stored by the
                        // addParam call after this block.
                        foreach (string cmdParam in rawSplit[1].ToUpper().Split(new char[] { ',' }))
                            addParam(cmdParam);
                    }
                    else if (rawSplit[0] == "CHANMODES")
                    {
                        // Emptying all four groups first means a CHANMODES with fewer groups
                        // leaves the missing ones empty instead of keeping letters from an earlier
                        // line.
                        for (int i = 0; i < 4; i++)
                            _modeTypeList[i] = "";
                        int ModeTypeCounter = 0;
                        // Splitting into at most four parts puts all surplus groups into the
                        // fourth part, which is trimmed below.
                        foreach (string paramEntry in rawSplit[1].Split(new char[] { ',' }, 4))
                        {
                            string modeTypeEntry = paramEntry;
                            // For beI,kfL,lj,psmntirRcOAQKV,CuzNSMTG,asdf the fourth part is
                            // psmntirRcOAQKV,CuzNSMTG,asdf, and only psmntirRcOAQKV is kept as
                            // TypeD.
                            if (ModeTypeCounter == 3)
                            {
                                if (paramEntry.Contains(","))
                                    modeTypeEntry = paramEntry.Split(new char[] { ',' })[0];
                            }
                            _modeTypeList[ModeTypeCounter++] = modeTypeEntry;
                        }
                    }
                    // Every valued token, CMDS and CHANMODES included, is also stored whole so
                    // GetParamValue can return it.
                    addParam(rawSplit[0], rawSplit[1]);
                }
                else
                    addParam(rawSplit[0]);
            }

            // PREFIX is read again after each Parse, so a PREFIX stored by an earlier line keeps
            // driving the mode fields.
            string prefixcache = _iSupportList.Get("PREFIX");
            if (prefixcache != "")
            {
                // Expects the form (letters)symbols: for (qaohv)~&@%+ the text between the
                // parentheses, qaohv, becomes _modes and everything after the closing parenthesis,
                // ~&@%+, becomes _modePrefixes.
                _modes = prefixcache.Substring(1, prefixcache.IndexOf(")") - 1);
                _modePrefixes = prefixcache.Substring(prefixcache.IndexOf(")") + 1);
            }
        }

        /// <summary>
        /// True for letters listed in PREFIX, such as o or v with the test data.
        /// </summary>
        public bool IsChannelUserMode(char character)
        {
            return _modes.Contains(character.ToString());
        }

        public bool IsChannelUserModePrefix(char character)
        {
            return _modePrefixes.Contains(character.ToString());
        }

        /// <summary>
        /// Removes every stored parameter and then restores the defaults below, so a cleared
        /// instance starts from the same parameter set as a new one.
        /// </summary>
        public void Clear()
        {
            _iSupportList.Clear();
            _maxList.Clear();

            // Defaults according to http://www.irc.org/tech_docs/005.html
            addParam(iSupport.Parameters.Modes.ToString(), "3");
            addParam(iSupport.Parameters.NickLen.ToString(), "9");
            addParam(iSupport.Parameters.CaseMapping.ToString(), "rfc1459");
            addParam(iSupport.Parameters.ChanTypes.ToString(), "#&");

            // Each call appends the six indicators again; the repeats do not change what IsOffNick
            // returns.
            _offNickIndicators.AddRange(new string[] { "off", "0ff", "away", "afk", "bnc", "zzz" });
        }


        /// <summary>
        /// MAXLIST is a comma list of mode:limit entries such as b:60,e:60,I:60. The first entry
        /// whose name equals mode exactly (case-sensitive, so i does not match I) decides the
        /// result: its number, or -1 for a negative or unparsable number (y:-2 and x: both give
        /// -1). The result is also -1 when no entry matches.
        /// </summary>
        public int GetMaxList(string mode)
        {
            string[] maxlistParam = _iSupportList.Get("MAXLIST").Split(new char[] { ',' });
            foreach (string maxlistListEntry in maxlistParam)
            {
                string[] maxlistEntry = maxlistListEntry.Split(new char[] { ':' });
                int maxlistValue;
                // Entries without a colon split into one part and are skipped.
                if ((maxlistEntry.Length > 1) && (maxlistEntry[0] == mode))
                {
                    if (int.TryParse(maxlistEntry[1], out maxlistValue))
                    {
                        if (maxlistValue < 0)
                            maxlistValue = -1;
                        return maxlistValue;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the value of the specified parameter or an empty string if the parameter hasn't been set
        /// </summary>
        /// <param name="paramName">Name of Parameter</param>
        /// <returns>Parameter Value, empty if unsupported</returns>
        public string GetParamValue(string paramName)
        {
            // The name is uppercased to match how addParam stores it, so nicklen and NICKLEN read
            // the same value.
            return _iSupportList.Get(paramName.ToUpper());
        }

        /// <summary>
        /// Checks whether a parameter/feature is supported by the server
        /// </summary>
        /// <param name="feature">The name of the Parameter/Feature to check</param>
        /// <returns>True if supported, otherwise false</returns>
        public bool FeatureSupported(string feature)
        {
            // Only the presence of the name matters, so a flag stored with an empty value, like
            // HCN, counts as supported; names must match in full, so KNOC and KNOCKS do not.
            return _iSupportList.Find(feature.ToUpper()) >= 0;
        }

        /// <summary>
        /// Determines if the parameter is listed under the specified edge of modes.
        /// </summary>
        /// <param name="modeCharacter">Character representing the mode.</param>
        /// <param name="modeType">0-3 The set location of the Mode.</param>
        /// <returns>True if the parameter is listed under the given edge of modes, otherwise False.</returns>
        public bool ChannelModeSupported(char modeCharacter, ModeTypes modeType)
        {
            // modeType must be TypeA to TypeD, because its numeric value is used directly as the
            // slot index.
            return _modeTypeList[(int)modeType].Contains(modeCharacter.ToString());
        }

        /// <summary>
        /// Determines if the parameter is listed amongst supported modes by the server.
        /// </summary>
        /// <param name="modeCharacter">Character representing the mode.</param>
        /// <returns>True if the parameter is listed under the given edge of modes, otherwise False.</returns>
        public bool ChannelModeSupported(char modeCharacter)
        {
            ModeTypes modeType = ChannelModeType(modeCharacter);
            // Empty is tested first so its -1 value never reaches the array index; any other type
            // was found in its own slot, so the method then returns true.
            if (modeType == ModeTypes.Empty)
                return false;
            else
                return _modeTypeList[(int)modeType].Contains(modeCharacter.ToString());
        }

        public ModeTypes ChannelModeType(char modeCharacter)
        {
            // Groups are scanned from A to D and the first one containing the character wins, so a
            // letter listed in two groups reports the earlier one.
            for (int i = 0; i < 4; i++)
            {
                if (_modeTypeList[i].Contains(modeCharacter.ToString()))
                    return (ModeTypes)i;
            }

            return ModeTypes.Empty;
        }

        /// <summary>
        /// Check if the given mode type IS affected by the parameter it can carry (currently only to remove bans)       
        /// </summary>
        /// <param name="modeModifier">Either + or -</param>
        /// <param name="modeCharacter">The mode to check</param>       
        public bool ModeHasParams(char modeModifier, char modeCharacter)
        {
            ModeTypes type = ChannelModeType(modeCharacter);
            // PREFIX letters and types A and B take a parameter both when set and when unset, and
            // type C only when set. With the test data +l is true and -l false, while D modes such
            // as Q never take one. Any modifier other than '+' counts as removal.
            return (_modes.Contains(modeCharacter.ToString())
                                           || type == ModeTypes.TypeA
                                           || type == ModeTypes.TypeB
                                           || (type == ModeTypes.TypeC && modeModifier == '+'));
        }

        /// <summary>
        /// Returns nick without mode/prefix
        /// </summary>
        /// <param name="modeNick">The nick with mode or prefix</param>
        /// <returns>The nick without any modes</returns>
        public string ModelessNick(string modeNick)
        {
            int nickCut = 0;

            // Counts the leading characters that cannot begin a nick; for @&?+ANick the count is
            // 4.
            for (; nickCut < modeNick.Length && !_validNickChars.Contains(modeNick.Substring(nickCut, 1)); nickCut++)
            { }

            string nickPrefix = modeNick.Substring(0, nickCut);
            modeNick = modeNick.Remove(0, nickCut);

            // Without a leading run there is nothing to strip, and the nick is returned as given,
            // empty included.
            if (nickCut == 0)
            {
                if (modeNick.Length == 0)
                {
                    return string.Empty;
                }
                else
                {
                    return modeNick;
                }
            }

            // Deletes each PREFIX symbol from the leading run and keeps the other symbols in
            // order; i advances only past kept characters because Remove shifts the rest left.
            // @&?+ becomes ?.
            int i = 0;
            while (i < nickPrefix.Length)
            {
                if (_modePrefixes.Contains(nickPrefix.Substring(i, 1)))
                {
                    nickPrefix = nickPrefix.Remove(i, 1);
                }
                else
                {
                    i++;
                }
            }
            // Leftover non-prefix symbols are put back in front, so @&?+ANick gives ?ANick, and
            // ~&?=@+, which has no nick part, gives ?=.
            if (nickPrefix.Length == 0)
            {
                if (modeNick.Length == 0)
                {
                    return string.Empty;
                }
                else
                {
                    return modeNick;
                }
            }
            else
            {
                return nickPrefix + modeNick;
            }
        }

        /// <summary>
        /// The priority of all mode characters used to calculate the highest prefix
        /// </summary>
        /// <param name="mode">One character from the modes string. For example q or a</param>
        /// <returns></returns>
        public UInt32 ModePriority(string mode)
        {
            // Letters from PREFIX rank highest, at MaxValue minus their position: q gives
            // 4294967295 and v gives MaxValue - 4 with the test data.
            if (_modes.Contains(mode) && mode.Length == 1)
            {
                return UInt32.MaxValue - (uint)_modes.IndexOf(mode);
            }
            else if (mode.Length == 0 || !"ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz".Contains(mode))
            {
                // Zero ranks empty input and anything that is not a run of the ASCII alphabet,
                // such as a space or ß; this is a substring test, so a multi-letter run like ab
                // passes it.
                return 0;
            }
            // Other letters get Int32.MaxValue minus their character code, which is below every
            // PREFIX letter, above zero and different for each letter: x (120) gives 2147483527,
            // and y gives one less.
            return (uint)(Int32.MaxValue - (byte)mode[0]);
        }

        /// <summary>
        /// The priority of all mode prefixes used to calculate the highest prefix
        /// </summary>
        /// <param name="modePrefix">One character from the mode prefixes string. For example ~ or +</param>
        /// <returns></returns>
        public UInt32 ModePrefixPriority(string modePrefix)
        {
            // Surrounding whitespace is trimmed first, so a padded single symbol still matches.
            modePrefix = modePrefix.Trim();
            if (_modePrefixes.Contains(modePrefix) && modePrefix.Length == 1)
            {
                // PREFIX symbols rank by position as in ModePriority: with ~&@%+, ~ gives MaxValue
                // and + gives MaxValue - 4.
                return UInt32.MaxValue - (uint)_modePrefixes.IndexOf(modePrefix);
            }
            else if (modePrefix.Length == 0 || "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz".Contains(modePrefix))
            {
                // Unlike ModePriority, letters and empty input rank zero here, while non-letter
                // symbols not in PREFIX fall through to the last line.
                return 0;
            }
            // Other symbols get Int32.MaxValue minus the low byte of their code, which is below
            // every PREFIX symbol: ! (33) gives 2147483614.
            return (uint)(Int32.MaxValue - (byte)modePrefix[0]);
        }

        /// <summary>
        /// Returns the mode with the highest priority in modePrefixes
        /// </summary>
        /// <param name="modePrefixes">A string of modes such as qaoh or such as i</param>
        /// <returns>The mode with the highest priority such as q or a or empty (if no modes)</returns>
        public string HighestMode(string modePrefixes)
        {
            int i = 0;
            uint highestValue = 0;
            int highestPos = -1;

            // A strict greater-than keeps the first of equal ranks, and because the search starts
            // at zero, zero-ranked characters are never chosen.
            for (; i < modePrefixes.Length; i++)
            {
                uint value = ModePriority(modePrefixes.Substring(i, 1));
                if (value > highestValue)
                {
                    highestPos = i;
                    highestValue = value;
                }
            }

            // The best candidate may be an ordinary letter like x, which ranks above zero but is
            // not in PREFIX; that case returns empty, so oxq gives q but xyz gives nothing.
            if (highestPos != -1)
            {
                if (_modes.Contains(modePrefixes.Substring(highestPos, 1)))
                {
                    return modePrefixes.Substring(highestPos, 1);
                }
                return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the prefix with the highest priority in prefixes
        /// </summary>
        /// <param name="prefixes">A string of mode prefixes such as ~@ or such as +</param>
        /// <returns>The prefix with the highest priority such as ~ or @ or empty (if no prefixes)</returns>
        public string HighestPrefix(string prefixes)
        {
            int i = 0;
            uint highestValue = 0;
            int highestPos = -1;

            for (; i < prefixes.Length; i++)
            {
                uint value = ModePrefixPriority(prefixes.Substring(i, 1));
                // Unlike HighestMode, greater-or-equal keeps the last of equal ranks and lets a
                // zero-ranked character be chosen, so for xyz the position ends on z.
                if (value >= highestValue)
                {
                    highestPos = i;
                    highestValue = value;
                }
            }

            if (highestPos != -1)
            {
                // Only a PREFIX symbol is returned; a chosen letter or other symbol gives empty.
                if (_modePrefixes.Contains(prefixes.Substring(highestPos, 1)))
                {
                    return prefixes.Substring(highestPos, 1);
                }
                return string.Empty;
            }
            return string.Empty;
        }

        public string ModeToPrefix(string mode)
        {
            string result = "";
            // Each PREFIX letter maps to the symbol at the same position and other characters are
            // dropped, keeping input order rather than rank: voxhya gives +@%&.
            for (int i = 0; i < mode.Length; i++)
            {
                if (_modes.Contains(mode.Substring(i, 1)))
                {
                    result += _modePrefixes.Substring(_modes.IndexOf(mode[i]), 1);
                }
            }
            if (result.Length != 0)
            {
                return result;
            }
            return string.Empty;
        }

        public string PrefixToMode(string prefix)
        {
            string result = "";
            // The reverse lookup: +@%& gives voha and ! is dropped.
            for (int i = 0; i < prefix.Length; i++)
            {
                if (_modePrefixes.Contains(prefix.Substring(i, 1)))
                {
                    result += _modes.Substring(_modePrefixes.IndexOf(prefix[i]), 1);
                }
            }
            if (result.Length != 0)
            {
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// A selection sort by rank: each pass appends the highest remaining PREFIX letter and
        /// removes one occurrence of it from the input, so aoxvqh gives qaohv.
        /// </summary>
        public string SortModes(string modes)
        {
            string result = "";

            while (modes.Length != 0)
            {
                string characterToCheck = HighestMode(modes);
                // An empty string is contained in every string, so the result check also keeps an
                // empty pick from being appended; it also drops repeats like the second q in qq.
                if (_modes.Contains(characterToCheck) && !result.Contains(characterToCheck))
                {
                    result += characterToCheck;
                }
                // When no PREFIX letter is left, HighestMode returns empty and IndexOf gives 0, so
                // the front character is removed. This drains leftovers like x, and because every
                // pass removes one character, the loop ends.
                modes = modes.Remove(modes.IndexOf(characterToCheck), 1);
            }
            if (result.Length != 0)
            {
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// The same loop as SortModes, run over symbols: &amp;@!+~% gives ~&amp;@%+, with ! drained
        /// once no PREFIX symbol remains.
        /// </summary>
        public string SortModePrefixes(string modePrefixes)
        {
            string result = "";

            while (modePrefixes.Length != 0)
            {
                string characterToCheck = HighestPrefix(modePrefixes);
                if (_modePrefixes.Contains(characterToCheck) && !result.Contains(characterToCheck))
                {
                    result += characterToCheck;
                }
                modePrefixes = modePrefixes.Remove(modePrefixes.IndexOf(characterToCheck), 1);
            }
            if (result.Length != 0)
            {
                return result;
            }
            return string.Empty;
        }

        public bool IsOffNick(string shortNick)
        {
            foreach (string nickIndicator in _offNickIndicators)
            {
                // A case-insensitive substring match, so both Bob|AFK and Boff count.
                if (shortNick.ToUpper().Contains(nickIndicator.ToUpper())) return true;
            }
            return false;
        }
        #endregion
        #endregion
    }

    #region Tests

    /// <summary>
    /// NUnit fixture; SetUp gives each test a fresh instance fed three sample lines, whose later
    /// tokens override or remove earlier ones.
    /// </summary>
    [NUnit.Framework.TestFixture]
    public class iSupportTest
    {
        private iSupport isupport;
        [NUnit.Framework.SetUp]
        public void Init()
        {
            isupport = new iSupport();
            // In this line -DCCALLOW removes the DCCALLOW flag that CMDS added just before it.
            isupport.Parse(@"CMDS=KNOCK,DCCALLOW,USERIP NAMESX USERIP -DCCALLOW SAFELIST HCN MAXCHANNELS=20 CHANLIMIT=#:20 MAXLIST=b:60,e:60,I:60 NICKLEN=30 CHANNELLEN=32 TOPICLEN=307 KICKLEN=307 AWAYLEN=307 MAXTARGETS=20 NETWORK=n-ice.org");
            // -NETWORK removes the NETWORK value set by the previous line, and -NEGATENOTHING
            // removes a name that was never set.
            isupport.Parse(@"WALLCHOPS WATCH=128 SOMANYEQUALSIGNS======asdf=== SILENCE=15 MODES=12 CHANTYPES=# PREFIX=(qaohv)~&@%+ CHANMODES=beI,kfL,lj,psmntirRcOAQKVCuzNSMTG CASEMAPPING=ascii EXTBAN=~,cqnr ELIST=MNUCT STATUSMSG=~&@%+ EXCEPTS EXTBAN -NETWORK -NEGATENOTHING");
            isupport.Parse(@"INVEX");
        }

        [NUnit.Framework.Test,
        NUnit.Framework.Description("Test the Parse() method by clearing all values and parsing them again")]
        public void TestParse()
        {
            // Has no assertions, so it passes when Clear and re-parsing finish without throwing;
            // the bare MAXCHANNELS flag is overwritten by MAXCHANNELS=20 later in the same line.
            isupport.Clear();
            isupport.Parse(@"CMDS=KNOCK,DCCALLOW,USERIP NAMESX USERIP -DCCALLOW MAXCHANNELS SAFELIST HCN MAXCHANNELS=20 CHANLIMIT=#:20 MAXLIST=b:60,e:60,I:60 NICKLEN=30 CHANNELLEN=32 TOPICLEN=307 KICKLEN=307 AWAYLEN=307 MAXTARGETS=20 NETWORK=n-ice.org");
            isupport.Parse(@"WALLCHOPS WATCH=128 SOMANYEQUALSIGNS======asdf=== SILENCE=15 MODES=12 CHANTYPES=# PREFIX=(qaohv)~&@%+ CHANMODES=beI,kfL,lj,psmntirRcOAQKVCuzNSMTG CASEMAPPING=ascii EXTBAN=~,cqnr ELIST=MNUCT STATUSMSG=~&@%+ EXCEPTS EXTBAN -NETWORK -NEGATENOTHING");
            isupport.Parse(@"INVEX");
        }

        /// <summary>
        /// Check whether the feature list contains certain values
        /// </summary>
        [NUnit.Framework.Test]
        public void TestFeatureSupported()
        {
            // KNOCK and USERIP come from CMDS, CMDS itself is stored whole, and MAXCHANNELS has a
            // value; DCCALLOW, NETWORK and NEGATENOTHING were removed by minus tokens, and KNOC
            // and KNOCKS check that names must match in full.
            NUnit.Framework.Assert.IsTrue(isupport.FeatureSupported("NAMESX"));
            NUnit.Framework.Assert.IsTrue(isupport.FeatureSupported("SILENCE"));
            NUnit.Framework.Assert.IsTrue(isupport.FeatureSupported("INVEX"));
            NUnit.Framework.Assert.IsTrue(isupport.FeatureSupported("SOMANYEQUALSIGNS"));
            NUnit.Framework.Assert.IsTrue(isupport.FeatureSupported("CMDS"));
            NUnit.Framework.Assert.IsTrue(isupport.FeatureSupported("KNOCK"));
            NUnit.Framework.Assert.IsTrue(isupport.FeatureSupported("USERIP"));
            NUnit.Framework.Assert.IsTrue(isupport.FeatureSupported("EXTBAN"));
            NUnit.Framework.Assert.IsTrue(isupport.FeatureSupported("MAXCHANNELS"));
            NUnit.Framework.Assert.IsFalse(isupport.FeatureSupported("DCCALLOW"));
            NUnit.Framework.Assert.IsFalse(isupport.FeatureSupported("KNOC"));
            NUnit.Framework.Assert.IsFalse(isupport.FeatureSupported("KNOCKS"));
            NUnit.Framework.Assert.IsFalse(isupport.FeatureSupported("DOESNTEXIST"));
            NUnit.Framework.Assert.IsFalse(isupport.FeatureSupported("NEGATENOTHING"));
            NUnit.Framework.Assert.IsFalse(isupport.FeatureSupported("NETWORK"));
        }

        /// <summary>
        /// Check whether the given feature/parameter returns an expected value
        /// </summary>
        [NUnit.Framework.Test]
        public void TestGetParam()
        {
            // Values are split at the first equals sign only, and flags read back as empty.
            NUnit.Framework.Assert.AreEqual("15", isupport.GetParamValue("SILENCE"));
            NUnit.Framework.Assert.AreEqual("=====asdf===", isupport.GetParamValue("SOMANYEQUALSIGNS"));
            NUnit.Framework.Assert.AreEqual("20", isupport.GetParamValue("MAXCHANNELS"));
            NUnit.Framework.Assert.IsEmpty(isupport.GetParamValue("HCN"));
            NUnit.Framework.Assert.IsEmpty(isupport.GetParamValue("INVEX"));
            NUnit.Framework.Assert.IsEmpty(isupport.GetParamValue("EXTBAN"));
        }

        [NUnit.Framework.Test, NUnit.Framework.Description("Tests whether the default values for some parameters are correctly set after calling Clear()")]
        public void TestGetParamDefaults()
        {
            // Clear drops everything parsed in SetUp and restores the four defaults, so INVEX is
            // gone.
            isupport.Clear();
            NUnit.Framework.Assert.AreEqual("3", isupport.GetParamValue("MODES"));
            NUnit.Framework.Assert.AreEqual("9", isupport.GetParamValue("NICKLEN"));
            NUnit.Framework.Assert.AreEqual("rfc1459", isupport.GetParamValue("CASEMAPPING"));
            NUnit.Framework.Assert.AreEqual("#&", isupport.GetParamValue("CHANTYPES"));
            NUnit.Framework.Assert.IsEmpty(isupport.GetParamValue("INVEX"));
        }

        /// <summary>
        /// Tests whether MaxList was correctly implemented.
        /// </summary>
        [NUnit.Framework.Test]
        public void TestGetMaxList()
        {
            // a never appears in MAXLIST, and b comes from b:60 in SetUp.
            NUnit.Framework.Assert.AreEqual(-1, isupport.GetMaxList("a"));
            NUnit.Framework.Assert.AreEqual(60, isupport.GetMaxList("b"));
            // This MAXLIST replaces the earlier one; x: has no number and y:-2 is negative, so
            // both give -1, and i does not match I.
            isupport.Parse(@"MAXLIST=b:10,e:20,x:,y:-2,I:30");
            NUnit.Framework.Assert.AreEqual(-1, isupport.GetMaxList("a"));
            NUnit.Framework.Assert.AreEqual(-1, isupport.GetMaxList("aa"));
            NUnit.Framework.Assert.AreEqual(-1, isupport.GetMaxList("ab"));
            NUnit.Framework.Assert.AreEqual(-1, isupport.GetMaxList("x"));
            NUnit.Framework.Assert.AreEqual(-1, isupport.GetMaxList("y"));
            NUnit.Framework.Assert.AreEqual(-1, isupport.GetMaxList("i"));
            NUnit.Framework.Assert.AreEqual(10, isupport.GetMaxList("b"));
            NUnit.Framework.Assert.AreEqual(20, isupport.GetMaxList("e"));
            NUnit.Framework.Assert.AreEqual(30, isupport.GetMaxList("I"));
            // After Clear no MAXLIST remains, so every lookup gives -1.
            isupport.Clear();
            NUnit.Framework.Assert.AreEqual(-1, isupport.GetMaxList("a"));
            NUnit.Framework.Assert.AreEqual(-1, isupport.GetMaxList("b"));
            NUnit.Framework.Assert.AreEqual(-1, isupport.GetMaxList("e"));
            NUnit.Framework.Assert.AreEqual(-1, isupport.GetMaxList("I"));
        }

        /// <summary>
        /// Checks whether isupport correctly determines the mode type of a given mode character
        /// </summary>
        [NUnit.Framework.Test]
        public void TestChannelModeType()
        {
            NUnit.Framework.Assert.AreEqual(isupport.ChannelModeType('I'), iSupport.ModeTypes.TypeA);
            NUnit.Framework.Assert.AreEqual(isupport.ChannelModeType('k'), iSupport.ModeTypes.TypeB);
            NUnit.Framework.Assert.AreEqual(isupport.ChannelModeType('j'), iSupport.ModeTypes.TypeC);
            NUnit.Framework.Assert.AreEqual(isupport.ChannelModeType('R'), iSupport.ModeTypes.TypeD);
            NUnit.Framework.Assert.AreEqual(isupport.ChannelModeType('X'), iSupport.ModeTypes.Empty);
        }
        /// <summary>
        /// Tests whether correct mode parameter existance is determined
        /// </summary>
        [NUnit.Framework.Test]
        public void TestModeHasParams()
        {
            // e is type A and L type B, so both take a parameter in either direction; l is type C,
            // so only with +; Q is type D; q is a PREFIX letter; X is unknown.
            NUnit.Framework.Assert.IsTrue(isupport.ModeHasParams('+', 'e'));
            NUnit.Framework.Assert.IsTrue(isupport.ModeHasParams('-', 'e'));
            NUnit.Framework.Assert.IsTrue(isupport.ModeHasParams('+', 'L'));
            NUnit.Framework.Assert.IsTrue(isupport.ModeHasParams('-', 'L'));
            NUnit.Framework.Assert.IsTrue(isupport.ModeHasParams('+', 'l'));
            NUnit.Framework.Assert.IsFalse(isupport.ModeHasParams('-', 'l'));
            NUnit.Framework.Assert.IsFalse(isupport.ModeHasParams('+', 'Q'));
            NUnit.Framework.Assert.IsFalse(isupport.ModeHasParams('-', 'Q'));
            NUnit.Framework.Assert.IsTrue(isupport.ModeHasParams('+', 'q'));
            NUnit.Framework.Assert.IsTrue(isupport.ModeHasParams('-', 'q'));
            NUnit.Framework.Assert.IsFalse(isupport.ModeHasParams('+', 'X'));
        }
        /// <summary>
        /// Checks whether isupport correctly determines if a mode character is supported under a given mode type
        /// </summary>
        [NUnit.Framework.Test]
        public void TestChannelModeSupported()
        {
            // Valid basic modes for the channel
            NUnit.Framework.Assert.IsTrue(isupport.ChannelModeSupported('I', iSupport.ModeTypes.TypeA));
            NUnit.Framework.Assert.IsTrue(isupport.ChannelModeSupported('k', iSupport.ModeTypes.TypeB));
            NUnit.Framework.Assert.IsTrue(isupport.ChannelModeSupported('j', iSupport.ModeTypes.TypeC));
            NUnit.Framework.Assert.IsTrue(isupport.ChannelModeSupported('R', iSupport.ModeTypes.TypeD));

            // Invalid (but used) modes for the channel
            NUnit.Framework.Assert.IsFalse(isupport.ChannelModeSupported('i', iSupport.ModeTypes.TypeA));
            NUnit.Framework.Assert.IsFalse(isupport.ChannelModeSupported('I', iSupport.ModeTypes.TypeB));
            NUnit.Framework.Assert.IsFalse(isupport.ChannelModeSupported('p', iSupport.ModeTypes.TypeC));
            NUnit.Framework.Assert.IsFalse(isupport.ChannelModeSupported('b', iSupport.ModeTypes.TypeD));

            // Using more groups of modes than allowed
            isupport.Parse(@"CHANMODES=beI,kfL,lj,psmntirRcOAQKV,CuzNSMTG,asdf");

            // Valid basic modes for the channel
            NUnit.Framework.Assert.IsTrue(isupport.ChannelModeSupported('I', iSupport.ModeTypes.TypeA));
            NUnit.Framework.Assert.IsTrue(isupport.ChannelModeSupported('k', iSupport.ModeTypes.TypeB));
            NUnit.Framework.Assert.IsTrue(isupport.ChannelModeSupported('j', iSupport.ModeTypes.TypeC));
            NUnit.Framework.Assert.IsTrue(isupport.ChannelModeSupported('R', iSupport.ModeTypes.TypeD));

            // Invalid but used modes for the channel
            NUnit.Framework.Assert.IsFalse(isupport.ChannelModeSupported('i', iSupport.ModeTypes.TypeA));
            NUnit.Framework.Assert.IsFalse(isupport.ChannelModeSupported('I', iSupport.ModeTypes.TypeB));
            NUnit.Framework.Assert.IsFalse(isupport.ChannelModeSupported('p', iSupport.ModeTypes.TypeC));
            NUnit.Framework.Assert.IsFalse(isupport.ChannelModeSupported('b', iSupport.ModeTypes.TypeD));
            // N was only in the surplus groups CuzNSMTG and asdf, which Parse discards, so it is
            // in no group.
            NUnit.Framework.Assert.IsFalse(isupport.ChannelModeSupported('N', iSupport.ModeTypes.TypeD));


            // using less types that specified by the RFC
            isupport.Parse(@"CHANMODES=beI,kfL,ljpsmntirRcOAQKVCuzNSMTG");

            // Valid basic modes for the channel
            NUnit.Framework.Assert.IsTrue(isupport.ChannelModeSupported('I', iSupport.ModeTypes.TypeA));
            NUnit.Framework.Assert.IsTrue(isupport.ChannelModeSupported('k', iSupport.ModeTypes.TypeB));
            NUnit.Framework.Assert.IsTrue(isupport.ChannelModeSupported('j', iSupport.ModeTypes.TypeC));
            // With three groups, everything after lj joins group C and group D is left empty, so R
            // now reports TypeC.
            NUnit.Framework.Assert.IsTrue(isupport.ChannelModeSupported('R', iSupport.ModeTypes.TypeC));
            NUnit.Framework.Assert.IsTrue(isupport.ChannelModeSupported('p', iSupport.ModeTypes.TypeC));

            // Invalid but used modes for the channel
            NUnit.Framework.Assert.IsFalse(isupport.ChannelModeSupported('R', iSupport.ModeTypes.TypeD));
            NUnit.Framework.Assert.IsFalse(isupport.ChannelModeSupported('i', iSupport.ModeTypes.TypeA));
            NUnit.Framework.Assert.IsFalse(isupport.ChannelModeSupported('I', iSupport.ModeTypes.TypeB));
            NUnit.Framework.Assert.IsFalse(isupport.ChannelModeSupported('b', iSupport.ModeTypes.TypeD));
        }

        [NUnit.Framework.Test]
        public void TestModelessNick()
        {
            NUnit.Framework.Assert.AreEqual("TheNick", isupport.ModelessNick("@TheNick"));
            NUnit.Framework.Assert.AreEqual("SomeNick", isupport.ModelessNick("SomeNick"));
            NUnit.Framework.Assert.AreEqual("ANick", isupport.ModelessNick("@&+ANick"));
            NUnit.Framework.Assert.AreEqual("!ANick", isupport.ModelessNick("!ANick"));
            NUnit.Framework.Assert.AreEqual("?ANick", isupport.ModelessNick("@&?+ANick"));
            NUnit.Framework.Assert.IsEmpty(isupport.ModelessNick("~&@+"));
            NUnit.Framework.Assert.AreEqual("?=", isupport.ModelessNick("~&?=@+"));
            NUnit.Framework.Assert.AreEqual("nick!ident@host.tld", isupport.ModelessNick("+nick!ident@host.tld"));
        }

        [NUnit.Framework.Test]
        public void TestModePriority()
        {
            // With PREFIX (qaohv), q is at position 0 and v at 4; x and y are non-PREFIX letters
            // ranked by character code, while the space, the control character and ß rank zero.
            NUnit.Framework.Assert.AreEqual(UInt32.MaxValue, isupport.ModePriority("q"));
            NUnit.Framework.Assert.AreEqual(UInt32.MaxValue - 4u, isupport.ModePriority("v"));
            NUnit.Framework.Assert.Less(isupport.ModePriority("h"), isupport.ModePriority("o"));
            NUnit.Framework.Assert.Less(isupport.ModePriority(""), isupport.ModePriority("h"));
            NUnit.Framework.Assert.Less(isupport.ModePriority(""), isupport.ModePriority("x"));
            NUnit.Framework.Assert.Less(isupport.ModePriority("x"), isupport.ModePriority("h"));
            NUnit.Framework.Assert.AreNotEqual(isupport.ModePriority("x"), isupport.ModePriority("y"));
            NUnit.Framework.Assert.Less(isupport.ModePriority(" "), isupport.ModePriority("x"));
            NUnit.Framework.Assert.Less(isupport.ModePriority("\x02"), isupport.ModePriority("x"));
            NUnit.Framework.Assert.Less(isupport.ModePriority("ß"), isupport.ModePriority("x"));
        }

        [NUnit.Framework.Test]
        public void TestHighestMode()
        {
            // Empty input and strings of only zero-ranked characters give empty; in oxq, x is
            // outranked by q, and in xyz, x wins the scan but is not a PREFIX letter.
            NUnit.Framework.Assert.AreEqual("", isupport.HighestMode(""));
            NUnit.Framework.Assert.AreEqual("q", isupport.HighestMode("oq"));
            NUnit.Framework.Assert.AreEqual("q", isupport.HighestMode("oxq"));
            NUnit.Framework.Assert.AreEqual("a", isupport.HighestMode("voha"));
            NUnit.Framework.Assert.IsEmpty(isupport.HighestMode("xyz"));
            NUnit.Framework.Assert.IsEmpty(isupport.HighestMode(""));
            NUnit.Framework.Assert.IsEmpty(isupport.HighestMode("\x02ß"));
        }

        [NUnit.Framework.Test]
        public void TestModeToPrefix()
        {
            // Unknown letters like x and y are dropped, and the output follows input order, not
            // rank.
            NUnit.Framework.Assert.AreEqual("~", isupport.ModeToPrefix("q"));
            NUnit.Framework.Assert.AreEqual("@", isupport.ModeToPrefix("ox"));
            NUnit.Framework.Assert.AreEqual("+@%&", isupport.ModeToPrefix("voha"));
            NUnit.Framework.Assert.AreEqual("+@%&", isupport.ModeToPrefix("voxhya"));
            NUnit.Framework.Assert.IsEmpty(isupport.ModeToPrefix("x"));
            NUnit.Framework.Assert.IsEmpty(isupport.ModeToPrefix("xyz"));
        }

        [NUnit.Framework.Test]
        public void TestPrefixToMode()
        {
            // ! is not a PREFIX symbol, so it is dropped, or gives empty on its own.
            NUnit.Framework.Assert.AreEqual("q", isupport.PrefixToMode("~"));
            NUnit.Framework.Assert.AreEqual("o", isupport.PrefixToMode("@!"));
            NUnit.Framework.Assert.AreEqual("voha", isupport.PrefixToMode("+@%&"));
            NUnit.Framework.Assert.AreEqual("voha", isupport.PrefixToMode("+@%&"));
            NUnit.Framework.Assert.IsEmpty(isupport.PrefixToMode("!"));
            NUnit.Framework.Assert.IsEmpty(isupport.PrefixToMode("!?ß"));
        }

        [NUnit.Framework.Test]
        public void TestSortModes()
        {
            // Input order does not affect the result, and non-PREFIX letters are dropped.
            NUnit.Framework.Assert.AreEqual("a", isupport.SortModes("a"));
            NUnit.Framework.Assert.AreEqual("qaohv", isupport.SortModes("qaohv"));
            NUnit.Framework.Assert.AreEqual("qaohv", isupport.SortModes("aovqh"));
            NUnit.Framework.Assert.AreEqual("qaohv", isupport.SortModes("aoxvqh"));
            NUnit.Framework.Assert.IsEmpty(isupport.SortModes("xyz"));
        }
        [NUnit.Framework.Test]
        public void TestSortModePrefixes()
        {
            // ! is dropped, and the result follows PREFIX order ~&@%+.
            NUnit.Framework.Assert.AreEqual("&", isupport.SortModePrefixes("&"));
            NUnit.Framework.Assert.AreEqual("~&@%+", isupport.SortModePrefixes("~&@%+"));
            NUnit.Framework.Assert.AreEqual("~&@%+", isupport.SortModePrefixes("&@+~%"));
            NUnit.Framework.Assert.AreEqual("~&@%+", isupport.SortModePrefixes("&@!+~%"));
            NUnit.Framework.Assert.IsEmpty(isupport.SortModePrefixes("xyz"));
        }
    }
    #endregion
}
