/*
 * Turns a QuickBooks query response into XML on the export writer. Invoice, purchase order, sales
 * order and credit memo records are copied unchanged into Transaction elements keyed by TxnID.
 * Item query responses are rebuilt as an ItemQueryRs element of Item entries, and in inventory
 * modes a second item-site query can add site quantities to them. The instance fields
 * _sInventoryType, _blnSplit and _lstSplitSites pick the enrichment, and the IncludeInDocument
 * flags in _inventoryItemTypes decide which item types appear. For paged results, callers pass
 * count and pages so that one ItemQueryRs wrapper spans all pages.
 */
using Interop.QBFC15;
using System;
using System.Collections.Generic;
using BrateVex.Platform.BSPPlugin;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace BrateVex.Platform.BSPQuickbooks
{
    /// <summary>
    /// The BSP Plug-In interface for the Quickbooks implementation.
    /// </summary>
    public partial class BSPQuickbooks : BSPBasePlugin
    {
        #region Export

        /// <summary>
        /// count is the 1-based page being written and pages is the total number of pages. Both
        /// default to 1, and then each ItemQueryRs is written as one complete element.
        /// </summary>
        private void WriteTransactionImportXml(XmlTextWriter writer, IMsgSetResponse msgSetResponse, int count = 1, int pages = 1)
        {
            string sNodePath = string.Empty;
            string sCurrentEntityKey = string.Empty;
            string sCurrentEntityId = string.Empty;
            // xEntity holds the rebuilt ItemQueryRs for an item response. It stays null until one
            // of the inventory branches below assigns it.
            XElement xEntity = null;

            // Copy the response for a list of the sales orders, estimates, or invoices
            IResponse currentResponse = GetResponse(msgSetResponse);

            // A response without detail is not parsed at all. Only the inventory modes then write
            // anything, as a placeholder in the final else branch.
            if (ResponseHasDetail(currentResponse))
            {

                ENResponseType responseType = (ENResponseType)currentResponse.Type.GetValue();

                // Each XPath selects the record elements under a transaction query. For items it
                // selects the ItemQueryRs element itself, so the whole item list is handled as one
                // entity.
                switch (responseType)
                {
                    case ENResponseType.rtInvoiceQueryRs:
                        sNodePath = @"//InvoiceQueryRs/InvoiceRet";
                        break;
                    case ENResponseType.rtPurchaseOrderQueryRs:
                        sNodePath = @"//PurchaseOrderQueryRs/PurchaseOrderRet";
                        break;
                    case ENResponseType.rtSalesOrderQueryRs:
                        sNodePath = @"//SalesOrderQueryRs/SalesOrderRet";
                        break;
                    case ENResponseType.rtCreditMemoQueryRs:
                        sNodePath = @"//CreditMemoQueryRs/CreditMemoRet";
                        break;
                    case ENResponseType.rtItemQueryRs:
                        sNodePath = @"//ItemQueryRs";
                        break;
                }

                // The whole message set is turned into text, trimmed and parsed again, so the
                // XPaths run against that XML and not against the COM response object.
                string sResponseXml = msgSetResponse.ToXMLString();
                var xmldoc = StringToXmlNode(TrimQuickbooksResponse(sResponseXml), string.Empty);
                foreach (XmlNode currentEntity in xmldoc.SelectNodes(sNodePath))
                {
                    // A TxnID child marks a transaction record. An ItemQueryRs has no TxnID, so
                    // item responses take the else branch.
                    XmlNode txnIdNode = currentEntity.SelectSingleNode("TxnID");
                    if (txnIdNode != null)
                    {
                        sCurrentEntityKey = txnIdNode.InnerText;
                        sCurrentEntityId = string.Empty;
                        // TransactionKey is always the TxnID, and TransactionID is the RefNumber
                        // when one exists, otherwise an empty string.
                        XmlNode refnumberNode = currentEntity.SelectSingleNode(XML_ELEMENT_REFNUMBER);

                        if (refnumberNode != null)
                        {
                            sCurrentEntityId = refnumberNode.InnerText;
                        }

                        // Each record becomes a Transaction element that wraps the record's
                        // unchanged XML. WriteRaw keeps that markup from being escaped as text.
                        writer.WriteStartElement(XML_ELEMENT_TRANSACTION);
                        writer.WriteAttributeString("TransactionKey", sCurrentEntityKey);
                        writer.WriteAttributeString("TransactionID", sCurrentEntityId);

                        // Write the raw xml for the transaction
                        writer.WriteRaw(currentEntity.OuterXml);
                        writer.WriteEndElement();
                    }
                    else
                    {
                        // Only the item query response is rebuilt. Any other record without a
                        // TxnID goes to the inner else and is not written.
                        if (responseType == ENResponseType.rtItemQueryRs)
                        {
                            //include account id element

                            var inventoryDoc = new XmlDocument();
                            // Loading the ItemQueryRs into its own document lets the code append
                            // AccountID and insert cloned items without changing xmldoc.
                            inventoryDoc.LoadXml(currentEntity.OuterXml);

                            XmlNode itemQueryRsNode = inventoryDoc.SelectSingleNode(string.Format(@"//{0}", XML_ELEMENT_ITEMQUERYRS));
                            XmlNode accountIdNode = inventoryDoc.CreateElement(XML_ELEMENT_ACCOUNTID);
                            // AccountID is fixed to ALL for every item export.
                            accountIdNode.InnerText = "ALL";
                            itemQueryRsNode.AppendChild(accountIdNode);
                            if (_sInventoryType == DOCUMENTTYPE_INVENTORY_REPORT_DISPLAY)
                            {
                                // Splitting or summing by site is used when split mode is on or
                                // when specific split sites are configured. Without either, or
                                // when the site query finds nothing, items are written without
                                // site data.
                                if (_blnSplit || _lstSplitSites.Count > 0)
                                {
                                    // GetInventorySite fills lstSite and lstInventoryNames through
                                    // ref and returns the site full names that drive the split
                                    // copies. The site query below is run with lstInventoryNames.
                                    List<string> lstFullNames = new List<string>();
                                    List<string> lstSite = new List<string>();
                                    List<string> lstInventoryNames = new List<string>();

                                    lstFullNames = GetInventorySite(_lstSplitSites, ref lstSite, ref lstInventoryNames);

                                    var response = DoItemSiteQuery(lstInventoryNames);

                                    IResponse currentResponseItem = GetResponse(response);
                                    // When the site query returns no detail, xEntity is not set on
                                    // this path, and the items are written below without site data.
                                    if (ResponseHasDetail(currentResponseItem))
                                    {
                                        string sItemSiteQueryXml = response.ToXMLString();
                                        XmlNode itemSiteQueryXml = StringToXmlNode(sItemSiteQueryXml, string.Empty);
                                        // All ItemSitesRet nodes are collected once, and the same
                                        // list is passed to ProcessSiteForInventory for every
                                        // item.
                                        List<XmlNode> lstItemSiteQuantities = itemSiteQueryXml.SelectNodes(@"//" + XML_ELEMENT_ITEMSITESRET).Cast<XmlNode>().ToList();
                                        foreach (XmlNode item in inventoryDoc.ChildNodes)
                                        {
                                            // Split mode writes one Item per item and site. The
                                            // else branch writes one Item per item, and every site
                                            // is listed on it.
                                            if (_blnSplit)
                                            {
                                                // lstItems records the FullNames already split, so
                                                // that each item name is expanded only once.
                                                List<string> lstItems = new List<string>();

                                                foreach (XmlNode inventoryItem in item.ChildNodes)
                                                {
                                                    // Only inventory and assembly items get site data.
                                                    // Other item types get no InventorySite and take the
                                                    // plain branch when the output is built.
                                                    if (inventoryItem.Name == "ItemInventoryRet" || inventoryItem.Name == "ItemInventoryAssemblyRet")
                                                    {
                                                        // Inventory items are keyed here by FullName only,
                                                        // unlike the FullName-or-Name fallback used when the
                                                        // output is built.
                                                        string strName = inventoryItem.SelectSingleNode(XML_ELEMENT_FULLNAME).InnerText;
                                                        if (!lstItems.Contains(strName))
                                                        {
                                                            // The clone is taken before any InventorySite is
                                                            // appended, so each extra copy starts from the
                                                            // unmodified item and ends up with exactly one site.
                                                            var inventoryItemClone = inventoryItem.Clone();

                                                            itemSiteQueryXml.SelectNodes(string.Format(@"//{0}/{1}/{2}[text()={3}]", XML_ELEMENT_ITEMSITESRET, inventoryItem.Name == "ItemInventoryRet" ? XML_ELEMENT_ITEMINVENTORYSITEREF : XML_ELEMENT_ITEMINVENTORYASSEMBLYREF, XML_ELEMENT_FULLNAME, ToXPathLiteral(strName)));
                                                            int i = 1;
                                                            List<string> lstFN = new List<string>();
                                                            lstFN.AddRange(lstFullNames);
                                                            foreach (var lstItem in lstFN)
                                                            {
                                                                // The first site goes on the original item, and each
                                                                // further site gets its own copy. With sites A, B
                                                                // and C the order becomes original(A), C, B, because
                                                                // each InsertAfter puts the newest copy straight
                                                                // after the original.
                                                                if (i == 1)
                                                                {
                                                                    XmlNode newElem = inventoryItem.OwnerDocument.CreateNode(XmlNodeType.Element, "InventorySite", null);
                                                                    inventoryItem.AppendChild(newElem);
                                                                    newElem.InnerText = lstItem;
                                                                }
                                                                else
                                                                {
                                                                    XmlNode inventoryItemClone1 = inventoryItemClone.Clone();
                                                                    XmlNode newElem = inventoryItemClone1.OwnerDocument.CreateNode(XmlNodeType.Element, "InventorySite", null);
                                                                    inventoryItemClone1.AppendChild(newElem);
                                                                    newElem.InnerText = lstItem;
                                                                    inventoryItem.ParentNode.InsertAfter(inventoryItemClone1, inventoryItem);
                                                                }
                                                                i++;
                                                            }

                                                            // The copies inserted above are siblings with the
                                                            // same FullName. Recording the name here stops them
                                                            // from being split again if the loop reaches them.
                                                            lstItems.Add(strName);
                                                        }
                                                    }
                                                }

                                                // Each child of ItemQueryRs is named by its
                                                // FullName, or by its Name when FullName is missing
                                                // or empty. It is paired with its InventorySite text
                                                // and kept only if its element name is in
                                                // _inventoryItemTypes with IncludeInDocument set.
                                                // Unknown types are dropped.
                                                xEntity = new XElement(XML_ELEMENT_ITEMQUERYRS, inventoryDoc.ChildNodes[0].ChildNodes.Cast<XmlNode>().ToList().Select(i => new { i, sItemFullName = string.IsNullOrEmpty(i.SelectSingleNode(XML_ELEMENT_FULLNAME)?.InnerText)
                                                    ? i.SelectSingleNode(XML_ELEMENT_NAME)?.InnerText
                                                    : i.SelectSingleNode(XML_ELEMENT_FULLNAME)?.InnerText })
                                                    .Select(e => new {e, sSite = e.i.SelectSingleNode("InventorySite")?.InnerText })
                                                    .Where(e => _inventoryItemTypes.ContainsKey(e.e.i.Name) ? _inventoryItemTypes[e.e.i.Name].IncludeInDocument : false)
                                                    .Select(e =>
                                                    {

                                                        // An item with a site becomes an Item whose
                                                        // Warehouse is the site text before the first
                                                        // semicolon and whose content comes from
                                                        // ProcessSiteForInventory in per-site mode. An item
                                                        // without a site embeds its original XML.
                                                        return e.sSite != null ? new XElement(XML_ELEMENT_ITEM, new XAttribute("ItemType", e.e.i.Name)
                                                            , new XAttribute(XML_ELEMENT_NAME, e.e.sItemFullName)
                                                            , new XAttribute("Warehouse", e.sSite.Split(';')[0])
                                                            , new XElement(XElement.Parse(ProcessSiteForInventory(e.e.i, lstItemSiteQuantities, e.e.sItemFullName, e.sSite, "", null)))) :
                                                        new XElement(XML_ELEMENT_ITEM, new XAttribute("ItemType", e.e.i.Name)
                                                            , new XAttribute(XML_ELEMENT_NAME, e.e.sItemFullName)
                                                            , new XElement(XElement.Parse(e.e.i.OuterXml)));
                                                    }));
                                            }
                                            else
                                            {
                                                // In the sum branch, every inventory item gets one
                                                // InventorySite that holds all of lstSite joined by
                                                // commas. For example, sites East and West give
                                                // East,West.
                                                foreach (XmlNode inventoryItem in item.ChildNodes)
                                                {
                                                    if (inventoryItem.Name == "ItemInventoryRet" || inventoryItem.Name == "ItemInventoryAssemblyRet")
                                                    {
                                                        string strName = inventoryItem.SelectSingleNode(XML_ELEMENT_FULLNAME).InnerText;

                                                        itemSiteQueryXml.SelectNodes(string.Format(@"//{0}/{1}/{2}[text()={3}]", XML_ELEMENT_ITEMSITESRET, inventoryItem.Name == "ItemInventoryRet" ? XML_ELEMENT_ITEMINVENTORYSITEREF : XML_ELEMENT_ITEMINVENTORYASSEMBLYREF, XML_ELEMENT_FULLNAME, ToXPathLiteral(strName)));
                                                        string newElemText = string.Join(",", lstSite);
                                                        XmlNode newElem = inventoryItem.OwnerDocument.CreateNode(XmlNodeType.Element, "InventorySite", null);
                                                        inventoryItem.AppendChild(newElem);
                                                        newElem.InnerText = newElemText;
                                                    }
                                                }
                                                // The filter and naming rules are the same as in
                                                // split mode. Only the Warehouse value and the
                                                // ProcessSiteForInventory arguments differ.
                                                xEntity = new XElement(XML_ELEMENT_ITEMQUERYRS, inventoryDoc.ChildNodes[0].ChildNodes.Cast<XmlNode>().ToList().Select(i => new { i, sItemFullName = string.IsNullOrEmpty(i.SelectSingleNode(XML_ELEMENT_FULLNAME)?.InnerText)
                                                    ? i.SelectSingleNode(XML_ELEMENT_NAME)?.InnerText
                                                    : i.SelectSingleNode(XML_ELEMENT_FULLNAME)?.InnerText })
                                                    .Select(e => new { e, sSite = e.i.SelectSingleNode("InventorySite")?.InnerText })
                                                    .Where(e => _inventoryItemTypes.ContainsKey(e.e.i.Name) ? _inventoryItemTypes[e.e.i.Name].IncludeInDocument : false)
                                                    .Select(e =>
                                                    {

                                                        // Warehouse holds the whole comma-joined list.
                                                        // ProcessSiteForInventory gets the SUM option and
                                                        // lstSite, not an empty option and null.
                                                        return e.sSite != null ? new XElement(XML_ELEMENT_ITEM, new XAttribute("ItemType", e.e.i.Name)
                                                            , new XAttribute(XML_ELEMENT_NAME, e.e.sItemFullName)
                                                            , new XAttribute("Warehouse", e.sSite)
                                                            , new XElement(XElement.Parse(ProcessSiteForInventory(e.e.i, lstItemSiteQuantities, e.e.sItemFullName, e.sSite, "SUM", lstSite)))) :
                                                        new XElement(XML_ELEMENT_ITEM, new XAttribute("ItemType", e.e.i.Name)
                                                            , new XAttribute(XML_ELEMENT_NAME, e.e.sItemFullName)
                                                            , new XElement(XElement.Parse(e.e.i.OuterXml)));
                                                    }));
                                            }
                                        }

                                    }
                                }
                                // This fallback embeds the original XML of every included item
                                // with no Warehouse attribute and no call to
                                // ProcessSiteForInventory.
                                if (xEntity == null)
                                {
                                    xEntity = new XElement(XML_ELEMENT_ITEMQUERYRS, inventoryDoc.ChildNodes[0].ChildNodes.Cast<XmlNode>().ToList().Select(i => new { i, sItemFullName = string.IsNullOrEmpty(i.SelectSingleNode(XML_ELEMENT_FULLNAME)?.InnerText)
                                                    ? i.SelectSingleNode(XML_ELEMENT_NAME)?.InnerText
                                                    : i.SelectSingleNode(XML_ELEMENT_FULLNAME)?.InnerText })
                                                    .Where(e => _inventoryItemTypes.ContainsKey(e.i.Name) ? _inventoryItemTypes[e.i.Name].IncludeInDocument : false)
                                                    .Select(e =>
                                                    {
                                                        return new XElement(XML_ELEMENT_ITEM, new XAttribute("ItemType", e.i.Name)
                                                            , new XAttribute(XML_ELEMENT_NAME, e.sItemFullName)
                                                            , new XElement(XElement.Parse(e.i.OuterXml)));
                                                    }));
                                }
                            }
                            // Catalog mode builds its site list from every site that
                            // CheckAnyInventorySiteExisting returns, and does not use the split
                            // settings.
                            if (_sInventoryType == "Catalog")
                            {
                                List<XmlNode> lstInventoryNames = new List<XmlNode>();
                                CheckAnyInventorySiteExisting(ref lstInventoryNames);
                                string sItem = XML_ELEMENT_LISTID;

                                var lstSite = new List<string>();
                                List<string> lstSiteBins = new List<string>();
                                foreach (XmlNode lstitem in lstInventoryNames)
                                {
                                    // ListIDs go to the item-site query. lstSiteBins keeps each
                                    // site as Name;ParentFullName, or Name; when there is no
                                    // parent, so Bin1 under Main gives Bin1;Main.
                                    lstSite.Add(lstitem.SelectSingleNode(sItem).InnerText.ToString().Trim());
                                    if (lstitem.SelectSingleNode(@"ParentSiteRef") != null)
                                    {
                                        lstSiteBins.Add(lstitem.SelectSingleNode(XML_ELEMENT_NAME).InnerText.ToString().Trim() + ";" + lstitem.SelectSingleNode(@"ParentSiteRef").SelectSingleNode(XML_ELEMENT_FULLNAME).InnerText.ToString());
                                    }
                                    else
                                    {
                                        lstSiteBins.Add(lstitem.SelectSingleNode(XML_ELEMENT_NAME).InnerText.ToString().Trim() + ";");
                                    }
                                }

                                var response = DoItemSiteQuery(lstSite);

                                IResponse currentResponseItem = GetResponse(response);
                                // With site detail, inventory and assembly items go through
                                // ProcessSiteForCatalog with the bin list. Other included types
                                // keep their original XML.
                                if (ResponseHasDetail(currentResponseItem))
                                {
                                    string sItemSiteQueryXml = response.ToXMLString();
                                    XmlNode itemSiteQueryXml = StringToXmlNode(sItemSiteQueryXml, string.Empty);
                                    List<XmlNode> lstItemSiteQuantities = itemSiteQueryXml.SelectNodes(@"//" + XML_ELEMENT_ITEMSITESRET).Cast<XmlNode>().ToList();
                                    xEntity = new XElement(XML_ELEMENT_ITEMQUERYRS, inventoryDoc.ChildNodes[0].ChildNodes.Cast<XmlNode>().ToList().Select(i => new { i, sItemFullName = string.IsNullOrEmpty(i.SelectSingleNode(XML_ELEMENT_FULLNAME)?.InnerText)
                                                        ? i.SelectSingleNode(XML_ELEMENT_NAME)?.InnerText
                                                        : i.SelectSingleNode(XML_ELEMENT_FULLNAME)?.InnerText })
                                                        .Where(e => _inventoryItemTypes.ContainsKey(e.i.Name) ? _inventoryItemTypes[e.i.Name].IncludeInDocument : false)
                                                        .Select(e =>
                                                        {
                                                            return IsInventory(e.i.Name) ? new XElement(XML_ELEMENT_ITEM, new XAttribute("ItemType", e.i.Name)
                                                                , new XAttribute(XML_ELEMENT_NAME, e.sItemFullName)
                                                                , new XElement(XElement.Parse(ProcessSiteForCatalog(e.i, lstItemSiteQuantities, e.sItemFullName, string.Empty, lstSiteBins))))
                                                            : new XElement(XML_ELEMENT_ITEM, new XAttribute("ItemType", e.i.Name)
                                                                , new XAttribute(XML_ELEMENT_NAME, e.sItemFullName)
                                                                , new XElement(XElement.Parse(e.i.OuterXml)));
                                                        }));
                                }
                                else
                                {
                                    // Without site detail, catalog items are written like the
                                    // report fallback: every included item keeps its original XML.
                                    LogTrace("Inventory Sites are not available");
                                    xEntity = new XElement(XML_ELEMENT_ITEMQUERYRS, inventoryDoc.ChildNodes[0].ChildNodes.Cast<XmlNode>().ToList().Select(i => new { i, sItemFullName = string.IsNullOrEmpty(i.SelectSingleNode(XML_ELEMENT_FULLNAME)?.InnerText)
                                       ? i.SelectSingleNode(XML_ELEMENT_NAME)?.InnerText
                                       : i.SelectSingleNode(XML_ELEMENT_FULLNAME)?.InnerText })
                                                     .Where(e => _inventoryItemTypes.ContainsKey(e.i.Name) ? _inventoryItemTypes[e.i.Name].IncludeInDocument : false)
                                                     .Select(e =>
                                                     {
                                                         return new XElement(XML_ELEMENT_ITEM, new XAttribute("ItemType", e.i.Name)
                                                             , new XAttribute(XML_ELEMENT_NAME, e.sItemFullName)
                                                             , new XElement(XElement.Parse(e.i.OuterXml)));
                                                     }));
                                }
                            }

                            // A single page writes the whole ItemQueryRs element, tags included.
                            if (pages == 1)
                            {
                                xEntity.WriteTo(writer);
                            }
                            else
                            {
                                // In a multi-page result only page one opens the wrapper, and
                                // every page writes just the children of xEntity. Three pages
                                // therefore give one ItemQueryRs that holds the items from all
                                // three.
                                if (count == 1)
                                {
                                    writer.WriteStartElement(XML_ELEMENT_ITEMQUERYRS);
                                }
                                // MoveToContent puts the reader on the root element, so
                                // ReadInnerXml returns its children without the ItemQueryRs tags.
                                var xmlReader = xEntity.CreateReader();
                                xmlReader.MoveToContent();
                                writer.WriteRaw(xmlReader.ReadInnerXml());

                            }
                            // When the mode is not single-file, the ItemQueryRs opened on the first
                            // of several pages is closed after the last one.
                            if (base.ProcessingMode != ImportProcessingMode.ProcessSingleFile && pages > 1 && count == pages)
                            {
                                writer.WriteEndElement();
                            }
                        }
                        else
                        {
                            // A transaction record without a TxnID writes nothing and only clears
                            // the current key.
                            sCurrentEntityKey = string.Empty;
                        }
                    }
                }
            }
            else if (_sInventoryType == DOCUMENTTYPE_INVENTORY_REPORT_DISPLAY || _sInventoryType == "Catalog")
            {
                // Without detail, the inventory modes still write a stub that holds only AccountID
                // ALL. The stub is named Catalog in catalog mode and ItemQueryRs otherwise.
                writer.WriteStartElement(_sInventoryType == "Catalog" ? _sInventoryType : XML_ELEMENT_ITEMQUERYRS);
                writer.WriteElementString(XML_ELEMENT_ACCOUNTID, "ALL");
                writer.WriteEndElement();
            }
        }

        #endregion Export

        #region Export Interface

        /// <summary>
        /// Returns true only for ItemInventoryRet and ItemInventoryAssemblyRet. In catalog mode
        /// these are the item elements sent to ProcessSiteForCatalog.
        /// </summary>
        private bool IsInventory(string name)
        {
            bool inventorySite = false;
           
            if (name == "ItemInventoryRet" || name == "ItemInventoryAssemblyRet")
            {
                inventorySite = true;
            }
          
            return inventorySite;
        }
        #endregion Export Interface
    }
}
