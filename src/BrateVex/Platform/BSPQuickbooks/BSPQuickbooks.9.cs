using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using System.IO;
using System.Data;
using System.Linq;
using System.Security.Principal;
using Interop.QBFC15;
using BrateVex.Pub.Log;
using BrateVex.Pub.Integration;
using BrateVex.Platform.BSPPlugin;

using System.Reflection;

namespace BrateVex.Platform.BSPQuickbooks
{
    public partial class BSPQuickbooks : BSPBasePlugin
    {
        #region Private Methods
        /// <summary>
        ///  Logs exception messages to LogMgr log manager base on configuration.
        /// </summary>
        /// <param name="ex"></param>
        private void LogException(Exception ex)
        {
            if (this.IntegrationCloudLogging)
            {
                this.LogStr += ex.ToString();
            }
            _LogMgr.LogException(ex);
        }

        /// <summary>
        /// Logs string messages to LogMgr log manager based on configuration.
        /// </summary>
        /// <param name="sMessage"></param>
        private void LogTrace(string sMessage)
        {
            if (IntegrationCloudLogging)
            {
                LogStr += sMessage;
            }
            _LogMgr.LogMessage(sMessage);
        }

        /// <summary>
        /// Extracts the IResponse object from the IMsgSetResponse object.
        /// </summary>
        /// <param name="responseMsgSet">The IMsgSetResponse object.</param>
        /// <returns>IResponse object.</returns>
        private IResponse GetResponse(IMsgSetResponse responseMsgSet)
        {
            // Only the first response is read. Callers send one request per message set, so any
            // further responses are ignored.
            IResponse response = null;
            if (responseMsgSet != null)
            {
                IResponseList responseList = responseMsgSet.ResponseList;
                if (responseList != null && responseList.Count > 0)
                {
                    response = responseList.GetAt(0);
                }
            }
            return response;
        }

        /// <summary>
        /// Checks to see whether response contains detail or not.
        /// </summary>
        /// <param name="response">The response object we want to check for Detail existance.</param>
        /// <returns>Bool</returns>
        private bool ResponseHasDetail(IResponse response)
        {
            bool bDetailAvail = false;
            if (response != null && response.Detail != null)
            {
                bDetailAvail = true;
            }
            return bDetailAvail;
        }
        #endregion
        #region Extra Methods
        /// <summary>
        /// Insert the required root element in the received string and convert it
        /// to Xml Node.
        /// </summary>
        /// <param name="InputString">The input string.</param>
        /// <param name="RootElementName">The root element name to be inserted.</param>
        /// <returns>Operation status.</returns>
        private XmlNode StringToXmlNode(string InputString, string RootElementName)
        {
            XmlDocument doc = null;
            MemoryStream memStream = null;
            XmlTextWriter writer = null;
            // Only exact String.Empty returns null. A null InputString goes on to WriteRaw.
            if (InputString == String.Empty)
            {
                return null;
            }
            memStream = new MemoryStream();
            writer = new XmlTextWriter(memStream, Encoding.UTF8);
            try
            {
                //Format the XML
                writer.Formatting = Formatting.Indented;
                // With an empty root name, the raw input must already be a single well-formed
                // element, or doc.Load will fail.
                if (RootElementName != String.Empty)
                {
                    writer.WriteStartElement(RootElementName);
                }
                // WriteRaw inserts the text without escaping. Markup in InputString becomes child
                // nodes of the root.
                writer.WriteRaw(InputString);
                if (RootElementName != String.Empty)
                {
                    writer.WriteEndElement();
                }
                writer.Flush();

                // Move the memory stream pointer to the start location
                memStream.Position = 0;

                doc = new XmlDocument();
                doc.Load(memStream);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
            return doc.DocumentElement;
        }

        private string EscapeUnicode(string text)
        {
            // This reserves about 10% extra room for the longer escapes. For example, 100 chars
            // gives a capacity of 110.
            StringBuilder sb = new StringBuilder(text.Length + (int)(text.Length * 0.1));

            foreach (Rune c in text.EnumerateRunes())
            {
                // Each character above 127 becomes a decimal character reference such as
                // "&#8364;". The output is pure ASCII and still parses to the same text. A
                // surrogate pair is escaped as the one character it encodes.
                if (c.Value > 127) // you can keep characters from 0 to 127 unescaped
                {                   
                    sb.AppendFormat("&#{0};", c.Value);                    
                }
                else
                    sb.Append((char)c.Value);
            }

            return sb.ToString();
        }
        /// <summary>
        /// Gets the Add transaction IMsgSetRequest Object.
        /// </summary>
        /// <param name="sQBAddRequestXml">The QBXML Request for AddTransanction operation.</param>
        /// <returns>IMsgSetRequest object with the AddTransaction request.</returns>
        private IMsgSetRequest GetAddTransactionMsgSet(string sQBAddRequestXml)
        {
            string sInputString = GetMsgSetRequest().ToXMLString();

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sInputString);
            XmlNode nd = doc.SelectSingleNode("QBXML");
            // The first child of QBXML is the empty msgs request element taken from the session's
            // request set. Setting InnerXml puts the add request inside it and keeps that
            // element's attributes.
            nd.FirstChild.InnerXml = sQBAddRequestXml;
            sInputString = doc.OuterXml;


            //Escape non-ASCII characters such as some currency symbols
            sInputString = EscapeUnicode(sInputString);

            return _sessionMgr.ToMsgSetRequest(sInputString);
        }
        /// <summary>
        /// Gets the salesorder refnumber. XML is received and element attribute SalesOrderNumber 
        /// is searched.
        /// </summary>
        /// <param name="doc">The QBXML document.</param>
        /// <returns>The sales order refnumber.</returns>
        private string GetSalesOrderRefNumber(XmlDocument doc)
        {
            string sSalesOrderRefnNumber = string.Empty;
            XmlNode nd = doc.SelectSingleNode(string.Format("//{0}", XML_ELEMENT_INVOICEADD));
            if (nd != null)
            {
                if (((XmlElement)nd).HasAttribute("SalesOrderNumber"))
                {
                    sSalesOrderRefnNumber = nd.Attributes["SalesOrderNumber"].Value;
                    // This removes every attribute of InvoiceAdd, not only SalesOrderNumber. It is
                    // done because the attribute is not part of the QBXML schema and must not be
                    // sent.
                    nd.Attributes.RemoveAll();
                }
                else
                {
                    LogTrace(string.Format("The {0} attribute could not be located. This must be an attribute of the InvoiceAdd xml node.", "SalesOrderNumber"));
                }
            }

            return sSalesOrderRefnNumber;
        }

