/*
 * Holds a list of XML setting sets and looks up values by name in the set that is currently
 * selected. Each set is a root element whose child elements carry a Name attribute and a text
 * value. Add parses each set and stores a company-level set only as the first entry. It stores
 * partner sets under distinct FormatConfigIDs and moves the selection to the set just added or
 * matched. GetValue and SetValue resolve a name against the selected set and the company set at
 * index 0, in an order chosen by the UsePartnerLevelSettings flags of both sets; the typed getters
 * parse the resolved text.
 */
using System.Collections.Generic;
using System.Xml;

namespace BrateVex.Platform.BSPQuickbooks
{
    /// <summary>
    /// A field holder with no behaviour: IncludeInDocument starts true, and NameProperty starts as
    /// an empty string rather than null.
    /// </summary>
    class InventorySettings
    {
        public bool IncludeInDocument = true;
        public string NameProperty = string.Empty;
    }
    class ConfigSettings
    {
        /// <summary>
        /// The value -1 has two uses: it is the FormatConfigID of the company set, and it is the
        /// value of _iCurrentIndex when no set is selected.
        /// </summary>
        private const int COMPANY_FORMAT_CONFIG_ID = -1;
        /// <summary>
        /// Lookups treat the first list entry as the company set.
        /// </summary>
        private const int COMPANY_INDEX = 0;
        private const string SETTING_USE_PRTNR_LEVEL = "UsePartnerLevelSettings";
        private const string SETTING_DUPDOCNUMHANDLE = "DupDocNumHandle";
        /// <summary>
        /// Position in _ConfigSettingsList of the selected set, or -1; both 0 and -1 make GetValue
        /// and SetValue use the company set alone.
        /// </summary>
        int _iCurrentIndex;
        List<ConfigSetting> _ConfigSettingsList;

        public ConfigSettings()
        {
            _ConfigSettingsList = new List<ConfigSetting>();
            _iCurrentIndex = COMPANY_FORMAT_CONFIG_ID;
        }

        public int Count
        {
            get { return _ConfigSettingsList.Count; }
        }

        /// <summary>
        /// Only the upper bound is checked, so a negative index throws, and an index past the end
        /// returns null; otherwise the document node of the stored set is returned.
        /// </summary>
        public XmlNode GetXml(int iIndex)
        {
            if (iIndex < _ConfigSettingsList.Count)
                return _ConfigSettingsList[iIndex].xmlDoc.SelectSingleNode(".");
            else
                return null;
        }

        public string GetAcctId(int iIndex)
        {
            if (iIndex < _ConfigSettingsList.Count)
                return _ConfigSettingsList[iIndex].AcctId;
            else
                return string.Empty;
        }

        public string GetTxnType(int iIndex)
        {
            if (iIndex < _ConfigSettingsList.Count)
                return _ConfigSettingsList[iIndex].TxnType;
            else
                return string.Empty;
        }

