/*
 * Sends a transaction to QuickBooks through the QBFC SDK after reshaping its add-request XML
 * according to the transaction type, and removes what it created if a later step throws.
 * DoTransactionAdd opens a connection and session, then runs the branch for the type. Warehouse
 * shipping advice is flattened and split into one invoice request per InvoiceAdd. A bill is linked
 * to its purchase order or checked and trimmed. A sales or purchase order is converted, price- and
 * quantity-checked and possibly turned into a modify request. A receive payment is checked against
 * its invoices. Split requests are sent one at a time, each TxnID collected under the transaction
 * type; a single request records its TxnID under the document prefix. On failure the catch deletes
 * the recorded transactions, through DeleteTxn for the split path or RevertTxn for the single
 * path, and then rethrows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Interop.QBFC15;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.IO;
using BrateVex.Pub.Integration;
using BrateVex.Pub.Log;
using BrateVex.Platform.BSPPlugin;


namespace BrateVex.Platform.BSPQuickbooks
{
    public partial class BSPQuickbooks : BrateVex.Platform.BSPPlugin.BSPBasePlugin
    {
        #region "export"
        private IMsgSetResponse DoTransactionAdd(string sTransactionType, string sQBAddRequestXml, List<XmlNode> QBDataExtModErrorList, ref List<IMsgSetResponse> lstMsgSetResponse)
        {
            // TxnIDs created on the split path, keyed by transaction type; if any later send
            // throws, the catch hands this to DeleteTxn so the invoices already added are removed.
            Dictionary<string, List<string>> dicTxnTypeWithID = new Dictionary<string, List<string>>();
            // Document prefix mapped to the TxnID created on the single-request path; entries
            // start as null placeholders and are filled only once QuickBooks returns a TxnID, so
            // RevertTxn deletes only transactions that exist.
            Dictionary<String, string> lsTempDocList = new Dictionary<string, string>();
            // One add-request string per split invoice; a non-empty list sends the method down the
            // multi-document path and makes DeleteTxn the rollback.
            List<String> QBAddRqString = new List<string>();
            Dictionary<string, List<XmlDocument>> dicTxnNumWithUDF = new Dictionary<string, List<XmlDocument>>();
            IMsgSetResponse queryResponse = null;

            try
            {
                // The connection and session must be open before any branch below, because the
                // branches query QuickBooks (purchase order, customer and duplicate lookups)
                // before the add itself is sent.
                OpenConnection();
                BeginSession();
                LogTrace(string.Format(MSG_LOG_START_EXPORT, sTransactionType));
                XmlDocument xmlBackupUserDefinedFields = null;
                String docPrefix = "";

                // Starts as true and is overwritten only by the bill and sales/purchase order
                // branches, so receive payments and split invoices pass true to
                // UpdateGroupItemRefPrice.
                bool bRefCustPriceLvl = true;
                String sPriceVerification = "";

                #region "Transaction Export Logic Split on Sales Order by SOPI/STOPI/SOTPI"

                // Matches any type that contains the warehouse shipping advice value, so the
                // suffixed SOPI, STPI and SOTPI variants tested below all enter this branch.
                if (sTransactionType == DOCUMENTTYPE_WAREHOUSE_SHIPPING_ADVICE_DISPLAY ||
                    sTransactionType.Contains(DOCUMENTTYPE_WAREHOUSE_SHIPPING_ADVICE_DISPLAY))
                {
                    List<String> lstSplitedDocString = new List<string>();

                    XmlDocument docInvoice = new XmlDocument();
                    docInvoice.LoadXml(sQBAddRequestXml);

                    // SOPI and STPI advice nest lines one level deep (InvoiceAdd/Pack); orders
                    // sharing an order number are merged first so that each merged order yields
                    // one InvoiceAdd.
                    if (sTransactionType.Contains(DOCUMENTTYPE_WAREHOUSE_SHIPPING_ADVICE_SOPI_SUFFIX) ||
            sTransactionType.Contains(DOCUMENTTYPE_WAREHOUSE_SHIPPING_ADVICE_STPI_SUFFIX))
                    {
                        MergeOrderBasedOnOrderNumber(ref docInvoice);

                        // The node list is copied with ToList before the loop so that moving and
                        // removing nodes inside it does not disturb the enumeration.
                        docInvoice.SelectNodes("descendant::InvoiceAdd").Cast<XmlNode>().ToList().ForEach((xmlInvoiceAddNode) =>
                        {
                            // The FullName child is moved, not copied, into an emptied
                            // CustomerRef, so afterwards CustomerRef holds only that name and
                            // FullName is no longer a direct child of InvoiceAdd; an empty or
                            // missing FullName leaves CustomerRef untouched.
                            if (xmlInvoiceAddNode.SelectSingleNode(XML_ELEMENT_FULLNAME) != null && !String.IsNullOrEmpty(xmlInvoiceAddNode.SelectSingleNode(XML_ELEMENT_FULLNAME).InnerText))
                            {
                                if (xmlInvoiceAddNode.SelectSingleNode(XML_ELEMENT_CUSTOMEREF) == null)
                                {
                                    XmlNode xmlCustomerNode = xmlInvoiceAddNode.OwnerDocument.CreateNode(XmlNodeType.Element, XML_ELEMENT_CUSTOMEREF, String.Empty);
                                    xmlInvoiceAddNode.AppendChild(xmlCustomerNode);
                                }
                                xmlInvoiceAddNode.SelectSingleNode(XML_ELEMENT_CUSTOMEREF).RemoveAll();
                                xmlInvoiceAddNode.SelectSingleNode(XML_ELEMENT_CUSTOMEREF).AppendChild(xmlInvoiceAddNode.SelectSingleNode(XML_ELEMENT_FULLNAME));
                            }

                            // Every InvoiceLineAdd and InvoiceLineGroupAdd inside a Pack is
                            // appended to the end of the InvoiceAdd and the emptied Pack is
                            // removed; an InvoiceAdd with two Packs of three lines each ends with
                            // six lines and no Pack.
                            if (xmlInvoiceAddNode.SelectNodes("Pack").Count > 0)
                            {
                                xmlInvoiceAddNode.SelectNodes("Pack").Cast<XmlNode>().ToList().ForEach((xmlPackNode) =>
                                {
                                    if (xmlPackNode.SelectNodes(XML_ELEMENT_INVOICELINEADD).Count > 0)
                                    {
                                        xmlPackNode.SelectNodes(XML_ELEMENT_INVOICELINEADD).Cast<XmlNode>().ToList().ForEach((xmlInvoiceLineAddNode) =>
                                        {
                                            xmlInvoiceAddNode.AppendChild(xmlInvoiceLineAddNode);
                                        });
                                    }
                                    if (xmlPackNode.SelectNodes(XML_ELEMENT_INVOICELINEGROUPADD).Count > 0)
                                    {
                                        xmlPackNode.SelectNodes(XML_ELEMENT_INVOICELINEGROUPADD).Cast<XmlNode>().ToList().ForEach((xmlInvoiceLineGroupAddNode) =>
                                        {
                                            xmlInvoiceAddNode.AppendChild(xmlInvoiceLineGroupAddNode);
                                        });
                                    }
                                    xmlPackNode.ParentNode.RemoveChild(xmlPackNode);
                                });
                            }
                        });
                    }
                    else if (sTransactionType.Contains(DOCUMENTTYPE_WAREHOUSE_SHIPPING_ADVICE_SOTPI_SUFFIX))
                    {
                        // SOTPI advice nests lines two levels deep (InvoiceAdd/Tare/Pack); the
                        // customer handling is the same as above, and lines are lifted out of each
                        // Pack of each Tare.
                        docInvoice.SelectNodes("descendant::InvoiceAdd").Cast<XmlNode>().ToList().ForEach((xmlInvoiceAddNode) =>
                        {
                            if (xmlInvoiceAddNode.SelectSingleNode(XML_ELEMENT_FULLNAME) != null && !String.IsNullOrEmpty(xmlInvoiceAddNode.SelectSingleNode(XML_ELEMENT_FULLNAME).InnerText))
                            {
                                if (xmlInvoiceAddNode.SelectSingleNode(XML_ELEMENT_CUSTOMEREF) == null)
                                {
                                    XmlNode xmlCustomerNode = xmlInvoiceAddNode.OwnerDocument.CreateNode(XmlNodeType.Element, XML_ELEMENT_CUSTOMEREF, String.Empty);
                                    xmlInvoiceAddNode.AppendChild(xmlCustomerNode);
                                }
                                xmlInvoiceAddNode.SelectSingleNode(XML_ELEMENT_CUSTOMEREF).RemoveAll();
                                xmlInvoiceAddNode.SelectSingleNode(XML_ELEMENT_CUSTOMEREF).AppendChild(xmlInvoiceAddNode.SelectSingleNode(XML_ELEMENT_FULLNAME));
                            }

                            if (xmlInvoiceAddNode.SelectNodes("Tare").Count > 0)
                            {
                                xmlInvoiceAddNode.SelectNodes("Tare").Cast<XmlNode>().ToList().ForEach((xmlTareNode) =>
                                {
                                    if (xmlTareNode.SelectNodes("Pack").Count > 0)
                                    {
                                        xmlTareNode.SelectNodes("Pack").Cast<XmlNode>().ToList().ForEach((xmlPackNode) =>
                                        {
                                            if (xmlPackNode.SelectNodes(XML_ELEMENT_INVOICELINEADD).Count > 0)
                                            {
                                                xmlPackNode.SelectNodes(XML_ELEMENT_INVOICELINEADD).Cast<XmlNode>().ToList().ForEach((xmlInvoiceLineAddNode) =>
                                                {
                                                    xmlInvoiceAddNode.AppendChild(xmlInvoiceLineAddNode);
                                                });
                                            }
                                            if (xmlPackNode.SelectNodes(XML_ELEMENT_INVOICELINEGROUPADD).Count > 0)
                                            {
                                                xmlPackNode.SelectNodes(XML_ELEMENT_INVOICELINEGROUPADD).Cast<XmlNode>().ToList().ForEach((xmlInvoiceLineAddNode) =>
                                                {
                                                    xmlInvoiceAddNode.AppendChild(xmlInvoiceLineAddNode);
                                                });
                                            }
                                            xmlPackNode.ParentNode.RemoveChild(xmlPackNode);
                                        });
                                    }
                                    // The Tare is removed only after all of its Packs have been
                                    // emptied and removed, so no lines are lost with it.
                                    xmlTareNode.ParentNode.RemoveChild(xmlTareNode);
                                });
                            }
                        });
                    }

                    // Each InvoiceAdd is copied into its own InvoiceAddRq document and linked to
                    // the sales order its SalesOrderNumber names, so it can be sent as a separate
                    // add request. Three InvoiceAdd nodes produce three request strings and,
                    // later, three TxnIDs.
                    docInvoice.SelectNodes("descendant::InvoiceAdd").Cast<XmlNode>().ToList().ForEach((xmlInvoiceAddNode) =>
                    {
                        XmlDocument outputDoc = new XmlDocument();
                        // Each request document gets a fresh InvoiceAddRq root, and the InvoiceAdd
                        // is written under it through an XPath navigator writer; the writer must
                        // be disposed (the using block) before the document is read.
                        outputDoc.AppendChild(outputDoc.CreateElement(XML_ELEMENT_INVOICEADDRQ));

                        using (XmlWriter xmlwriter = outputDoc.DocumentElement.CreateNavigator().AppendChild())
                        {
                            xmlInvoiceAddNode.WriteTo(xmlwriter);
                        }
                        lstSplitedDocString.Add(LinkInvoiceToSalesOrder(GetSalesOrderTxnID(GetSalesOrderRefNumber(outputDoc)), outputDoc));
                    });

                    // The source document is cleared because only the split request strings go on
                    // from here.
                    docInvoice.RemoveAll();

                    // Copying the strings into QBAddRqString is what later selects the
                    // multi-document send and the DeleteTxn rollback.
                    lstSplitedDocString.ForEach((strInvoiceAddRq) =>
                    {
                        QBAddRqString.Add(strInvoiceAddRq);
                    });
                }

                #endregion "Transaction Export Logic Split on Sales Order by SOPI/STOPI/SOTPI "
                #region "Transaction Export Logic for Bill"
                // A bill reads its configuration at partner level for its vendor, so
                // GetPartnerLevelConfigSettings must run before any of the settings below are
                // read.
                if (sTransactionType == DOCUMENTTYPE_BILL_DISPLAY)
                {
                    XmlDocument doc = new XmlDocument();
                    XmlDocument docRet = new XmlDocument();
                    docPrefix = DOCUMENTTYPE_BILL_DISPLAY;
                    string docExpenseLine = XML_ELEMENT_EXPENSELINEADD;
                    doc.LoadXml(sQBAddRequestXml);
                    string vendorName = ReadCustomerInfoByTag(doc, XML_ELEMENT_VENDORREF, XML_ELEMENT_FULLNAME);
                    GetPartnerLevelConfigSettings(vendorName, sTransactionType);

                    // The partner-level flag itself is read from the general settings; it then
                    // decides whether each later setting comes from the partner level.
                    bool bUsePrtnrLevel = _oConfigSettings.GetBoolValue(SETTING_USE_PRTNR_LEVEL, false);
                    string sBillType = _oConfigSettings.GetValue(FRAMEWORK_PARAM_BILLTYPE, "", bUsePrtnrLevel);
                    string dupDocNumVerification = _oConfigSettings.GetValue(SETTING_DUPDOCNUMHANDLE, "", bUsePrtnrLevel);
                    bRefCustPriceLvl = _oConfigSettings.GetBoolValue(SETTING_REFCUSTPRICELVL, false, bUsePrtnrLevel);
                    sPriceVerification = _oConfigSettings.GetValue(FRAMEWORK_PARAM_PRICE_VERIFICATION, "", bUsePrtnrLevel);
                    String POnumber = GetPurchaseOrderRefNumber(doc);

                    if (POnumber != String.Empty)
                        LogTrace(String.Format(MSG_LOG_PURCHASEORDER_REFERENCE_NUMBER, POnumber));
                    else
                        LogTrace(MSG_LOG_PURCHASEORDER_REFERENCE_NUMBER_NOTFOUND);
                    LogTrace(String.Format(MSG_LOG_PURCHASEORDER_IDENTIFIER_LOCATE, POnumber));

                    String POTxnID = GetPurchaseOrderTxnID(POnumber);
                    // Looks up an existing bill for this document; a non-empty result is what the
                    // duplicate-number check further down uses.
                    docRet = GetBillRet(doc);

                    // When the purchase order is found, the bill is built by linking to it, and
                    // the price check, bill-type trimming and duplicate check in the else block
                    // are skipped.
                    if (POTxnID != String.Empty)
                    {
                        LogTrace(String.Format(MSG_LOG_PURCHASEORDER_IDENTIFIER_FOUND, POTxnID));
                        LogTrace(String.Format(MSG_LOG_PURCHASEORDER_BILL_LINK, POnumber));
                        sQBAddRequestXml = LinkBillToPurchaseOrder(POTxnID, doc, sPriceVerification);
                    }
                    else
                    {
                        LogTrace(MSG_LOG_PURCHASEORDER_IDENTIFIER_NOTFOUND);
                        LogTrace(MSG_LOG_BILL_CREATE);
                        // With no purchase order to link to, LinkToTxn elements are removed from
                        // the whole document before pricing.
                        foreach (XmlNode ri in doc.SelectNodes(String.Format("//{0}", XML_ELEMENT_LINKTOTXN)))
                            ri.ParentNode.RemoveChild(ri);
                        VerifyPriceNomalItem(ref doc, null, bRefCustPriceLvl, docPrefix, sPriceVerification, null);

                        // An empty bill type is treated as an item bill, so all expense lines are
                        // dropped and only item lines are sent.
                        if (sBillType == VALUE_ITEM_BILL || String.IsNullOrEmpty(sBillType))
                        {
                            //delete expenseline
                            foreach (XmlNode ri in doc.SelectNodes(String.Format("//{0}", docExpenseLine)))
                                ri.ParentNode.RemoveChild(ri);
                        }
                        else if (sBillType == VALUE_EXPENSE_BILL)
                        {
                            BuildExpenseBillXml(doc, sBillType);
                        }
                        else if (sBillType == VALUE_ITEM_EXPENSE_BILL)
                        {
                            BuildExpenseBillXml(doc, sBillType);
                        }
                        else
                        {
                            // An unknown bill type is logged, reported as a warning and thrown;
                            // nothing has been added yet, so the catch has no TxnID to delete.
                            LogTrace("Bill type was not set.");
                            _QBDataExtModWarningList.Add("Bill type was not set.");
                            throw new Exception("Bill type was not set.");
                        }



                        // A non-empty docRet means a bill with this number already exists: with
                        // the update setting the add becomes a modify request built against it,
                        // otherwise the export fails.
                        if (!String.IsNullOrEmpty(docRet.InnerXml))
                        {
                            if (dupDocNumVerification == SETTING_UPDATE_ON_DUP_DOCNUM)
                            {
                                sQBAddRequestXml = ReBuildXMLForBillModify(doc.InnerXml, docRet);
                            }
                            else
                            {
                                LogTrace("The Document Number already exists in QuickBooks.");
                                _QBDataExtModWarningList.Add("The Document Number already exists in QuickBooks.");
                                throw new Exception("The Document Number already exists in QuickBooks.");
                            }
                        }
                        else
                            sQBAddRequestXml = doc.OuterXml;
                    }
                }
                #endregion "Transaction Export Logic for Bill"
                #region "Transaction Export Logic for SO/PO"

                if (sTransactionType == DOCUMENTTYPE_PURCHASEORDER_DISPLAY || sTransactionType == DOCUMENTTYPE_SALESORDER_DISPLAY)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(sQBAddRequestXml);
                    //Deal SubItem to Items
                    doc = DealSubItems(doc);
                    string customerInfo = ReadCustomerInfoByTag(doc, XML_ELEMENT_CUSTOMEREF, XML_ELEMENT_FULLNAME);
                    GetPartnerLevelConfigSettings(customerInfo, sTransactionType);
                    // As with bills, partner-level settings for this customer are loaded first,
                    // and the flag read here decides where the later settings come from.
                    bool bUsePrtnrLevel = _oConfigSettings.GetBoolValue(SETTING_USE_PRTNR_LEVEL, false);
                    string dupDocNumVerification = _oConfigSettings.GetValue(SETTING_DUPDOCNUMHANDLE, "", bUsePrtnrLevel);
                    string sPOExportSetting = _oConfigSettings.GetValue(SETTING_DOCTYPECREATIONONPOEXPORT, "", bUsePrtnrLevel);
                    bRefCustPriceLvl = _oConfigSettings.GetBoolValue(SETTING_REFCUSTPRICELVL, false, bUsePrtnrLevel);
                    bool bSOExportSetting = _oConfigSettings.GetBoolValue(SETTING_SOCREATIONONEXPORT, false);
                    bool booCustomerCreateFlag = _oConfigSettings.GetBoolValue(FRAMEWORK_PARAM_ENABLE_CUSTOMER_CREATION_ON_EXPORT, false, bUsePrtnrLevel);
                    sPriceVerification = _oConfigSettings.GetValue(FRAMEWORK_PARAM_PRICE_VERIFICATION, "", bUsePrtnrLevel);
                    _sQuantityVerification = _oConfigSettings.GetValue(FRAMEWORK_PARAM_QUANTITY_VERIFICATION, "", bUsePrtnrLevel);

                    //Here to check sales order dup check
                    XmlNode sOrderRetNode = null;

                    // The SO prefix gets a null placeholder in lsTempDocList so RevertTxn knows
                    // the type; the TxnID is written in after the add succeeds.
                    if (sTransactionType == DOCUMENTTYPE_SALESORDER_DISPLAY)
                    {
                        docPrefix = DOCUMENTTYPE_SO;
                        lsTempDocList.Add(DOCUMENTTYPE_SO, null);
                    }
                    else if (sTransactionType == DOCUMENTTYPE_PURCHASEORDER_DISPLAY)
                    {
                        // A purchase order becomes another QuickBooks document. A CreateType
                        // element in the XML wins and must map to one of the four allowed
                        // prefixes; without it the export setting picks sales receipt, estimate or
                        // sales order; anything else produces an invoice.
                        XmlNode xmlPONode = doc.SelectSingleNode("//CreateType");
                        if (xmlPONode != null)
                        {
                            docPrefix = processing(xmlPONode.InnerText.Trim().ToLower());
                            if (docPrefix != DOCUMENTTYPE_SR && docPrefix != DOCUMENTTYPE_INVOICE_DISPLAY && docPrefix != DOCUMENTTYPE_ES && docPrefix != DOCUMENTTYPE_SO)
                            {
                                // An unrecognised CreateType mapping stops the export before any
                                // request is sent.
                                throw new Exception("Error on Invalid QuickBooks Document in the lookup table");
                            }
                            doc = BuildTransactionXML(docPrefix, doc);
                            lsTempDocList.Add(docPrefix, null);
                        }
                        else if (sPOExportSetting == DOCUMENTTYPE_SALESRECEIPTS)
                        {
                            docPrefix = DOCUMENTTYPE_SR;
                            doc = BuildTransactionXML(docPrefix, doc);
                            lsTempDocList.Add(docPrefix, null);
                        }
                        else if (sPOExportSetting == DOCUMENTTYPE_ES)
                        {
                            docPrefix = DOCUMENTTYPE_ES;
                            doc = BuildTransactionXML(docPrefix, doc);
                            lsTempDocList.Add(docPrefix, null);
                        }
                        else if (sPOExportSetting == DOCUMENTTYPE_SALESORDER_DISPLAY)
                        {
                            docPrefix = DOCUMENTTYPE_SO;
                            doc = BuildTransactionXML(docPrefix, doc);
                            lsTempDocList.Add(docPrefix, null);
                        }
                        else
                        {
                            docPrefix = DOCUMENTTYPE_INVOICE_DISPLAY;
                            doc = BuildTransactionXML(docPrefix, doc);
                            lsTempDocList.Add(docPrefix, null);
                        }
                    }

                    //backup UDF to declare txn.
                    xmlBackupUserDefinedFields = BackupUDFDoc(doc);

                    //Check if transaction number is dup to existing transactions in QB
                    if (!String.IsNullOrEmpty(dupDocNumVerification))
                    {
                        // The duplicate search gets the original request XML, not the converted
                        // document, together with the target prefix; a non-null result is the
                        // existing transaction with the same number.
                        sOrderRetNode = FindDupDoc(sQBAddRequestXml, docPrefix);
                        LogTrace("Finish FindDupDoc()");
                    }

                    //check if customer name is existed in QB
                    bool isCustomerExist = false;
                    // Asks QuickBooks for a customer with this full name, returning only the name;
                    // the customer counts as existing when the response XML contains the OK status
                    // text.
                    IMsgSetRequest checkids = GetMsgSetRequest();
                    ICustomerQuery CustomerQueryRq = checkids.AppendCustomerQueryRq();
                    CustomerQueryRq.IncludeRetElementList.Add(XML_ELEMENT_FULLNAME);
                    CustomerQueryRq.ORCustomerListQuery.FullNameList.Add(customerInfo);
                    if ((doRequests(checkids)).ToXMLString().Contains(STATUS_OK))
                    {
                        isCustomerExist = true;
                    }

                    // Creates the customer only when creation is enabled and the lookup failed; in
                    // every other case pricing runs against the existing duplicate transaction, if
                    // one was found.
                    if (booCustomerCreateFlag && !isCustomerExist)
                    {
                        //read customer info and create it in QB.
                        XmlNode customerReturnNode = GetCustomerAddRq(doc);
                        ICustomerRet oCustomerRet = null;

                        // The matching criterion is read at partner level; an empty value or a
                        // missing customer block fails the export before any transaction is added.
                        string customerCriteria = _oConfigSettings.GetValue(FRMMEWORK_PARAM_CUSTOMER_VERIFICATION_ON_EXPORT, "", true);
                        if (String.IsNullOrEmpty(customerCriteria))
                            throw new Exception("Please select a value for customer criteria.");

                        if (customerReturnNode == null)
                            throw new Exception(String.Format(MSG_LOG_CUSTOMER_CUSTOMER_INFO_BLANK, customerCriteria));

                        String customerReturnNodeString = customerReturnNode.OuterXml;

                        // For the Customer Name criterion the CustomerAdd must carry a Name
                        // element; otherwise the customer is created only when
                        // CheckCustomerInfoByTag accepts the document, after its name has been
                        // rebuilt from the configured tags.
                        if (customerCriteria.Equals("Customer Name"))
                        {
                            XmlNode nameNode = customerReturnNode.SelectSingleNode(String.Format("//{0}/{1}", XML_ELEMENT_CUSTOMERADD, XML_ELEMENT_NAME));
                            if (nameNode == null)
                                throw new Exception(String.Format(MSG_LOG_CUSTOMER_CUSTOMER_INFO_BLANK, customerCriteria));
                            String sCustomerFullName = nameNode.InnerText.ToString();
                            oCustomerRet = GetCustomer(customerReturnNodeString, true);
                        }
                        else
                        {
                            if (CheckCustomerInfoByTag(ref doc))
                            {
                                RenameCustomerNameByTags(ref customerReturnNodeString);
                                oCustomerRet = GetCustomer(customerReturnNodeString, false);
                            }
                        }
                        if (oCustomerRet == null)
                            LogTrace("after GetCustomer() method ,Cusomter object is null.");

                        if (!String.IsNullOrEmpty(customerReturnNodeString))
                        {
                            LogTrace("remove customer info nodes.");
                            //Modify XML, re-point CustomerRef name as the created cusotmer's 
                            XmlNode xmlCustRefFullName = doc.SelectSingleNode(String.Format("//{0}/{1}", XML_ELEMENT_CUSTOMEREF, XML_ELEMENT_FULLNAME));
                            if (xmlCustRefFullName != null)
                            {
                                xmlCustRefFullName.InnerText = oCustomerRet.FullName.GetValue();
                            }
                            else
                            {
                                XmlNode xmlCustRefNode = doc.CreateElement(XML_ELEMENT_CUSTOMEREF);
                                XmlNode xmlCustomerCreatedFullName = doc.CreateElement(XML_ELEMENT_FULLNAME);

                                xmlCustomerCreatedFullName.InnerText = oCustomerRet.FullName.GetValue();
                                xmlCustRefNode.AppendChild(xmlCustomerCreatedFullName);
                                doc.SelectSingleNode("//" + docPrefix + "Add").AppendChild(xmlCustRefNode);
                            }

                            // The CustomerAddRq block is removed so that it is not sent as part of
                            // the transaction add request.
                            XmlNode xmlCustomerAddRqNode = doc.SelectSingleNode(String.Format("//{0}", XML_ELEMENT_CUSTOMERADDRQ));
                            xmlCustomerAddRqNode.ParentNode.RemoveChild(xmlCustomerAddRqNode);
                            sQBAddRequestXml = doc.InnerXml.ToString();
                        }
                        // Pricing here uses the created customer, so customer price levels can
                        // apply when bRefCustPriceLvl is set.
                        VerifyPriceNomalItem(ref doc, oCustomerRet, bRefCustPriceLvl, docPrefix, sPriceVerification, null);
                    }
                    else if (!booCustomerCreateFlag | isCustomerExist)
                    {
                        LogTrace("disable create customer.");
                        VerifyPriceNomalItem(ref doc, null, bRefCustPriceLvl, docPrefix, sPriceVerification, sOrderRetNode);
                    }
                    // Quantity checks run after pricing on every sales and purchase order path and
                    // use the verification setting stored in the field above.
                    VerifyQuantityNomalItem(doc, docPrefix);
                    LogTrace("Finish VerifyPrice()");

                    // With the error-on-duplicate setting, a found duplicate stops the export only
                    // now, after the checks have run.
                    if (sOrderRetNode != null && dupDocNumVerification.Equals("Error on Duplicate Document Number"))
                    {
                        throw new Exception("The Document Number already exists in QuickBooks.");
                    }

                    sQBAddRequestXml = doc.OuterXml;
                    LogTrace("sQBAddRequestXml" + doc.OuterXml.ToString());
                    // With the update setting, the add request is rewritten as a modify against
                    // the existing transaction; a null from TranslateXMLForUpdate keeps the add
                    // request.
                    if (dupDocNumVerification.Equals(SETTING_UPDATE_ON_DUP_DOCNUM) && sOrderRetNode != null)
                    {
                        string newQBXml = TranslateXMLForUpdate(sQBAddRequestXml, docPrefix, sOrderRetNode);
                        if (newQBXml != null)
                            sQBAddRequestXml = newQBXml;
                        LogTrace("Finish TranslateXMLForUpdate()");
                    }
                }

                #endregion "Transaction Export Logic  for SO/PO"

                if (sTransactionType == DOCUMENTTYPE_RECEIVE_PAYMENT)
                {
                    // The payment total is computed into the XML first, and both invoice lookups
                    // below read that rewritten document.
                    sQBAddRequestXml = GetReceivePaymentTotal(sQBAddRequestXml);

                    XmlDocument docPaymentInfo = new XmlDocument();
                    docPaymentInfo.LoadXml(sQBAddRequestXml);
                    List<String> sInvoiceIds = null;
                    List<String> sInvoicesOverPayed = null;
                    bool bInvoiceOverPayment = false;

                    sInvoiceIds = GetReceivePaymentTxnID(ref docPaymentInfo);
                    sInvoicesOverPayed = GetReceivePaymentOverpaymentTxnID(ref docPaymentInfo);

                    // Invoice IDs are joined with single spaces, for example A then B: " A" trims
                    // to "A", then "A B". Either list being non-empty clears the request, so
                    // nothing is sent and the method returns null.
                    if (sInvoiceIds.Count > 0)
                    {
                        _sInvoiceIds = String.Empty;
                        foreach (String invoiceId in sInvoiceIds)
                        {
                            _sInvoiceIds = String.Format(_sInvoiceIds + " " + invoiceId);
                            _sInvoiceIds = _sInvoiceIds.Trim();
                        }
                        sQBAddRequestXml = String.Empty;
                        bInvoiceOverPayment = true;
                    }

                    if (sInvoicesOverPayed.Count > 0)
                    {
                        _sInvoicesOverPayed = String.Empty;
                        foreach (String invoiceId in sInvoicesOverPayed)
                        {
                            _sInvoicesOverPayed = String.Format(_sInvoicesOverPayed + " " + invoiceId);
                            _sInvoicesOverPayed = _sInvoicesOverPayed.Trim();
                        }
                        sQBAddRequestXml = String.Empty;
                        bInvoiceOverPayment = true;
                    }

                    // Only a payment with no flagged invoices is sent, as the document produced by
                    // the lookups above.
                    if (!bInvoiceOverPayment)
                        sQBAddRequestXml = docPaymentInfo.OuterXml;
                }

                #region "Export Multi or Single Documents"
                // Split invoices are sent one request at a time, and each TxnID is recorded before
                // the next send so that a failure part way leaves a full list for DeleteTxn.
                if (QBAddRqString.Count() > 0)
                {
                    List<IMsgSetResponse> lstTempMsgSetResponse = new List<IMsgSetResponse>();

                    QBAddRqString.ForEach((qbAddRqStringValue) =>
                    {
                        IMsgSetResponse msgSetResponse2 = null;

                        LogTrace(MSG_LOG_SDK_TRANSACTION_ADD);

                        IMsgSetRequest reqSet = GetAddTransactionMsgSet(qbAddRqStringValue);
                        //Here to get response for each sQBAddRequestXml
                        msgSetResponse2 = doRequests(reqSet);
                        var response = msgSetResponse2.ToXMLString();

                        String respID = response;
                        XmlDocument respDoc = new XmlDocument();

                        respDoc.Load(new StringReader(respID));

                        String txnTypeCheck = sTransactionType;
                        // All split invoices are stored under the one transaction-type key, which
                        // DeleteTxn maps to a delete type through its switch.
                        if (!dicTxnTypeWithID.ContainsKey(txnTypeCheck) || dicTxnTypeWithID[txnTypeCheck] == null)
                            dicTxnTypeWithID[txnTypeCheck] = new List<String>();
                        // The first TxnID in the response is taken; a response without one throws
                        // here and triggers the rollback of the earlier invoices.
                        dicTxnTypeWithID[txnTypeCheck].Add(respDoc.SelectSingleNode("descendant::TxnID").InnerText);

                        lstTempMsgSetResponse.Add(msgSetResponse2);
                    });
                    // The caller receives the split responses through the ref list; the return
                    // value is null on this path.
                    lstMsgSetResponse = lstTempMsgSetResponse;

                    return null;
                }
                #endregion

                // An empty request (receive payment with flagged invoices) skips the send and the
                // method returns null.
                if (sQBAddRequestXml != String.Empty)
                {
                    LogTrace(MSG_LOG_SDK_TRANSACTION_ADD);
                    IMsgSetRequest reqSet = GetAddTransactionMsgSet(sQBAddRequestXml);
                    queryResponse = doRequests(reqSet);
                    var response = queryResponse.ToXMLString();

                    XmlDocument respDoc = new XmlDocument();
                    respDoc.Load(new StringReader(response));

                    // The TxnID is stored under the prefix at once, so a failure in the price or
                    // UDF steps below can still remove the new transaction; a response with no
                    // TxnID stores null, which RevertTxn skips.
                    lsTempDocList[docPrefix] = respDoc.SelectSingleNode("descendant::TxnID")?.InnerText;

                    // Receive payments leave the prefix empty, so group item prices are updated
                    // only for bills and converted orders.
                    if (!String.IsNullOrEmpty(docPrefix))
                    {
                        UpdateGroupItemRefPrice(respDoc, sTransactionType, docPrefix, bRefCustPriceLvl, sPriceVerification);
                    }

                    if (xmlBackupUserDefinedFields != null)
                    {

                        // The UDF values backed up before conversion are written onto the
                        // transaction returned in the response; failures are collected in
                        // QBDataExtModErrorList.
                        SetUDFValue(queryResponse.ToXMLString(), xmlBackupUserDefinedFields, QBDataExtModErrorList);
                    }
                    return queryResponse;
                }
                return null;
            }
            catch (Exception e)
            {
                // The split path with at least one recorded TxnID is rolled back by DeleteTxn;
                // otherwise RevertTxn removes the single transaction if its TxnID was recorded.
                if (QBAddRqString.Count() > 0 && dicTxnTypeWithID.Count() > 0)
                    DeleteTxn(dicTxnTypeWithID);
                else
                    RevertTxn(lsTempDocList);
                throw e;
            }
        }

        /// <summary>
        /// This method will detele transactions when merge invoice.
        /// </summary>
        /// <param name="dicTxnTypeWithID">A collection of QB transaction types with their transaction ids</param>
        private void DeleteTxn(Dictionary<string, List<string>> dicTxnTypeWithID)
        {
            LogTrace("DeleteTxn() Start");
            try
            {
                // Each transaction type is mapped to an SDK delete type, and any key not listed,
                // including the warehouse shipping advice type used for split invoices, is deleted
                // as an invoice.
                dicTxnTypeWithID.ToList().ForEach((kvpTxnTypeWithID) =>
                {
                    ENTxnDelType enTxnDelType;
                    switch (kvpTxnTypeWithID.Key)
                    {
                        case DOCUMENTTYPE_INVOICE_DISPLAY:
                            enTxnDelType = ENTxnDelType.tdtInvoice;
                            break;
                        case DOCUMENTTYPE_SR:
                            enTxnDelType = ENTxnDelType.tdtSalesReceipt;
                            break;
                        case DOCUMENTTYPE_SO:
                            enTxnDelType = ENTxnDelType.tdtSalesOrder;
                            break;
                        case DOCUMENTTYPE_ES:
                            enTxnDelType = ENTxnDelType.tdtEstimate;
                            break;
                        default:
                            enTxnDelType = ENTxnDelType.tdtInvoice;
                            break;
                    }

                    // Each TxnID gets its own delete request sent separately; an exception from
                    // one send propagates and the remaining IDs are not deleted.
                    kvpTxnTypeWithID.Value.ToList().ForEach((TxnID) =>
                    {
                        IMsgSetRequest reqSet = GetMsgSetRequest();
                        ITxnDel itxnDel = reqSet.AppendTxnDelRq(); //can add a txndel request
                        itxnDel.TxnDelType.SetValue(enTxnDelType);
                        itxnDel.TxnID.SetValue(TxnID);
                        doRequests(reqSet);
                    });

                });
            }
            catch (Exception e)
            {
                throw e;
            }
            LogTrace("DeleteTxn() End");
        }

        /// <summary>
        /// <del>Revert one ore more transaction after merge invoice fail.</del>
        /// Replaced by DeleteTxn()
        /// </summary>
        /// <param name="lsExportlist">A collection of TxnId and Txn Type</param>
        [Obsolete("Replaced by DeleteTxn()")]
        private void RevertTxn(Dictionary<String, string> lsExportlist)
        {
            // After Upsert failed, the transactions should be removed from QuickBooks before throwing exception.

            foreach (KeyValuePair<String, string> transFinallist in lsExportlist)
            {
                // Entries still holding the null placeholder never reached QuickBooks, so they are
                // skipped and only recorded TxnIDs are deleted.
                if (transFinallist.Value != null)
                {
                    LogTrace("RevertTxn() Started");
                    IMsgSetRequest reqSet = GetMsgSetRequest();
                    ITxnDel rbTxn = reqSet.AppendTxnDelRq();
                    // Unlike DeleteTxn, this switch also covers bills; a key matching no case
                    // sends the request without a delete type being set.
                    switch (transFinallist.Key)
                    {
                        case DOCUMENTTYPE_INVOICE_DISPLAY:
                            rbTxn.TxnDelType.SetValue(ENTxnDelType.tdtInvoice);
                            break;
                        case DOCUMENTTYPE_SR:
                            rbTxn.TxnDelType.SetValue(ENTxnDelType.tdtSalesReceipt);
                            break;
                        case DOCUMENTTYPE_SO:
                            rbTxn.TxnDelType.SetValue(ENTxnDelType.tdtSalesOrder);
                            break;
                        case DOCUMENTTYPE_ES:
                            rbTxn.TxnDelType.SetValue(ENTxnDelType.tdtEstimate);
                            break;
                        case DOCUMENTTYPE_BILL_DISPLAY:
                            rbTxn.TxnDelType.SetValue(ENTxnDelType.tdtBill);
                            break;
                    }
                    rbTxn.TxnID.SetValue(transFinallist.Value);
                    doRequests(reqSet);
                    LogTrace("RevertTxn() end");
                }
            }
        }
        #endregion
    }
}