        /// <summary>
        /// Gets the PO refnumber. XML is received and element attribute PurchaseOrderNumber 
        /// is searched.
        /// </summary>
        /// <param name="doc">The QBXML document.</param>
        /// <returns>The purchase order refnumber.</returns>
        private string GetPurchaseOrderRefNumber(XmlDocument doc)
        {
            string sPurchaseOrderRefnNumber = string.Empty;
            XmlNode nd = doc.SelectSingleNode(string.Format("//{0}", XML_ELEMENT_BILLADD));
            if (nd != null)
            {
                if (((XmlElement)nd).HasAttribute("PurchaseOrderNumber"))
                {
                    sPurchaseOrderRefnNumber = nd.Attributes["PurchaseOrderNumber"].Value;
                    // This removes all attributes from BillAdd for the same reason:
                    // PurchaseOrderNumber is not part of the schema.
                    nd.Attributes.RemoveAll();
                }
                else
                {
                    LogTrace(string.Format("The {0} attribute could not be located. This must be an attribute of the BillAdd xml node.", "PurchaseOrderNumber"));
                }
            }
            return sPurchaseOrderRefnNumber;
        }

        /// <summary>
        /// Gets the ReceivePayment TxnID's. XML is received and element TxnID 
        /// is searched.
        /// </summary>
        /// <param name="doc">The QBXML document.</param>
        /// <returns>The TxnID's.</returns>
        private List<string> GetReceivePaymentTxnID(ref XmlDocument doc)
        {
            List<string> tempInvoices = new List<string>();
            string MissingRefNum = string.Empty;
            foreach (XmlNode node in doc.SelectNodes("//" + XML_ELEMENT_APPLIEDPAYMENTADD))
            {
                XmlNode txnIDNode = node.SelectSingleNode("TxnID");
                XmlNode payment = node.SelectSingleNode(XML_ELEMENT_PAYMENT_AMOUNT);
                if (txnIDNode != null)
                {
                    MissingRefNum = txnIDNode.InnerText;
                    // The invoice reference number is replaced in place by its TxnID. An empty
                    // result marks that invoice as not found. The original number is kept so it
                    // can be reported.
                    txnIDNode.InnerText = GetInvoiceTxnID(txnIDNode.InnerText);

                    if (txnIDNode.InnerText == string.Empty)
                    {
                        tempInvoices.Add(MissingRefNum);
                        LogTrace(string.Format("The Invoice Number {0} could not be located. This must exist in QuickBooks.", MissingRefNum));
                    }
                }
                // A missing TxnID or payment amount stops the scan at once and sets the shared
                // flag. The list then ends with a marker entry instead of a reference number.
                if (txnIDNode == null)
                {
                    tempInvoices.Add("blank");
                    blank = true;
                    break;
                }
                if (payment == null)
                {
                    tempInvoices.Add("Missing");
                    bPaymentMissing = true;
                    break;
                }
            }
            return tempInvoices;
        }

        /// <summary>
        /// Make sure we don't (at least, don't intentionally) over-pay related invoices
        /// Check  the amount of owed for each invoice
        /// </summary>
        /// <param name="doc">The QBXML document.</param>
        /// <returns>The list of the TxnIDs whose owing amount is lower than corresponding payment.</returns>
        private List<string> GetReceivePaymentOverpaymentTxnID(ref XmlDocument doc)
        {
            List<string> tempInvoices = new List<string>();
            string MissingRefNum = string.Empty;
            foreach (XmlNode node in doc.SelectNodes("//" + XML_ELEMENT_APPLIEDPAYMENTADD))
            {
                XmlNode txnIDNode = node.SelectSingleNode("TxnID");
                XmlNode payment = node.SelectSingleNode(XML_ELEMENT_PAYMENT_AMOUNT);
                if (txnIDNode != null)
                {
                    // By this point TxnID already holds the resolved TxnID. The payment amount is
                    // assumed to be present because GetReceivePaymentTxnID checked it before this
                    // runs.
                    var datamentAmount = double.Parse(payment.InnerText, CultureInfo.InvariantCulture);
                    var dueAmount = GetInvoiceOwedAmount(txnIDNode.InnerText);
                    // Paying exactly the amount due is allowed. Only amounts strictly greater than
                    // what is due are reported.
                    if (datamentAmount > dueAmount)
                    {
                        MissingRefNum = GetInvoiceRefID(txnIDNode.InnerText);
                        tempInvoices.Add(MissingRefNum);
                        LogTrace($"You cannot pay more than the amount due for invoice {MissingRefNum}. Attempted to pay {datamentAmount} when {dueAmount} was due.");
                    }
                }                 
            }
            return tempInvoices;
        }


