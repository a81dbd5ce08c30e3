// Stand-in for the QuickBooks SDK's session manager and, behind it, QuickBooks itself: the session
// opens a company file (an XML file of qbXML records) and the engine answers each request of a
// message set from it.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Interop.QBFC15
{
    public class QBSessionManager
    {
        private CompanyEngine _engine;

        public void CommunicateOutOfProcess(bool useOutOfProc) { }

        public void OpenConnection2(string appID, string appName, ENConnectionType connType) { }

        public void CloseConnection() => _engine = null;

        public void BeginSession(string qbFile, ENOpenMode openMode)
        {
            // There is no QuickBooks window whose open company could be used, so the file must be given.
            if (string.IsNullOrEmpty(qbFile) || !File.Exists(qbFile) || new FileInfo(qbFile).Length == 0)
            {
                throw new COMException("Could not start QuickBooks.");
            }
            _engine = new CompanyEngine(qbFile);
        }

        public void EndSession() => _engine = null;

        public IMsgSetRequest CreateMsgSetRequest(string country, short qbXMLMajorVersion, short qbXMLMinorVersion)
        {
            XDocument doc = new XDocument(
                new XProcessingInstruction("qbxml", $"version=\"{qbXMLMajorVersion}.{qbXMLMinorVersion}\""),
                new XElement("QBXML", new XElement("QBXMLMsgsRq", new XAttribute("onError", "stopOnError"))));
            return XmlProxy.Wrap<IMsgSetRequest>(doc.Root, true);
        }

        public IMsgSetRequest ToMsgSetRequest(string qbXMLRequest) => XmlProxy.Wrap<IMsgSetRequest>(XDocument.Parse(qbXMLRequest).Root, true);

        public IMsgSetResponse DoRequests(IMsgSetRequest request) => DoRequests(((XmlProxy)(object)request).Element.Document);

        public IMsgSetResponse DoRequestsFromXMLString(string qbXMLRequest) => DoRequests(XDocument.Parse(qbXMLRequest));

        private IMsgSetResponse DoRequests(XDocument request)
        {
            if (_engine == null)
            {
                throw new COMException("A QuickBooks company data file is not open. Call BeginSession first.");
            }
            return XmlProxy.Wrap<IMsgSetResponse>(_engine.Process(request).Root, false);
        }
    }
}
