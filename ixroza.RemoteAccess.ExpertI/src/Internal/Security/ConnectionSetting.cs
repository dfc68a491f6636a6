/*
 * Holds one remote connection entry (name, server, quality choice and custom VNC number). It
 * converts lists of entries to and from the text value and the account list kept by
 * ExpertIProxyFactory.RemoteAccessSettings. Each entry serializes as "Name:Server:Quality:Number",
 * with ':' in name or server written as "&colon;". Entries are joined by '|' behind the
 * "ExpertI.V2=" prefix, after any '|' inside them became "&pipe;". Default account names travel
 * separately as name/account pairs: ReadConnectionSettings reads both stores, while each save
 * method writes only one. It also maps qualities to VNC numbers, display text and command line
 * options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using ixroza.RemoteAccess.ExpertI.Internal.Connect;
using System.Security.Cryptography;


namespace ixroza.RemoteAccess.ExpertI.Internal.Security {
    internal class ConnectionSetting {

        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(ConnectionSetting));

        internal const string VERSION2 = "ExpertI.V2=";
        internal const string MAIN_SEPARATOR = "|";
        internal const string VALUE_SEPARATOR = ":";
        internal const string MAIN_SEPARATOR_SUBST = "&pipe;";
        internal const string VALUE_SEPARATOR_SUBST = "&colon;";

        /// <summary>
        /// VNC numbers for the three fixed choices. The connection request turns 12 and 11 into 1
        /// and 2 and sends every other value, 2 included, as 0.
        /// </summary>
        internal const int QUALITY_HIGH_VNC_VALUE = 2;
        internal const int QUALITY_MEDIUM_VNC_VALUE = 12;
        internal const int QUALITY_LOW_VNC_VALUE = 11;

        internal enum QualityValues {
            High = 0,
            Medium = 1,
            Low = 2,
            Custom = 3
        }

        internal string Name {
            get;
            set;
        }

        internal string Server {
            get;
            set;
        }

        internal QualityValues Quality {
            get;
            set;
        }

        internal int VncQualityNumber {
            get;
            set;
        }

        internal string DefaultAccountName {
            get;
            set;
        }

        /// <summary>
        /// Parses one entry produced by ToString. Null or empty input leaves the defaults: Quality
        /// High, number 0, strings null. Fewer than four ':'-separated fields throw; the quality
        /// may be an enum name or number, and the number is parsed with the current culture.
        /// </summary>
        internal ConnectionSetting(string serializedContent = null) {
            if (!string.IsNullOrEmpty(serializedContent)) {
                string[] elements = serializedContent.Split(VALUE_SEPARATOR.ToCharArray());
                Name = elements[0].Replace(VALUE_SEPARATOR_SUBST, VALUE_SEPARATOR);
                Server = elements[1].Replace(VALUE_SEPARATOR_SUBST, VALUE_SEPARATOR);
                Quality = (QualityValues)Enum.Parse(typeof(QualityValues), elements[2]);
                VncQualityNumber = int.Parse(elements[3]);
            }
        }

        /// <summary>
        /// Custom returns the stored number unchanged; a Quality outside the enum yields 0.
        /// </summary>
        internal int GetVncQuality() {
            switch (Quality) {
                case QualityValues.High:
                    return QUALITY_HIGH_VNC_VALUE;
                case QualityValues.Medium:
                    return QUALITY_MEDIUM_VNC_VALUE;
                case QualityValues.Low:
                    return QUALITY_LOW_VNC_VALUE;
                case QualityValues.Custom:
                    return VncQualityNumber;
            }
            return 0;
        }

        /// <summary>
        /// Name and Server must not be null. Name "Lab", Server "host:5900", Custom and 7 give
        /// "Lab:host&amp;colon;5900:Custom:7".
        /// </summary>
        public override string ToString() {
            return Name.Replace(VALUE_SEPARATOR, VALUE_SEPARATOR_SUBST) + VALUE_SEPARATOR +
                Server.Replace(VALUE_SEPARATOR, VALUE_SEPARATOR_SUBST) + VALUE_SEPARATOR +
                Quality.ToString() + VALUE_SEPARATOR +
                VncQualityNumber.ToString();
        }

        /// <summary>
        /// Reads the complete connection settings list from Expert.I persistence. If
        /// nothing is stored for Expert.I an empty list is returned, i.e. never NULL.
        /// </summary>
        /// <returns>the connection settings list</returns>
        public static IEnumerable<ConnectionSetting> ReadConnectionSettings() {
            using (var tracer = new RVTrace(myTraceDomain, "ReadConnectionSettings")) {
                var connsList = new List<ConnectionSetting>();

                var expertIConnSettings = ExpertIProxyFactory.RemoteAccessSettings.GetConnectionSettings();
                if (expertIConnSettings == null) {
                    tracer.Info("no connection settings list read");
                    return connsList;
                }

                // A value without this exact, case-sensitive prefix yields an empty list rather
                // than an error.
                if (!expertIConnSettings.StartsWith(VERSION2, StringComparison.Ordinal)) {
                    tracer.Info(@"connection settings list does not start with expected version token {0}", VERSION2);
                    return connsList;
                }

                string connSettingsStripped = expertIConnSettings.Substring(VERSION2.Length);
                if (string.IsNullOrWhiteSpace(connSettingsStripped)) {
                    tracer.Info("connection settings list is empty");
                    return connsList;
                }

                // Empty entries from doubled or trailing '|' are dropped. AddRange enumerates at
                // once, so one malformed entry makes the whole read throw.
                string[] elements = connSettingsStripped.Split(MAIN_SEPARATOR.ToArray(), StringSplitOptions.RemoveEmptyEntries);
                if (elements.Length == 0) {
                    tracer.Info("connection settings list contains no elements");
                    return connsList;
                }

                // &pipe; is restored before the constructor splits on ':' and restores &colon;,
                // reversing the order used when saving.
                connsList.AddRange(elements.Select(s => new ConnectionSetting(s.Replace(MAIN_SEPARATOR_SUBST, MAIN_SEPARATOR))));

                ReadConnectionSettingDefaultAccounts(connsList);

                return connsList;
            }
        }

        /// <summary>
        /// Saves the complete connection list to the persistence store. Must be called by UI part
        /// when one or more connection settings where modified.
        /// </summary>
        /// <param name="connectionSettings">the list of all connection settings</param>
        public static void SaveConnectionSettings(IEnumerable<ConnectionSetting> connectionSettings) {
            using (new RVTrace(myTraceDomain, "SaveConnectionSettings")) {
                // string.Join drives the lazy Select through ToString on each setting. An empty
                // sequence stores just the prefix, which reading turns into an empty list.
                // DefaultAccountName is not stored here.
                var connsList = connectionSettings.Select(s => s.ToString().Replace(MAIN_SEPARATOR, MAIN_SEPARATOR_SUBST));
                string connSettings = VERSION2 + string.Join(MAIN_SEPARATOR, connsList);
                ExpertIProxyFactory.RemoteAccessSettings.SetConnectionSettings(connSettings);
            }
        }

        /// <summary>
        /// Read the default accounts to use for each configured connection (if any configured) and
        /// add these to the corresponding connection setting. If there are already set default
        /// accounts they will be (re-)initialized with the default account configured in Expert.I
        /// </summary>
        /// <param name="connectionSettings">the connection settings to (re-)init with default account</param>
        internal static void ReadConnectionSettingDefaultAccounts(IEnumerable<ConnectionSetting> connectionSettings) {
            using(var tracer = new RVTrace(myTraceDomain, "ReadConnectionSettingDefaultAccounts")) {
                var connDefaultAccounts = ExpertIProxyFactory.RemoteAccessSettings.GetConnectionSettingDefaultAccounts();
                if (connDefaultAccounts == null) {
                    tracer.Info("no default account list read");
                    return;
                }
                // Expected layout: the prefix as its own first element, then alternating names and
                // accounts.
                if (connDefaultAccounts.Count() < 1 || connDefaultAccounts.First() != VERSION2) {
                    tracer.Info(@"default account list does not start with expected version token {0}", VERSION2);
                    return;
                }
                var defaultAccounts = connDefaultAccounts.ToArray();
                foreach (ConnectionSetting connSetting in connectionSettings) {
                    // Stepping by two from 1 while i < Length - 1 reads only complete pairs, so a
                    // trailing unpaired name is ignored. [prefix, "Lab", "acc"] runs once with i =
                    // 1. A name listed twice takes the later account, and settings without a pair
                    // keep their current DefaultAccountName.
                    for (int i = 1; i < defaultAccounts.Length - 1; i += 2) {
                        if (defaultAccounts[i] == connSetting.Name) {
                            connSetting.DefaultAccountName = defaultAccounts[i + 1];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the prefix, then name/account pairs in the layout the reader expects, skipping
        /// blank accounts. A null argument stores only the prefix.
        /// </summary>
        internal static void SaveConnectionSettingDefaultAccounts(IEnumerable<ConnectionSetting> connectionSettings) {
            using(var tracer = new RVTrace(myTraceDomain, "SaveConnectionSettingDefaultAccounts")) {
                var connSettingsDefaultAccounts = new List<string>();
                connSettingsDefaultAccounts.Add(VERSION2);
                if (connectionSettings != null) {
                    foreach (var connSetting in connectionSettings) {
                        if (string.IsNullOrWhiteSpace(connSetting.DefaultAccountName)) {
                            // ignore empty value
                            continue;
                        }
                        connSettingsDefaultAccounts.Add(connSetting.Name);
                        connSettingsDefaultAccounts.Add(connSetting.DefaultAccountName);
                    }
                }
                ExpertIProxyFactory.RemoteAccessSettings.SetConnectionSettingDefaultAccounts(connSettingsDefaultAccounts);
            }
        }

        /// <summary>
        /// Custom inserts the VNC number into its format text; values outside the enum get the
        /// undefined text.
        /// </summary>
        internal static string ConvertQualityToString(ConnectionSetting connSetting) {
            switch (connSetting.Quality) {
                case ConnectionSetting.QualityValues.High:
                    return Resources.QUALITY_HIGH;
                case ConnectionSetting.QualityValues.Medium:
                    return Resources.QUALITY_MEDIUM;
                case ConnectionSetting.QualityValues.Low:
                    return
                        Resources.QUALITY_LOW;
                case ConnectionSetting.QualityValues.Custom:
                    return string.Format(Resources.QUALITY_CUSTOM, connSetting.VncQualityNumber);
                default:
                    return Resources.QUALITY_UNDEFINED;
            }
        }

        /// <summary>
        /// Maps the VNC quality option to a valid AM command line option. 
        /// </summary>
        /// <param name="connInfo">connection info containing the (valid) vnc quality</param>
        /// <returns>non-null valid command line option or empty string if unmappable/invalid quality requested</returns>
        internal static string VncQualityToCommandlineOption(ConnectionInfo connInfo) {
            // 1 and 2 share one option; anything outside 1 to 14, including 0, gives an empty
            // string.
            switch (connInfo.VncQuality) {
                case 1:
                    return "/fullcolors";
                case 2:
                    return "/fullcolors";
                case 3:
                    return "/256colors";
                case 4:
                    return "/64colors";
                case 5:
                    return "/8colors";
                case 6:
                    return "/8greycolors";
                case 7:
                    return "/4greycolors";
                case 8:
                    return "/2greycolors";
                case 9:
                    return "/256greycolorsLightness";
                case 10:
                    return "/256greycolorsAverage";
                case 11:
                    return "/256greycolorsLuminosity";
                case 12:
                    return "/128greycustomcolor";
                case 13:
                    return"/224greycustomcolor";
                case 14:
                    return "/8greycustomcolor";
                default:
                    return string.Empty;
            }
        }

    }

}
