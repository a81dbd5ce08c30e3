// Stand-in for the host platform's plug-in base class. The real platform loads plug-ins through it
// and cannot run here; this keeps the members the plug-in calls, with plain behaviour.
using System;
using System.Collections.Generic;
using System.Xml;
using BrateVex.Pub.Integration.Enumerations;
using BrateVex.Pub.Log;

namespace BrateVex.Platform.BSPPlugin
{
    public enum ImportProcessingMode
    {
        Catalog,
        Transactions,
        AddThenModify,
        ProcessSingleFile
    }

    public class BSPBasePlugin
    {
        private readonly LogMgr _log = new LogMgr();

        /// <summary>Partner-level settings XML the platform holds, by account id and document type.</summary>
        public Dictionary<(string AcctId, string DocType), string> TransactionConfigurations { get; } = new Dictionary<(string, string), string>();

        public ImportProcessingMode ProcessingMode { get; set; } = ImportProcessingMode.Transactions;

        public CallerContext CallerContext { get; set; }

        public bool IntegrationCloudLogging { get; set; }

        public string LogStr { get; set; } = string.Empty;

        public virtual XmlNode Connect(XmlNode xmlRequest) => null;
        public virtual void Disconnect() { }
        public virtual XmlNode GetItemList(XmlNode xmlRequest) => null;
        public virtual XmlNode GetAddressList(XmlNode xmlRequest) => null;
        public virtual XmlNode GetTransactionList(XmlNode xmlRequest) => null;
        public virtual XmlNode GetPartnerList(XmlNode xmlRequest) => null;
        public virtual XmlNode GetParameterValues(XmlNode xmlRequest) => null;
        public virtual XmlNode ImportTransactions(XmlNode xmlRequest) => null;
        public virtual XmlNode ExportTransactions(XmlNode xmlRequest) => null;

        /// <summary>Reads the request's ProcessingMode parameter; Transactions when there is none.</summary>
        public ImportProcessingMode GetProcessingMode(XmlNode xmlRequest)
        {
            foreach (XmlNode parameter in xmlRequest.SelectNodes("//Parameter"))
            {
                string name = parameter.Attributes?["Name"]?.Value?.Replace(" ", string.Empty);
                if (string.Equals(name, "ProcessingMode", StringComparison.OrdinalIgnoreCase)
                    && Enum.TryParse(parameter.InnerText.Replace(" ", string.Empty), true, out ImportProcessingMode mode))
                {
                    return mode;
                }
            }
            return ImportProcessingMode.Transactions;
        }

        public string RequestTransactionConfiguration(string acctId, string docType)
        {
            return TransactionConfigurations.TryGetValue((acctId, docType), out string settings) ? settings : string.Empty;
        }

        public void LogMessage(string message) => _log.LogMessage(message);
    }
}