        /// <summary>
        /// Rejected input still changes the selection: unparsable XML or a root element without
        /// children leaves the list unchanged and selects the company entry, or nothing if the list
        /// has none.
        /// </summary>
        public void Add(string sConfigSettings, string sAcctId, string sTxnType)
        {
            ConfigSetting cs = new ConfigSetting();
            cs.FormatConfigID = COMPANY_FORMAT_CONFIG_ID;
            cs.AcctId = sAcctId;
            cs.TxnType = sTxnType;
            cs.xmlDoc = new XmlDocument();
            try
            {
                cs.xmlDoc.LoadXml(sConfigSettings);
            }
            catch
            {
                SetIndex(COMPANY_FORMAT_CONFIG_ID);
                return;
            }

            // A root element without child nodes holds no settings, so the set is dropped.
            if (cs.xmlDoc.SelectSingleNode(".").FirstChild.ChildNodes.Count == 0)
            {
                SetIndex(COMPANY_FORMAT_CONFIG_ID);
                return;
            }

            int iFormatConfigID = COMPANY_FORMAT_CONFIG_ID;
            XmlNode xmlNode = cs.xmlDoc.SelectSingleNode(".").FirstChild;
            // A missing attribute keeps -1, while a non-numeric one makes TryParse write 0, so the
            // value is reset to -1 to keep it a company set. Example: FormatConfigID="abc" gives
            // -1 and FormatConfigID="12" gives 12.
            if (xmlNode.Attributes["FormatConfigID"] != null
                && !int.TryParse(xmlNode.Attributes["FormatConfigID"].Value, out iFormatConfigID))
                iFormatConfigID = COMPANY_FORMAT_CONFIG_ID;

            if (iFormatConfigID == COMPANY_FORMAT_CONFIG_ID)
            {
                // A company set is stored only when the list is empty, so it lands at index 0; a
                // later company set is discarded and the stored one is selected.
                if (_ConfigSettingsList.Count > 0)
                {
                    SetIndex(COMPANY_FORMAT_CONFIG_ID);
                    return;
                }
            }
            else
            {
                // A second set with an already stored FormatConfigID is discarded and the first
                // one is selected, so Add never replaces a stored set's values.
                if (IsDuplicateFormatConfigID(iFormatConfigID))
                {
                    SetIndex(iFormatConfigID);
                    return;
                }
                cs.FormatConfigID = iFormatConfigID;
            }
            
            // The flag is read once here, so a later SetValue on the UsePartnerLevelSettings entry
            // does not change how lookups are ordered.
            cs.UsePartnerLevelSettings = GetUsePartnerLevelSetting(cs.xmlDoc.SelectSingleNode(".").FirstChild.ChildNodes);

            _ConfigSettingsList.Add(cs);
            // Example: adding a company set and then a set with FormatConfigID 12 gives the list
            // [company, 12] with the selection at 1.
            SetIndex(iFormatConfigID);
        }

        public void Clear()
        {
            _ConfigSettingsList.Clear();
            _iCurrentIndex = COMPANY_FORMAT_CONFIG_ID;
        }

        /// <summary>
        /// Updated becomes true only through a successful SetValue on that set; an index out of
        /// range gives false.
        /// </summary>
        public bool IsUpdated(int iIndex)
        {
            if (iIndex >= _ConfigSettingsList.Count)
                return false;
            else
                return _ConfigSettingsList[iIndex].Updated;
        }

        /// <summary>
        /// Resolves the name through the selected set as GetValue does; an empty or non-numeric
        /// result gives dDefault.
        /// </summary>
        public double GetDoubleValue(string sName, double dDefault)
        {
            double dRetVal;
            if (!double.TryParse(GetValue(sName), out dRetVal))
                dRetVal = dDefault;

            return dRetVal;
        }

        /// <summary>
        /// With bFromPartner false, the selection is ignored and only the company set is read; a
        /// missing name leaves an empty string, which fails to parse and yields dDefault.
        /// </summary>
        public double GetDoubleValue(string sName, double dDefault, bool bFromPartner)
        {
            double dRetVal;
            string sValue="";

            if (bFromPartner)
                sValue = GetValue(sName);              
            else
                GetValue(sName, COMPANY_INDEX, out sValue);
            
            if (!double.TryParse(sValue, out dRetVal))
                dRetVal = dDefault;

            return dRetVal;
        }
        /// <summary>
        /// bool.TryParse accepts only true or false, in any letter case, so values such as 1 or yes
        /// return bDefault.
        /// </summary>
        public bool GetBoolValue(string sName, bool bDefault)
        {
            bool bRetVal;
            if (!bool.TryParse(GetValue(sName), out bRetVal))
                bRetVal = bDefault;

            return bRetVal;
        }

        public bool GetBoolValue(string sName, bool bDefault, bool bFromPartner)
        {
            bool bRetVal;
            string sValue="";

            if (bFromPartner)
                sValue = GetValue(sName);
            else
                GetValue(sName, COMPANY_INDEX, out sValue);

            if (!bool.TryParse(sValue, out bRetVal))
                bRetVal = bDefault;

            return bRetVal;
        }

        public string GetValue(string sName)
        {
            return GetValue(sName, string.Empty);
        }

