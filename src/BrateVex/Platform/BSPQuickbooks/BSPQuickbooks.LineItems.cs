/*
 * Checks outgoing transaction XML against QuickBooks data before it is sent: links from lines to
 * source transactions, invoiced quantities, unit prices and stock on hand. The price path starts
 * in VerifyPriceNomalItem or VerifyPriceSubItem. These resolve the customer or vendor, its price
 * level and the distinct item names, then hand off to LoopItemCheckPrice, which reads each line's
 * Rate or Cost and passes it to CheckPriceVerification along with the QuickBooks price. Depending
 * on the price verification setting, a mismatch rewrites the line's price, adds a message to the
 * shared _QBDataExtModWarningList, or throws. The QuickBooks query helpers close the connection
 * and rethrow on failure. IncludeDataExtModWarningResponses attaches a given list of warnings to
 * the response of a transaction that was created successfully.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace BrateVex.Platform.BSPQuickbooks
{
    public partial class BSPQuickbooks : BrateVex.Platform.BSPPlugin.BSPBasePlugin
    {
        #region Private methods

        /// <summary>
        /// For each sales order line, adds up the Quantity of every invoice line whose
        /// LinkToTxn/TxnLineID equals that order line's STXNLINEID, then compares the total with
        /// the order quantity. Returns false at the first line whose total differs and true when
        /// all match, which includes an empty list. Example: an order line of 3 linked by invoice
        /// lines of 1.5 and 1.5 sums to 3 and passes; a single linked invoice line of 2 fails.
        /// </summary>
        private bool ValidSalesOrderShippedComplete(XmlDocument doc, List<SalesOrderLine> list)
        {
            LogTrace(MSG_LOG_SALESORDER_SHIPED_COMPLETE);
            foreach (SalesOrderLine content in list)
            {
                decimal qty = 0;
                string sTxnLineId = content.STXNLINEID;
                // The order quantity is held as an int while invoice quantities sum as decimals,
                // and the comparison at the end is exact, so 3 against 3.0 matches and 3 against
                // 2.5 does not.
                int soQty = Convert.ToInt32(content.QUANTITY);
                // Group lines are matched only against InvoiceLineGroupAdd elements and other
                // lines only against InvoiceLineAdd elements, found at any depth in the document.
                if (content.ISGROUP)
                {
                    foreach (XmlNode node in doc.SelectNodes(string.Format("//{0}", XML_ELEMENT_INVOICELINEGROUPADD)))
                    {
                        if (node.SelectSingleNode(string.Format("{0}/{1}",
                            XML_ELEMENT_LINKTOTXN, XML_ELEMENT_TXNLINEID)).InnerText
                            == sTxnLineId)
                        {
                            XmlNode qtyNode = node.SelectSingleNode(XML_ELEMENT_QUANTITY);
                            // A linked invoice line without a Quantity element adds nothing to the
                            // total.
                            if (qtyNode != null)
                            {
                                // Shipped quantities may be fractional, such as "1.5".
                                decimal iQty = decimal.Parse(qtyNode.InnerText, CultureInfo.InvariantCulture);
                                qty += iQty;
                            }
                        }
                    }
                }
                else
                {
                    foreach (XmlNode node in doc.SelectNodes(string.Format("//{0}", XML_ELEMENT_INVOICELINEADD)))
                    {
                        if (node.SelectSingleNode(string.Format("{0}/{1}",
                            XML_ELEMENT_LINKTOTXN, XML_ELEMENT_TXNLINEID)).InnerText
                            == sTxnLineId)
                        {
                            XmlNode qtyNode = node.SelectSingleNode(XML_ELEMENT_QUANTITY);
                            if (qtyNode != null)
                            {
                                // Invariant culture makes the decimal point parse the same way
                                // whatever the machine's locale.
                                decimal iQty = decimal.Parse(qtyNode.InnerText, CultureInfo.InvariantCulture);
                                qty += iQty;
                            }
                        }
                    }
                }
                // Any difference fails, whether the invoice lines total less or more than the
                // order line.
                if (soQty != qty)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false as soon as any LinkToTxn element in the document has no TxnLineID child or
        /// an empty one. A document with no LinkToTxn elements at all passes.
        /// </summary>
        private bool ValidLineLinks(XmlDocument doc)
        {
            bool ret = true;
            foreach (XmlNode node in doc.SelectNodes(string.Format("//{0}", XML_ELEMENT_LINKTOTXN)))
            {
                if ((node.SelectSingleNode(string.Format("{0}",
                    XML_ELEMENT_TXNLINEID)) == null) ||
                    node.SelectSingleNode(string.Format("{0}",
                    XML_ELEMENT_TXNLINEID)).InnerText.Equals(string.Empty))
                {
                    return false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Runs the same test as the single-argument overload but keeps scanning after a failure,
        /// so every unlinked line is reported. Each offending LinkToTxn's parent line is
        /// deep-copied into AdditionalItems, so later changes to the original lines do not alter
        /// the list. The list is always created and stays empty when the result is true.
        /// </summary>
        private bool ValidLineLinks(XmlDocument doc, out List<XmlNode> AdditionalItems)
        {
            bool ret = true;
            AdditionalItems = new List<XmlNode>();
            foreach (XmlNode node in doc.SelectNodes(string.Format("//{0}", XML_ELEMENT_LINKTOTXN)))
            {
                if ((node.SelectSingleNode(string.Format("{0}",
                    XML_ELEMENT_TXNLINEID)) == null) ||
                    node.SelectSingleNode(string.Format("{0}",
                    XML_ELEMENT_TXNLINEID)).InnerText.Equals(string.Empty))
                {
                    ret = false;
                    AdditionalItems.Add(node.ParentNode.Clone());
                }
            }

            return ret;
        }

        /// <summary>
        /// Sorts the lines whose LinkToTxn has no usable TxnLineID into buckets. A first pass
        /// collects their distinct item full names; QueryNonInventoryItemsInSO is then called once
        /// with those names. A second pass walks all links in document order. A linked line makes
        /// its TxnLineID the current key, an unlinked line whose item is a key of the lookup result
        /// goes under the current key, and any other unlinked line goes under "InventoryItem".
        /// Example: linked 5-1, unlinked B (in lookup), unlinked C (not in lookup), linked 5-2,
        /// unlinked E (in lookup) gives {5-1:[B], InventoryItem:[C], 5-2:[E]}.
        /// </summary>
        private bool ValidLineLinksForAddDiscount(XmlDocument doc, out Dictionary<string, List<XmlNode>> dicAdditionalItems)
        {
            LogTrace("ValidLineLinksForAddDiscount() Started");
            bool ret = true;
            dicAdditionalItems = new Dictionary<string, List<XmlNode>>();
            // Key used for unlinked lines found in the lookup that appear before any linked line
            // in the document.
            string sTxnLineID = "FirstAdditionalItem";
            List<string> listItemFullName = new List<string>();
            string itemFullName = string.Empty;

            foreach (XmlNode node in doc.SelectNodes(string.Format("//{0}", XML_ELEMENT_LINKTOTXN)))
            {
                if ((node.SelectSingleNode(string.Format("{0}",
                    XML_ELEMENT_TXNLINEID)) == null) ||
                    node.SelectSingleNode(string.Format("{0}",
                    XML_ELEMENT_TXNLINEID)).InnerText.Equals(string.Empty))
                {
                    ret = false;
                    // The name comes from the unlinked line's ItemRef/FullName, and the Contains
                    // check keeps each name once in the query list.
                    if (!listItemFullName.Contains(node.ParentNode.SelectSingleNode(string.Format("{0}/{1}", XML_ELEMENT_ITEMREF, XML_ELEMENT_FULLNAME)).InnerText))
                        listItemFullName.Add(node.ParentNode.SelectSingleNode(string.Format("{0}/{1}", XML_ELEMENT_ITEMREF, XML_ELEMENT_FULLNAME)).InnerText);
                }
            }

            // When every line is linked, the lookup is skipped and the dictionary is returned
            // empty.
            if (!ret)
            {
                Dictionary<string, string> NonInventoryInSO = QueryNonInventoryItemsInSO(listItemFullName);
                foreach (XmlNode node in doc.SelectNodes(string.Format("//{0}", XML_ELEMENT_LINKTOTXN)))
                {
                    if ((node.SelectSingleNode(string.Format("{0}",
                        XML_ELEMENT_TXNLINEID)) == null) ||
                        node.SelectSingleNode(string.Format("{0}",
                        XML_ELEMENT_TXNLINEID)).InnerText.Equals(string.Empty))
                    {
                        itemFullName = node.ParentNode.SelectSingleNode(string.Format("{0}/{1}", XML_ELEMENT_ITEMREF, XML_ELEMENT_FULLNAME)).InnerText;
                        if (NonInventoryInSO.ContainsKey(itemFullName))
                        {
                            if (dicAdditionalItems.ContainsKey(sTxnLineID))
                                dicAdditionalItems[sTxnLineID].Add(node.ParentNode.Clone());
                            else
                            {
                                List<XmlNode> listAddItems = new List<XmlNode>();
                                listAddItems.Add(node.ParentNode.Clone());
                                dicAdditionalItems.Add(sTxnLineID, listAddItems);
                            }
                        }
                        else
                        {
                            // Unlinked lines whose item is not in the lookup share the single
                            // "InventoryItem" bucket, wherever they appear.
                            if (dicAdditionalItems.ContainsKey("InventoryItem"))
                                dicAdditionalItems["InventoryItem"].Add(node.ParentNode.Clone());
                            else
                            {
                                List<XmlNode> listAddItems = new List<XmlNode>();
                                listAddItems.Add(node.ParentNode.Clone());
                                dicAdditionalItems.Add("InventoryItem", listAddItems);
                            }
                        }
                    }
                    else
                        sTxnLineID = node.SelectSingleNode(string.Format("{0}",
                        XML_ELEMENT_TXNLINEID)).InnerText;
                }
            }

            LogTrace("ValidLineLinksForAddDiscount() Ended");
            return ret;
        }

        /// <summary>
        /// True when the document has at least one InvoiceLineGroupAdd or ItemGroupLineAdd element,
        /// matched by tag name at any depth.
        /// </summary>
        private bool ValidContainGroupItems(XmlDocument doc)
        {
            bool ret = false;
            if (doc.GetElementsByTagName(XML_ELEMENT_INVOICELINEGROUPADD).Count > 0 ||
                doc.GetElementsByTagName(XML_ELEMENT_ITEMGROUPLINEADD).Count > 0)
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Checks or rewrites the unit prices on the Add lines of an outgoing request. It returns
        /// without doing anything when no customer or vendor name, or no export transaction type,
        /// can be read. With an empty price verification setting, it only requires every line to
        /// name an item, then returns. Otherwise it resolves the price level, gathers item names
        /// from the line element matching docPrefix, loads their price-level prices, and passes
        /// everything, including existedDoc and docPrefix, to LoopItemCheckPrice.
        /// </summary>
        private void VerifyPriceNomalItem(
            ref XmlDocument xmlExportDataNode,
            Interop.QBFC15.ICustomerRet retCust,
            bool bRefCustPriceLvl,
            string docPrefix,
            string sPriceVerification,
            XmlNode existedDoc = null)
        {
            LogTrace("VerifyPriceNomalItem() Started");
            string sCustomerFullName = string.Empty;
            string sPriceLevelName = "";
            string sPriceLevelType;
            Dictionary<string, double> dicPriceLevel;

            sCustomerFullName = GetCustomerFullName(xmlExportDataNode);
            if (string.IsNullOrEmpty(sCustomerFullName))
            {
                LogTrace(string.Format(MSG_LOG_CUSTOMER_FULL_NAME_BLANK));
                return;
            }
            LogTrace(string.Format(MSG_LOG_CUSTOMER_FULL_NAME, sCustomerFullName));

            string sExportTransactionType = GetExportTransactionType(xmlExportDataNode);
            if (string.IsNullOrEmpty(sExportTransactionType))
            {
                LogTrace(string.Format(MSG_LOG_EXPORT_TRANSACTION_TYPE_BLANK));
                return;
            }

            if (string.IsNullOrEmpty(sPriceVerification))
            {
                LogTrace(string.Format(MSG_LOG_PRICE_VERIFICATION_SETTING, MSG_LOG_PRICE_VERIFICATION_BLANK));
                LoopItemCheckName(xmlExportDataNode, sExportTransactionType);
                return;
            }
            LogTrace(string.Format(MSG_LOG_PRICE_VERIFICATION_SETTING, sPriceVerification));

            // A supplied customer record gives the price level directly; without one, the level is
            // looked up by the full name read above.
            if (retCust == null)
            {
                sPriceLevelName = GetCustomerPriceLevel(sCustomerFullName);
            }
            else
            {
                sPriceLevelName = GetCustomerPriceLevel(retCust);
            }
            LogTrace(string.Format(MSG_LOG_PRICE_LEVLE_NAME, sPriceLevelName));

            XmlNodeList itemFullNameNodeList = null;
            // Each document type reads item names from its own Add line element; the bill type
            // uses ItemLineAdd.
            if (docPrefix.Equals(DOCUMENTTYPE_SO))
                itemFullNameNodeList = xmlExportDataNode.SelectNodes("//SalesOrderLineAdd/ItemRef/FullName");
            else if (docPrefix.Equals(DOCUMENTTYPE_INVOICE_DISPLAY))
                itemFullNameNodeList = xmlExportDataNode.SelectNodes("//InvoiceLineAdd/ItemRef/FullName");
            else if (docPrefix.Equals(DOCUMENTTYPE_SR))
                itemFullNameNodeList = xmlExportDataNode.SelectNodes("//SalesReceiptLineAdd/ItemRef/FullName");
            else if (docPrefix.Equals(DOCUMENTTYPE_ES))
                itemFullNameNodeList = xmlExportDataNode.SelectNodes("//EstimateLineAdd/ItemRef/FullName");
            else if (docPrefix.Equals(DOCUMENTTYPE_BILL_DISPLAY))
                itemFullNameNodeList = xmlExportDataNode.SelectNodes("//ItemLineAdd/ItemRef/FullName");

            // Distinct keeps each item name once, so an item on several lines is looked up once by
            // GetPriceLevel.
            string[] itemList = itemFullNameNodeList.Cast<XmlNode>().Select(p => p.InnerXml).Distinct().ToArray();
            dicPriceLevel = GetPriceLevel(sPriceLevelName, out sPriceLevelType, itemList, bRefCustPriceLvl);

            LoopItemCheckPrice(xmlExportDataNode, sExportTransactionType, dicPriceLevel, sPriceLevelType, sPriceVerification, existedDoc, docPrefix);

            // Group items get an extra warning only in the EDI price mode, after all line prices
            // have been checked.
            if (ValidContainGroupItems(xmlExportDataNode)
                && sPriceVerification.Equals(PRICE_VER_EDI_PRICE))
            {
                ShowWarningMessageForGroupItem(xmlExportDataNode, docPrefix);
            }

            LogTrace("VerifyPriceNomalItem() Ended");
        }

        /// <summary>
        /// Does the same setup as VerifyPriceNomalItem for a Ret-shaped document, reading item
        /// names from lines nested inside line groups. Here an empty price verification setting
        /// ends the call with no item check. Any non-empty setting only enables the check: the
        /// lines are always processed in the QuickBooks price mode, so items with a price get the
        /// QuickBooks price written into the line. No existing document or docPrefix is passed, so
        /// no Rate element is created for lines that lack one.
        /// </summary>
        private void VerifyPriceSubItem(
            ref XmlNode xmlExportDataNode,
            Interop.QBFC15.ICustomerRet retCust,
            bool bRefCustPriceLvl,
            string docPrefix,
            string sPriceVerification)
        {
            LogTrace("VerifyPriceSubItem() Started");

            string sCustomerFullName = string.Empty;
            string sPriceLevelName = "";
            string sPriceLevelType;
            Dictionary<string, double> dicPriceLevel;

            sCustomerFullName = GetCustomerFullName(xmlExportDataNode);
            if (string.IsNullOrEmpty(sCustomerFullName))
            {
                LogTrace(string.Format(MSG_LOG_CUSTOMER_FULL_NAME_BLANK));
                return;
            }
            LogTrace(string.Format(MSG_LOG_CUSTOMER_FULL_NAME, sCustomerFullName));

            // The returned name is used by LoopItemCheckPrice as the element name of the lines to
            // check.
            string sExportTransactionType = GetExportTransactionTypeByRet(xmlExportDataNode);
            if (string.IsNullOrEmpty(sExportTransactionType))
            {
                LogTrace(string.Format(MSG_LOG_EXPORT_TRANSACTION_TYPE_BLANK));
                return;
            }

            if (string.IsNullOrEmpty(sPriceVerification))
            {
                LogTrace(string.Format(MSG_LOG_PRICE_VERIFICATION_SETTING, MSG_LOG_PRICE_VERIFICATION_BLANK));
                return;
            }
            LogTrace(string.Format(MSG_LOG_PRICE_VERIFICATION_SETTING, sPriceVerification));

            if (retCust == null)
            {
                sPriceLevelName = GetCustomerPriceLevel(sCustomerFullName);
            }
            else
            {
                sPriceLevelName = GetCustomerPriceLevel(retCust);
            }
            LogTrace(string.Format(MSG_LOG_PRICE_LEVLE_NAME, sPriceLevelName));


            XmlNodeList itemFullNameNodeList = null;
            if (docPrefix.Equals(DOCUMENTTYPE_SO))
                itemFullNameNodeList = xmlExportDataNode.SelectNodes("//SalesOrderLineGroupRet/SalesOrderLineRet/ItemRef/FullName");
            else if (docPrefix.Equals(DOCUMENTTYPE_INVOICE_DISPLAY))
                itemFullNameNodeList = xmlExportDataNode.SelectNodes("//InvoiceLineGroupRet/InvoiceLineRet/ItemRef/FullName");
            else if (docPrefix.Equals(DOCUMENTTYPE_SR))
                itemFullNameNodeList = xmlExportDataNode.SelectNodes("//SalesReceiptLineGroupRet/SalesReceiptLineRet/ItemRef/FullName");
            else if (docPrefix.Equals(DOCUMENTTYPE_BILL_DISPLAY))
                itemFullNameNodeList = xmlExportDataNode.SelectNodes("//ItemGroupLineRet/ItemLineRet/ItemRef/FullName");
            else if (docPrefix.Equals(DOCUMENTTYPE_ES))
                itemFullNameNodeList = xmlExportDataNode.SelectNodes("//EstimateLineGroupRet/EstimateLineRet/ItemRef/FullName");


            string[] itemList = itemFullNameNodeList.Cast<XmlNode>().Select(p => p.InnerXml).Distinct().ToArray();
            dicPriceLevel = GetPriceLevel(sPriceLevelName, out sPriceLevelType, itemList, bRefCustPriceLvl);

            LoopItemCheckPrice(xmlExportDataNode, sExportTransactionType, dicPriceLevel, sPriceLevelType, PRICE_VER_QB_PRICE);
            LogTrace("VerifyPriceSubItem() Ended");
        }

        /// <summary>
        /// Returns the text of the first CustomerRef/FullName in the owning document; a path
        /// starting with // searches from the document root even when called on a child node. When
        /// no customer reference exists, the first VendorRef/FullName is used instead. With
        /// neither, the result is an empty string, and both price verifiers then stop.
        /// </summary>
        private string GetCustomerFullName(XmlNode xmlExportDataNode)
        {
            LogTrace("GetCustomerFullName() Started");
            string sCustomerFullName = "";
            if (xmlExportDataNode.SelectSingleNode(string.Format("//{0}/{1}",
                XML_ELEMENT_CUSTOMEREF, XML_ELEMENT_FULLNAME)) != null)
            {

                XmlNode cusRefNode = xmlExportDataNode.SelectSingleNode(string.Format("//{0}/{1}",
                    XML_ELEMENT_CUSTOMEREF, XML_ELEMENT_FULLNAME));
                if (cusRefNode != null)
                {
                    sCustomerFullName = cusRefNode.InnerText;
                }
            }
            else
            {
                XmlNode cusRefNode = xmlExportDataNode.SelectSingleNode(string.Format("//{0}/{1}",
                    XML_ELEMENT_VENDORREF, XML_ELEMENT_FULLNAME));
                if (cusRefNode != null)
                {
                    sCustomerFullName = cusRefNode.InnerText;
                }
            }

            LogTrace("GetCustomerFullName() Ended");
            return sCustomerFullName;
        }

        /// <summary>
        /// Walks every element named sExportTransactionType in the document and reads the incoming
        /// price from Rate or, failing that, Cost. It obtains the QuickBooks price for comparison
        /// and hands both to CheckPriceVerification, which may log, warn, throw or rewrite the
        /// price. A line with no ItemRef/FullName element throws; a line whose name is empty is
        /// only logged and skipped.
        /// </summary>
        private void LoopItemCheckPrice(
            XmlNode xmlExportDataNode,
            string sExportTransactionType,
            Dictionary<string, double> dicPriceLevel,
            string sPriceLevelType,
            string sPriceVerification,
            XmlNode existedDoc = null,
            string docPrefix = "")
        {
            LogTrace("LoopItemCheckPrice() started");
            double ediRate = 0;
            double qbRate = 0;

            foreach (XmlNode node in
                xmlExportDataNode.SelectNodes(string.Format("//{0}",
                    sExportTransactionType)))
            {
                // Reset per line, so a line with neither Rate nor Cost reports 0 rather than the
                // previous line's price.
                ediRate = 0;
                XmlNode itemNode = node.SelectSingleNode(string.Format("{0}/{1}",
                    XML_ELEMENT_ITEMREF, XML_ELEMENT_FULLNAME));
                if (itemNode == null)
                {
                    throw new Exception(MSG_LOG_ITEM_FULL_NAME_BLANK);
                }
                string sItemFullName = itemNode.InnerText;

                if (string.IsNullOrEmpty(sItemFullName))
                {
                    LogTrace(string.Format(MSG_LOG_ITEM_FULL_NAME_BLANK));
                    continue;
                }

                LogTrace(string.Format(MSG_LOG_ITEM_FULL_NAME, sItemFullName));

                XmlNode oRateNode = node.SelectSingleNode(string.Format("{0}",
                    XML_ELEMENT_RATE));
                XmlNode oCostNode = node.SelectSingleNode(string.Format("{0}",
                    XML_ELEMENT_COST));

                if (oRateNode != null)
                {
                    // Rate wins over Cost when both exist. Invariant culture means "12.50" parses
                    // as twelve and a half in any locale.
                    ediRate = Convert.ToDouble(oRateNode.InnerText, CultureInfo.InvariantCulture);
                }
                else if (oCostNode != null)
                {
                    ediRate = Convert.ToDouble(oCostNode.InnerText, CultureInfo.InvariantCulture);
                }

                // When a docPrefix is given, non-bill lines without a Rate get a new Rate of "0"
                // appended, giving the QuickBooks price mode a node to write into. ediRate keeps
                // any value already read from Cost, and bill lines keep using Cost.
                if (!string.IsNullOrEmpty(docPrefix)
                    && docPrefix != DOCUMENTTYPE_BILL_DISPLAY
                    && oRateNode == null)
                {
                    XmlNode nodeRate = node.OwnerDocument.CreateNode(XmlNodeType.Element, XML_ELEMENT_RATE, null);
                    node.AppendChild(nodeRate);
                    nodeRate.InnerText = "0";
                    oRateNode = node.SelectSingleNode(string.Format("{0}",
                    XML_ELEMENT_RATE));
                }

                LogTrace(string.Format(MSG_LOG_EDI_UNIT_PRICE, sItemFullName, Convert.ToString(ediRate)));

                bool bItemIsNotSetting;

                // When the transaction type name contains the estimate prefix and no existing
                // document is given, the comparison price is the item's cost rather than a
                // price-level price.
                if (sExportTransactionType.Contains(DOCUMENTTYPE_ES))
                {
                    // With an existing document, the comparison price is the Rate of the same item
                    // in that document's matching Ret lines ("Add" in the element name becomes the
                    // Ret name), or 0 if the item is not there. GetQBsUnitPrice is still called,
                    // only for its out flag.
                    if (existedDoc != null)
                    {
                        GetQBsUnitPrice(dicPriceLevel, sPriceLevelType, sItemFullName, out bItemIsNotSetting);
                        qbRate = getExistedEDIPrice(existedDoc, sExportTransactionType.Replace("Add", XML_ELEMENT_RET), sItemFullName);
                    }
                    else
                    {
                        qbRate = GetItemCost(sItemFullName, out bItemIsNotSetting);
                    }
                }
                else
                {
                    if (existedDoc != null)
                    {
                        GetQBsUnitPrice(dicPriceLevel, sPriceLevelType, sItemFullName, out bItemIsNotSetting);
                        qbRate = getExistedEDIPrice(existedDoc, sExportTransactionType.Replace("Add", XML_ELEMENT_RET), sItemFullName);
                    }
                    else
                    {
                        qbRate = GetQBsUnitPrice(dicPriceLevel, sPriceLevelType, sItemFullName, out bItemIsNotSetting);
                    }

                }

                // A false flag skips the line with the not-set-in-QuickBooks log message, leaving
                // its price untouched.
                if (bItemIsNotSetting == false)
                {
                    LogTrace(string.Format(MSG_LOG_ITEM_NOT_SET_IN_QB, sItemFullName));
                    continue;
                }

                LogTrace(string.Format(MSG_LOG_QUICKBOOKS_UNIT_PRICE, sItemFullName, Convert.ToString(qbRate)));

                CheckPriceVerification(oRateNode, oCostNode, qbRate, ediRate, sItemFullName, sPriceVerification);


                // For lines inside group Ret elements, the line's Amount and its parent group's
                // TotalAmount are removed after the price check, in every mode, so no stored
                // amount remains beside a rate that may just have been rewritten.
                if (sExportTransactionType.Contains("LineGroupRet"))
                {

                    XmlNode eAmountNode = node.SelectSingleNode(XML_ELEMENT_AMOUNT);
                    if (eAmountNode != null)
                    {

                        eAmountNode.ParentNode.RemoveChild(eAmountNode);
                    }

                    XmlNode eTotalAmountNode = node.ParentNode.SelectSingleNode(XML_ELEMENT_TOTALAMOUNT);
                    if (eTotalAmountNode != null)
                    {
                        eTotalAmountNode.ParentNode.RemoveChild(eTotalAmountNode);
                    }

                }

            }

            LogTrace("LoopItemCheckPrice() Ended");
        }

        /// <summary>
        /// Only requires every line of the given type to have an ItemRef/FullName element, throwing
        /// the blank-item message at the first that does not; an empty name passes here. This is
        /// the whole check VerifyPriceNomalItem performs when the price verification setting is
        /// empty.
        /// </summary>
        private void LoopItemCheckName(
            XmlNode xmlExportDataNode,
            string sExportTransactionType)
        {
            LogTrace("LoopItemCheckName() started");
            foreach (XmlNode node in xmlExportDataNode.SelectNodes(string.Format("//{0}",
                    sExportTransactionType)))
            {
                XmlNode itemNode = node.SelectSingleNode(string.Format("{0}/{1}",
                    XML_ELEMENT_ITEMREF, XML_ELEMENT_FULLNAME));
                if (itemNode == null)
                {
                    throw new Exception(MSG_LOG_ITEM_FULL_NAME_BLANK);
                }
            }
            LogTrace("LoopItemCheckName() ended");
        }

        /// <summary>
        /// Returns the Rate of the first matching element that names the item, or 0 when none does.
        /// The path is relative, so only direct children of existedDoc are searched, not deeper
        /// descendants.
        /// </summary>
        private double getExistedEDIPrice(XmlNode existedDoc, string sExportTransactionType, string sItemFullName)
        {
            double ediRate = 0;
            foreach (XmlNode node in existedDoc.SelectNodes(sExportTransactionType))
            {
                if (node.SelectSingleNode("ItemRef/FullName") != null
                    && node.SelectSingleNode("ItemRef/FullName").InnerText == sItemFullName)
                {
                    ediRate = Convert.ToDouble(node.SelectSingleNode(XML_ELEMENT_RATE).InnerText, CultureInfo.InvariantCulture);
                    break;
                }
            }

            return ediRate;
        }

        /// <summary>
        /// Looks up an item in QuickBooks and reports its quantity on hand and its kind through
        /// ItemType. The query matches names containing sItemFullName, so "Bolt" also returns
        /// "Bolt-10". Only an inventory item whose full name is exactly equal returns a quantity,
        /// and it returns at once. Otherwise the result is 0 and ItemType is set by the last result
        /// of another kind: other-charge items count as non-inventory, and unknown kinds as
        /// service. Inventory items with other names leave ItemType unchanged. A blank name returns
        /// 0 as a service item without querying.
        /// </summary>
        private double GetQBQuantity(string sItemFullName, out Interop.QBFC15.ENORItemRet ItemType)
        {
            ItemType = Interop.QBFC15.ENORItemRet.orirItemServiceRet;
            double dQBQuantity = 0;
            if (string.IsNullOrEmpty(sItemFullName))
            {
                return 0;
            }
            try
            {
                // A session is opened here; it is closed by the catch below on failure but left
                // open on success.
                BeginSession();

                Interop.QBFC15.IMsgSetResponse oMsgSetResponse;
                Interop.QBFC15.IMsgSetRequest oMsgSetRequest = GetMsgSetRequest();
                Interop.QBFC15.IItemQuery itemQueryRq = oMsgSetRequest.AppendItemQueryRq();
                itemQueryRq.ORListQuery.ListFilter.ORNameFilter.NameFilter.MatchCriterion.SetValue(Interop.QBFC15.ENMatchCriterion.mcContains);
                itemQueryRq.ORListQuery.ListFilter.ORNameFilter.NameFilter.Name.SetValue(sItemFullName);
                oMsgSetResponse = doRequests(oMsgSetRequest);
                Interop.QBFC15.IResponse response = GetResponse(oMsgSetResponse);

                if (ResponseHasDetail(response))
                {
                    Interop.QBFC15.IORItemRetList oItemRetList =
                        (Interop.QBFC15.IORItemRetList)response.Detail;
                    for (int i = 0; i < oItemRetList.Count; i++)
                    {
                        // An error reading one result is swallowed, so the scan continues with the
                        // next result.
                        try
                        {
                            Interop.QBFC15.IORItemRet oItemRet = oItemRetList.GetAt(i);

                            switch (oItemRet.ortype)
                            {
                                case Interop.QBFC15.ENORItemRet.orirItemServiceRet:
                                    ItemType = Interop.QBFC15.ENORItemRet.orirItemServiceRet;
                                    break;

                                case Interop.QBFC15.ENORItemRet.orirItemNonInventoryRet:
                                    ItemType = Interop.QBFC15.ENORItemRet.orirItemNonInventoryRet;
                                    break;

                                case Interop.QBFC15.ENORItemRet.orirItemOtherChargeRet:
                                    ItemType = Interop.QBFC15.ENORItemRet.orirItemNonInventoryRet;
                                    break;

                                case Interop.QBFC15.ENORItemRet.orirItemInventoryRet:
                                    if (oItemRet.ItemInventoryRet.FullName.GetValue() == sItemFullName)
                                    {
                                        dQBQuantity = oItemRet.ItemInventoryRet.QuantityOnHand.GetValue();
                                        ItemType = Interop.QBFC15.ENORItemRet.orirItemInventoryRet;
                                        return dQBQuantity;
                                    }
                                    break;

                                case Interop.QBFC15.ENORItemRet.orirItemInventoryAssemblyRet:
                                    ItemType = Interop.QBFC15.ENORItemRet.orirItemInventoryAssemblyRet;
                                    break;

                                default:
                                    ItemType = Interop.QBFC15.ENORItemRet.orirItemServiceRet;
                                    break;
                            }
                        }
                        catch { }
                    }
                }

                return dQBQuantity;
            }
            catch (Exception lEx)
            {
                // On any failure, the connection is closed and the exception is rethrown to the
                // caller.
                CloseConnection();
                throw lEx;
            }
        }

        /// <summary>
        /// Sums, for each requested item, the QuantityNeeded on component lines of pending build
        /// assemblies. Example: two pending builds needing 4 and 6 of the same item give 10 for it;
        /// requested items used by no pending build stay at 0. Unlike GetQBQuantity, it opens no
        /// session itself.
        /// </summary>
        private Dictionary<string, double> GetQBRsvdAsblQuantity(List<string> listItems)
        {
            Dictionary<string, double> dicRAQty = new Dictionary<string, double>();
            listItems.ForEach(e =>
            {
                // Every requested name starts at 0, and the check keeps duplicate names in
                // listItems from causing a duplicate-key error.
                if (!dicRAQty.Keys.Contains(e))
                    dicRAQty.Add(e, 0);
            });
            try
            {


                Interop.QBFC15.IMsgSetRequest oMsgSetRequest = GetMsgSetRequest();
                Interop.QBFC15.IBuildAssemblyQuery query = oMsgSetRequest.AppendBuildAssemblyQueryRq();
                query.ORBuildAssemblyQuery.BuildAssemblyFilter.PendingStatus.SetValue(Interop.QBFC15.ENPendingStatus.pensPendingOnly);
                query.IncludeComponentLineItems.SetValue(true);
                // The returned elements are limited to the component lines, which are all this
                // method reads.
                query.IncludeRetElementList.Add("ComponentItemLineRet");

                Interop.QBFC15.IMsgSetResponse oMsgSetResponse = doRequests(oMsgSetRequest);
                Interop.QBFC15.IResponse response = GetResponse(oMsgSetResponse);

                if (ResponseHasDetail(response))
                {
                    Interop.QBFC15.IBuildAssemblyRetList oAsbRetList =
                        (Interop.QBFC15.IBuildAssemblyRetList)response.Detail;
                    for (int indx = 0; indx < oAsbRetList.Count; indx++)
                    {
                        try
                        {

                            Interop.QBFC15.IBuildAssemblyRet oAsbRet = oAsbRetList.GetAt(indx);
                            if (oAsbRet.ComponentItemLineRetList != null)
                            {
                                for (int ri = 0; ri < oAsbRet.ComponentItemLineRetList.Count; ri++)
                                {
                                    Interop.QBFC15.IComponentItemLineRet oComponentItemLineRet = oAsbRet.ComponentItemLineRetList.GetAt(ri);
                                    string ciFullname = oComponentItemLineRet.ItemRef == null ? string.Empty : oComponentItemLineRet.ItemRef.FullName.GetValue();
                                    if (listItems.Contains(ciFullname))
                                    {
                                        double ciQty = oComponentItemLineRet.QuantityNeeded.GetValue();
                                        dicRAQty[ciFullname] += ciQty;
                                    }
                                }
                            }
                        }
                        catch (Exception lEx)
                        {
                            // A failure on any one assembly aborts the whole sum; the wrapped
                            // exception then reaches the outer catch, which closes the connection.
                            throw new Exception("Fail to get Reserved Assembilies Quanties for Items." + lEx.Message);
                        }
                    }
                }

                return dicRAQty;
            }
            catch (Exception lEx)
            {
                CloseConnection();
                throw lEx;
            }
        }

        /// <summary>
        /// Applies the quantity verification setting to inventory items only; items of any other
        /// kind are never checked. Stock counts as short when on hand is zero or less, or when the
        /// exported quantity exceeds it. So 5 on hand with 6 exported is short, and 0 on hand is
        /// short even for an export of 0. The warn setting adds a message to the shared warning
        /// list, the error setting throws, and any other setting does nothing.
        /// </summary>
        private void CheckQuantityVerification(double dExportQuantity, double dQBQuantity, Interop.QBFC15.ENORItemRet ItemType, string sItemFullName)
        {
            LogTrace("CheckPriceVerification() started");
            if (ItemType == Interop.QBFC15.ENORItemRet.orirItemInventoryRet)
            {
                if (_sQuantityVerification == QUANTITY_WARN_OUT_OF_STOCK)
                {
                    if (dQBQuantity <= 0 || dExportQuantity > dQBQuantity)
                    {
                        LogTrace(string.Format(MSG_LOG_QUANTITY_INSUFICIENT, sItemFullName));
                        _QBDataExtModWarningList.Add(string.Format(MSG_LOG_QUANTITY_INSUFICIENT, sItemFullName));
                    }
                }
                else if (_sQuantityVerification == QUANTITY_ERR_OUT_OF_STOCK)
                {
                    if (dQBQuantity <= 0 || dExportQuantity > dQBQuantity)
                    {
                        LogTrace(string.Format(MSG_LOG_QUANTITY_INSUFICIENT, sItemFullName));
                        throw new Exception(string.Format(MSG_LOG_QUANTITY_INSUFICIENT, sItemFullName));
                    }
                }
            }
            LogTrace("CheckPriceVerification() ended");
        }

        /// <summary>
        /// Purchase order form of the price check, working only on Cost. The QuickBooks price
        /// setting is compared case-insensitively and writes the QuickBooks price into Cost in
        /// invariant form. In the EDI price mode a difference adds a warning, and under either
        /// validate setting it throws. Prices compare as exact doubles, so 10.1 and 10.10 match
        /// while 10.10 and 10.101 do not. Other settings do nothing.
        /// </summary>
        private void CheckPOPriceVerification(XmlNode oCostNode, double dQBUnitPrice, double dEDIPrice, string sItemFullName, string sPriceVerification)
        {
            LogTrace("CheckPriceVerification() started");
            if (sPriceVerification.ToUpper() == PRICE_VER_QB_PRICE.ToUpper())
            {
                oCostNode.InnerText = dQBUnitPrice.ToString(CultureInfo.InvariantCulture);
            }
            else if (sPriceVerification == PRICE_VER_EDI_PRICE)
            {
                if (dEDIPrice != dQBUnitPrice)
                {
                    LogTrace(string.Format(MSG_LOG_PO_PRICE_DIFFERENCE, sItemFullName, dEDIPrice.ToString(), dQBUnitPrice.ToString()));
                    _QBDataExtModWarningList.Add(string.Format(MSG_LOG_PO_PRICE_DIFFERENCE, sItemFullName, dEDIPrice.ToString(), dQBUnitPrice.ToString()));
                }
            }
            else if (sPriceVerification == PRICE_VER_VALIDATE || sPriceVerification == PRICE_VER_VALIDATE2)
            {
                if (dEDIPrice != dQBUnitPrice)
                {
                    LogTrace(string.Format(MSG_LOG_PO_PRICE_DIFFERENCE, sItemFullName, dEDIPrice.ToString(), dQBUnitPrice.ToString()));
                    throw new Exception(string.Format(MSG_LOG_PO_PRICE_DIFFERENCE, sItemFullName, dEDIPrice.ToString(), dQBUnitPrice.ToString()));
                }
            }

            LogTrace("CheckPriceVerification() ended");
        }

        /// <summary>
        /// Uses the same modes as CheckPOPriceVerification, for lines that may carry Rate or Cost.
        /// In the QuickBooks price mode, the price is written into Rate when the line has one and
        /// into Cost otherwise. Lines that LoopItemCheckPrice gave a new Rate therefore receive the
        /// price in that Rate.
        /// </summary>
        private void CheckPriceVerification(
            XmlNode oRateNode,
            XmlNode oCostNode,
            double dQBUnitPrice,
            double dEDIPrice,
            string sItemFullName,
            string sPriceVerification)
        {
            LogTrace("CheckPriceVerification() started");
            if (sPriceVerification.ToUpper() == PRICE_VER_QB_PRICE.ToUpper())
            {

                if (oRateNode != null)
                {
                    oRateNode.InnerText = dQBUnitPrice.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    oCostNode.InnerText = dQBUnitPrice.ToString(CultureInfo.InvariantCulture);
                }

            }
            else if (sPriceVerification == PRICE_VER_EDI_PRICE)
            {
                if (dEDIPrice != dQBUnitPrice)
                {
                    LogTrace(string.Format(MSG_LOG_PRICE_DIFFERENCE, sItemFullName, dEDIPrice.ToString(), dQBUnitPrice.ToString()));
                    _QBDataExtModWarningList.Add(string.Format(MSG_LOG_PRICE_DIFFERENCE, sItemFullName, dEDIPrice.ToString(), dQBUnitPrice.ToString()));
                }
            }
            else if (sPriceVerification == PRICE_VER_VALIDATE || sPriceVerification == PRICE_VER_VALIDATE2)
            {
                if (dEDIPrice != dQBUnitPrice)
                {
                    LogTrace(string.Format(MSG_LOG_PRICE_DIFFERENCE, sItemFullName, dEDIPrice.ToString(), dQBUnitPrice.ToString()));
                    throw new Exception(string.Format(MSG_LOG_PRICE_DIFFERENCE, sItemFullName, dEDIPrice.ToString(), dQBUnitPrice.ToString()));
                }
            }
            LogTrace("CheckPriceVerification() ended");
        }

        /// <summary>
        /// Attaches the given price warnings to a framework response, tied to the transaction that
        /// response created. It scans the Status nodes under the framework response status for info
        /// severity with an OK message and reads their TransactionID, TransactionType and
        /// TransactionKey attributes; when several match, the last one wins. A null response
        /// returns null.
        /// </summary>
        private XmlNode IncludeDataExtModWarningResponses(XmlNode XmlResponse, List<string> lstVerifyPriceWarning)
        {
            string generatedTransactionID = string.Empty;
            string generatedTransactionType = string.Empty;
            string transactionKey = string.Empty;

            if (XmlResponse == null)
            {
                return null;
            }

            foreach (XmlNode node in
                                    XmlResponse.SelectNodes(string.Format("//{0}//{1}//{2}",
                                        FRAMEWORK_RESPONSE_NODE,
                                        RESPONSE_STATUS_NODE,
                                        STATUS_NODE)))
            {
                if (node.Attributes.GetNamedItem(STATUSSEVERITY_ATTRIBUTE).Value == FRAMEWORK_STATUS_SEVERITY_INFO
                    && node.Attributes.GetNamedItem(STATUSMESSAGE_ATTRIBUTE).Value == STATUS_OK)
                {
                    generatedTransactionID = node.Attributes.GetNamedItem("TransactionID").Value;
                    generatedTransactionType = node.Attributes.GetNamedItem("TransactionType").Value;
                    transactionKey = node.Attributes.GetNamedItem("TransactionKey").Value;
                }
            }
            // Only a response that produced a transaction ID gets warnings appended; otherwise it
            // is returned unchanged.
            if (string.IsNullOrEmpty(generatedTransactionID) || XmlResponse == null)
            {
                return XmlResponse;
            }


            return AppendPriceVerificationWarnings(XmlResponse, lstVerifyPriceWarning, generatedTransactionType, transactionKey, generatedTransactionID);
        }

        #endregion
    }
}
