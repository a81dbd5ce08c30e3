/*
 * Works on QuickBooks sales orders, invoices, purchase orders and bills, both through QBFC query
 * objects and through qbXML documents edited with XmlDocument. QueryNonInventoryItemsInSO sorts
 * item names into item types by the element each name turns up under in a QuickBooks item query.
 * FindMasterItemsForSub uses those types to group line positions under the subtotal lines that
 * cover them. AddNonInventoryInvoiceLine copies a sales order line into a new invoice line.
 * LinkBillToPurchaseOrder reads a purchase order, links the matching bill lines through
 * LinkLineItem, then either rebuilds the bill's item lines with ReorderLineItems or links the
 * whole bill with FullBillPO. LinkLineItem returns clones, so they must be collected before
 * ReorderLineItems removes the original lines from the document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BrateVex.Platform.BSPPlugin;
using BrateVex.Pub.Log;

using System.Xml;
using Interop.QBFC15;
using BrateVex.Pub.Integration;

namespace BrateVex.Platform.BSPQuickbooks
{
    public partial class BSPQuickbooks : BSPBasePlugin
    {
        /// <summary>
        /// Walks the lines in order and adds one entry to subMasters for each subtotal line it
        /// handles: the subtotal's position maps to the positions it covers. Regular lines are kept
        /// in group 1 until a subtotal takes them. Types missing from nonInventoriesInLine count as
        /// inventory. subMasters is changed in place, and Dictionary.Add throws if a subtotal
        /// position is already a key.
        /// </summary>
        private void FindMasterItemsForSub(System.Collections.Generic.Dictionary<int, string> items, System.Collections.Generic.Dictionary<string, string> nonInventoriesInLine, ref System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> subMasters)
        {
            // These are the "regular" item types whose lines a subtotal can cover; discount, sales
            // tax and subtotal lines are handled separately below.
            List<string> t3 = new List<string>() { ITEMTYPE_INVENTORY, ITEMTYPE_NONINVENTORY, ITEMTYPE_SERVICE, ITEMTYPE_FIXEDASSET, ITEMTYPE_OTHERCHARGE };
            List<int> l = new List<int>();
            // d maps a nesting level to the line positions still waiting at that level; l only
            // serves as the first list stored under level 1.
            Dictionary<int, List<int>> d = new Dictionary<int, List<int>>();
            // m is the current level: each regular line resets it to 1, and each ordinary subtotal
            // raises it by one.
            var m = 1;
            bool bShouldStore = false;
            bool bRemoveKey = false;
            // items is read by position, so its keys must run 0..Count-1 with no gaps, or items[i]
            // throws KeyNotFoundException.
            for (int i = 0; i < items.Keys.Count; i++)
            {
                var currentLine = items[i];
                var type = nonInventoriesInLine.Keys.Contains(currentLine) ? nonInventoriesInLine[currentLine] : ITEMTYPE_INVENTORY;
                if (t3.Contains(type))
                {
                    m = 1;
                    // d is empty only until the first regular line, so every later regular line is
                    // added to the same level-1 list.
                    if (d.Keys == null || d.Count == 0)
                    {
                        l.Add(i);
                        d.Add(1, l);
                    }
                    else
                    {
                        d[1].Add(i);
                    }

                    // bShouldStore stays true from a regular line until the next ordinary
                    // subtotal, so it tells whether regular lines came after the last subtotal.
                    bShouldStore = true;
                    continue;
                }

                // A discount or sales tax line only sets bRemoveKey: true when no regular line has
                // come since the last subtotal. The line itself is never put into any group.
                if (type == ITEMTYPE_DISCOUNT || type == ITEMTYPE_SALESTAX)
                {
                    if (!bShouldStore)
                    {
                        bRemoveKey = true;
                    }
                    else
                    {
                        bRemoveKey = false;
                    }
                }

                if (type == ITEMTYPE_SUBTOTAL)
                {
                    if (bRemoveKey)
                    {
                        // Subtotal after a bare discount: for A, B, Subtotal, Discount, Subtotal
                        // at positions 0..4, d[2] holds [2] here, so position 4 maps to [2] (the
                        // highest subtotal key so far) and takes that slot in d[2], giving [4].
                        if (d.Keys.Contains(m) && d[m].Count > 0)
                        {
                            subMasters.Add(i, new List<int> { subMasters.Keys.Max() });
                            if (m > 1)
                            {
                                d[m].RemoveAt(d[m].Count - 1);
                                d[m].Add(i);
                            }
                        }
                        bRemoveKey = false;
                    }
                    else
                    {
                        // Ordinary subtotal: for A, B, Subtotal at positions 0..2, m becomes 2,
                        // d[2] = [2], and subMasters[2] gets a copy of d[1], which is [0, 1].
                        m++;
                        if (!d.Keys.Contains(m))
                        {
                            List<int> newList = new List<int>();
                            newList.Add(i);
                            d.Add(m, newList);
                        }
                        else
                        {
                            d[m].Add(i);
                        }

                        // The list is copied rather than stored as is, because the next step
                        // clears d[m - 1] and that list goes on being reused.
                        List<int> subMasterList = new List<int>();
                        subMasterList.AddRange(d[m - 1]);
                        subMasters.Add(i, subMasterList);

                        // Emptying the lower level means the next subtotal at that level covers
                        // only the lines that come after this one.
                        d[m - 1].Clear();
                        bShouldStore = false;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the connection, begins a session and sends one ItemNonInventoryQuery limited to
        /// the given full names. The result comes from doRequests. On success the connection is
        /// left open; only the failure path closes it before rethrowing.
        /// </summary>
        private IMsgSetResponse QueryNonInventoryInSO(List<string> lines)
        {
            try
            {
                OpenConnection();
                BeginSession();
                IMsgSetRequest msgSetRequest = GetMsgSetRequest();

                IItemNonInventoryQuery NonInventoryQuery = msgSetRequest.AppendItemNonInventoryQueryRq();

                // Each name is added to FullNameList, so the query returns only non-inventory
                // items with those exact full names.
                lines.ForEach(e => NonInventoryQuery.ORListQueryWithOwnerIDAndClass.FullNameList.Add(e));

                return doRequests(msgSetRequest);
            }
            catch (Exception ex)
            {
                CloseConnection();
                throw ex;
            }
        }

        /// <summary>
        /// Returns an item type for each name that QuickBooks can classify. The dictionary is empty
        /// when lines is null or empty, or when the response has no detail. Names that match no
        /// known item element are left out, and callers such as FindMasterItemsForSub then treat
        /// them as inventory.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> QueryNonInventoryItemsInSO(System.Collections.Generic.List<string> lines)
        {
            IMsgSetResponse QBResponses = null;
            System.Collections.Generic.Dictionary<string, string> itemTypes = new Dictionary<string, string>();

            if (lines != null && lines.Count > 0)
            {
                // _ItemType is cleared before DoItemQuery runs so that no value from an earlier
                // call carries into this query.
                _ItemType = string.Empty;
                QBResponses = DoItemQuery(lines);
                IResponse oResponse = GetResponse(QBResponses);

                if (ResponseHasDetail(oResponse))
                {
                    // The response is turned into qbXML text and trimmed by TrimQuickbooksResponse
                    // before loading, so the XPath lookups run on the trimmed document.
                    string QBResult = QBResponses.ToXMLString();
                    string modifiedString = TrimQuickbooksResponse(QBResult);

                    System.Xml.XmlDocument mydoc1 = new System.Xml.XmlDocument();
                    mydoc1.LoadXml(modifiedString);
                    itemTypes = FilterOutInventoryItem(mydoc1, lines);
                }
            }
            return itemTypes;
        }

        /// <summary>
        /// Checks the item elements in a fixed order, and the first one whose name matches decides
        /// the type. Service, non-inventory, other-charge and discount items are matched on
        /// FullName; fixed-asset, subtotal, sales tax and sales tax group items are matched on
        /// Name. A name that appears twice in itemNames and matches makes Add throw
        /// ArgumentException.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> FilterOutInventoryItem(XmlDocument xItems, System.Collections.Generic.List<string> itemNames)
        {
            System.Collections.Generic.Dictionary<string, string> itemTypes = new Dictionary<string, string>();

            foreach (string item in itemNames)
            {
                // Each name goes through ToXPathLiteral before it is placed inside the XPath
                // predicate, and the predicate compares the whole string exactly, including case.
                if (xItems.SelectSingleNode(string.Format("//ItemServiceRet[FullName={0}]", ToXPathLiteral(item))) != null)
                {
                    itemTypes.Add(item, ITEMTYPE_SERVICE);
                }
                else if (xItems.SelectSingleNode(string.Format("//ItemNonInventoryRet[FullName={0}]", ToXPathLiteral(item))) != null)
                {
                    itemTypes.Add(item, ITEMTYPE_NONINVENTORY);
                }
                else if (xItems.SelectSingleNode(string.Format("//ItemOtherChargeRet[FullName={0}]", ToXPathLiteral(item))) != null)
                {
                    itemTypes.Add(item, ITEMTYPE_OTHERCHARGE);
                }
                else if (xItems.SelectSingleNode(string.Format("//ItemFixedAssetRet[Name={0}]", ToXPathLiteral(item))) != null)
                {
                    itemTypes.Add(item, ITEMTYPE_FIXEDASSET);
                }
                else if (xItems.SelectSingleNode(string.Format("//ItemSubtotalRet[Name={0}]", ToXPathLiteral(item))) != null)
                {
                    itemTypes.Add(item, ITEMTYPE_SUBTOTAL);
                }
                else if (xItems.SelectSingleNode(string.Format("//ItemDiscountRet[FullName={0}]", ToXPathLiteral(item))) != null)
                {
                    itemTypes.Add(item, ITEMTYPE_DISCOUNT);
                }
                else if (xItems.SelectSingleNode(string.Format("//ItemSalesTaxRet[Name={0}]", ToXPathLiteral(item))) != null)
                {
                    itemTypes.Add(item, ITEMTYPE_SALESTAX);
                }
                else if (xItems.SelectSingleNode(string.Format("//ItemSalesTaxGroupRet[Name={0}]", ToXPathLiteral(item))) != null)
                {
                    itemTypes.Add(item, ITEMTYPE_SALESTAXGROUP);
                }
            }
            return itemTypes;
        }

        private System.Xml.XmlNode AddNonInventoryInvoiceLine(IORSalesOrderLineRet orderLine, System.Xml.XmlDocument doc, string sItemName, string sTxnID, System.Collections.Generic.Dictionary<string, string> ItemTypes)
        {
            // If an ItemRef with this full name already exists anywhere in the document, nothing
            // is built and null is returned, so calling again for the same item adds no second
            // line.
            System.Xml.XmlNode Item = doc.SelectSingleNode(string.Format("//{0}[FullName={1}]", XML_ELEMENT_ITEMREF, ToXPathLiteral(sItemName)));
            System.Xml.XmlNode newInvoiceLine = null;
            if (Item == null)
            {
                // The new line is built from the sales order line's fields only and gets no
                // ItemRef child; children are added in the order the blocks below run.
                newInvoiceLine = doc.CreateNode(System.Xml.XmlNodeType.Element, XML_ELEMENT_INVOICELINEADD, null);

                System.Xml.XmlNode InvoiceAdd = doc.SelectSingleNode(string.Format("//{0}", XML_ELEMENT_INVOICEADD));
                // A field that QBFC leaves null becomes a null string, and the IsNullOrEmpty
                // checks below then leave its element out.
                string sDesc = orderLine.SalesOrderLineRet.Desc == null ? null : orderLine.SalesOrderLineRet.Desc.GetValue();
                // Numbers are formatted with InvariantCulture so the decimal point is always '.',
                // for example 2.5 stays "2.5" whatever the machine's locale.
                string sQuantity = orderLine.SalesOrderLineRet.Quantity == null ? null : orderLine.SalesOrderLineRet.Quantity.GetValue().ToString(CultureInfo.InvariantCulture);
                string sUOM = orderLine.SalesOrderLineRet.UnitOfMeasure == null ? null : orderLine.SalesOrderLineRet.UnitOfMeasure.GetValue();
                string sRate = orderLine.SalesOrderLineRet.ORRate == null ? null : orderLine.SalesOrderLineRet.ORRate.Rate == null ? null : orderLine.SalesOrderLineRet.ORRate.Rate.GetValue().ToString(CultureInfo.InvariantCulture);
                string sRatePercent = orderLine.SalesOrderLineRet.ORRate == null ? null : orderLine.SalesOrderLineRet.ORRate.RatePercent == null ? null : orderLine.SalesOrderLineRet.ORRate.RatePercent.GetValue().ToString(CultureInfo.InvariantCulture);
                string sOther1 = orderLine.SalesOrderLineRet.Other1 == null ? null : orderLine.SalesOrderLineRet.Other1.GetValue();
                string sOther2 = orderLine.SalesOrderLineRet.Other2 == null ? null : orderLine.SalesOrderLineRet.Other2.GetValue();
                string sClassRef = orderLine.SalesOrderLineRet.ClassRef == null ? null : orderLine.SalesOrderLineRet.ClassRef.ListID.GetValue().ToString();
                string sClassFullName = orderLine.SalesOrderLineRet.ClassRef == null ? null : orderLine.SalesOrderLineRet.ClassRef.FullName.GetValue();
                string sSalesTaxCodeRef = orderLine.SalesOrderLineRet.SalesTaxCodeRef == null ? null : orderLine.SalesOrderLineRet.SalesTaxCodeRef.ListID.GetValue().ToString();
                string sSalesTaxCodeRefFullName = orderLine.SalesOrderLineRet.SalesTaxCodeRef == null ? null : orderLine.SalesOrderLineRet.SalesTaxCodeRef.FullName.GetValue();
                string sTxnLineID = orderLine.SalesOrderLineRet.TxnLineID == null ? null : orderLine.SalesOrderLineRet.TxnLineID.GetValue();
                int nDataExtCount = orderLine.SalesOrderLineRet.DataExtRetList == null ? 0 : orderLine.SalesOrderLineRet.DataExtRetList.Count;

                if (!string.IsNullOrEmpty(sDesc))
                {
                    System.Xml.XmlNode elemDesc = doc.CreateNode(System.Xml.XmlNodeType.Element, XML_ELEMENT_DESC, null);
                    elemDesc.InnerText = sDesc;
                    newInvoiceLine.AppendChild(elemDesc);
                }
                if (!string.IsNullOrEmpty(sQuantity))
                {
                    System.Xml.XmlNode elemQty = doc.CreateNode(System.Xml.XmlNodeType.Element, XML_ELEMENT_QUANTITY, null);
                    elemQty.InnerText = sQuantity;
                    newInvoiceLine.AppendChild(elemQty);
                }
                if (!string.IsNullOrEmpty(sUOM))
                {
                    System.Xml.XmlNode elemUOM = doc.CreateNode(System.Xml.XmlNodeType.Element, XML_ELEMENT_UOM, null);
                    elemUOM.InnerText = sUOM;
                    newInvoiceLine.AppendChild(elemUOM);
                }
                // ItemTypes is only read when a rate is present (&& stops early), but then
                // sItemName must be a key or the indexer throws. Sales tax and sales tax group
                // lines get no Rate or RatePercent element.
                if (!string.IsNullOrEmpty(sRate) && ItemTypes[sItemName] != ITEMTYPE_SALESTAX && ItemTypes[sItemName] != ITEMTYPE_SALESTAXGROUP)
                {
                    System.Xml.XmlNode elemRate = doc.CreateNode(System.Xml.XmlNodeType.Element, XML_ELEMENT_RATE, null);
                    elemRate.InnerText = sRate;
                    newInvoiceLine.AppendChild(elemRate);
                }
                if (!string.IsNullOrEmpty(sRatePercent) && ItemTypes[sItemName] != ITEMTYPE_SALESTAX && ItemTypes[sItemName] != ITEMTYPE_SALESTAXGROUP)
                {
                    System.Xml.XmlNode elemRatePercent = doc.CreateNode(System.Xml.XmlNodeType.Element, XML_ELEMENT_RATE_PERCENT, null);
                    elemRatePercent.InnerText = sRatePercent;
                    newInvoiceLine.AppendChild(elemRatePercent);
                }
                if (!string.IsNullOrEmpty(sOther1))
                {
                    System.Xml.XmlNode elemOther1 = doc.CreateNode(System.Xml.XmlNodeType.Element, XML_ELEMENT_OTHER_1, null);
                    elemOther1.InnerText = sOther1;
                    newInvoiceLine.AppendChild(elemOther1);
                }
                if (!string.IsNullOrEmpty(sOther2))
                {
                    System.Xml.XmlNode elemOther2 = doc.CreateNode(System.Xml.XmlNodeType.Element, XML_ELEMENT_OTHER_2, null);
                    elemOther2.InnerText = sOther2;
                    newInvoiceLine.AppendChild(elemOther2);
                }
                // ClassRef is written when either its ListID or its FullName exists, and holds
                // whichever of the two are present.
                if (!string.IsNullOrEmpty(sClassRef) || !string.IsNullOrEmpty(sClassFullName))
                {
                    System.Xml.XmlNode elemClassRef = doc.CreateNode(System.Xml.XmlNodeType.Element, XML_ELEMENT_CLASSREF, null);
                    if (!string.IsNullOrEmpty(sClassRef))
                    {
                        System.Xml.XmlNode elemClassRefListID = doc.CreateNode(System.Xml.XmlNodeType.Element, XML_ELEMENT_LISTID, null);
                        elemClassRefListID.InnerText = sClassRef;
                        elemClassRef.AppendChild(elemClassRefListID);
                    }
                    if (!string.IsNullOrEmpty(sClassFullName))
                    {
                        System.Xml.XmlNode elemClassFullName = doc.CreateNode(System.Xml.XmlNodeType.Element, XML_ELEMENT_FULLNAME, null);
                        elemClassFullName.InnerText = sClassFullName;
                        elemClassRef.AppendChild(elemClassFullName);
                    }
                    newInvoiceLine.AppendChild(elemClassRef);
                }
                if (!string.IsNullOrEmpty(sSalesTaxCodeRef) || !string.IsNullOrEmpty(sSalesTaxCodeRefFullName))
                {
                    System.Xml.XmlNode elemSalesTaxCodeRef = doc.CreateNode(System.Xml.XmlNodeType.Element, XML_ELEMENT_SALESTAXCODEREF, null);
                    if (!string.IsNullOrEmpty(sSalesTaxCodeRef))
                    {
                        System.Xml.XmlNode elemSalesTaxCodeRefListID = doc.CreateNode(System.Xml.XmlNodeType.Element, XML_ELEMENT_LISTID, null);
                        elemSalesTaxCodeRefListID.InnerText = sSalesTaxCodeRef;
                        elemSalesTaxCodeRef.AppendChild(elemSalesTaxCodeRefListID);
                    }
                    if (!string.IsNullOrEmpty(sSalesTaxCodeRefFullName))
                    {
                        System.Xml.XmlNode elemSalesTaxCodeRefFullName = doc.CreateNode(System.Xml.XmlNodeType.Element, XML_ELEMENT_FULLNAME, null);
                        elemSalesTaxCodeRefFullName.InnerText = sSalesTaxCodeRefFullName;
                        elemSalesTaxCodeRef.AppendChild(elemSalesTaxCodeRefFullName);
                    }
                    newInvoiceLine.AppendChild(elemSalesTaxCodeRef);
                }
                // LinkToTxn pairs the caller's transaction ID with this line's TxnLineID, and it
                // is only added when the sales order line has a TxnLineID.
                if (!string.IsNullOrEmpty(sTxnLineID))
                {
                    System.Xml.XmlNode elemLinkToTxn = doc.CreateNode(System.Xml.XmlNodeType.Element, XML_ELEMENT_LINKTOTXN, null);

                    System.Xml.XmlNode elemTxnID = doc.CreateNode(System.Xml.XmlNodeType.Element, "TxnID", null);
                    System.Xml.XmlNode elemTxnLineID = doc.CreateNode(System.Xml.XmlNodeType.Element, XML_ELEMENT_TXNLINEID, null);

                    elemTxnID.InnerText = sTxnID;
                    elemTxnLineID.InnerText = sTxnLineID;

                    elemLinkToTxn.AppendChild(elemTxnID);
                    elemLinkToTxn.AppendChild(elemTxnLineID);
                    newInvoiceLine.AppendChild(elemLinkToTxn);
                }
                // Each DataExt entry becomes its own element holding whichever of OwnerID,
                // DataExtName and DataExtValue are non-empty; an entry with all three empty still
                // adds an empty DataExt element.
                if (nDataExtCount > 0)
                {
                    for (int i = 0; i < nDataExtCount; i++)
                    {
                        IDataExtRet dataExtRet = orderLine.SalesOrderLineRet.DataExtRetList.GetAt(i);
                        if (dataExtRet != null)
                        {
                            System.Xml.XmlNode elemDataExt = doc.CreateNode(System.Xml.XmlNodeType.Element, XML_ELEMENT_DATAEXT, null);

                            if (!string.IsNullOrEmpty(dataExtRet.OwnerID.GetValue()))
                            {
                                System.Xml.XmlNode elemOwnerID = doc.CreateNode(System.Xml.XmlNodeType.Element, "OwnerID", null);
                                elemOwnerID.InnerText = dataExtRet.OwnerID.GetValue();
                                elemDataExt.AppendChild(elemOwnerID);
                            }

                            if (!string.IsNullOrEmpty(dataExtRet.DataExtName.GetValue()))
                            {
                                System.Xml.XmlNode elemDataExtName = doc.CreateNode(System.Xml.XmlNodeType.Element, "DataExtName", null);
                                elemDataExtName.InnerText = dataExtRet.DataExtName.GetValue();
                                elemDataExt.AppendChild(elemDataExtName);
                            }

                            if (!string.IsNullOrEmpty(dataExtRet.DataExtValue.GetValue()))
                            {
                                System.Xml.XmlNode elemDataExtValue = doc.CreateNode(System.Xml.XmlNodeType.Element, "DataExtValue", null);
                                elemDataExtValue.InnerText = dataExtRet.DataExtValue.GetValue();
                                elemDataExt.AppendChild(elemDataExtValue);
                            }
                            newInvoiceLine.AppendChild(elemDataExt);
                        }
                    }
                }
                // The line is appended as the last child of the first InvoiceAdd element that the
                // XPath finds.
                InvoiceAdd.AppendChild(newInvoiceLine);
            }
            return newInvoiceLine;
        }

        /// <summary>
        /// Reads the purchase order sTxnID and links each of its lines to the bill line for the
        /// same item in doc. It then rebuilds the bill's item lines or links the whole bill, and
        /// returns the edited document as a string. It throws when the purchase order is fully
        /// received or manually closed.
        /// </summary>
        private string LinkBillToPurchaseOrder(string sTxnID, XmlDocument doc, string sPriceVerification)
        {
            ArrayList txnLines = new ArrayList();

            LogTrace(MSG_LOG_PURCHASEORDER_RETRIEVE_DETAIL);
            // _PurchaseOrderTxnIds is replaced with a list holding only sTxnID before
            // DoPurchaseOrderQuery runs, since that call takes no ID argument.
            _PurchaseOrderTxnIds = new List<string>();
            _PurchaseOrderTxnIds.Add(sTxnID);

            // Only the first response from the query is used; any further responses are ignored.
            IMsgSetResponse msgRs = DoPurchaseOrderQuery(false).FirstOrDefault();

            IResponse response1 = this.GetResponse(msgRs);

            if (this.ResponseHasDetail(response1))
            {
                IPurchaseOrderRetList purchaseOrderRet = (IPurchaseOrderRetList)(response1.Detail);
                if (purchaseOrderRet != null)
                {
                    for (int i = 0; i < purchaseOrderRet.Count; i++)
                    {
                        //need to check if fully received or is fully closed
                        IPurchaseOrderRet rec = purchaseOrderRet.GetAt(i);
                        // Both checks run before any line is linked, so a received or closed
                        // purchase order leaves doc unchanged and ends the call with an exception.
                        if (rec.IsFullyReceived.GetValue())
                        {
                            LogTrace(MSG_LOG_PURCHASEORDER_FULLYRECEIVED);
                            throw new Exception(MSG_LOG_PURCHASEORDER_FULLYRECEIVED);
                        }
                        if (rec.IsManuallyClosed.GetValue())
                        {
                            LogTrace(MSG_LOG_PURCHASEORDER_MANUALLYCLOSED);
                            throw new Exception(MSG_LOG_PURCHASEORDER_MANUALLYCLOSED);
                        }

                        if (rec.ORPurchaseOrderLineRetList != null)
                        {
                            LogTrace(string.Format(MSG_LOG_PURCHASEORDER_LINE_COUNT, rec.ORPurchaseOrderLineRetList.Count.ToString()));
                            for (int j = 0; j < rec.ORPurchaseOrderLineRetList.Count; j++)
                            {
                                string sTxnLineID = string.Empty;
                                string sItemName = string.Empty;
                                double dPOPRice = 0;
                                bool bIsItemGroup = false;
                                IORPurchaseOrderLineRet purchLineItem = rec.ORPurchaseOrderLineRetList.GetAt(j);

                                if (purchLineItem != null)
                                {
                                    // Group lines give the TxnLineID and the ItemGroupRef name.
                                    // Plain lines also give the rate, which later goes to the
                                    // price check; dPOPRice stays 0 for group lines.
                                    if (purchLineItem.ortype == ENORPurchaseOrderLineRet.orpolrPurchaseOrderLineGroupRet)
                                    {
                                        sTxnLineID = purchLineItem.PurchaseOrderLineGroupRet.TxnLineID.GetValue();
                                        if (purchLineItem.PurchaseOrderLineGroupRet.ItemGroupRef != null && purchLineItem.PurchaseOrderLineGroupRet.ItemGroupRef.FullName != null)
                                        {
                                            sItemName = purchLineItem.PurchaseOrderLineGroupRet.ItemGroupRef.FullName.GetValue();
                                        }

                                        bIsItemGroup = true;
                                    }
                                    else if (purchLineItem.ortype == ENORPurchaseOrderLineRet.orpolrPurchaseOrderLineRet)
                                    {
                                        sTxnLineID = purchLineItem.PurchaseOrderLineRet.TxnLineID.GetValue();
                                        if (purchLineItem.PurchaseOrderLineRet.ItemRef != null)
                                        {
                                            if (purchLineItem.PurchaseOrderLineRet.ItemRef.FullName != null)
                                            {
                                                sItemName = purchLineItem.PurchaseOrderLineRet.ItemRef.FullName.GetValue();
                                            }
                                            if (purchLineItem.PurchaseOrderLineRet.Rate != null)
                                            {
                                                dPOPRice = double.Parse(purchLineItem.PurchaseOrderLineRet.Rate.GetValue().ToString());
                                            }
                                        }
                                        bIsItemGroup = false;
                                    }

                                    LogTrace(string.Format(MSG_LOG_PURCHASEORDER_LINE_DETAIL, (j + 1).ToString(), sTxnID, sTxnLineID, sItemName));
                                    LogTrace(string.Format(MSG_LOG_PURCHASEORDER_BILLLINE_LINK, (j + 1).ToString()));

                                    XmlNode bilLine = null;
                                    // A line of any other kind gets no LinkLineItem call, so
                                    // bilLine stays null and the failure message is logged for it.
                                    if (purchLineItem.ortype == ENORPurchaseOrderLineRet.orpolrPurchaseOrderLineGroupRet)
                                    {
                                        bilLine = LinkLineItem(doc, XML_ELEMENT_ITEMGROUPLINEADD, sTxnID, sTxnLineID, sItemName, bIsItemGroup, DOCUMENTTYPE_BILL_DISPLAY, dPOPRice, sPriceVerification);
                                    }
                                    else if (purchLineItem.ortype == ENORPurchaseOrderLineRet.orpolrPurchaseOrderLineRet)
                                    {
                                        bilLine = LinkLineItem(doc, XML_ELEMENT_ITEMLINEADD, sTxnID, sTxnLineID, sItemName, bIsItemGroup, DOCUMENTTYPE_BILL_DISPLAY, dPOPRice, sPriceVerification);
                                    }

                                    if (bilLine != null)
                                    {
                                        LogTrace(string.Format(MSG_LOG_PURCHASEORDER_BILLLINE_LINK_SUCCESS, j + 1));
                                        // txnLines keeps the clones in purchase-order line order,
                                        // and ReorderLineItems writes them back in that order.
                                        txnLines.Add(bilLine);
                                    }
                                    else
                                    {
                                        LogTrace(string.Format(MSG_LOG_PURCHASEORDER_BILLLINE_LINK_FAILURE, j + 1));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            //only rearange line items if there were lines linked
            if (ValidLineLinks(doc))
            {
                // Without group lines, the bill's ItemLineAdd elements are replaced by the linked
                // clones only, and unlinked lines drop out. With group lines, every line is
                // removed and the whole bill is linked to the purchase order instead.
                if (!ValidContainGroupItems(doc))
                {
                    //remove all the item lines that are not linked to the purchase order
                    ReorderLineItems(doc, XML_ELEMENT_BILLADD, XML_ELEMENT_ITEMLINEADD, txnLines);
                }
                else
                {
                    //just make the bill a full bill exactly as the PO  
                    FullBillPO(doc, sTxnID);
                }
            }

            // The document is returned even when nothing was linked, in which case it holds only
            // the LinkToTxn elements that LinkLineItem added.
            return doc.OuterXml;
        }

        /// <summary>
        /// Finds every line under sTxnLineRootNode whose item name matches sItemName, ignoring
        /// case, and sets its LinkToTxn to sTxnID/sTxnLineID. Returns a clone of the last matching
        /// line (on a bill, with the quantities of all of them), or null if none match.
        /// </summary>
        private XmlNode LinkLineItem(XmlDocument doc, string sTxnLineRootNode, string sTxnID, string sTxnLineID, string sItemName, bool bIsGroup, string sTransactionType, double dQBPOPrice, string sPriceVerification)
        {
            // txnLineNode holds the clone of the latest matching line; it stays null when no line
            // matches.
            XmlNode txnLineNode = null;
            bool bLinkedLine = false,
                bLinkToTxnNotExist = false,
                bTxnIDNotExist = false,
                bTxnLineIDNotExist = false;
            foreach (XmlNode eltLine in doc.SelectNodes((string.Format("//{0}", sTxnLineRootNode))))
            {
                XmlNode lineItemNode = null;
                if (bIsGroup)
                {
                    lineItemNode = eltLine.SelectSingleNode(XML_ELEMENT_ITEMGROUPREF);
                }
                else
                {
                    lineItemNode = eltLine.SelectSingleNode(XML_ELEMENT_ITEMREF);
                }
                XmlNode linkToTxnNode = eltLine.SelectSingleNode(XML_ELEMENT_LINKTOTXN);
                // Every line of this kind that lacks LinkToTxn gets an empty one, even a line
                // whose item does not match, so the document changes even when nothing is linked.
                if (linkToTxnNode == null)
                {
                    bLinkToTxnNotExist = true;
                    linkToTxnNode = eltLine.OwnerDocument.CreateElement(XML_ELEMENT_LINKTOTXN);
                    eltLine.AppendChild(linkToTxnNode);
                }

                if (lineItemNode != null && linkToTxnNode != null)
                {
                    string sLineItemName = lineItemNode.SelectSingleNode(XML_ELEMENT_FULLNAME).InnerText;
                    // Both names are upper-cased before comparing, so "widget" matches "WIDGET".
                    if (sLineItemName.ToUpper() == sItemName.ToUpper())
                    {
                        bLinkedLine = true;

                        LogTrace(string.Format(MSG_LOG_LINE_ASSOCIATION_FOUND, sItemName, sLineItemName));

                        XmlNode txnIDNode = linkToTxnNode.SelectSingleNode("TxnID");
                        if (txnIDNode != null) //update the txnid
                        {
                            txnIDNode.InnerText = sTxnID;
                        }
                        else //create a new txn node
                        {
                            txnIDNode = eltLine.OwnerDocument.CreateElement("TxnID");
                            linkToTxnNode.AppendChild(txnIDNode);
                            txnIDNode.InnerText = sTxnID;

                            bTxnIDNotExist = true;
                        }

                        XmlNode txnLineIDNode = linkToTxnNode.SelectSingleNode(XML_ELEMENT_TXNLINEID);
                        if (txnLineIDNode != null)
                        {
                            txnLineIDNode.InnerText = sTxnLineID;
                        }
                        else
                        {
                            txnLineIDNode = eltLine.OwnerDocument.CreateElement(XML_ELEMENT_TXNLINEID);
                            linkToTxnNode.AppendChild(txnLineIDNode);
                            txnLineIDNode.InnerText = sTxnLineID;

                            bTxnLineIDNotExist = true;
                        }

                        // Removing ItemRef before the clone is taken below means the returned copy
                        // carries no ItemRef, only its LinkToTxn.
                        if (!bIsGroup)
                        {
                            //remove the itemRef node
                            eltLine.RemoveChild(lineItemNode);
                        }

                        // Price checks only run for bills. A plain line with a Cost element is
                        // compared against the purchase order rate; for a group line, the warning
                        // is only shown when EDI pricing is chosen.
                        if (sTransactionType == DOCUMENTTYPE_BILL_DISPLAY)
                        {
                            //check if needed to display warning message
                            if (!bIsGroup)
                            {
                                //check if the line in the PO has the same price as the the item->cost from the vpg set up
                                if (eltLine.SelectSingleNode(string.Format("{0}", XML_ELEMENT_COST)) != null)
                                {
                                    XmlNode BillCostNode = eltLine.SelectSingleNode(string.Format("{0}", XML_ELEMENT_COST));
                                    // Cost is parsed with InvariantCulture, so it must use '.' as
                                    // the decimal point.
                                    CheckPOPriceVerification(BillCostNode, dQBPOPrice, double.Parse(BillCostNode.InnerText, CultureInfo.InvariantCulture), sItemName, sPriceVerification);
                                }
                            }
                            else
                            {
                                //only if user selects to use EDI price then we need to show the warning
                                if (sPriceVerification.Equals(PRICE_VER_EDI_PRICE))
                                    ShowWarningMessageForGroupItem(doc, DOCUMENTTYPE_BILL_DISPLAY);
                            }
                        }

                        // A clone is returned because ReorderLineItems removes the original lines
                        // from the document before putting these copies back. Only this last clone
                        // is put back, so on a bill it also carries the quantity of an earlier line
                        // of the same item.
                        XmlNode xEarlierQty = sTransactionType == DOCUMENTTYPE_BILL_DISPLAY ? txnLineNode?.SelectSingleNode(XML_ELEMENT_QUANTITY) : null;
                        txnLineNode = eltLine.Clone();
                        XmlNode xQty = txnLineNode.SelectSingleNode(XML_ELEMENT_QUANTITY);
                        // Worked example: bill lines for the same item with quantities 2, 3 and 4
                        // give clones of 2, then 5, then 9, and the last one (9) is returned.
                        if (xEarlierQty != null && xQty != null)
                        {
                            xQty.InnerText = (decimal.Parse(xEarlierQty.InnerText, CultureInfo.InvariantCulture) + decimal.Parse(xQty.InnerText, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
                        }
                    }
                }
            }

            // Each of these messages is logged at most once per call, after all lines have been
            // seen.
            if (!bLinkedLine)
            {
                LogTrace(string.Format(MSG_LOG_LINE_ASSOCIATION_NOTFOUND, sItemName));
            }
            // This flag is set if any line of this kind lacked LinkToTxn, not only a matching one.
            if (bLinkToTxnNotExist)
            {
                LogTrace(MSG_LOG_LINKTOTXN_NOTFOUND);
            }
            if (bTxnIDNotExist)
            {
                LogTrace(MSG_LOG_TXNID_NOTFOUND);
            }
            if (bTxnLineIDNotExist)
            {
                LogTrace(MSG_LOG_TXNLINEID_NOTFOUND);
            }
            return txnLineNode;
        }

        /// <summary>
        /// Removes every sTxnLineRootNode element anywhere in the document, then appends Lines in
        /// their given order, and after them any additional items, as the last children of the
        /// first sTxnAddRootNode. The nodes being appended must belong to doc.
        /// </summary>
        private void ReorderLineItems(XmlDocument doc, string sTxnAddRootNode, string sTxnLineRootNode, ArrayList Lines, List<XmlNode> listAdditionalItems = null)
        {
            LogTrace(MSG_LOG_LINE_REORDER);
            //remove all the old item lines from the xml tree
            foreach (XmlNode eltLine in doc.SelectNodes((string.Format("//{0}", sTxnLineRootNode))))
            {
                eltLine.ParentNode.RemoveChild(eltLine);
            }

            //append all the original lines to the end of the document, which is just before </Invoice> - makes it valid
            XmlNode txnAdd = doc.SelectSingleNode(string.Format("//{0}", sTxnAddRootNode));
            // When no add element is found, the old lines are still removed and nothing is put
            // back.
            if (txnAdd != null)
            {
                for (int j = 0; j < Lines.Count; j++)
                {
                    txnAdd.AppendChild((XmlNode)Lines[j]);
                }

                if (listAdditionalItems != null && listAdditionalItems.Count > 0)
                {
                    foreach (XmlNode additionalItem in listAdditionalItems)
                    {
                        txnAdd.AppendChild(additionalItem);
                    }
                }
            }
        }

        /// <summary>
        /// Like ReorderLineItems, but each additional item follows the line whose
        /// LinkToTxn/TxnLineID is its dictionary key, and items under the "InventoryItem" key go at
        /// the very end. Example: Lines L1 ("A") and L2 ("B") with {"A": [X], "InventoryItem": [Y]}
        /// give L1, X, L2, Y.
        /// </summary>
        private void ReorderLineItemsForAddNonInventoryItems(XmlDocument doc, string sTxnAddRootNode, string sTxnLineRootNode, ArrayList Lines, Dictionary<string, List<XmlNode>> dicAdditionalItems = null)
        {
            LogTrace("ReorderLineItemsForAddNonInventoryItems() Started");
            LogTrace(MSG_LOG_LINE_REORDER);
            //remove all the old item lines from the xml tree
            foreach (XmlNode eltSubtotalLine in doc.SelectNodes((string.Format("//{0}//{1}", sTxnLineRootNode, sTxnLineRootNode))))
            {
                // Lines nested inside another line element of the same name are removed first; the
                // second loop then removes the rest.
                eltSubtotalLine.ParentNode.RemoveChild(eltSubtotalLine);
            }
            foreach (XmlNode eltLine in doc.SelectNodes((string.Format("//{0}", sTxnLineRootNode))))
            {
                eltLine.ParentNode.RemoveChild(eltLine);
            }

            //append all the original lines to the end of the document, which is just before </Invoice> - makes it valid
            XmlNode txnAdd = doc.SelectSingleNode(string.Format("//{0}", sTxnAddRootNode));
            string txnLineID = string.Empty;
            //If there is any additional items then change the order of the elements
            if (txnAdd != null)
            {
                for (int j = 0; j < Lines.Count; j++)
                {
                    txnAdd.AppendChild((XmlNode)Lines[j]);
                    // Every entry in Lines must hold LinkToTxn/TxnLineID, or SelectSingleNode
                    // returns null and reading InnerText throws.
                    txnLineID = ((XmlNode)Lines[j]).SelectSingleNode(string.Format("{0}/{1}", XML_ELEMENT_LINKTOTXN, XML_ELEMENT_TXNLINEID)).InnerText;
                    if (dicAdditionalItems != null && dicAdditionalItems.ContainsKey(txnLineID))
                    {
                        foreach (XmlNode additionalItem in dicAdditionalItems[txnLineID])
                        {
                            txnAdd.AppendChild(additionalItem);
                        }
                    }
                }
                //For Non Inventory item added, Need to add at the end of the invoice line items
                //Since there is no reference to Invoice line items
                if (dicAdditionalItems != null && dicAdditionalItems.ContainsKey("InventoryItem"))
                {
                    // These items are matched to no invoice line, so they are appended after all
                    // the others.
                    foreach (XmlNode NoninventoryItem in dicAdditionalItems["InventoryItem"])
                    {
                        txnAdd.AppendChild(NoninventoryItem);
                    }
                }
            }
            LogTrace("ReorderLineItemsForAddNonInventoryItems() Ended");
        }

        /// <summary>
        /// Drops every invoice line and group line and links the whole invoice to sales order
        /// sTxnID through a LinkToTxnID element.
        /// </summary>
        private void FullInovicedSO(XmlDocument doc, string sTxnID)
        {
            LogTrace(MSG_LOG_FULL_INVOICED_SO);

            //remove all the invoice lines 
            foreach (XmlNode eltLine in doc.SelectNodes((string.Format("//{0}", XML_ELEMENT_INVOICELINEADD))))
            {
                eltLine.ParentNode.RemoveChild(eltLine);
            }
            foreach (XmlNode eltLine in doc.SelectNodes((string.Format("//{0}", XML_ELEMENT_INVOICELINEGROUPADD))))
            {
                eltLine.ParentNode.RemoveChild(eltLine);
            }

            //link to the original linkToTxnID element or add a LinkToTxn element to the InvoiceAdd section
            XmlNodeList linkToTxn = doc.GetElementsByTagName("LinkToTxnID");
            // When no LinkToTxnID exists, one is added to each InvoiceAdd; otherwise only the
            // first existing one is overwritten.
            if (linkToTxn.Count == 0)
            {
                foreach (XmlNode n in doc.SelectNodes((string.Format("//{0}", XML_ELEMENT_INVOICEADD))))
                {
                    XmlElement at1 = doc.CreateElement("LinkToTxnID");
                    at1.InnerText = sTxnID;

                    // The element goes just after the first child. If InvoiceAdd has no children,
                    // the reference node is null and InsertAfter puts it first.
                    n.InsertAfter(at1, n.FirstChild);
                }
            }
            else
            {
                linkToTxn.Item(0).InnerText = sTxnID;
            }
        }

        /// <summary>
        /// The bill version of FullInovicedSO: removes every ItemLineAdd and ItemGroupLineAdd, then
        /// adds a LinkToTxnID to each BillAdd or overwrites the first existing one.
        /// </summary>
        private void FullBillPO(XmlDocument doc, string sTxnID)
        {
            LogTrace(MSG_LOG_FULL_BILLED_PO);

            //remove all the Billed lines 
            foreach (XmlNode eltLine in doc.SelectNodes((string.Format("//{0}", XML_ELEMENT_ITEMLINEADD))))
            {
                eltLine.ParentNode.RemoveChild(eltLine);
            }
            foreach (XmlNode eltLine in doc.SelectNodes((string.Format("//{0}", XML_ELEMENT_ITEMGROUPLINEADD))))
            {
                eltLine.ParentNode.RemoveChild(eltLine);
            }

            //link to the original linkToTxnID element or add a LinkToTxn element to the BillAdd section
            XmlNodeList linkToTxn = doc.GetElementsByTagName("LinkToTxnID");
            if (linkToTxn.Count == 0)
            {
                foreach (XmlNode n in doc.SelectNodes((string.Format("//{0}", XML_ELEMENT_BILLADD))))
                {
                    XmlElement at1 = doc.CreateElement("LinkToTxnID");
                    at1.InnerText = sTxnID;

                    n.InsertAfter(at1, n.FirstChild);
                }
            }
            else
            {
                linkToTxn.Item(0).InnerText = sTxnID;
            }
        }

        /// <summary>
        /// combine the quantities from multiple lines if they are linked to the same transaction line
        /// </summary>
        private void CombineLineQuantities(XmlDocument doc, ArrayList InvoiceLines)
        {
            LogTrace(MSG_LOG_LINE_COMBINE_QUANTITY);
            // For each line that has a Quantity, the total is taken from the InvoiceLineAdd
            // elements in doc, not from InvoiceLines. A line found in both is counted once, from
            // doc.
            for (int i = 0; i < InvoiceLines.Count; i++)
            {
                
                decimal iAmount = 0;
                string strTxnLineID = string.Empty;

                XmlNode xLine = (XmlNode)InvoiceLines[i];
                XmlNode xQty = xLine.SelectSingleNode(XML_ELEMENT_QUANTITY);
                if (xQty != null)
                {
                    //get the current line ID
                    strTxnLineID = xLine.SelectSingleNode(string.Format("{0}/{1}", XML_ELEMENT_LINKTOTXN, XML_ELEMENT_TXNLINEID)).InnerText;

                    if(xLine != null)
                    {
                        // Example: two InvoiceLineAdd elements linked to the same TxnLineID with
                        // quantities 1.5 and 2 give a total of 3.5.
                        foreach (XmlNode n in doc.SelectNodes((string.Format("//{0}", XML_ELEMENT_INVOICELINEADD))))
                        {
                            if(n.SelectSingleNode(string.Format("{0}/{1}", XML_ELEMENT_LINKTOTXN, XML_ELEMENT_TXNLINEID)) != null && 
                               n.SelectSingleNode(string.Format("{0}/{1}", XML_ELEMENT_LINKTOTXN, XML_ELEMENT_TXNLINEID)).InnerText == strTxnLineID)
                            {
                                XmlNode tnode = n.SelectSingleNode(XML_ELEMENT_QUANTITY);
                                if(tnode != null)
                                {
                                    // qbXML quantities may be fractional, such as "1.5".
                                    decimal iTemp = decimal.Parse(tnode.InnerText, CultureInfo.InvariantCulture);
                                    iAmount += iTemp;
                                }
                            }
                        }
                    }

                    // If no line in doc carries the same TxnLineID, the total stays 0 and the
                    // quantity is set to "0".
                    xQty.InnerText = iAmount.ToString(CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