        /// <summary>
        /// Query QB Invoices, and update the Total Amount of the ReceivePayment according to the status of QB
        /// </summary>
        /// <param name="sQBAddRequestXml">The QBXML request.</param>
        /// <returns>Total amount</returns>
        private string GetReceivePaymentTotal(string sQBAddRequestXml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sQBAddRequestXml);

            double total = 0;
            //add up TotalAmounts
            foreach (XmlNode node in doc.SelectNodes("//" + XML_ELEMENT_APPLIEDPAYMENTADD))
            {               
                XmlNode payment = node.SelectSingleNode(XML_ELEMENT_PAYMENT_AMOUNT);
                if (payment != null)
                {
                    // This sums every applied payment. Nodes that have no amount are skipped and
                    // add 0.
                    total += double.Parse(payment.InnerText, CultureInfo.InvariantCulture);
                }
            }

            //update TotalAmount
            int startIx = sQBAddRequestXml.IndexOf("<TotalAmount>") + "<TotalAmount>".Length;
            int endIx = sQBAddRequestXml.IndexOf("</TotalAmount>");

            sQBAddRequestXml = sQBAddRequestXml.Remove(startIx, endIx - startIx);
            sQBAddRequestXml = sQBAddRequestXml.Insert(startIx, total.ToString("F", CultureInfo.InvariantCulture));

            LogTrace($"GetReceivePaymentTotal() result: {total.ToString("F")}");
            return sQBAddRequestXml;
        }

