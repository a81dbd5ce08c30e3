/*
 * Groups one configuration's XML document, format configuration number, account and
 * transaction-type strings, updated flag and three-state partner-level choice.
 */
namespace BrateVex.Platform.BSPQuickbooks
{
    using System.Xml;

    internal struct ConfigSetting
    {
        public XmlDocument xmlDoc;
        public int FormatConfigID;
        public UsePartnerLevelSetting UsePartnerLevelSettings;
        public string AcctId;
        public string TxnType;
        public bool Updated;
    }

    internal enum UsePartnerLevelSetting
    {
        /// <summary>
        /// Numbering starts at 1, so a default ConfigSetting holds 0 here, which matches none of
        /// these names.
        /// </summary>
        NotSet = 1,

        True = 2,

        False = 3,
    }
}
