/*
 * Prepares qbXML for QuickBooks transactions and sends several follow-up requests. Order documents
 * are merged by sales order number, line quantities and group-item prices are checked, and bill
 * item lines are folded into expense lines by account. Add requests are rewritten into Mod or
 * SalesReceipt form by plain string replacement of tag names. An update pairs the new lines with
 * the stored transaction's lines and with its TxnID and EditSequence. Custom-field values are sent
 * afterwards against the TxnID returned by an add, and warnings from several steps collect in the
 * shared _QBDataExtModWarningList.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Text.RegularExpressions;
using BrateVex.Platform.BSPPlugin;
using Interop.QBFC15;

namespace BrateVex.Platform.BSPQuickbooks
{
    public partial class BSPQuickbooks : BSPBasePlugin
    {
        #region Private Methods

        /// <summary>
        /// Method to merge the order.
        /// </summary>
        private void MergeOrderBasedOnOrderNumber(ref XmlDocument xmlOrderDoc)
        {
            LogTrace("MergeOrderBasedOnOrderNumber() Start");
            // Keyed by SalesOrderNumber. The first InvoiceAdd for a number is stored as the
            // original node; each later duplicate replaces the entry with a merged clone.
            Dictionary<string, XmlNode> dicMergedInvoiceAdd = new Dictionary<string, XmlNode>();
            try
            {
                var xmlInvoiceAddList = xmlOrderDoc.SelectNodes("descendant::InvoiceAddRq");
                if (xmlInvoiceAddList != null)
                {
                    // Every InvoiceAddRq anywhere in the document is visited, and each one's
                    // direct InvoiceAdd children are read, so orders split across several request
                    // elements are merged together.
                    xmlInvoiceAddList.Cast<XmlNode>().ToList().ForEach(xmlInvoiceAddRq =>
                    {
                        var xmlInvoiceAdds = xmlInvoiceAddRq.SelectNodes(XML_ELEMENT_INVOICEADD);
                        if (xmlInvoiceAdds == null)
                            return;
                        xmlInvoiceAdds.Cast<XmlNode>().ToList().ForEach(xmlInvoiceAdd =>
                        {
                            // An InvoiceAdd with no SalesOrderNumber attribute, or an empty one,
                            // is never stored, so it is left out of the rebuilt document entirely.
                            if (!string.IsNullOrEmpty(xmlInvoiceAdd.Attributes["SalesOrderNumber"]?.InnerText))
                            {
                                if (!dicMergedInvoiceAdd.ContainsKey(xmlInvoiceAdd.Attributes["SalesOrderNumber"].InnerText))
                                    dicMergedInvoiceAdd.Add(xmlInvoiceAdd.Attributes["SalesOrderNumber"].InnerText, xmlInvoiceAdd);
                                else
                                {
                                    // The stored node is cloned before being changed, so the nodes
                                    // of the first occurrence stay as they were. The clone belongs
                                    // to the same owner document, so Pack clones from the
                                    // duplicate can be appended to it.
                                    var xmlExistingInvoiceAdd = dicMergedInvoiceAdd[xmlInvoiceAdd.Attributes["SalesOrderNumber"].InnerText].Clone();
                                    // Only Pack children are carried over from a duplicate; its
                                    // other children are dropped. For example, two InvoiceAdds for
                                    // order 100 with one Pack each become one InvoiceAdd with two
                                    // Packs.
                                    var lsPacks = xmlInvoiceAdd.SelectNodes("Pack");
                                    if (lsPacks != null)
                                    {
                                        lsPacks.Cast<XmlNode>().ToList().ForEach(xmlPack =>
                                        {
                                            xmlExistingInvoiceAdd.AppendChild(xmlPack.Clone());
                                        });
                                    }

                                    // The custom-field request from the later duplicate replaces
                                    // the earlier one only when it has children; an empty one
                                    // leaves the existing request in place.
                                    if (xmlInvoiceAdd.SelectSingleNode(UDF_DATAEXTMODRQ) != null && xmlInvoiceAdd.SelectSingleNode(UDF_DATAEXTMODRQ).ChildNodes.Count > 0)
                                    {
                                        if(xmlExistingInvoiceAdd.SelectSingleNode(UDF_DATAEXTMODRQ)!=null)
                                            xmlExistingInvoiceAdd.RemoveChild(xmlExistingInvoiceAdd.SelectSingleNode(UDF_DATAEXTMODRQ));
                                        xmlExistingInvoiceAdd.AppendChild(xmlInvoiceAdd.SelectSingleNode(UDF_DATAEXTMODRQ).Clone());
                                    }

                                    dicMergedInvoiceAdd[xmlInvoiceAdd.Attributes["SalesOrderNumber"].InnerText] = xmlExistingInvoiceAdd;
                                }
                            }
                        });
                    });
                }

                // All merged InvoiceAdds go under this one root, however many InvoiceAddRq
                // elements the input had.
                XmlDocument xmlInvoiceAddRqDoc = new XmlDocument();
                XmlNode xmlInvoiceAddRqNode = xmlInvoiceAddRqDoc.CreateNode(XmlNodeType.Element,XML_ELEMENT_INVOICEADDRQ, string.Empty);
                xmlInvoiceAddRqDoc.AppendChild(xmlInvoiceAddRqNode);

                dicMergedInvoiceAdd.Values.ToList().ForEach(xmlInvoiceAdd => {
                    XmlNode xmlInvoiceAddRqNewNode = xmlInvoiceAddRqDoc.CreateNode(XmlNodeType.Element, XML_ELEMENT_INVOICEADD, string.Empty);
                    XmlAttribute att = xmlInvoiceAddRqDoc.CreateAttribute("SalesOrderNumber");
                    // Only the SalesOrderNumber attribute is copied to the rebuilt element; any
                    // other attributes on the InvoiceAdd are not carried over.
                    att.InnerText = xmlInvoiceAdd.Attributes["SalesOrderNumber"].InnerText;
                    // Copying through InnerXml re-parses the children into the new document, which
                    // avoids importing nodes that belong to the old one.
                    xmlInvoiceAddRqNewNode.InnerXml = xmlInvoiceAdd.InnerXml;
                    xmlInvoiceAddRqNewNode.Attributes.Append(att);
                    xmlInvoiceAddRqNode.AppendChild(xmlInvoiceAddRqNewNode);
                });
                // The ref parameter is replaced, so the caller gets the new document. Any node
                // references it still holds point into the old document.
                xmlOrderDoc = xmlInvoiceAddRqDoc;
            }
            catch (Exception ex)
            {
                // The End trace is written only when the merge succeeds.
                throw ex;
            }
            LogTrace("MergeOrderBasedOnOrderNumber() End");
        }
        
        /// <summary>
        /// To Verify Quantity of Nomal Item
        /// </summary>
        /// <param name="xmlExportDataNode"></param>
        /// <param name="docPrefix"></param>
        private void VerifyQuantityNomalItem(XmlDocument xmlExportDataNode, string docPrefix)
        {
            LogTrace("VerifyPriceNomalItem() Started");

            string strQbItemFullName = string.Empty;

            // The transaction type names the line element the quantity loop selects. When it is
            // blank, nothing is checked.
            string sExportTransactionType = GetExportTransactionType(xmlExportDataNode);

            if (string.IsNullOrEmpty(sExportTransactionType))
            {
                LogTrace(string.Format(MSG_LOG_EXPORT_TRANSACTION_TYPE_BLANK));
                return;
            }

            // A blank _sQuantityVerification setting turns quantity checking off for the whole
            // document.
            if (string.IsNullOrEmpty(_sQuantityVerification))
            {
                LogTrace(string.Format(MSG_LOG_QUANTITY_VERIFICATION_SETTING, MSG_LOG_QUANTITY_VERIFICATION_BLANK));
                return;
            }

            LogTrace(string.Format(MSG_LOG_QUANTITY_VERIFICATION_SETTING, _sQuantityVerification));

            // call method to the loop item Sequence
            LoopItemCheckQuantity(xmlExportDataNode, sExportTransactionType);

            LogTrace("VerifyPriceNomalItem() Ended");
        }

        /// <summary>
        /// Looping Item and Call method to check quantity
        /// </summary>
        /// <param name="xmlExportDataNode">xmlExportDataNode</param>
        /// <param name="sExportTransactionType">sExportTransactionType</param>
        private void LoopItemCheckQuantity(XmlDocument xmlExportDataNode, string sExportTransactionType)
        {
            LogTrace("LoopItemCheckPrice() started");

            Double dTypesQuantity = 0.0d;
            Double dQBQuantity = 0.0d;
            ENORItemRet rItem;
            string toItemName;

            // Every element carrying the transaction-type name is matched, at any depth in the
            // export document.
            XmlNodeList itemNodeList = xmlExportDataNode.SelectNodes(String.Format(@"//{0}", sExportTransactionType));
            foreach (XmlNode node in itemNodeList)
            {
                XmlNode itemFullName = node.SelectSingleNode(string.Format(@"{0}/{1}", XML_ELEMENT_ITEMREF, XML_ELEMENT_FULLNAME));
                XmlNode TSQty = node.SelectSingleNode(XML_ELEMENT_QUANTITY);

                // A line without ItemRef/FullName stops the whole loop with an exception, so later
                // lines are not checked.
                if (itemFullName == null)
                {
                    throw new Exception(MSG_LOG_ITEM_FULL_NAME_BLANK);
                }

                // Every line except one whose item is named Discount must carry a Quantity.
                if (TSQty == null && itemFullName.InnerText != @"Discount")
                {
                    throw new Exception(@"item " + itemFullName.InnerText + " quantity value is blank");
                }

                // A Quantity on a Discount line is removed from the document itself, so callers
                // see the line without it.
                if (TSQty != null && itemFullName.InnerText == @"Discount")
                {
                    node.RemoveChild(TSQty);
                }

                toItemName = itemFullName.InnerText;

                if (itemFullName.InnerText != @"Discount")
                {
                    // The invariant culture makes "1.5" parse as one and a half on any machine
                    // locale. Text that is not a number throws FormatException.
                    dTypesQuantity = Convert.ToDouble(TSQty.InnerText, CultureInfo.InvariantCulture);

                }

                if (string.IsNullOrEmpty(toItemName))
                {
                    LogTrace(string.Format((MSG_LOG_ITEM_FULL_NAME_BLANK)));
                }
                else
                {
                    LogTrace(string.Format(MSG_LOG_ITEM_FULL_NAME, toItemName));
                    // When the transaction type contains the DOCUMENTTYPE_ES text, the item name
                    // is still logged but QuickBooks is not queried.
                    if (!sExportTransactionType.Contains(DOCUMENTTYPE_ES))
                    {
                        // GetQBQuantity returns the QuickBooks quantity and hands back the item
                        // record through the out parameter. CheckQuantityVerification then
                        // compares that quantity with the document's quantity.
                        dQBQuantity = GetQBQuantity(toItemName, out rItem);
                        CheckQuantityVerification(dTypesQuantity, dQBQuantity, rItem, toItemName);
                    }
                }
            }
            LogTrace("LoopItemCheckPrice() Ended");
        }

        /// <summary>
        /// For VerifyPriceSubItem method, when the quantity or price has changed, display a message
        /// </summary>
        /// <param name="orderDocument"></param>
        /// <param name="docPrefix"></param>
        private void ShowWarningMessageForGroupItem(XmlDocument orderDocument, string docPrefix)
        {
            LogTrace("ShowWarningMessageForGroupItem() Started");

            XmlNodeList lstGroupLine=null;
            string warningMessage = "";
            bool bFindPO = false;

            if (docPrefix != DOCUMENTTYPE_BILL_DISPLAY)
            {
                // Group lines are named by the prefix. For example, a docPrefix of Invoice selects
                // every InvoiceLineGroupAdd.
                lstGroupLine = orderDocument.SelectNodes("//" + docPrefix + "LineGroupAdd");
                warningMessage = "The sub-items of group item {0} pricing was utilized based on QuickBooks pricing.";
            }
            else
            {
                // Bill group lines carry no prefix and are always named ItemGroupLineAdd.
                lstGroupLine = orderDocument.SelectNodes("//ItemGroupLineAdd");

                // Only the first group line is inspected. A LinkToTxn among its direct children
                // selects the PO wording for every group line's warning.
                foreach (XmlNode node in lstGroupLine[0].ChildNodes)
                {
                    if (node.Name == XML_ELEMENT_LINKTOTXN)
                    {
                        bFindPO = true;
                        break;
                    }
                }
                if (bFindPO)
                {
                    warningMessage = "The sub-items of group item {0} pricing was utilized based on QuickBooks PO pricing.";
                }
                else
                {
                    warningMessage = "The sub-items of group item {0} pricing was utilized based on QuickBooks pricing.";
                }
            }
            
            foreach (var groupLineRetItem in lstGroupLine)
            {
                // The first FullName below the line, in document order, names the group in the
                // warning. A line with no FullName adds no warning.
                XmlNode itemGroupName = ((XmlNode)groupLineRetItem).SelectSingleNode("descendant::FullName");
                if (itemGroupName != null)
                {
                    // Warnings are appended to the shared list and are not cleared here, so
                    // repeated calls keep adding to it.
                    _QBDataExtModWarningList.Add(string.Format(warningMessage, itemGroupName.InnerText));
                }
            }

            LogTrace("ShowWarningMessageForGroupItem() Ended");
        }

        /// <summary>
        /// Update Group Item Price
        /// </summary>
        /// <param name="orderDocument"></param>
        /// <param name="documentType"></param>
        /// <param name="docPrefix"></param>
        private void UpdateGroupItemRefPrice(XmlDocument orderDocument, string documentType, string docPrefix, bool bRefCustPriceLvl, string sPriceVerification)
        {
            LogTrace("UpdateGroupItemRefPrice() Started");
            // Without any group Ret line there is no group pricing to update, so no request is
            // sent.
            if (orderDocument.SelectSingleNode("//" + docPrefix + "LineGroupRet") == null)
            {
                LogTrace("UpdateGroupItemRefPrice() Ended");
                return;
            }

            // The transaction's Ret element is passed by ref to VerifyPriceSubItem, so the
            // OuterXml read next comes from whatever node that call leaves in the variable.
            XmlNode invoiceRet = orderDocument.SelectSingleNode("//" + docPrefix + XML_ELEMENT_RET);
            VerifyPriceSubItem(ref invoiceRet, null, bRefCustPriceLvl, docPrefix, sPriceVerification);

            // The Ret, LineRet and LineGroupRet tags become Mod tags through string replacement,
            // turning the stored record into a modify request.
            string qbAddRequestXml = this.ReplaceModTagName(invoiceRet.OuterXml, docPrefix);

            // The renamed record is wrapped in a single prefix-plus-ModRq element, so only one
            // request is sent.
            IMsgSetRequest msgSetRq = this.GetAddTransactionMsgSet(string.Format("<{0}>" + qbAddRequestXml + "</{0}>", docPrefix + "ModRq"));

            IMsgSetResponse retMsgSetRs;
            IResponse retResponse;
            try
            {
                // A failing request is logged and rethrown. A response with no detail is only
                // logged, so the caller continues after a failed price update.
                retMsgSetRs = this.doRequests(msgSetRq);
                retResponse = GetResponse(retMsgSetRs);
                string qbResXml = retMsgSetRs.ToXMLString();

            }
            catch (Exception ex)
            {
                LogTrace("Update price for group items failed!");
                throw ex;
            }

            if (this.ResponseHasDetail(retResponse))
            {
                LogTrace("Update price for group items was successful.");
            }
            else
            {
                string warningMessage = "Update price for group items failed!";
                if (retResponse != null)
                {
                    warningMessage += " StatusMessage:" + retResponse.StatusMessage;
                }
                LogTrace(warningMessage);
            }
            LogTrace("UpdateGroupItemRefPrice() Ended");
        }

        /// <summary>
        /// Synchronize User Defined Fields with QuickBook using xml
        /// </summary>
        private void SetUDFValue(string responseDocStr, XmlDocument udfDoc, List<XmlNode> QBDataExtModErrorList)
        {
            LogTrace("SetUDFValue() started");

            var responseDoc = new XmlDocument();
            responseDoc.Load(new StringReader(responseDocStr));
            IMsgSetResponse retMsgSet = null;

            // The first TxnID anywhere in the add response identifies the new transaction. Without
            // a TxnID, no custom field is sent.
            if (responseDoc.SelectSingleNode("//TxnID") != null)
            {
                string strStatusSeverity = string.Empty;
                string strStatusMessage = string.Empty;
                string strStatusCode = string.Empty;
                string warningMsg = string.Empty;

                string strXmlSetDataExt = string.Empty;

                string txnID = responseDoc.SelectSingleNode("//TxnID").InnerText;

                // Each DataExtMod is sent as its own request, so a failure on one field does not
                // stop the rest.
                foreach (XmlNode udf in udfDoc.SelectNodes("//DataExtMod"))
                {
                    // The status and warning text are reset for each field, so an earlier field's
                    // status is never reported against a later one.
                    strStatusSeverity = string.Empty;
                    strStatusMessage = string.Empty;
                    strStatusCode = string.Empty;
                    warningMsg = string.Empty;
                    // A TxnID already in this DataExtMod is overwritten; otherwise one is
                    // appended.
                    if (udf.SelectSingleNode("TxnID") != null)
                    {
                        udf.SelectSingleNode("TxnID").InnerText = txnID;
                    }
                    else
                    {
                        XmlNode ownerNode2 = udf.OwnerDocument.CreateElement("TxnID");
                        ownerNode2.InnerText = txnID;
                        udf.AppendChild(ownerNode2);
                    }

                    // A missing or empty OwnerID is set to "0".
                    if (udf.SelectSingleNode("OwnerID") == null)
                    {
                        XmlNode ownerNode = udf.OwnerDocument.CreateElement("OwnerID");
                        ownerNode.InnerText = "0";
                        udf.AppendChild(ownerNode);
                    }
                    else if (string.IsNullOrEmpty(udf.SelectSingleNode("OwnerID").InnerText))
                    {
                        udf.SelectSingleNode("OwnerID").InnerText = "0";
                    }

                    if (udf.SelectSingleNode("DataExtValue") != null && !string.IsNullOrEmpty(udf.SelectSingleNode("DataExtValue").InnerText))
                    {
                        string dataExtValue = udf.SelectSingleNode("DataExtValue").InnerText;
                        // Values longer than 30 characters are cut down and a warning is queued.
                        // For example, a 35-character value keeps only its first 30 characters.
                        if (dataExtValue.Length > 30)
                        {
                            string dataExtName = udf.SelectSingleNode("DataExtName") != null ? udf.SelectSingleNode("DataExtName").InnerText.Trim() : string.Empty;
                            string dataExtValueWarningMsg = string.Format("Custom Field {0} value is greater than 30 Characters. Truncating \"{1}\" to \"{2}\"", dataExtName, dataExtValue, dataExtValue.Substring(0, 30));
                            LogTrace(dataExtValueWarningMsg);
                            warningMsg += dataExtValueWarningMsg + "\n";
                            dataExtValue = dataExtValue.Substring(0, 30);
                            udf.SelectSingleNode("DataExtValue").InnerText = dataExtValue;
                        }
                    }
                    if (udf.SelectSingleNode("DataExtName")!=null && !string.IsNullOrEmpty(udf.SelectSingleNode("DataExtName").InnerText))
                    {
                        // Each ampersand in the field name is doubled, so a name of A&B is sent as
                        // A&&B.
                        udf.SelectSingleNode("DataExtName").InnerText = udf.SelectSingleNode("DataExtName").InnerText.Replace("&", "&&");
                    }
                    // The field's full OuterXml, now carrying TxnID and OwnerID, is wrapped in the
                    // UDF_DATAEXTMODRQ element to form the request.
                    strXmlSetDataExt = string.Format("<{0}>{1}</{0}>", UDF_DATAEXTMODRQ, udf.OuterXml);

                    try
                    {
                        IMsgSetRequest msgSetRq = this.GetAddTransactionMsgSet(strXmlSetDataExt);
                        retMsgSet = this.doRequests(msgSetRq);
                    }
                    catch (Exception e)
                    {
                        // An exception is recorded as error severity with its message. This also
                        // skips the response read below, because there is no response to read.
                        retMsgSet = null;
                        strStatusMessage = e.Message;
                        strStatusSeverity = FRAMEWORK_STATUS_SEVERITY_ERROR;
                    }

                    XmlDocument xmlDoc1 = new XmlDocument();
                    xmlDoc1.LoadXml(strXmlSetDataExt);

                    // The status fields are read from the QuickBooks response only when sending
                    // did not throw.
                    if (string.IsNullOrEmpty(strStatusSeverity))
                    {
                        IResponse retResponse1 = this.GetResponse(retMsgSet);
                        strStatusSeverity = retResponse1.StatusSeverity.ToString();
                        strStatusMessage = retResponse1.StatusMessage.ToString();
                        strStatusCode = retResponse1.StatusCode.ToString();
                    }

                    // Only error and warning severities are queued for the user; any other status
                    // is dropped.
                    if (strStatusSeverity == FRAMEWORK_STATUS_SEVERITY_ERROR || strStatusSeverity == FRAMEWORK_STATUS_SEVERITY_WARNING)
                    {
                        _QBDataExtModWarningList.Add(strStatusMessage);
                    }

                    if (!string.IsNullOrWhiteSpace(warningMsg))
                    {
                        _QBDataExtModWarningList.Add(warningMsg);
                    }

                }
            }
            LogTrace("SetUDFValue() Ended");
        }

        /// <summary>
        /// Rebuild the AddRequest structure with line tags prefixed by the transaction name
        /// </summary>
        /// <param name="sTransactionName"></param>
        /// <param name="OriginalXML"></param>
        /// <returns></returns>
        private XmlDocument BuildTransactionXML( string sTransactionName, XmlDocument OriginalXML )
        {
            // For example, a transaction name of Bill gives BillAddRq and BillAdd, and each
            // LineAdd below becomes BillLineAdd.
            string modRq = sTransactionName + @"AddRq";
            string txnModTag = sTransactionName + @"Add";

            XmlDocument TransactionXML = new XmlDocument();
            // The AddRq element must exist in the original document; if it is missing, the next
            // lookup throws.
            XmlNode TransactionNode = OriginalXML.SelectSingleNode( string.Format( "//{0}", modRq ) );

            XmlNode oldCustomerNode = null;
            XmlNode customerAddRq = null;
            XmlNode custAdd = null;
            // An optional CustomerAdd is copied into its own CUSTOMERADDRQ element, which is later
            // placed before the transaction in the output.
            if( TransactionNode.SelectSingleNode( string.Format( "descendant::{0}", XML_ELEMENT_CUSTOMERADD ) ) != null )
            {
                oldCustomerNode = TransactionNode.SelectSingleNode( string.Format( "descendant::{0}", XML_ELEMENT_CUSTOMERADD ) );
                customerAddRq = TransactionXML.CreateElement( XML_ELEMENT_CUSTOMERADDRQ );
                custAdd = TransactionXML.ImportNode( oldCustomerNode, true );

                customerAddRq.AppendChild( custAdd );
            }

            // The "//" path searches from the document root, so this picks the first transaction
            // Add element anywhere in the original document, not only under the AddRq element.
            XmlNode oldTxnNode = TransactionNode.SelectSingleNode( string.Format( "//{0}", txnModTag ) );
            XmlNode txnModRq = TransactionXML.CreateElement( modRq );
            // The deep import keeps all existing children of the transaction, and the renamed line
            // elements are appended after them.
            XmlNode tmpTxnNode = TransactionXML.ImportNode( oldTxnNode, true );

            // Rename line nodes with the transaction prefix
            XmlNodeList oldTxnLineNodes = OriginalXML.SelectNodes( "//node()[name()='LineAdd' or name()='LineGroupAdd']" );
            // Every LineAdd and LineGroupAdd in the whole original document is rebuilt under a
            // prefixed name, with its children imported deeply. Both branches do the same work.
            foreach( XmlNode currentNode in oldTxnLineNodes )
            {
                if( currentNode.Name.Equals( "LineGroupAdd" ) )
                {
                    string lineTag = sTransactionName + currentNode.Name;
                    XmlNode newLineNode = TransactionXML.CreateElement( lineTag );

                    foreach( XmlNode innerNode in currentNode.ChildNodes )
                    {
                        XmlNode tmpLineNode = TransactionXML.ImportNode( innerNode, true );
                        newLineNode.AppendChild( tmpLineNode );
                    }

                    tmpTxnNode.AppendChild( newLineNode );
                }

                else
                {
                    string lineTag = sTransactionName + currentNode.Name;
                    XmlNode newLineNode = TransactionXML.CreateElement( lineTag );

                    foreach( XmlNode innerNode in currentNode.ChildNodes )
                    {
                        XmlNode tmpLineNode = TransactionXML.ImportNode( innerNode, true );
                        newLineNode.AppendChild( tmpLineNode );
                    }

                    tmpTxnNode.AppendChild( newLineNode );
                }
            }

            // When there is a customer request, it precedes the transaction inside the AddRq
            // element.
            if( customerAddRq != null )
            {
                txnModRq.AppendChild( customerAddRq );
            }
                
            txnModRq.AppendChild( tmpTxnNode );
            TransactionXML.AppendChild( txnModRq );
            return TransactionXML;
        }

        /// <summary>
        /// Build Expense or Item XML
        /// </summary>
        /// <param name="sBillType"></param>
        private void BuildExpenseBillXml(XmlDocument doc, string sBillType)
        {
            string lineTag = XML_ELEMENT_ITEMLINEADD;
            // With no item lines the document is left unchanged.
            if (doc.SelectNodes(string.Format("//{0}", lineTag)).Count == 0)
            {
                return;
            }

            var modDoc = new XmlDocument();
            // One QuickBooks query fetches every item named by the item lines, and each line is
            // then looked up in that single result.
            modDoc = this.GetItemRtXml(doc.SelectNodes(string.Format("//{0}", lineTag)));

            foreach (XmlNode itemNode in doc.SelectNodes(string.Format("//{0}", lineTag)))
            {
                // An item line without ItemRef/FullName throws here.
                string itemName = itemNode.SelectSingleNode(string.Format("{0}/{1}", XML_ELEMENT_ITEMREF, XML_ELEMENT_FULLNAME)).InnerText;

                XmlNode itemRetNode = null;
                float modifiedAmount = 0;
                float cost = 0;
                // Cost and quantity default to 0 when absent, which adds nothing to the amount.
                float qty = 0;
                string accountFullName = string.Empty;

                if( itemNode.SelectSingleNode( XML_ELEMENT_COST ) != null )
                    cost = float.Parse( itemNode.SelectSingleNode( XML_ELEMENT_COST ).InnerText, CultureInfo.InvariantCulture );
                if( itemNode.SelectSingleNode( XML_ELEMENT_QUANTITY ) != null )
                    qty = float.Parse( itemNode.SelectSingleNode( XML_ELEMENT_QUANTITY ).InnerText, CultureInfo.InvariantCulture );

                // The item is found in the query result by FullName, falling back to Name. An
                // item that is not found keeps its line, and QuickBooks reports it.
                if (modDoc.SelectSingleNode(string.Format("//{0}[text() = {1}]", XML_ELEMENT_FULLNAME, ToXPathLiteral(itemName))) != null)
                {
                    itemRetNode = modDoc.SelectSingleNode(string.Format("//{0}[text() = {1}]", XML_ELEMENT_FULLNAME, ToXPathLiteral(itemName))).ParentNode;
                }
                else
                {
                    itemRetNode = modDoc.SelectSingleNode(string.Format("//{0}[text() = {1}]", XML_ELEMENT_NAME, ToXPathLiteral(itemName)))?.ParentNode;
                }
                if (itemRetNode == null)
                {
                    continue;
                }
                // The account comes from the item's AccountRef and falls back to its
                // IncomeAccountRef. With neither, no expense amount changes, but an expense bill
                // still drops the item line below.
                accountFullName = GetAccountFullName(itemRetNode);

                if (!string.IsNullOrEmpty(accountFullName))
                {
                    // If an expense line already uses this account, its Amount grows by cost times
                    // quantity. For example, an existing 15.00 plus cost 2.5 times quantity 4
                    // becomes "25.00".
                    if (doc.SelectSingleNode(string.Format("//{0}/{1}[text() = {2}]", XML_ELEMENT_ACCOUNTREF, XML_ELEMENT_FULLNAME, ToXPathLiteral(accountFullName))) != null)
                    {
                        XmlNode refNode = doc.SelectSingleNode(string.Format("//{0}/{1}[text() = {2}]", XML_ELEMENT_ACCOUNTREF, XML_ELEMENT_FULLNAME, ToXPathLiteral(accountFullName))).ParentNode.ParentNode;

                        // The existing expense line must carry an Amount parsable with the
                        // invariant culture.
                        modifiedAmount = float.Parse(refNode.SelectSingleNode(XML_ELEMENT_AMOUNT).InnerText, CultureInfo.InvariantCulture);
                        modifiedAmount += (cost * qty);

                        refNode.SelectSingleNode(XML_ELEMENT_AMOUNT).InnerText = modifiedAmount.ToString("#0.00", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // Otherwise a new expense line is added to the first BILLADD element. Its
                        // Amount is cost times quantity alone, because modifiedAmount starts at 0
                        // for each item, so cost 2.5 and quantity 4 give "10.00". Amount is placed
                        // before AccountRef.
                        XmlNode expenseLine = doc.CreateElement(XML_ELEMENT_EXPENSELINEADD);
                        XmlNode accRef = doc.CreateElement(XML_ELEMENT_ACCOUNTREF);
                        XmlNode accName = doc.CreateElement(XML_ELEMENT_FULLNAME);
                        XmlNode amount = doc.CreateElement(XML_ELEMENT_AMOUNT);

                        modifiedAmount += (cost * qty);
                        accName.InnerText = accountFullName;
                        amount.InnerText = modifiedAmount.ToString("#0.00", CultureInfo.InvariantCulture);

                        doc.SelectSingleNode(string.Format("//{0}", XML_ELEMENT_BILLADD)).AppendChild(expenseLine);
                        expenseLine.AppendChild(amount);
                        expenseLine.AppendChild(accRef);
                        accRef.AppendChild(accName);
                    }
                }

                // For an expense bill, the item line is removed once its cost has moved to an
                // expense line. For other bill types, the item lines stay beside the added expense
                // lines.
                if (sBillType == VALUE_EXPENSE_BILL)
                {
                    itemNode.ParentNode.RemoveChild(itemNode);
                }
            }

            if (sBillType == VALUE_EXPENSE_BILL)
            {
                // Remove group items
                lineTag = XML_ELEMENT_ITEMGROUPLINEADD;
                // Group lines are not folded into expense lines; on an expense bill they are
                // simply removed.
                foreach (XmlNode itemNode in doc.SelectNodes(string.Format("//{0}", lineTag)))
                {
                    itemNode.ParentNode.RemoveChild(itemNode);
                }
            }
        }

        /// <summary>
        /// Returns the account or income account full name of the item node
        /// </summary>
        /// <param name="RetItemNode"></param>
        /// <returns></returns>
        private string GetAccountFullName(XmlNode RetItemNode)
        {
            // Clone detaches the node, so the "//" paths search only inside this item's copy
            // rather than the whole query response. An item with only IncomeAccountRef returns
            // that account's name.
            if (RetItemNode.Clone().SelectSingleNode(string.Format("//{0}/{1}", XML_ELEMENT_ACCOUNTREF, XML_ELEMENT_FULLNAME)) != null)
            {
                return RetItemNode.Clone().SelectSingleNode(string.Format("//{0}/{1}", XML_ELEMENT_ACCOUNTREF, XML_ELEMENT_FULLNAME)).InnerText;
            }
            else if (RetItemNode.Clone().SelectSingleNode(string.Format("//{0}/{1}", XML_ELEMENT_INCOMEACCOUNTREF, XML_ELEMENT_FULLNAME)) != null)
            {
                return RetItemNode.Clone().SelectSingleNode(string.Format("//{0}/{1}", XML_ELEMENT_INCOMEACCOUNTREF, XML_ELEMENT_FULLNAME)).InnerText;
            }
            else
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// Method to query the Item details
        /// </summary>
        /// <param name="itemNodes"></param>
        /// <returns></returns>
        private XmlDocument GetItemRtXml(XmlNodeList itemNodes)
        {
            XmlDocument modDoc = new XmlDocument();
            try
            {
                // A connection and session are opened before the query. On success they stay open
                // for later calls; on failure the connection is closed before the exception is
                // rethrown.
                OpenConnection();
                BeginSession();

                IMsgSetRequest msgSetRq = this.GetMsgSetRequest();
                // A single ItemQuery is built, and every line's item full name is added to its
                // name list as given.
                IItemQuery notUsed = msgSetRq.AppendItemQueryRq();

                foreach (XmlNode itemNode in itemNodes)
                {
                    string itemName = itemNode.SelectSingleNode(string.Format("{0}/{1}", XML_ELEMENT_ITEMREF, XML_ELEMENT_FULLNAME)).InnerText;
                    notUsed.ORListQuery.FullNameList.Add(itemName);
                }

                IMsgSetResponse retMsgSet = this.doRequests(msgSetRq);
                IResponse response = GetResponse(retMsgSet);

                // When the response has no detail, the returned document stays empty with no root,
                // so every later lookup against it finds nothing.
                if (ResponseHasDetail(response))
                {
                    // TrimQuickbooksResponse is applied to the response text before it is loaded
                    // as XML.
                    string responseXml = TrimQuickbooksResponse(retMsgSet.ToXMLString());
                    modDoc.LoadXml(responseXml);
                }

                return modDoc;
            }
            catch (Exception ex)
            {
                CloseConnection();
                throw ex;
            }
        }

        /// <summary>
        /// Translate to SalesReceipt Xml
        /// </summary>
        /// <param name="sQBAddRequestXml"></param>
        /// <returns></returns>
        private String TranslateXMLForSalesReciept(string sQBAddRequestXml)
        {
            return this.ReplaceSalesReceiptTagName(sQBAddRequestXml);
        }

        /// <summary>
        /// Translate the xml to a valid Mod Xml
        /// </summary>
        private String TranslateXMLForUpdate(string sQBAddRequestXml, string documentPrefix, XmlNode existedDoc)
        {
            // Add tags are renamed to Mod tags before parsing, so the selections below look for
            // Mod names.
            sQBAddRequestXml = this.ReplaceModTagName(sQBAddRequestXml, documentPrefix);

            XmlDocument modDoc = new XmlDocument();
            // Each CRLF and the spaces after it are removed. For example, "\r\n    <Tag>" becomes
            // "<Tag>"; a bare \n is left alone.
            modDoc.LoadXml(System.Text.RegularExpressions.Regex.Replace(sQBAddRequestXml, "\r\n *", ""));

            string lineRetTagName = "";
            string lineModTagName = "";
            string modTagName = "";
            string xpathLineGroup = "";
            string xpathLineGroupMod = "";


            // Each prefix selects its own line and group tag names. Any prefix not listed falls
            // back to the SalesReceipt names.
            if (documentPrefix.Equals(DOCUMENTTYPE_INVOICE_DISPLAY))
            {
                lineRetTagName = XML_ELEMENT_INVRET;
                lineModTagName = "InvoiceLineMod";
                modTagName = "InvoiceMod";
                xpathLineGroup = "InvoiceLineGroupRet";
                xpathLineGroupMod = "InvoiceLineGroupMod";
            }
            else if (documentPrefix.Equals(DOCUMENTTYPE_SO))
            {
                lineRetTagName = XML_ELEMENT_SOLINERET;
                lineModTagName = "SalesOrderLineMod";
                modTagName = "SalesOrderMod";
                xpathLineGroup = XML_ELEMENT_SOLINEGROUPADD;
                xpathLineGroupMod = "SalesOrderLineGroupMod";
            }
            else if (documentPrefix.Equals(DOCUMENTTYPE_ES))
            {
                lineRetTagName = XML_ELEMENT_ESLINERET;
                lineModTagName = "EstimateLineMod";
                modTagName = "EstimateMod";
                xpathLineGroup = XML_ELEMENT_ESLINEGROUPADD;
                xpathLineGroupMod = "EstimateLineGroupMod";
            }
            else
            {
                lineRetTagName = XML_ELEMENT_INVLINERET;
                lineModTagName = "SalesReceiptLineMod";
                modTagName = "SalesReceiptMod";
                xpathLineGroup = "SalesReceiptLineGroupRet";
                xpathLineGroupMod = "SalesReceiptLineGroupMod";
            }
            // Null is returned when there is no existing record; the request has already been
            // parsed, so malformed XML still throws first.
            if (existedDoc == null)
            {
                return null;
            }
            var existedDocLines = existedDoc.SelectNodes(lineRetTagName);
            var modDocLines = modDoc.SelectNodes(@"//" + modTagName + @"/" + lineModTagName);

            var existedDocLineGroup = existedDoc.SelectNodes(@"descendant::" + xpathLineGroup);
            var modDocLineGroup = modDoc.SelectNodes(@"descendant::" + xpathLineGroupMod);

            // The existing record's plain lines and group lines are passed together, in document
            // order, to ReOrganizeItemLineAndItemGroupLine with the Mod document.
            XmlNodeList existedDocItems = existedDoc.SelectNodes(lineRetTagName + @"|" + @"descendant::" + xpathLineGroup);
            ReOrganizeItemLineAndItemGroupLine(existedDocItems, modDoc, lineModTagName, modTagName, xpathLineGroupMod, XML_ELEMENT_ITEMGROUPREF);

            XmlNode txnNode = existedDoc.SelectSingleNode(@"descendant::TxnID");
            XmlNode editSeqNode = existedDoc.SelectSingleNode(@"descendant::EditSequence");

            // TxnID and EditSequence from the existing record lead the Mod element, as qbXML
            // requires, so the change targets that record. A missing TxnID or EditSequence makes
            // ImportNode throw.
            modDoc.SelectSingleNode(@"descendant::" + modTagName).PrependChild(modDoc.ImportNode(editSeqNode, true));
            // EditSequence is prepended first and TxnID second, so TxnID ends up first, followed
            // by EditSequence.
            modDoc.SelectSingleNode(@"descendant::" + modTagName).PrependChild(modDoc.ImportNode(txnNode, true));

            // Only the first LinkToTxn and the first DataExt in the Mod document are removed.
            XmlNode linkToTxn = modDoc.SelectSingleNode("//LinkToTxn");
            if (linkToTxn != null)
            {
                linkToTxn.ParentNode.RemoveChild(linkToTxn);
            }

            XmlNode dataExternalNode = modDoc.SelectSingleNode("//DataExt");
            if (dataExternalNode != null)
            {
                dataExternalNode.ParentNode.RemoveChild(dataExternalNode);
            }

            return modDoc.OuterXml;
        }

        /// <summary>
        /// Looks up an existing transaction for the same customer and the same PO number, or the
        /// same check number for sales receipts. The query is chosen by prefix, and any other
        /// prefix returns null.
        /// </summary>
        private XmlNode FindDupDoc(string sQBAddRequestXml, string documentPrefix)
        {
            XmlDocument modDoc = new XmlDocument();
            modDoc.LoadXml(System.Text.RegularExpressions.Regex.Replace(sQBAddRequestXml, "\r\n *", ""));
            string csPONum = "";
            string customerFullName = "";
            string checkNum = "";

            if (documentPrefix.Equals(DOCUMENTTYPE_SR))
            {
                // A sales receipt without CheckNumber, or any other document without PONumber,
                // throws here, as does a missing CustomerRef/FullName.
                checkNum = modDoc.SelectSingleNode("//CheckNumber").InnerText;
            }
            else
            {
                csPONum = modDoc.SelectSingleNode("//PONumber").InnerText;
            }
            customerFullName = modDoc.SelectSingleNode("//CustomerRef/FullName").InnerText;
            XmlNode dupDoc = null;

            if (documentPrefix.Equals(DOCUMENTTYPE_INVOICE_DISPLAY))
            {
                dupDoc = this.DoInvoiceQueryByPONum(csPONum, customerFullName);
            }
            else if( documentPrefix.Equals( DOCUMENTTYPE_SO ) )
            {
                dupDoc = this.DoSalesOrderQueryByPONum( csPONum, customerFullName );
            }
            // These checks stand apart from the chain above; an SR prefix matches neither invoice
            // nor sales order, so only its check-number query runs.
            if ( documentPrefix.Equals( DOCUMENTTYPE_SR ) )
            {
                dupDoc = this.DoSalesReceiptQueryByCheckNum( checkNum, customerFullName );
            }
            if (documentPrefix.Equals(DOCUMENTTYPE_ES))
            {
                dupDoc = this.DoEstimateQueryByPONum(csPONum, customerFullName);
            }

            return dupDoc;
        }

        /// <summary>
        /// Replace Sales Receipt Tag Name
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        private String ReplaceSalesReceiptTagName(string xml)
        {
            // Rewrites a sales-order Add request into a sales-receipt one, renaming the request,
            // the Add element and LineAdd lines, and turning PONumber into CheckNumber.
            string orderPrefix = DOCUMENTTYPE_SO;

            string srPrefix = DOCUMENTTYPE_SR;

            string srAddRequestTag = orderPrefix + @"AddRq";
            string newSrAddRequestTag = srPrefix + @"AddRq";
            
            string srAddTag = orderPrefix + @"Add";
            string newSrAddTag = srPrefix + @"Add";

            string srLineaddTag = orderPrefix + @"LineAdd";
            string newSrLineaddTag = srPrefix + @"LineAdd";

            // Only bare tags are matched exactly, so a tag with attributes or inner whitespace is
            // not renamed, and LineGroupAdd tags are left as they are.
            xml = xml.Replace("<" + srAddRequestTag + ">", "<" + newSrAddRequestTag + ">")
                .Replace("</" + srAddRequestTag + ">", "</" + newSrAddRequestTag + ">")
                .Replace("<" + srAddTag + ">", "<" + newSrAddTag + ">")
                .Replace("</" + srAddTag + ">", "</" + newSrAddTag + ">")
                .Replace("<" + srLineaddTag + ">", "<" + newSrLineaddTag + ">")
                .Replace("</" + srLineaddTag + ">", "</" + newSrLineaddTag + ">")
                .Replace("<PONumber>", "<CheckNumber>")
                .Replace("</PONumber>", "</CheckNumber>");

            return xml;
        }

        /// <summary>
        /// Replace Mod Tag Name
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        private String ReplaceModTagName(string xml, string documentPrefix)
        {
            // For example, a prefix of Invoice turns InvoiceAddRq into InvoiceModRq and
            // InvoiceLineAdd into InvoiceLineMod.
            string refreshAddRequestTag = documentPrefix + "AddRq";
            string refreshModRequestTag = documentPrefix + "ModRq";

            string refreshAddTag = documentPrefix + "Add";
            string refreshModTag = documentPrefix + "Mod";

            string refreshLineaddTag = documentPrefix + "LineAdd";
            string refreshLineModTag = documentPrefix + "LineMod";

            string refreshLineGroupaddTag = documentPrefix + "LineGroupAdd";
            string refreshLineGroupModTag = documentPrefix + "LineGroupMod";

            string refreshRetTag = documentPrefix + XML_ELEMENT_RET;
            string refreshLineRetTag = documentPrefix + "LineRet";
            string refreshLineGroupRetTag = documentPrefix + "LineGroupRet";

            // Both the Add and the Ret shapes map to the same Mod names, so this serves requests
            // built for adding as well as records read back from QuickBooks. The angle brackets
            // keep a plain Add tag from matching inside an AddRq tag.
            xml = xml.Replace("<" + refreshAddRequestTag + ">", "<" + refreshModRequestTag + ">")
                .Replace("</" + refreshAddRequestTag + ">", "</" + refreshModRequestTag + ">")
                .Replace("<" + refreshAddTag + ">", "<" + refreshModTag + ">")
                .Replace("</" + refreshAddTag + ">", "</" + refreshModTag + ">")
                .Replace("<" + refreshLineaddTag + ">", "<" + refreshLineModTag + ">")
                .Replace("</" + refreshLineaddTag + ">", "</" + refreshLineModTag + ">")
                .Replace("<" + refreshLineGroupaddTag + ">", "<" + refreshLineGroupModTag + ">")
                .Replace("</" + refreshLineGroupaddTag + ">", "</" + refreshLineGroupModTag + ">")
                 .Replace("<" + refreshRetTag + ">", "<" + refreshModTag + ">")
                .Replace("</" + refreshRetTag + ">", "</" + refreshModTag + ">")
                .Replace("<" + refreshLineRetTag + ">", "<" + refreshLineModTag + ">")
                .Replace("</" + refreshLineRetTag + ">", "</" + refreshLineModTag + ">")
                .Replace("<" + refreshLineGroupRetTag + ">", "<" + refreshLineGroupModTag + ">")
                .Replace("</" + refreshLineGroupRetTag + ">", "</" + refreshLineGroupModTag + ">");
            return xml;
        }

        /// <summary>
        /// order within items and ceteate a new one. add the new to withoutitems.
        /// </summary>
        /// <param name="itemList"></param>
        /// <param name="modXML"></param>
        /// <param name="LineModTag"></param>
        /// <param name="docuemntModTag"></param>
        /// <param name="sLineType">ItemRef/IventoryItemRef</param>
        public void ReOrganizeItemLine(XmlNodeList itemList, XmlDocument modXML, string LineModTag, string docuemntModTag, string sLineType = "ItemRef")
        {
            // Collects the line elements in the order they will finally appear in the Mod element.
            List<XmlNode> lstLineModTag = new List<XmlNode>();
            foreach (XmlNode node in itemList)
            {
                // Every existing line must carry sLineType/FullName; a line without it throws.
                string name = node.SelectSingleNode(string.Format("{0}/FullName", sLineType)).InnerText;
                // The first Mod line whose reference FullName matches the existing line's item is
                // taken as its counterpart.
                XmlNode withItem = modXML
                    .SelectSingleNode(@"descendant::" + LineModTag + string.Format(@"/{0}", sLineType) + @"/FullName[text() = " + ToXPathLiteral(name) + @"]/ancestor::" + LineModTag);
                if (withItem != null)
                {
                    // The existing line's TxnLineID is copied to the front of the Mod line, so
                    // QuickBooks modifies that stored line rather than adding a new one.
                    withItem.PrependChild(withItem.OwnerDocument.ImportNode(node.SelectSingleNode(@"descendant::TxnLineID"), true));
                    lstLineModTag.Add(withItem);
                }
                else
                {
                    // An existing line with no counterpart is renamed into the Mod document by
                    // RenameNode and kept.
                    lstLineModTag.Add(RenameNode(node, LineModTag, modXML));
                }
            }
            XmlNodeList modNodeList = modXML.SelectNodes(@"descendant::" + LineModTag);

            // This runs after matching, so lines that received a TxnLineID are skipped; the
            // remaining lines are new ones.
            foreach (XmlNode lineNode in modXML.SelectNodes(@"descendant::" + LineModTag + @"[not(TxnLineID)]"))
            {
                XmlNode TLID = lineNode.OwnerDocument.CreateElement(XML_ELEMENT_TXNLINEID);
                // A TxnLineID of -1 marks a new line in a qbXML modify request.
                TLID.InnerXml = "-1";
                lineNode.PrependChild(TLID);
                lstLineModTag.Add(lineNode);
            }

            // The list captured before the -1 step holds every Mod line, and all are detached
            // before the collected lines are appended again.
            foreach (XmlNode node in modNodeList)
            {
                node.ParentNode.RemoveChild(node);
            }
            foreach (XmlNode node in lstLineModTag)
            {
                // Lines are appended to the first document Mod element: the lines for the existing
                // record come first, in its order, followed by the new lines.
                modXML.SelectSingleNode(@"//" + docuemntModTag).AppendChild(node);
            }
        }
        #endregion
    }
}