        /// <summary>
        /// Example: with the list [company, 12] and the selection at 1, a partner set flagged True,
        /// or unflagged under a True or unflagged company, is searched first. A False flag, or no
        /// flag under a False company, makes the company set searched first. A name found in
        /// neither set returns sDefault.
        /// </summary>
        public string GetValue(string sName, string sDefault)
        {
            string sValue = string.Empty;
            // Selection 0 is the company set itself and -1 means nothing is selected, so in both
            // cases only the company set is read.
            if (_iCurrentIndex < COMPANY_INDEX + 1)
            {
                // Get compnay setting if there's no FormatConfigSettings
                if (!GetValue(sName, COMPANY_INDEX, out sValue))
                    sValue = sDefault;
            }
            else
            {
                UsePartnerLevelSetting upls = _ConfigSettingsList[_iCurrentIndex].UsePartnerLevelSettings;
                UsePartnerLevelSetting uplsCompany = _ConfigSettingsList[COMPANY_INDEX].UsePartnerLevelSettings;

                // When DupDocNumHandle is missing from the partner set, there is no company
                // fallback, and the result is the empty string left by the failed lookup rather
                // than sDefault.
                if ((upls == UsePartnerLevelSetting.True) ||
                    (upls == UsePartnerLevelSetting.NotSet && uplsCompany == UsePartnerLevelSetting.True) ||
                    (upls == UsePartnerLevelSetting.NotSet && uplsCompany == UsePartnerLevelSetting.NotSet))
                {
                    // check FormatConfigSetting, then company config unless DupDocNum is asked.
                    if (!GetValue(sName, _iCurrentIndex, out sValue) && sName != SETTING_DUPDOCNUMHANDLE)
                        if (!GetValue(sName, COMPANY_INDEX, out sValue))
                            sValue = sDefault;
                }
                else if ((upls == UsePartnerLevelSetting.False) ||
                    (upls == UsePartnerLevelSetting.NotSet && uplsCompany == UsePartnerLevelSetting.False))
                {
                    // check company config then FormatConfigSetting, no other option
                    if (!GetValue(sName, COMPANY_INDEX, out sValue))
                        if (!GetValue(sName, _iCurrentIndex, out sValue))
                            sValue = sDefault;
                }
                else
                    sValue = sDefault;
            }

            return sValue;
        }

        /// <summary>
        /// With bFromPartner false, only the company set is read and sDefault is not used, so a
        /// missing name gives an empty string.
        /// </summary>
        public string GetValue(string sName, string sDefault, bool bFromPartner)
        {
            string sValue="";
            if (bFromPartner)
                sValue = GetValue(sName, sDefault);
            else
                GetValue(sName, COMPANY_INDEX, out sValue);

            return sValue;
        }

        /// <summary>
        /// Scans the root element's child nodes in document order and returns the text of the first
        /// one whose Name attribute matches, ignoring letter case. Every child node must have a
        /// Name attribute, or the lookup throws. An index past the end reports the name as not
        /// found.
        /// </summary>
        bool GetValue(string sName, int iSettingsIndex, out string sValue)
		{
			sValue = string.Empty;
			if (iSettingsIndex >= _ConfigSettingsList.Count)
				return false;
			XmlNodeList nodes = _ConfigSettingsList[iSettingsIndex].xmlDoc
				.SelectSingleNode(".").FirstChild.ChildNodes;
			for (int i = 0; i < nodes.Count; i++)
			{
				XmlNode setting = nodes[i];
				if (setting.Attributes["Name"].Value.ToUpper() == sName.ToUpper())
				{
					sValue = setting.InnerText;
					return true;
				}
			}
			return false;
		}
        /// <summary>
        /// Only replaces the text of an existing setting, trying the sets in the same order
        /// GetValue reads them; a name absent from both sets is ignored, and no node is created.
        /// </summary>
        public void SetValue(string sName, string sValue)
        {
            if (_iCurrentIndex < COMPANY_INDEX + 1)
            {
                SetValue(sName, COMPANY_INDEX, sValue);
            }
            else
            {
                UsePartnerLevelSetting upls = _ConfigSettingsList[_iCurrentIndex].UsePartnerLevelSettings;
                UsePartnerLevelSetting uplsCompany = _ConfigSettingsList[COMPANY_INDEX].UsePartnerLevelSettings;

                if ((upls == UsePartnerLevelSetting.True) ||
                    (upls == UsePartnerLevelSetting.NotSet && uplsCompany == UsePartnerLevelSetting.True) ||
                    (upls == UsePartnerLevelSetting.NotSet && uplsCompany == UsePartnerLevelSetting.NotSet))
                {
                    if (!SetValue(sName, _iCurrentIndex, sValue))
                        SetValue(sName, COMPANY_INDEX, sValue);
                }
                else if ((upls == UsePartnerLevelSetting.False) ||
                    (upls == UsePartnerLevelSetting.NotSet && uplsCompany == UsePartnerLevelSetting.False))
                {
                    if (!SetValue(sName, COMPANY_INDEX, sValue))
                        SetValue(sName, _iCurrentIndex, sValue);
                }
            }
        }

