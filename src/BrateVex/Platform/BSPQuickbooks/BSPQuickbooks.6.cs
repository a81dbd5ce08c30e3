/*
 * Builds qbXML modify requests and looks up QuickBooks transactions through the QBFC session. The
 * PO-number and check-number lookups each make two queries. The first lists a customer's documents
 * with only TxnID, RefNumber and the PO or check number, and picks the one with the highest
 * RefNumber that matches. The second fetches that document again by TxnID, with its lines and
 * EditSequence. ReBuildXMLForBillModify turns a BillAdd document into a BillMod, taking TxnID and
 * EditSequence from a queried BillRet and pairing existing lines with new ones so their TxnLineIDs
 * are reused. The remaining helpers open a connection and session, run one query, and either fill
 * shared TxnID lists or return a single value; most of them close the connection and rethrow on
 * any exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using Interop.QBFC15;
using BrateVex.Platform.BSPPlugin;
using BrateVex.Pub.Log;
using BrateVex.Pub.Integration;
using BrateVex.Platform.BSPQuickbooks;

namespace BrateVex.Platform.BSPQuickbooks
{
    public partial class BSPQuickbooks : BSPBasePlugin
    {
        /// <summary>
        /// Pairs each existing line (ItemLineRet or ItemGroupLineRet) in itemList with the first
        /// line in modXML that has the same ref FullName. A matched mod line receives the existing
        /// TxnLineID. An existing line with no match is copied in under the mod tag. Mod lines left
        /// without a TxnLineID get -1. All line elements are then taken out and re-added under the
        /// document-mod element: matched or copied existing lines first, in itemList order, then
        /// the new lines. Every existing line needs an ItemRef/FullName or a group ref FullName,
        /// otherwise the InnerText read below throws a NullReferenceException.
        /// </summary>
        public void ReOrganizeItemLineAndItemGroupLine(XmlNodeList itemList, XmlDocument modXML, string LineModTag, string docuemntModTag, string LineGroupModTag, string sGroupLineType)
        {
            List<XmlNode> arrModList = new List<XmlNode>();
            foreach (XmlNode doc in itemList)
            {
                // Assumes an item line first, and switches to the group-line tags when the line
                // has no ItemRef/FullName.
                string modTag = LineModTag;
                string refTag = XML_ELEMENT_ITEMREF;
                XmlNode recDetailRefNode = doc.SelectSingleNode(string.Format("{0}/FullName", refTag));

                if (recDetailRefNode == null)
                {
                    modTag = LineGroupModTag;
                    refTag = sGroupLineType;
                    recDetailRefNode = doc.SelectSingleNode(string.Format("{0}/FullName", refTag));
                }

                // Null here when the line has neither an item nor a group ref FullName, and the
                // property read then throws.
                string recDetailFullName = recDetailRefNode.InnerText;
                // Finds the first mod line whose ref FullName equals this text exactly, then
                // climbs back up to the line element. ToXPathLiteral quotes the name so that a
                // name with an apostrophe, such as Joe's, is quoted in double quotes instead of
                // breaking the expression.
                XmlNode modLineDetail = modXML.SelectSingleNode(
                                                "descendant::" + modTag +
                                                    string.Format("/{0}", refTag) +
                                                    "/FullName[text() = " + ToXPathLiteral(recDetailFullName) + "]" +
                                                "/ancestor::" + modTag);

                if (modLineDetail != null)
                {
                    // Copying the TxnLineID to the front of the matched new line, where qbXML
                    // wants it, makes the modify change the existing line rather than add a new one.
                    modLineDetail.PrependChild(modLineDetail.OwnerDocument.ImportNode(doc.SelectSingleNode("descendant::TxnLineID"), true));
                    // Collected now and re-added at the end, so matched lines keep the order of
                    // the existing lines.
                    arrModList.Add(modLineDetail);
                    // Detaching the match means a later existing line with the same FullName pairs
                    // with the next mod line rather than this one again, and this node is not
                    // caught by the removal pass below.
                    modLineDetail.ParentNode.RemoveChild(modLineDetail);
                }
                else
                {
                    // The copy keeps the existing line's TxnLineID and other children, minus
                    // Invoiced and IsManuallyClosed, so the line is carried into the modify
                    // instead of being dropped. The copy is not in modXML yet.
                    arrModList.Add(RenameNode(doc, modTag, modXML));
                }
            }

            // Snapshot of every line element still in modXML, taken before the -1 pass. It
            // includes the lines about to be marked as new.
            XmlNodeList itemLineList = modXML.SelectNodes("descendant::" + LineModTag + "|descendant::" + LineGroupModTag);
            // Lines still in the document without a TxnLineID had no counterpart among the
            // existing lines. A TxnLineID of -1 is how qbXML marks a line to add, and it must come
            // first in the line.
            foreach (XmlNode ModXMLNode in modXML.SelectNodes("descendant::" + LineModTag + "[not(TxnLineID)]"
                                                                + "|descendant::" + LineGroupModTag + "[not(TxnLineID)]"))
            {
                XmlNode TxnLineID = ModXMLNode.OwnerDocument.CreateElement(XML_ELEMENT_TXNLINEID);
                TxnLineID.InnerXml = "-1";
                ModXMLNode.PrependChild(TxnLineID);
                arrModList.Add(ModXMLNode);
            }
            // Empties the document of line elements so that arrModList alone decides which lines
            // appear and in what order.
            foreach (XmlNode node in itemLineList)
            {
                node.ParentNode.RemoveChild(node);
            }
            foreach (XmlNode node in arrModList)
            {
                // Every line goes under the first docuemntModTag element, after any non-line
                // children it already has, such as the TxnID and EditSequence added earlier.
                modXML.SelectSingleNode("//" + docuemntModTag).AppendChild(node);
            }
        }

        /// <summary>
        /// Creates an element named newNodeName in targetDocument and imports a deep copy of each
        /// child of originalNode. Invoiced and IsManuallyClosed children are left out, and
        /// attributes of originalNode are not copied. The new node is returned detached, and the
        /// caller places it.
        /// </summary>
        public XmlNode RenameNode(XmlNode originalNode, string newNodeName, XmlDocument targetDocument)
        {
            XmlNode newNode = targetDocument.CreateElement(newNodeName);
            foreach (XmlNode node in originalNode.ChildNodes)
            {
                if (!node.Name.Equals("Invoiced") && !node.Name.Equals("IsManuallyClosed"))
                {
                    newNode.AppendChild(targetDocument.ImportNode(node, true));
                }
            }
            return newNode;
        }

        /// <summary>
        /// Same child copy as RenameNode, keeping the original element name.
        /// </summary>
        public XmlNode CloneNode(XmlNode originalNode, XmlDocument targetDocument)
        {
            XmlNode newNode = targetDocument.CreateElement(originalNode.Name);
            foreach (XmlNode node in originalNode.ChildNodes)
            {
                if (!node.Name.Equals("Invoiced") && !node.Name.Equals("IsManuallyClosed"))
                {
                    newNode.AppendChild(targetDocument.ImportNode(node, true));
                }
            }
            return newNode;
        }

        /// <summary>
        /// Returns the full InvoiceRet of the customer's invoice whose PONumber equals PONumber,
        /// choosing the highest RefNumber when several match. Returns null when none match. Only
        /// the first request is set to continue on error. Any exception closes the connection and
        /// is rethrown with `throw;`, which keeps the original stack trace.
        /// </summary>
        public XmlNode DoInvoiceQueryByPONum(string PONumber, string customerName)
        {
            try
            {
                IMsgSetRequest requestMsgSet = GetMsgSetRequest();
                requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                BuildInvoiceQueryRqByCustomer(requestMsgSet, customerName);
                IMsgSetResponse responseMsgSet = _sessionMgr.DoRequests(requestMsgSet);

                XmlDocument resXML = new XmlDocument();
                // Loaded into a DOM so that FindTxnIDByPONum can match the PO number with XPath.
                resXML.LoadXml(responseMsgSet.ToXMLString());
                string TxnID = FindTxnIDByPONum(resXML, PONumber, "InvoiceRet");
                XmlNode linkedDoc = null;

                if (TxnID != null)
                {
                    requestMsgSet = GetMsgSetRequest();
                    BuildInvoiceQueryRqByTxnID(requestMsgSet, TxnID);
                    responseMsgSet = _sessionMgr.DoRequests(requestMsgSet);
                    // LoadXml replaces the first response's content, so resXML now holds only the
                    // by-TxnID result.
                    resXML.LoadXml(responseMsgSet.ToXMLString());
                    linkedDoc = FindLinkedXML(resXML, PONumber, "InvoiceRet");
                }
                return linkedDoc;
            }
            catch (System.Exception ex)
            {
                CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Same two-step lookup as DoInvoiceQueryByPONum, applied to sales orders and returning a
        /// SalesOrderRet.
        /// </summary>
        public XmlNode DoSalesOrderQueryByPONum(string PONumber, string customerName)
        {
            try
            {
                IMsgSetRequest requestMsgSet = GetMsgSetRequest();
                requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                BuildSalesOrderQueryRqByCustomer(requestMsgSet, customerName);
                IMsgSetResponse responseMsgSet = _sessionMgr.DoRequests(requestMsgSet);

                XmlDocument resXML = new XmlDocument();
                resXML.LoadXml(responseMsgSet.ToXMLString());
                string TxnID = FindTxnIDByPONum(resXML, PONumber, "SalesOrderRet");
                XmlNode linkedDoc = null;

                if (TxnID != null)
                {
                    requestMsgSet = GetMsgSetRequest();
                    BuildSalesOrderQueryRqByTxnID(requestMsgSet, TxnID);
                    responseMsgSet = _sessionMgr.DoRequests(requestMsgSet);
                    resXML.LoadXml(responseMsgSet.ToXMLString());
                    linkedDoc = FindLinkedXML(resXML, PONumber, "SalesOrderRet");
                }
                return linkedDoc;
            }
            catch (System.Exception ex)
            {
                CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Same two-step lookup as DoInvoiceQueryByPONum, applied to estimates and returning an
        /// EstimateRet.
        /// </summary>
        public XmlNode DoEstimateQueryByPONum(string PONumber, string customerName)
        {
            try
            {
                IMsgSetRequest requestMsgSet = GetMsgSetRequest();
                requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                BuildEstimateQueryRqByCustomer(requestMsgSet, customerName);
                IMsgSetResponse responseMsgSet = _sessionMgr.DoRequests(requestMsgSet);

                XmlDocument resXML = new XmlDocument();
                resXML.LoadXml(responseMsgSet.ToXMLString());
                string TxnID = FindTxnIDByPONum(resXML, PONumber, "EstimateRet");
                XmlNode linkedDoc = null;

                if (TxnID != null)
                {
                    requestMsgSet = GetMsgSetRequest();
                    BuildEstimateQueryRqByTxnID(requestMsgSet, TxnID);
                    responseMsgSet = _sessionMgr.DoRequests(requestMsgSet);
                    resXML.LoadXml(responseMsgSet.ToXMLString());
                    linkedDoc = FindLinkedXML(resXML, PONumber, "EstimateRet");
                }
                return linkedDoc;
            }
            catch (System.Exception ex)
            {
                CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Selects every ret element whose PONumber, or CheckNumber for SalesReceiptRet, has
        /// exactly the given text. The match is case-sensitive with no trimming. It returns the
        /// TxnID text of the one with the highest RefNumber, or null when none match or that
        /// element has no TxnID.
        /// </summary>
        private string FindTxnIDByPONum(XmlDocument resXML, string PONo, string ret)
        {
            XmlNode RecDetail = null;
            XmlNodeList invRetList = null;
            if (ret != "SalesReceiptRet")
            {
                // The ancestor step climbs from the matched PONumber back to its enclosing ret
                // element, so the list holds whole documents.
                invRetList = resXML.SelectNodes("//" + ret + "/PONumber[text() = " + ToXPathLiteral(PONo) + "]" + "/ancestor::" + ret);
                RecDetail = FindLastestDoc(invRetList);
            }
            else
            {
                invRetList = resXML.SelectNodes("//" + ret + "/CheckNumber[text() = " + ToXPathLiteral(PONo) + "]" + "/ancestor::" + ret);
                RecDetail = FindLastestDoc(invRetList);
            }
            if (RecDetail != null)
            {
                // RecDetail is the TxnID element itself, so its text is the ID.
                return RecDetail.InnerText;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// XPath 1.0 string literals cannot escape quotes, so the code picks single quotes, falls
        /// back to double quotes, and uses concat when both appear. Null is treated as empty and
        /// gives ''. For example, O'Brien "X" becomes concat('O',"'",'Brien "X"').
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            if (value == null)
            {
                value = string.Empty;
            }
            if (!value.Contains("'"))
            {
                return "'" + value + "'";
            }
            if (!value.Contains("\""))
            {
                return "\"" + value + "\"";
            }
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// Returns the TxnID element of the node with the highest RefNumber, or null when the list
        /// is empty. When two nodes share that RefNumber, the first in document order wins.
        /// </summary>
        private XmlNode FindLastestDoc(XmlNodeList NodeList)
        {
            List<string> lstRefNum = new List<string>();
            string max = "";
            foreach (XmlNode refnum in NodeList)
            {
                // Each node needs a RefNumber child; a missing one makes the indexer return null
                // and the InnerText read throw.
                lstRefNum.Add(refnum[XML_ELEMENT_REFNUMBER].InnerText);
            }
            if (lstRefNum.Count != 0)
            {
                // The largest RefNumber is found numerically, so "10" ranks above "9". A
                // RefNumber that is not a plain integer, such as "SO-10", ranks below every
                // number, and among those the last in text order wins.
                max = lstRefNum.OrderBy(x => long.TryParse(x, out long n) ? n : long.MinValue).ThenBy(x => x, StringComparer.Ordinal).Last();
                // Second pass to map the chosen RefNumber text back to its node; the first node
                // with that text wins.
                foreach (XmlNode node in NodeList)
                {
                    if (node[XML_ELEMENT_REFNUMBER].InnerText == max)
                    {
                        return node["TxnID"];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first ret element anywhere in the response. PONo plays no part in the
        /// lookup, so the caller relies on the by-TxnID query returning the one wanted document.
        /// </summary>
        private XmlNode FindLinkedXML(XmlDocument resXML, string PONo, string ret)
        {
            return resXML.SelectSingleNode("//" + ret);
        }

        /// <summary>
        /// Filters invoices by customer full name. IncludeRetElementList trims each result to
        /// TxnID, PO number and RefNumber, which is all FindTxnIDByPONum and FindLastestDoc read.
        /// </summary>
        private void BuildInvoiceQueryRqByCustomer(IMsgSetRequest requestMsgSet, string customerFullName)
        {
            IInvoiceQuery InvRq = requestMsgSet.AppendInvoiceQueryRq();
            InvRq.ORInvoiceQuery.InvoiceFilter.EntityFilter.OREntityFilter.FullNameList.Add(customerFullName);
            InvRq.IncludeRetElementList.Add("TxnID");
            InvRq.IncludeRetElementList.Add(XML_ELEMENT_PONUM);
            InvRq.IncludeRetElementList.Add(XML_ELEMENT_REFNUMBER);
        }

        /// <summary>
        /// Fetches one invoice by TxnID with its lines and EditSequence, which a later modify
        /// request has to send back.
        /// </summary>
        private void BuildInvoiceQueryRqByTxnID(IMsgSetRequest requestMsgSet, string TxnID)
        {
            IInvoiceQuery InvRq = requestMsgSet.AppendInvoiceQueryRq();
            InvRq.ORInvoiceQuery.TxnIDList.Add(TxnID);
            InvRq.IncludeRetElementList.Add("TxnID");
            InvRq.IncludeRetElementList.Add(XML_ELEMENT_REFNUMBER);
            InvRq.IncludeRetElementList.Add(XML_ELEMENT_INVRET);
            InvRq.IncludeRetElementList.Add("EditSequence");
        }

        /// <summary>
        /// Same two-step lookup as DoInvoiceQueryByPONum for sales receipts. The check number is
        /// matched against CheckNumber through the SalesReceiptRet branch of FindTxnIDByPONum.
        /// </summary>
        private XmlNode DoSalesReceiptQueryByCheckNum(string CheckNum, string customerFullName)
        {
            try
            {
                IMsgSetRequest requestMsgSet = GetMsgSetRequest();
                //Set attributes
                requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                BuildSalesReceiptQueryRqByCustomer(requestMsgSet, customerFullName);
                IMsgSetResponse responseMsgSet = _sessionMgr.DoRequests(requestMsgSet);

                XmlDocument resXML = new XmlDocument();
                resXML.LoadXml(responseMsgSet.ToXMLString());
                string TxnID = FindTxnIDByPONum(resXML, CheckNum, "SalesReceiptRet");
                XmlNode linkedDoc = null;

                if (TxnID != null)
                {
                    requestMsgSet = GetMsgSetRequest();
                    BuildSalesReceiptQueryRqByTxnID(requestMsgSet, TxnID);
                    responseMsgSet = _sessionMgr.DoRequests(requestMsgSet);
                    resXML.LoadXml(responseMsgSet.ToXMLString());
                    linkedDoc = FindLinkedXML(resXML, CheckNum, "SalesReceiptRet");
                }
                return linkedDoc;
            }
            catch (System.Exception ex)
            {
                CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Fetches one sales receipt by TxnID with RefNumber, its lines and EditSequence.
        /// </summary>
        private void BuildSalesReceiptQueryRqByTxnID(IMsgSetRequest requestMsgSet, string txnID)
        {
            ISalesReceiptQuery SRRq = requestMsgSet.AppendSalesReceiptQueryRq();
            SRRq.ORTxnQuery.TxnIDList.Add(txnID);

            SRRq.IncludeRetElementList.Add("TxnID");
            SRRq.IncludeRetElementList.Add(XML_ELEMENT_REFNUMBER);
            SRRq.IncludeRetElementList.Add(XML_ELEMENT_INVLINERET);
            SRRq.IncludeRetElementList.Add("EditSequence");
        }

        /// <summary>
        /// Lists a customer's sales receipts with only TxnID, check number and RefNumber, for
        /// FindTxnIDByPONum.
        /// </summary>
        private void BuildSalesReceiptQueryRqByCustomer(IMsgSetRequest requestMsgSet, string customerFullName)
        {
            ISalesReceiptQuery SRRq = requestMsgSet.AppendSalesReceiptQueryRq();
            //Set field value for FullName
            SRRq.ORTxnQuery.TxnFilter.EntityFilter.OREntityFilter.FullNameList.Add(customerFullName);

            SRRq.IncludeRetElementList.Add("TxnID");
            SRRq.IncludeRetElementList.Add(XML_ELEMENT_CHKNUM);
            SRRq.IncludeRetElementList.Add(XML_ELEMENT_REFNUMBER);
        }

        /// <summary>
        /// Renames the add elements to their mod forms with plain string replacement, so any
        /// matching text in the XML is rewritten, not only tag names. It then copies TxnID and
        /// EditSequence from BillRetDoc into BillMod and pairs item and expense lines with the
        /// existing bill lines. The BillMod element, a TxnID and an EditSequence must all be
        /// present, otherwise a NullReferenceException follows. This includes the empty document
        /// GetBillRet returns when nothing is found.
        /// </summary>
        private string ReBuildXMLForBillModify(string sDocXML, XmlDocument BillRetDoc)
        {
            sDocXML = sDocXML.Replace(XML_ELEMENT_BILLADD, XML_ELEMENT_BILLMOD);
            sDocXML = sDocXML.Replace(XML_ELEMENT_ITEMLINEADD, XML_ELEMENT_ITEMLINEMOD);
            sDocXML = sDocXML.Replace(XML_ELEMENT_ITEMGROUPLINEADD,"ItemGroupLineMod");
            sDocXML = sDocXML.Replace(XML_ELEMENT_EXPENSELINEADD, XML_ELEMENT_EXPENSELINEMOD);

            XmlDocument modDoc = new XmlDocument();
            modDoc.LoadXml(sDocXML);

            XmlNode recDetailNode = modDoc.SelectSingleNode(string.Format("//{0}", XML_ELEMENT_BILLMOD));

            XmlNode TxnIDNode = modDoc.CreateElement("TxnID");
            // Takes the first TxnID in document order in the queried bill response.
            TxnIDNode.InnerText = BillRetDoc.SelectSingleNode(string.Format("//{0}", "TxnID")).InnerText;
            XmlNode TxnIEditSequenceNode = modDoc.CreateElement("EditSequence");
            TxnIEditSequenceNode.InnerText = BillRetDoc.SelectSingleNode(string.Format("//{0}", "EditSequence")).InnerText;

            // qbXML requires them to lead the BillMod element.
            recDetailNode.PrependChild(TxnIEditSequenceNode);
            // Prepended after EditSequence, so TxnID ends up first and EditSequence second.
            recDetailNode.PrependChild(TxnIDNode);

            //RecDetail List
            XmlNodeList itemList = BillRetDoc.SelectNodes("descendant::BillRet/ItemLineRet");
            XmlNodeList itemGroupLineList = BillRetDoc.SelectNodes("descendant::BillRet/ItemGroupLineRet");
            // Expense lines are selected anywhere in the response, not only directly under
            // BillRet.
            XmlNodeList expenseLineList = BillRetDoc.SelectNodes("descendant::ExpenseLineRet");
            // Item and group lines are selected in one union so they reach
            // ReOrganizeItemLineAndItemGroupLine in bill order.
            XmlNodeList itemLineList = BillRetDoc.SelectNodes("descendant::BillRet/ItemLineRet|descendant::BillRet/ItemGroupLineRet");

            ReOrganizeItemLineAndItemGroupLine(itemLineList, modDoc, XML_ELEMENT_ITEMLINEMOD, XML_ELEMENT_BILLMOD, "ItemGroupLineMod", XML_ELEMENT_ITEMGROUPREF);
            // Expense lines go through ReOrganizeItemLine keyed on AccountRef rather than ItemRef.
            ReOrganizeItemLine(expenseLineList, modDoc, XML_ELEMENT_EXPENSELINEMOD, XML_ELEMENT_BILLMOD, XML_ELEMENT_ACCOUNTREF);
            return modDoc.InnerXml;
        }

        /// <summary>
        /// Reads RefNumber from the BillAdd in doc and queries bills with that RefNumber, including
        /// line items. The response is loaded only when ResponseHasDetail is true. Otherwise, or
        /// when RefNumber is empty, an empty XmlDocument is returned. A missing BillAdd/RefNumber
        /// element throws before the try block. The method opens its own connection and session.
        /// </summary>
        private XmlDocument GetBillRet(XmlDocument doc)
        {
            string DocRefNum = doc.SelectSingleNode(string.Format("//{0}/{1}", XML_ELEMENT_BILLADD, XML_ELEMENT_REFNUMBER)).InnerText;
            IMsgSetResponse responseMsgSet;
            XmlDocument resXML = new XmlDocument();
            string errMessage = string.Empty;
            try
            {
                if (DocRefNum != string.Empty)
                {
                    OpenConnection();
                    BeginSession();
                    IMsgSetRequest requestMsgSet = GetMsgSetRequest();
                    IBillQuery billQueryRet = requestMsgSet.AppendBillQueryRq();
                    // Every bill with this RefNumber comes back, and ReBuildXMLForBillModify then
                    // uses the first TxnID in the response.
                    billQueryRet.ORBillQuery.RefNumberList.Add(DocRefNum);
                    billQueryRet.IncludeLineItems.SetValue(true);
                    responseMsgSet = doRequests(requestMsgSet);
                    IResponse response = GetResponse(responseMsgSet);
                    if (ResponseHasDetail(response))
                    {
                        resXML.LoadXml(responseMsgSet.ToXMLString());
                    }
                }
            }
            catch (System.Exception ex)
            {
                CloseConnection();
                throw ex;
            }
            return resXML;
        }

        /// <summary>
        /// Queries all accounts, returning only FullName. The result is an empty XmlDocument when
        /// the response has no detail.
        /// </summary>
        private XmlDocument GetAccounts()
        {
            IMsgSetResponse responseMsgSet;
            XmlDocument resXML = new XmlDocument();
            string errMessage = string.Empty;
            try
            {
                OpenConnection();
                BeginSession();
                IMsgSetRequest requestMsgSet = GetMsgSetRequest();
                IAccountQuery item = requestMsgSet.AppendAccountQueryRq();
                item.IncludeRetElementList.Add(XML_ELEMENT_FULLNAME);
                responseMsgSet = doRequests(requestMsgSet);
                IResponse response = GetResponse(responseMsgSet);
                if (ResponseHasDetail(response))
                {
                    resXML.LoadXml(responseMsgSet.ToXMLString());
                }
            }
            catch (System.Exception ex)
            {
                CloseConnection();
                throw ex;
            }
            return resXML;
        }

        /// <summary>
        /// Sales-order queries use the no-account filter variant, so the customer filter sits under
        /// TxnFilterNoAccount.
        /// </summary>
        private void BuildSalesOrderQueryRqByCustomer(IMsgSetRequest requestMsgSet, string customerFullName)
        {
            ISalesOrderQuery SORq = requestMsgSet.AppendSalesOrderQueryRq();
            SORq.ORTxnNoAccountQuery.TxnFilterNoAccount.EntityFilter.OREntityFilter.FullNameList.Add(customerFullName);

            SORq.IncludeRetElementList.Add("TxnID");
            SORq.IncludeRetElementList.Add(XML_ELEMENT_PONUM);
            SORq.IncludeRetElementList.Add(XML_ELEMENT_REFNUMBER);
        }

        /// <summary>
        /// Fetches one sales order by TxnID with its lines, line groups and EditSequence.
        /// </summary>
        private void BuildSalesOrderQueryRqByTxnID(IMsgSetRequest requestMsgSet, string TxnID)
        {
            ISalesOrderQuery SORq = requestMsgSet.AppendSalesOrderQueryRq();
            SORq.ORTxnNoAccountQuery.TxnIDList.Add(TxnID);

            SORq.IncludeRetElementList.Add("TxnID");
            SORq.IncludeRetElementList.Add(XML_ELEMENT_REFNUMBER);
            SORq.IncludeRetElementList.Add(XML_ELEMENT_SOLINERET);
            SORq.IncludeRetElementList.Add(XML_ELEMENT_SOLINEGROUPADD);
            SORq.IncludeRetElementList.Add("EditSequence");
        }

        /// <summary>
        /// Lists a customer's estimates with only TxnID, PO number and RefNumber.
        /// </summary>
        private void BuildEstimateQueryRqByCustomer(IMsgSetRequest requestMsgSet, string customerFullName)
        {
            IEstimateQuery SORq = requestMsgSet.AppendEstimateQueryRq();

            SORq.ORTxnQuery.TxnFilter.EntityFilter.OREntityFilter.FullNameList.Add(customerFullName);

            SORq.IncludeRetElementList.Add("TxnID");
            SORq.IncludeRetElementList.Add(XML_ELEMENT_PONUM);
            SORq.IncludeRetElementList.Add(XML_ELEMENT_REFNUMBER);
        }

        /// <summary>
        /// Fetches one estimate by TxnID with its lines, line groups and EditSequence.
        /// </summary>
        private void BuildEstimateQueryRqByTxnID(IMsgSetRequest requestMsgSet, string TxnID)
        {
            IEstimateQuery SORq = requestMsgSet.AppendEstimateQueryRq();
            SORq.ORTxnQuery.TxnIDList.Add(TxnID);

            SORq.IncludeRetElementList.Add("TxnID");
            SORq.IncludeRetElementList.Add(XML_ELEMENT_REFNUMBER);
            SORq.IncludeRetElementList.Add(XML_ELEMENT_ESLINERET);
            SORq.IncludeRetElementList.Add(XML_ELEMENT_ESLINEGROUPADD);
            SORq.IncludeRetElementList.Add("EditSequence");
        }

        /// <summary>
        /// Cuts out the CustomerAddRq element as raw text, from its opening tag through the end of
        /// its first closing tag. For a tag name of length L, the closing tag is L + 3 characters.
        /// With a start of 10, an end of 50 and L of 13, the substring runs 56 characters to index
        /// 66. It returns an empty string when either tag is not found.
        /// </summary>
        private string GetCustomerAddRq(string sRequest)
        {
            int StartPosition = sRequest.IndexOf(string.Format("<{0}>", XML_ELEMENT_CUSTOMERADDRQ));
            int EndPosition = sRequest.IndexOf(string.Format("</{0}>", XML_ELEMENT_CUSTOMERADDRQ));
            string AddRequest = "";
            if (StartPosition > 0 && EndPosition > 0)
            {
                AddRequest = sRequest.Substring(StartPosition, EndPosition - StartPosition + XML_ELEMENT_CUSTOMERADDRQ.Length + 3);
            }
            return AddRequest;
        }

        /// <summary>
        /// XPath starting with // searches the whole owner document of doc, not just the subtree
        /// below it.
        /// </summary>
        private XmlNode GetCustomerAddRq(XmlNode doc)
        {
            return doc.SelectSingleNode("//CustomerAddRq");
        }
        /// <summary>
        /// Expands each element that has a SubItems child. Every SubItem becomes a sibling element
        /// with the parent's name and the SubItem's inner XML, inserted directly after the parent,
        /// and the SubItems element is then removed. Because each copy goes immediately after the
        /// parent, copies land in reverse order: SubItems A, B gives parent, B, A. A SubItems
        /// element with no SubItem children is left in place.
        /// </summary>
        private XmlDocument DealSubItems(XmlDocument doc)
        {
            // The list of parents is evaluated once up front. The new siblings are never checked
            // for SubItems themselves.
            XmlNodeList XmlSubItemsCollection = doc.SelectNodes("//SubItems/parent::node()");

            foreach (XmlNode itemNode in XmlSubItemsCollection)
            {
                string sItemName = itemNode.Name;
                XmlNode XmlSubItems = itemNode.SelectSingleNode("SubItems");
                if (XmlSubItems != null)
                {
                    XmlNodeList XmlSubItemNodes = XmlSubItems.SelectNodes("SubItem");
                    if (XmlSubItemNodes.Count > 0)
                    {
                        foreach (XmlNode SubItemNode in XmlSubItemNodes)
                        {
                            XmlNode newnode = doc.CreateElement(sItemName, doc.NamespaceURI);
                            newnode.InnerXml = SubItemNode.InnerXml;
                            itemNode.ParentNode.InsertAfter(newnode, itemNode);
                        }
                        itemNode.RemoveChild(XmlSubItems);
                    }
                }
            }
            return doc;
        }

        /// <summary>
        /// Turns a flat XML of custom-field values into a DataExtModRq and sends it. It returns the
        /// response, or null when either argument is empty. OwnerID defaults to 0, TxnID is always
        /// replaced by sQBTransactionID, and truncation warnings are appended to sWarningMessages.
        /// Unlike the query helpers, it does not close the connection before rethrowing.
        /// </summary>
        private IMsgSetResponse DoCustomFieldModify(string sQBTransactionID, string sQBModifyRequestXml, ref string sWarningMessages)
        {
            string owner = "OwnerID";
            string field = "DataExtName";

            string data = "TxnID";
            string valu = "DataExtValue";

            // An empty request string is not parsed, and null is returned below.
            XElement xmlDoc = sQBModifyRequestXml == String.Empty ? null : XElement.Parse(sQBModifyRequestXml);


            IMsgSetResponse responseMsgSet = null;
            LogTrace(string.Format(MSG_LOG_START_MODIFY, sQBTransactionID));
            try
            {
                if (sQBModifyRequestXml != String.Empty && sQBTransactionID != String.Empty)
                {
                    // OwnerID is set to 0 when it is absent or empty; any other value is kept.
                    if (xmlDoc.Element(owner) == null)
                    {
                        xmlDoc.Add(new XElement(owner, "0"));
                    }
                    else if (xmlDoc.Element(owner).Value == string.Empty)
                    {
                        xmlDoc.Element(owner).Value = "0";
                    }
                    if (xmlDoc.Element(data) == null)
                    {
                        xmlDoc.Add(new XElement(data, sQBTransactionID));
                    }
                    else
                    {
                        // Any TxnID already in the request is overwritten, so the call always
                        // targets sQBTransactionID.
                        xmlDoc.Element(data).Value = sQBTransactionID;
                    }
                    XElement xmlElement = new XElement(UDF_DATAEXTMOD);
                    // The order of this list fixes the order of child elements in the DataExtMod
                    // that is built.
                    List<string> lstFields = new List<string>();
                    lstFields.Add(owner);
                    lstFields.Add(field);
                    lstFields.Add(UDF_TXNTYPE);
                    lstFields.Add(data);
                    lstFields.Add(valu);
                    String fieldValue = String.Empty;
                    foreach (String fld in lstFields)
                    {
                        try
                        {
                            // A field missing from the input makes Element return null. The
                            // resulting exception lands in the empty catch, and the field is
                            // simply left out of the request.
                            fieldValue = xmlDoc.Element(fld).Value.Trim();
                            switch (fld)
                            {
                                case "DataExtValue":
                                    // Values longer than 30 characters are cut. A 35-character
                                    // value keeps its first 30, and the warning names the field
                                    // and shows both values.
                                    if (fieldValue.Length > 30)
                                    {
                                        string warningMessage = String.Format("Custom Field {0} value is greater than 30 Characters. Truncating \"{1}\" to \"{2}\"",
                                                                                xmlDoc.Element("DataExtName").Value.Trim(),
                                                                                fieldValue,
                                                                                fieldValue.Substring(0, 30));
                                        LogTrace(warningMessage);
                                        sWarningMessages += warningMessage + "\n";
                                        fieldValue = fieldValue.Substring(0, 30);
                                    }
                                    break;
                                case "DataExtName":
                                    // Each ampersand is doubled, so R&D becomes R&&D. XElement
                                    // escapes it again when the element is serialized.
                                    fieldValue = fieldValue.Replace("&", "&&");
                                    break;
                                case "TxnID":
                                    break;
                                case UDF_TXNTYPE:
                                    break;
                                case "OwnerID":
                                    break;
                                default:
                                    break;
                            }
                            xmlElement.Add(new XElement(fld, fieldValue));
                        }
                        catch
                        {
                            //some elements could be null; ignore and continue
                        }
                    }
                    // Formatting the XElement writes its XML text inside the request element built
                    // from UDF_DATAEXTMODRQ.
                    sQBModifyRequestXml = String.Format("<{0}>{1}</{0}>", UDF_DATAEXTMODRQ, xmlElement);
                    OpenConnection();
                    BeginSession();
                    LogTrace(MSG_LOG_SDK_CUSTOMFIELD_MODIFY);
                    IMsgSetRequest requestMsgSet = GetAddTransactionMsgSet(sQBModifyRequestXml);
                    responseMsgSet = doRequests(requestMsgSet);
                }
            }
            catch
            {
                throw;
            }
            return responseMsgSet;
        }

        /// <summary>
        /// Sorts the keys in sTransactionKeys, a Values wrapper of Value elements that each carry a
        /// TransactionType attribute. Inventory-report and Catalog entries only add a marker to
        /// their lists. Every other Value's text becomes a TxnID in one TransactionQuery. The
        /// returned transactions are then added to the invoice, purchase order, sales order or
        /// credit memo TxnID lists by type, and other types are dropped. These lists are fields of
        /// the class and are added to, never cleared, here.
        /// </summary>
        private void ParseTransactionKeyValues(string sTransactionKeys)
        {
            string sTxnID = string.Empty;
            try
            {
                OpenConnection();
                BeginSession();
                IMsgSetRequest requestMsgSet = GetMsgSetRequest();

                ITransactionQuery transactionQuery = requestMsgSet.AppendTransactionQueryRq();

                XmlNode resXML = StringToXmlNode(sTransactionKeys, "Values");

                XmlNodeList nlTransactions = resXML.SelectNodes("//Value");

                foreach (XmlNode transaction in nlTransactions)
                {
                    // A Value without a TransactionType attribute makes this lookup throw.
                    if (transaction.Attributes["TransactionType"].Value == DOCUMENTTYPE_INVENTORY_REPORT_DISPLAY)
                    {
                        _InventoryReportTxnIds.Add("True");
                    }
                    else if (transaction.Attributes["TransactionType"].Value == "Catalog")
                    {
                        _CatalogTxnIds.Add("Catalog");
                    }
                    else
                    {
                        transactionQuery.ORTransactionQuery.TxnIDList.Add(transaction.InnerText);
                    }
                }
                // The query is sent only when at least one real TxnID was collected, so input
                // holding only markers makes no request.
                if (transactionQuery.ORTransactionQuery.TxnIDList != null && transactionQuery.ORTransactionQuery.TxnIDList.Count != 0)
                {
                    transactionQuery.IncludeRetElementList.Add("TxnID");
                    transactionQuery.IncludeRetElementList.Add(XML_ELEMENT_TXNTYPE);

                    IMsgSetResponse responseMsgSet = doRequests(requestMsgSet);

                    IResponse response = GetResponse(responseMsgSet);
                    if (ResponseHasDetail(response))
                    {
                        ITransactionRetList transactionRetList = (ITransactionRetList)response.Detail;
                        if (transactionRetList != null)
                        {
                            for (int i = 0; i < transactionRetList.Count; i++)
                            {
                                ITransactionRet transactionRet = transactionRetList.GetAt(i);
                                if (transactionRet.TxnID != null)
                                {
                                    sTxnID = transactionRet.TxnID.GetValue();
                                }
                                if (transactionRet.TxnType != null)
                                {
                                    switch (transactionRet.TxnType.GetValue())
                                    {
                                        case ENTxnType.ttInvoice:
                                            _InvoiceTxnIds.Add(sTxnID);
                                            break;
                                        case ENTxnType.ttPurchaseOrder:
                                            _PurchaseOrderTxnIds.Add(sTxnID);
                                            break;
                                        case ENTxnType.ttSalesOrder:
                                            _SalesOrderTxnIds.Add(sTxnID);
                                            break;
                                        case ENTxnType.ttCreditMemo:
                                            _CreditMemoTxnIds.Add(sTxnID);
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                CloseConnection();
                throw ex;
            }
        }

        /// <summary>
        /// Looks up a sales order by RefNumber and returns the TxnID of the first match, or an
        /// empty string when none is returned.
        /// </summary>
        private string GetSalesOrderTxnID(string sSalesOrderRefNumber)
        {
            IMsgSetResponse responseMsgSet;
            string sSalesOrderTxnID = string.Empty;
            try
            {
                OpenConnection();
                BeginSession();
                IMsgSetRequest requestMsgSet = GetMsgSetRequest();
                ISalesOrderQuery SORq = requestMsgSet.AppendSalesOrderQueryRq();
                SORq.ORTxnNoAccountQuery.RefNumberList.Add(sSalesOrderRefNumber);

                SORq.IncludeRetElementList.Add("TxnID");

                responseMsgSet = doRequests(requestMsgSet);
                IResponseList responseList = responseMsgSet.ResponseList;

                IResponse response = GetResponse(responseMsgSet);
                if (ResponseHasDetail(response))
                {
                    ISalesOrderRetList SORetList = (ISalesOrderRetList)response.Detail;
                    if (SORetList != null)
                    {
                        // When several sales orders share the RefNumber, only the first returned
                        // is used.
                        ISalesOrderRet SORet = SORetList.GetAt(0);
                        if (SORet.TxnID != null)
                        {
                            sSalesOrderTxnID = SORet.TxnID.GetValue();
                        }
                    }
                }
                return sSalesOrderTxnID;
            }
            catch (System.Exception ex)
            {
                CloseConnection();
                throw ex;
            }
        }

        /// <summary>
        /// Returns the TxnID of the first purchase order with this RefNumber. An empty RefNumber
        /// returns an empty string without opening a connection.
        /// </summary>
        private string GetPurchaseOrderTxnID(string sPurchaseOrderRefNumber)
        {
            IMsgSetResponse responseMsgSet;
            string sPurchaseOrderTxnID = string.Empty;
            try
            {
                if (sPurchaseOrderRefNumber != string.Empty)
                {
                    OpenConnection();
                    BeginSession();
                    IMsgSetRequest requestMsgSet = GetMsgSetRequest();

                    IPurchaseOrderQuery PORq = requestMsgSet.AppendPurchaseOrderQueryRq();
                    PORq.ORTxnQuery.RefNumberList.Add(sPurchaseOrderRefNumber);

                    PORq.IncludeRetElementList.Add("TxnID");

                    responseMsgSet = doRequests(requestMsgSet);
                    IResponseList responseList = responseMsgSet.ResponseList;

                    IResponse response = GetResponse(responseMsgSet);
                    if (ResponseHasDetail(response))
                    {
                        IPurchaseOrderRetList POretList = (IPurchaseOrderRetList)response.Detail;
                        if (POretList != null)
                        {
                            IPurchaseOrderRet PORet = POretList.GetAt(0);
                            if (PORet.TxnID != null)
                            {
                                sPurchaseOrderTxnID = PORet.TxnID.GetValue();
                            }
                        }
                    }
                }
                return sPurchaseOrderTxnID;
            }
            catch (System.Exception ex)
            {
                CloseConnection();
                throw ex;
            }
        }

        /// <summary>
        /// Returns the TxnID of the first invoice with this RefNumber. An empty RefNumber returns
        /// an empty string without opening a connection.
        /// </summary>
        private string GetInvoiceTxnID(string sInvoiceRefNumber)
        {
            IMsgSetResponse responseMsgSet;
            string sInvoiceTxnID = string.Empty;
            try
            {
                if (sInvoiceRefNumber != string.Empty)
                {
                    OpenConnection();
                    BeginSession();
                    IMsgSetRequest requestMsgSet = GetMsgSetRequest();

                    IInvoiceQuery InvoiceRq = requestMsgSet.AppendInvoiceQueryRq();
                    InvoiceRq.ORInvoiceQuery.RefNumberList.Add(sInvoiceRefNumber);

                    InvoiceRq.IncludeRetElementList.Add("TxnID");

                    responseMsgSet = doRequests(requestMsgSet);
                    IResponseList responseList = responseMsgSet.ResponseList;

                    IResponse response = GetResponse(responseMsgSet);
                    if (ResponseHasDetail(response))
                    {
                        IInvoiceRetList InvRetList = (IInvoiceRetList)response.Detail;
                        if (InvRetList != null)
                        {
                            IInvoiceRet InvRet = InvRetList.GetAt(0);
                            if (InvRet.TxnID != null)
                            {
                                sInvoiceTxnID = InvRet.TxnID.GetValue();
                            }
                        }
                    }
                }
                return sInvoiceTxnID;
            }
            catch (System.Exception ex)
            {
                CloseConnection();
                throw ex;
            }
        }

        /// <summary>
        /// Returns BalanceRemaining for the invoice with this TxnID. An empty ID, no result and a
        /// missing balance all return 0, so a 0 alone does not show that the invoice was found and
        /// fully paid.
        /// </summary>
        private double GetInvoiceOwedAmount(string sInvoiceTxnID)
        {
            IMsgSetResponse responseMsgSet;
            double dblOwedAmount = 0;
            try
            {
                if (sInvoiceTxnID != string.Empty)
                {
                    OpenConnection();
                    BeginSession();
                    IMsgSetRequest requestMsgSet = GetMsgSetRequest();

                    IInvoiceQuery InvoiceRq = requestMsgSet.AppendInvoiceQueryRq();
                    InvoiceRq.ORInvoiceQuery.TxnIDList.Add(sInvoiceTxnID);

                    InvoiceRq.IncludeRetElementList.Add("BalanceRemaining");

                    responseMsgSet = doRequests(requestMsgSet);
                    IResponseList responseList = responseMsgSet.ResponseList;

                    IResponse response = GetResponse(responseMsgSet);
                    if (ResponseHasDetail(response))
                    {
                        IInvoiceRetList InvRetList = (IInvoiceRetList)response.Detail;
                        if (InvRetList != null)
                        {
                            IInvoiceRet InvRet = InvRetList.GetAt(0);
                            if (InvRet.BalanceRemaining != null)
                            {
                                dblOwedAmount = InvRet.BalanceRemaining.GetValue();
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                CloseConnection();
                throw ex;
            }
            return dblOwedAmount;
        }
    }
}