        /// <summary>
        /// Link the invoice to a QuickBooks Sales Order by invoice element TxnID.
        /// </summary>
        /// <param name="sTxnID">The transaction ID of the QuickBooks Sales Order.</param>
        /// <param name="doc">The QBXML document</param>
        /// <returns>The invoice QBXML as a string</returns>
        /// 
        private string LinkInvoiceToSalesOrder(string sTxnID, XmlDocument doc)
        {
            ArrayList aNodes = new ArrayList();
            List<SalesOrderLine> lstSalesOrderLine = new List<SalesOrderLine>();
 
            LogTrace(MSG_LOG_SALESORDER_RETRIEVE_DETAIL);
            // DoSalesOrderQuery reads _SalesOrderTxnIds. The list is reset so that only this one
            // sales order is queried.
            _SalesOrderTxnIds = new List<string>();
            _SalesOrderTxnIds.Add(sTxnID);
            IMsgSetResponse responseMsgSet = DoSalesOrderQuery(false).FirstOrDefault();

            #region Get config for allow add non inventory items to invoice
            //Automatically invoice Non-Inventory items.
            //Allow overship additional items such as discount or tax.
            var isUsePartnerLevelSetting = _oConfigSettings.GetBoolValue(SETTING_USE_PRTNR_LEVEL, false);
            _bAutoFulNonInventory = _oConfigSettings.GetBoolValue(
              FRAMEWORK_PARAM_AUTO_FUL_NON_INVENTORY, false, isUsePartnerLevelSetting);
            _bAllowOverShipAdditionalItems = _oConfigSettings.GetBoolValue(
                  FRAMEWORK_PARAM_ALLOW_OVERSHIP_ADDITIONAL_ITEMS, false, isUsePartnerLevelSetting);
            #endregion

            List<string> itemNames = new List<string>();
            List<string> itemsIn945 = new List<string>();
            Dictionary<int, double> invoicedQty = new Dictionary<int, double>();
            Dictionary<int, string> soItems = new Dictionary<int, string>();
            Dictionary<int, List<string>> dicLineTaxCodes = new Dictionary<int, List<string>>();
            Dictionary<int, string> soItemsName = new Dictionary<int, string>();



            //find what we're adding in 945
            List<XmlNode> refNodes = doc.SelectNodes("//ItemGroupRef").Cast<XmlNode>().ToList();
            refNodes.AddRange(doc.SelectNodes("//ItemRef").Cast<XmlNode>());
            foreach (XmlNode refNode in refNodes)
            {
                XmlNode fullNameNode = refNode.SelectSingleNode(XML_ELEMENT_FULLNAME);
                if (fullNameNode != null && !String.IsNullOrEmpty(fullNameNode.InnerText) && !itemsIn945.Contains(fullNameNode.InnerText))
                {
                    itemsIn945.Add(fullNameNode.InnerText);
                }
            }


            IResponse response = GetResponse(responseMsgSet);
            bool bHasDisplayableLineItems;

            if (ResponseHasDetail(response))
            {
                ISalesOrderRetList soLines = (ISalesOrderRetList)response.Detail;
                if (soLines != null)
                {
                    for (int i = 0; i < soLines.Count; i++)
                    {
                        ISalesOrderRet soLine = (ISalesOrderRet)soLines.GetAt(i);
                        // An order that is fully invoiced or manually closed cannot take another
                        // invoice. The throw stops the whole invoice add.
                        if ((bool)soLine.IsFullyInvoiced.GetValue())
                        {
                            LogTrace(MSG_LOG_SALESORDER_FULLYINVOICED);
                            throw new Exception(MSG_LOG_SALESORDER_FULLYINVOICED);
                        }
                        if ((bool)soLine.IsManuallyClosed.GetValue())
                        {
                            LogTrace(MSG_LOG_SALESORDER_MANUALLYCLOSED);
                            throw new Exception(MSG_LOG_SALESORDER_MANUALLYCLOSED);
                        }
                        if (soLine.ORSalesOrderLineRetList != null)
                        {
                            LogTrace(string.Format(MSG_LOG_SALESORDER_LINE_COUNT, soLine.ORSalesOrderLineRetList.Count.ToString()));

                            

                            for (int j = 0; j < soLine.ORSalesOrderLineRetList.Count; j++)
                            {
                                string sTxnLineId = string.Empty;
                                string sItemName = string.Empty;
                                string sXmlNodeName = string.Empty;
                                bool isGroup = false;
                                List<string> taxCodes = new List<string>();
                                IORSalesOrderLineRet soReturn = soLine.ORSalesOrderLineRetList.GetAt(j);
                                int lineTotal = 0;

                                if (soReturn != null)
                                {
                                    if (soReturn.SalesOrderLineRet == null)
                                    {
                                       ISalesOrderLineGroupRet lsolineGroup= soReturn.SalesOrderLineGroupRet;
                                        if (lsolineGroup != null)
                                        {
                                            sTxnLineId = lsolineGroup.TxnLineID.GetValue();
                                            if (lsolineGroup.ItemGroupRef != null)
                                            {
                                                sItemName = lsolineGroup.ItemGroupRef.FullName.GetValue();
                                            }
                                            if (lsolineGroup.Quantity != null)
                                            {
                                                // The group quantity is truncated to an int. For
                                                // example, 2.5 becomes 2.
                                                lineTotal = Convert.ToInt32(lsolineGroup.Quantity.GetValue());
                                            }

                                            if (lsolineGroup.SalesOrderLineRetList != null)
                                            {
                                                for (int k = 0; k < lsolineGroup.SalesOrderLineRetList.Count; k++)
                                                {
                                                    ISalesOrderLineRet soLineRet = (ISalesOrderLineRet)lsolineGroup.SalesOrderLineRetList.GetAt(k);
                                                    if (soLineRet.SalesTaxCodeRef != null && soLineRet.SalesTaxCodeRef.FullName != null && !string.IsNullOrEmpty(soLineRet.SalesTaxCodeRef.FullName.GetValue()))
                                                    {
                                                        taxCodes.Add(soLineRet.SalesTaxCodeRef.FullName.GetValue());
                                                    }
                                                    if (soLineRet.Invoiced != null)
                                                    {
                                                        double SOFullyInvoicedQty = 0;
                                                        //if the invoiced quntity of any line item is 0
                                                        //it means it is not partial shipped. Stop looking into the rest line items.
                                                        //overall group quantity is leaved blank in invoice add xml
                                                        if (soLineRet.Invoiced.GetValue() == 0)
                                                        {
                                                            invoicedQty.Add(j, 0);
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            //overall sales order line item group quantity = group setting * quantity of group line item
                                                            //overall invoice line item group quantity = group setting * available line item quantity
                                                            //the multiple is the same
                                                            //So, overall available line item quantity = overall quantity / overall sales order line item group quantity * overall invoice line item group quantity.
                                                            //=overall quantity / (group setting * quantity of group line item) * (group setting * availble line item quantity)
                                                            //=quantity of group line item * overall useable line item rate

                                                            double locallyFullyInvoiced = soLineRet.Quantity == null ? 0 : soLineRet.Quantity.GetValue();
                                                            SOFullyInvoicedQty = soLineRet.Invoiced == null ? 0 : soLineRet.Invoiced.GetValue();

                                                            if (locallyFullyInvoiced != 0 && lineTotal != 0)
                                                            {
                                                                // Worked example: the group quantity is 4 and the
                                                                // component quantity is 8, so there are 2 per group.
                                                                // If 6 of the component were invoiced, then 6 / 2 =
                                                                // 3 groups invoiced.
                                                                double overallInvoicedQty = locallyFullyInvoiced / lineTotal;

                                                                double overallUsableRate = SOFullyInvoicedQty / overallInvoicedQty;
                                                                invoicedQty.Add(j, overallUsableRate);
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                invoicedQty.Add(j, 0);
                                                                break;
                                                            }                                                            
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                invoicedQty.Add(j, 0);
                                            }
                                        }

                                        sXmlNodeName = XML_ELEMENT_INVOICELINEGROUPADD;
                                        isGroup = true;
                                        // Every group line gets an invoicedQty entry, even when
                                        // the group data is null. FindLinesToKeep needs this so it
                                        // can index by j.
                                        if (!invoicedQty.Keys.Contains(j))
                                        {
                                            invoicedQty.Add(j, 0);
                                        }
                                    }                                    
                                    else
                                    {

                                        sTxnLineId = soReturn.SalesOrderLineRet.TxnLineID.GetValue();
                                        if (soReturn.SalesOrderLineRet.ItemRef != null && soReturn.SalesOrderLineRet.ItemRef.FullName != null)
                                        {
                                            sItemName = soReturn.SalesOrderLineRet.ItemRef.FullName.GetValue();
                                        }
                                        if (soReturn.SalesOrderLineRet.SalesTaxCodeRef != null && soReturn.SalesOrderLineRet.SalesTaxCodeRef.FullName != null && !string.IsNullOrEmpty(soReturn.SalesOrderLineRet.SalesTaxCodeRef.FullName.GetValue()))
                                        {
                                            taxCodes.Add(soReturn.SalesOrderLineRet.SalesTaxCodeRef.FullName.GetValue());
                                        }

                                        sXmlNodeName = XML_ELEMENT_INVOICELINEADD;
                                        isGroup = false;
                                        if (soReturn.SalesOrderLineRet.Quantity != null)
                                        {
                                            lineTotal = Convert.ToInt32(soReturn.SalesOrderLineRet.Quantity.GetValue());
                                        }
                                        if (soReturn.SalesOrderLineRet.Invoiced != null)
                                        {
                                            invoicedQty.Add(j, soReturn.SalesOrderLineRet.Invoiced.GetValue());
                                        }
                                        else
                                        {
                                            invoicedQty.Add(j, 0);
                                        }
                                    }
                                    

                                    SalesOrderLine lineItem = new SalesOrderLine();
                                    lineItem.ISGROUP = isGroup;
                                    lineItem.ITEMNAME = sItemName;
                                    lineItem.QUANTITY = lineTotal;                                    
                                    lineItem.STXNLINEID = sTxnLineId;
                                    lstSalesOrderLine.Add(lineItem);
                                    if (!itemNames.Contains(sItemName))
                                    {
                                        itemNames.Add(sItemName);
                                    }
                                    // soItems and soItemsName share the key j with invoicedQty.
                                    // These keys must stay in line with the position in the
                                    // order's line list.
                                    soItems.Add(j, sItemName);
                                    if (taxCodes != null && taxCodes.Count > 0)
                                    {
                                        dicLineTaxCodes.Add(j, taxCodes);
                                    }
                                    soItemsName.Add(j, sTxnLineId);

                                    LogTrace(string.Format(MSG_LOG_SALESORDER_LINE_DETAIL, (j + 1).ToString(), sTxnID, sTxnLineId, sItemName));
                                    LogTrace(string.Format(MSG_LOG_SALESORDER_INVOICELINE_LINK, (j + 1).ToString()));

                                    // This tries to link every sales order line. A null result
                                    // means the line is not in the shipping advice and is not
                                    // added.
                                    XmlNode node = LinkLineItem(doc, sXmlNodeName, sTxnID, sTxnLineId, sItemName, isGroup, DOCUMENTTYPE_WAREHOUSE_SHIPPING_ADVICE_DISPLAY, 0, string.Empty);
                                    if (node != null)
                                    {
                                        LogTrace(string.Format(MSG_LOG_SALESORDER_INVOICELINE_LINK_SUCCESS, (j + 1)));
                                        aNodes.Add(node);
                                        LogMessage(string.Format("Item {0} is added into invoice line.", sItemName));
                                    }
                                    else
                                    {
                                        LogTrace(string.Format(MSG_LOG_SALESORDER_INVOICELINE_LINK_FAILURE, (j + 1)));
                                    }
                                }
                            }

                            string OverallSalesOrderBillableItems = string.Join(",", itemsIn945);
                            LogMessage(string.Format("Items in 945 : {0}", OverallSalesOrderBillableItems));

                            if (_bAutoFulNonInventory)
                            {
                                Dictionary<string, string> qbNonInventoryItems = QueryNonInventoryItemsInSO(itemNames);

                                string notBillableItems = string.Join(",", qbNonInventoryItems.Keys);
                                LogMessage(string.Format("Items in 945 : {0}", notBillableItems));

                                if (qbNonInventoryItems != null && qbNonInventoryItems.Count > 0)
                                {
                                    List<int> linestoKeep = new List<int>();
                                    FindLinesToKeep(soItems, qbNonInventoryItems, itemsIn945, invoicedQty, ref linestoKeep, dicLineTaxCodes);
                                    for (int n = 0; n < soLine.ORSalesOrderLineRetList.Count; n++)
                                    {
                                        string itemName = string.Empty;
                                        IORSalesOrderLineRet soReturn = soLine.ORSalesOrderLineRetList.GetAt(n);

                                        if (soReturn != null && soReturn.SalesOrderLineRet != null)
                                        {

                                            if (soReturn.SalesOrderLineRet.ItemRef != null && soReturn.SalesOrderLineRet.ItemRef.FullName != null)
                                            {
                                                itemName = soReturn.SalesOrderLineRet.ItemRef.FullName.GetValue();
                                            }


                                            // Only single lines (not groups) that are
                                            // non-inventory, selected by FindLinesToKeep, and not
                                            // yet invoiced are added automatically.
                                            if (qbNonInventoryItems.Keys.Contains(itemName) && linestoKeep.Contains(n))
                                            {

                                                double invoicedItemQuantity = invoicedQty.Keys.Contains(n) ? invoicedQty[n] : 0;

                                                //Add Non Inventory Items to InvoiceAdd XML
                                                if (invoicedItemQuantity == 0)
                                                {
                                                    XmlNode node = AddNonInventoryInvoiceLine(soReturn, doc, itemName, sTxnID, qbNonInventoryItems);

                                                    if (node != null)
                                                    {
                                                        aNodes.Add(node);
                                                        LogMessage(string.Format("Item {0} is added into invoice line.", itemName));
                                                    }

                                                }
                                            }
                                        }
                                    }
                                }



                            }
                            ArrayList aRefinedNodes = new ArrayList();
                            // aNodes is rebuilt in sales order line order, keeping one node per
                            // TxnLineID. Nodes whose TxnLineID is not among the order's lines are
                            // dropped.
                            for (int n = 0; n < soLine.ORSalesOrderLineRetList.Count; n++)
                            {
                                if (soItemsName.Keys.Contains(n))
                                {
                                    string tempTxnLineID = soItemsName[n];
                                    foreach (XmlNode nd in aNodes)
                                    {
                                        if (nd.SelectSingleNode("LinkToTxn/TxnLineID") != null && nd.SelectSingleNode("LinkToTxn/TxnLineID").InnerText == tempTxnLineID)
                                        {
                                            aRefinedNodes.Add(nd);
                                            break;
                                        }
                                    }
                                }
                            }
                            aNodes = aRefinedNodes;
                        }

                    }

                }

            }
            Dictionary<string, List<XmlNode>> additionalItems;
            bHasDisplayableLineItems = ValidLineLinksForAddDiscount(doc, out additionalItems);
            // Invoices without group items go down this path. Group items go through the
            // complete-shipment check below, because partial shipment of a group is blocked.
            if (!ValidContainGroupItems(doc))
            {
                if (!_bAllowOverShipAdditionalItems)
                {
                    // When overship is off, an invoice with nothing to display is rejected instead
                    // of posted empty.
                    if (bHasDisplayableLineItems)
                    {
                        this.CombineLineQuantities(doc, aNodes);
                        this.ReorderLineItems(doc, XML_ELEMENT_INVOICEADD, XML_ELEMENT_INVOICELINEADD, aNodes, null);
                    }
                    else
                    {
                        throw new Exception(string.Format(MSG_ERROR_OVERSHIP_ADDITIONAL_ITEM));
                    }
                }
                else
                {
                    this.CombineLineQuantities(doc, aNodes);
                    this.ReorderLineItemsForAddNonInventoryItems(doc, XML_ELEMENT_INVOICEADD, XML_ELEMENT_INVOICELINEADD, aNodes, additionalItems);
                }                
            }
            else if (bHasDisplayableLineItems)
            {
                // Group orders must ship every line in full. If they do, the whole sales order is
                // invoiced.
                if (ValidSalesOrderShippedComplete(doc, lstSalesOrderLine))
                {
                    this.FullInovicedSO(doc, sTxnID);
                }
                else
                {
                    throw new Exception(string.Format(MSG_ERROR_SHIP_NOT_COMPLETE));
                }
            }

            

            return doc.OuterXml;
        }
        #endregion

        #region Query Tax

        /// <summary>
        /// Create SalesTaxCodeQuery request and gets the tax codes
        /// </summary>
        /// <returns> tax code dictionary </returns>
        private Dictionary<string, bool> GetTax()
        {
            Dictionary<string, bool> taxCodes = new Dictionary<string, bool>();
            IMsgSetResponse responseMsgSet = DoTaxQuery();
            IResponse response = GetResponse(responseMsgSet);

            if (ResponseHasDetail(response))
            {
                ISalesTaxCodeRetList cusRetList = (ISalesTaxCodeRetList)response.Detail;
                if (cusRetList != null)
                {
                    for (int i = 0; i < cusRetList.Count; i++)
                    {
                        ISalesTaxCodeRet cusRet = cusRetList.GetAt(i);
                        string taxCode = cusRet.Name == null ? null : cusRet.Name.GetValue();
                        bool taxable = cusRet.IsTaxable != null && cusRet.IsTaxable.GetValue();
                        bool isActive = cusRet.IsActive != null && cusRet.IsActive.GetValue();
                        // Codes that are inactive or have no name are left out. A duplicate name
                        // would throw on Add.
                        if (!string.IsNullOrEmpty(taxCode) && isActive)
                            taxCodes.Add(taxCode, taxable);
                    }
                }
            }
            return taxCodes;
        }
        #endregion

        #region Process Sales TAx & Discount

        /// <summary>
        /// Comparing the master item in 945 and all the other items to add in QB
        /// </summary>
        /// <param name="items"> the list of items to add in QB </param>
        /// <param name="nonInventoryItems"> the list of non A inventory items </param>
        /// <param name="itemsIn945"> the master item in 945 who is not partial-shipped </param>
        /// <param name="invoicedQty"> the dictionary of the quantity of item to be invoiced </param>
        /// <param name="lstKeep"> the list of line to keep</param>
        /// <param name="dicLineTaxCodes"> the tax codes of each line</param>
        private void FindLinesToKeep(Dictionary<int, string> items, Dictionary<string, string> nonInventoryItems, List<string> itemsIn945, Dictionary<int, double> invoicedQty, ref List<int> lstKeep, Dictionary<int, List<string>> dicLineTaxCodes)
        {
            // It is used to pop up the tax(0) or discount(1) while found their master item.
            List<int> lstSubtotal = new List<int>();
            // lstSubtotal holds the line indexes that will be shown on the invoice. Subtotal, tax
            // and discount lines are kept only when their master line is in this list. Keys come
            // from soItems, so they are positions j in the sales order line list.
            List<int> lstTax = new List<int>();
            List<int> lstDis = new List<int>();
            foreach (int line in items.Keys)
            {
                string strItem = items[line];
                string strItemType = nonInventoryItems.Keys.Contains(strItem) ? nonInventoryItems[strItem] : ITEMTYPE_INVENTORY;
                // invoicedQty has one entry for every key in items, because both are filled for
                // the same j in LinkInvoiceToSalesOrder. That is why this indexer lookup cannot
                // miss.
                double quantity = invoicedQty[line];

                //Step 1: Keep all master items
                //If items not in 945 and the items has been partial shipped, we don't want to add it into invoice.
                if (itemsIn945.Contains(items[line]))
                {
                    lstSubtotal.Add(line);
                }
                else
                {
                    if (strItemType == ITEMTYPE_NONINVENTORY || strItemType == ITEMTYPE_SERVICE || strItemType == ITEMTYPE_OTHERCHARGE)
                    {
                        // Non-inventory, service and other-charge lines are carried over only
                        // while nothing of them has been invoiced yet. This stops them from being
                        // billed twice across several shipments.
                        if (quantity == 0)
                        {
                            lstSubtotal.Add(line);
                            lstKeep.Add(line);
                        }

                    }
                    if (strItemType == ITEMTYPE_FIXEDASSET)
                    {
                        // This takes the first positive invoiced quantity across all lines, or 0
                        // if there is none. A fixed asset line is therefore kept only when no line
                        // on the order has been invoiced yet.
                        if (invoicedQty.Values.Where(e => e > 0).Select(e => e).FirstOrDefault() <= 0)
                        {
                            lstSubtotal.Add(line);
                            lstKeep.Add(line);
                        }
                    }

                }
                //find lines for sales tax and discount
                if (strItemType == ITEMTYPE_SALESTAX || strItemType == ITEMTYPE_SALESTAXGROUP)
                {
                    lstTax.Add(line);
                }
                if (strItemType == ITEMTYPE_DISCOUNT)
                {
                    lstDis.Add(line);
                }
            }

            //Step2: Get all subtotals and the items before the subtotals to show.
            if (nonInventoryItems.Values.Contains(ITEMTYPE_SUBTOTAL))
            {
                Dictionary<int, List<int>> sublines = new Dictionary<int, List<int>>();
                FindMasterItemsForSub(items, nonInventoryItems, ref sublines);
                //sorting by key
                List<int> subkeys = sublines.Keys.ToList(); 
                // Subtotals are processed from top to bottom. A later subtotal can then see an
                // earlier subtotal that was just added to lstSubtotal, if its grouping includes
                // that line.
                subkeys.Sort();
                foreach (int key in subkeys)
                {
                    foreach (int line in sublines[key])
                    {
                        // One shown line under a subtotal is enough to keep the subtotal. The
                        // break avoids adding the same key twice.
                        if (lstSubtotal.Contains(line))
                        {
                            lstSubtotal.Add(key);
                            lstKeep.Add(key);
                            break;
                        }
                    }
                }
            }

            //Step3: Get the discount and taxes we want to keep.
            //if only if the discount/tax has a master item
            //and the master item is in lstSubtotal(shown).
            if (lstTax != null && lstTax.Count > 0)
            {
                // Only active tax codes are included, so a line that uses an inactive code never
                // counts as taxed.
                Dictionary<string, bool> taxCodes = GetTax();
                Dictionary<int, int> lstTaxLink = new Dictionary<int, int>();
                //get the masteritem and store the items that has a master item
                foreach (int line in lstTax)
                {
                    int iInv = FindMasterItem(items, nonInventoryItems, line, ITEMTYPE_SALESTAX, taxCodes, dicLineTaxCodes);
                    if (iInv != -1)
                    {
                        // Lines with no master item (-1) are left out, so a tax line that stands
                        // alone is never carried over.
                        lstTaxLink.Add(line, iInv);
                    }
                }
                if (lstTaxLink.Keys != null && lstTaxLink.Count > 0)
                {
                    //pop up lines that has been shown and has a masteritem.
                    //Since it has a masteritem and it is going to show, 
                    //we want to show the tax acccordingly.
                    foreach (int line in lstTaxLink.Keys)
                    {
                        // The tax is kept only when its master line is shown, whether that master
                        // is an item or a subtotal.
                        if (lstSubtotal.Contains(lstTaxLink[line]))
                        {
                            lstKeep.Add(line);
                        }
                    }
                }
            }
            if (lstDis != null && lstDis.Count > 0)
            {
                Dictionary<int, int> lstDisLink = new Dictionary<int, int>();

                //get the masteritem and store the items that has a master item
                foreach (int line in lstDis)
                {
                    // Discounts do not need tax information, so the optional tax arguments are
                    // left at null.
                    int iInv = FindMasterItem(items, nonInventoryItems, line, ITEMTYPE_DISCOUNT);
                    if (iInv != -1)
                    {
                        lstDisLink.Add(line, iInv);
                    }
                }
                if (lstDisLink.Keys != null && lstDisLink.Count > 0)
                {
                    //pop up lines that has been shown and has a masteritem.
                    //Since it has a masteritem and it is going to show, 
                    //we want to show the discount acccordingly.
                    foreach (int line in lstDisLink.Keys)
                    {
                        if (lstSubtotal.Contains(lstDisLink[line]))
                        {
                            lstKeep.Add(line);
                        }
                    }
                }                
            }
        }

        /// <summary>
        ///  Recursive function to find master item
        /// </summary>
        /// <param name="items"></param>
        /// <param name="nonInventoryItems"></param>
        /// <param name="curLine"></param>
        /// <param name="matchType"></param>
        /// <param name="dicTax"></param>
        /// <param name="dicLineTaxCodes"></param>
        /// <returns></returns>
        private int FindMasterItem(Dictionary<int, string> items, Dictionary<string, string> nonInventoryItems, int curLine, string matchType, Dictionary<string, bool> dicTax = null, Dictionary<int, List<string>> dicLineTaxCodes = null)
        {
            //Check if item has Tax codes attached
            bool bItemHasApplicableTax = false;

            // Looks only at the line directly above the tax or discount line (curLine - 1). The
            // tax codes come from dicLineTaxCodes, which holds only lines that carried at least
            // one non-empty sales tax code. An item counts as taxed only when one of its codes is
            // present in dicTax and maps to true.
            if (dicLineTaxCodes != null && dicLineTaxCodes.Keys.Contains(curLine - 1))
            {
                foreach (var sTaxCode in dicLineTaxCodes[curLine - 1])
                {
                    if (dicTax != null && dicTax.Keys.Contains(sTaxCode) && dicTax[sTaxCode] == true)
                    {
                        bItemHasApplicableTax = true;
                        break;
                    }
                }
            }
                
            int result = -1;
            // Line 0 has no line above it, so the search stops there and returns -1 (no master
            // item). Recursion always moves one line up, so it ends after at most curLine calls.
            if (curLine != 0)
            {
                //Here each step find the right line to match the masteritem
                string currentItem = items[curLine - 1];
                if (!nonInventoryItems.Keys.Contains(currentItem))
                {
                    //while the prior item is an inventory, it is deemed as the master item for discount
                    //if the prior item is an inventory with an applicable tax code, it is deemed as the master item for tax,
                    //otherwise return -1 for tax
                    if (matchType == ITEMTYPE_DISCOUNT)
                    {
                        // For a discount, any inventory line directly above is the master item,
                        // whatever its tax code.
                        return curLine - 1;
                    }
                    else if (bItemHasApplicableTax)
                    {
                        return curLine - 1;
                    }
                    return -1;
                }

                string curNonAInv = nonInventoryItems[currentItem];
                if (matchType == ITEMTYPE_DISCOUNT)
                {
                    //if the prior item is not a discount itself or tax, it's the master item
                    if (curNonAInv != ITEMTYPE_DISCOUNT && curNonAInv != ITEMTYPE_SALESTAX && curNonAInv != ITEMTYPE_SALESTAXGROUP)
                    {
                        return curLine - 1;
                    }

                    //check the discount above discount is not linked to the item above it...
                    //and go on as if the discount above it is transparent
                    else
                    {
                        // The recursive call passes no dicTax or dicLineTaxCodes. That does not
                        // matter here, because the discount branch never reads the tax flag.
                        result = FindMasterItem(items, nonInventoryItems, curLine - 1, ITEMTYPE_DISCOUNT);

                        return result;
                    }
                }
                else
                {
                    //while the prior item is a subtotal, it is deemed as the master item for tax,
                    //or keep searching the master item above, until otherwise
                    if (curNonAInv == ITEMTYPE_SUBTOTAL)
                    {
                        return curLine - 1;
                    }
                    //if the prior item is a sales tax, there is no need to keep searching the
                    //master item above
                    if (curNonAInv == ITEMTYPE_SALESTAX || curNonAInv == ITEMTYPE_SALESTAXGROUP)
                    {
                        return -1;
                    }
                    //if the prior item is a service, non-inventory, fixed asset or other charge item,
                    //it is the master item only when it has an applicable tax code
                    if (curNonAInv == ITEMTYPE_SERVICE || curNonAInv == ITEMTYPE_NONINVENTORY || curNonAInv == ITEMTYPE_FIXEDASSET || curNonAInv == ITEMTYPE_OTHERCHARGE)
                    {
                        if(bItemHasApplicableTax)
                        {
                            return curLine - 1;
                        }
                        return -1;
                    }

                    //while the prior item is a discount, go on as if the discount doesn't exist
                    return FindMasterItem(items, nonInventoryItems, curLine - 1, ITEMTYPE_SALESTAX, dicTax, dicLineTaxCodes);
                }
            }
            return result;
        }
        #endregion
    }
}