        /// <summary>
        /// With bToPartner false, the selection is ignored and only the company set is written.
        /// </summary>
        public void SetValue(string sName, string sValue, bool bToPartner)
        {
            if (bToPartner)
                SetValue(sName, sValue);
            else
                SetValue(sName, COMPANY_INDEX, sValue);
        }

		/// <summary>
		/// Matches names the same way the read lookup does and marks the set Updated on the first
		/// match. The entry is read out, changed and stored back at its index, which keeps the flag
		/// in the list.
		/// </summary>
		bool SetValue(string sName, int iSettingsIndex, string sValue)
		{
			if (iSettingsIndex >= _ConfigSettingsList.Count)
				return false;
			XmlNodeList nodes = _ConfigSettingsList[iSettingsIndex].xmlDoc
				.SelectSingleNode(".").FirstChild.ChildNodes;
			for (int i = 0; i < nodes.Count; i++)
			{
				XmlNode setting = nodes[i];
				if (setting.Attributes["Name"].Value.ToUpper() == sName.ToUpper())
				{
					setting.InnerText = sValue;
					ConfigSetting configSetting = _ConfigSettingsList[iSettingsIndex];
					configSetting.Updated = true;
					_ConfigSettingsList[iSettingsIndex] = configSetting;
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Only the first child named UsePartnerLevelSettings counts. Text other than true or false
        /// leaves NotSet and still ends the search, and a set without that child is NotSet.
        /// </summary>
        UsePartnerLevelSetting GetUsePartnerLevelSetting(XmlNodeList xmlNodeList)
        {
            UsePartnerLevelSetting upls = UsePartnerLevelSetting.NotSet;

            XmlNode setting ;
            int i = 0;

            bool bUsePartnerLevelSetting ;
            bool bFound = false;

            while (!bFound && (i < xmlNodeList.Count))
            {
                setting = xmlNodeList[i];
                if (setting.Attributes["Name"].Value.ToUpper() == SETTING_USE_PRTNR_LEVEL.ToUpper())
                {
                    if (bool.TryParse(setting.InnerText, out bUsePartnerLevelSetting))
                    {
                        if (bUsePartnerLevelSetting)
                            upls = UsePartnerLevelSetting.True;
                        else
                            upls = UsePartnerLevelSetting.False;
                    }
                    bFound = true;
                }
                else
                    i++;
            }

            return upls;
        }

        /// <summary>
        /// Selects the first entry with that FormatConfigID, or -1 when no entry has it, so
        /// SetIndex(-1) picks the company entry whenever one is stored.
        /// </summary>
        void SetIndex(int iFormatConfigID)
        {
            _iCurrentIndex = COMPANY_FORMAT_CONFIG_ID;
            bool bCompanyIndexFound = false;
            int i = 0;
            while (!bCompanyIndexFound && (i < _ConfigSettingsList.Count))
            {
                if (_ConfigSettingsList[i].FormatConfigID == iFormatConfigID)
                {
                    _iCurrentIndex = i;
                    bCompanyIndexFound = true;
                }
                else
                    i++;
            }
        }

        bool IsDuplicateFormatConfigID(int iFormatConfigID)
        {
            // This runs before the new set is added, so every entry, the last one too, is checked.
            for (int i = COMPANY_INDEX; i < _ConfigSettingsList.Count; i++)
            {
                if (_ConfigSettingsList[i].FormatConfigID == iFormatConfigID)
                    return true;
            }

            return false;
        }
    }
}
