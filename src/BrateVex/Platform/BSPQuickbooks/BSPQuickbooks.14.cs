/*
 * Turns inventory rows returned from QuickBooks through QBFC into the item XML that the plugin
 * reports, and writes result attributes and status elements for posted transactions. The two site
 * methods match per-site quantity rows to one item by its full name and its site, then return the
 * item element as XML text with site quantities or totals appended.
 * BuildInventoryReportXmlBySettings streams a whole item document, with WriteShallowNode copying
 * one node at a time, and keeps, wraps or drops each item according to _inventoryItemTypes before
 * reloading the result into the same XmlDocument. WriteTransactionIdentifiers and
 * WriteReceivePaymentMessages add attributes or status elements to an XmlTextWriter that the
 * caller has already opened.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using Interop.QBFC15;
using BrateVex.Pub.Log;
using BrateVex.Platform.BSPPlugin;
using BrateVex.Pub.Integration;

namespace BrateVex.Platform.BSPQuickbooks
{
    public partial class BSPQuickbooks : BSPBasePlugin
    {
        /// <summary>
        /// Returns element i rebuilt as XML text with QuantityOnHand, QuantityOnOrder and
        /// QuantityOnSalesOrder appended after its existing children; attributes of i are not
        /// carried over, because only InnerXml is copied. sSite is read as "name;site". A row
        /// matches when its InventorySiteRef is the name, or when the part after ':' in its
        /// InventorySiteLocationRef is the name and its InventorySiteRef is the site. For example,
        /// "Bin1;Main" matches a row with location "Main:Bin1" at site "Main". In SUM mode, the
        /// rows at the sites in lstSite are added up instead.
        /// </summary>
        private string ProcessSiteForInventory(XmlNode i, List<XmlNode> lstItemSiteQuantities, 
            string sItemFullName, string sSite, string mode = "", List<string> lstSite = default(List<string>))
        {
            string sOutput = string.Empty;
            string sQuantityOnHand = string.Empty;
            string sQuantityOnPurchaseOrders = string.Empty;
            string sQuantityOnSalesOrders = string.Empty;

            if (mode != "SUM")
            {
                // This changes the caller's node in place, so the InventorySite text in the
                // returned XML is the first part of sSite.
                i.SelectSingleNode("InventorySite").InnerText = sSite.Split(';')[0];
                // A missing or empty QuantityOnHand becomes "0" before filtering. Only the first
                // matching row counts, and if no row matches, FirstOrDefault gives null.
                sQuantityOnHand = lstItemSiteQuantities.Select(iSQ => new { iSQ, qtyOnHand = string.IsNullOrEmpty(iSQ.SelectSingleNode("QuantityOnHand")?.InnerText) ? "0" : iSQ.SelectSingleNode("QuantityOnHand")?.InnerText })
                    .Where(e => e.iSQ.SelectSingleNode(i.Name.Replace(XML_ELEMENT_RET, "Ref") + "/FullName")?.InnerText == sItemFullName &&
                        (e.iSQ.SelectSingleNode("InventorySiteRef/FullName")?.InnerText == sSite.Split(';')[0] ||
                            e.iSQ.SelectSingleNode("InventorySiteLocationRef/FullName")?.InnerText.Split(':')[1] == sSite.Split(';')[0] &&
                            e.iSQ.SelectSingleNode("InventorySiteRef/FullName")?.InnerText == sSite.Split(';')[1]))
                    .Select(e => e.qtyOnHand).FirstOrDefault();
            }
            else
            {
                // In SUM mode, QuantityOnHand is added up over every row for this item whose
                // InventorySiteRef is in lstSite. For example, rows of 5 and 3.5 at two listed
                // sites give "8.5". A row without QuantityOnHand counts as 0.
                sQuantityOnHand = lstItemSiteQuantities.Where(iSQ =>
                    iSQ.SelectSingleNode(i.Name.Replace(XML_ELEMENT_RET, "Ref") + "/FullName")?.InnerText == sItemFullName &&
                    lstSite.Contains(iSQ.SelectSingleNode("InventorySiteRef/FullName")?.InnerText))
                    .GroupBy(iSQ => iSQ.SelectSingleNode(i.Name.Replace(XML_ELEMENT_RET, "Ref") + "/FullName")?.InnerText)
                    .Select(g => g.Sum(p => decimal.Parse(string.IsNullOrEmpty(p.SelectSingleNode("QuantityOnHand")?.InnerText) ? "0" : p.SelectSingleNode("QuantityOnHand").InnerText, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture)).FirstOrDefault();
            }

            // Null or empty becomes 0, so an item with no row at this site still gets
            // <QuantityOnHand>0</QuantityOnHand>.
            string sQuantityOnHandNode = string.Format("<QuantityOnHand>{0}</QuantityOnHand>", string.IsNullOrEmpty(sQuantityOnHand) ? "0" : sQuantityOnHand);

            if (mode != "SUM")
            {
                // Same first-match rule as for on-hand stock; the purchase-order figure is written
                // out as QuantityOnOrder.
                sQuantityOnPurchaseOrders = lstItemSiteQuantities.Select(iSQ => new { iSQ, qtyOnSO = string.IsNullOrEmpty(iSQ.SelectSingleNode("QuantityOnPurchaseOrders")?.InnerText) ? "0" : iSQ.SelectSingleNode("QuantityOnPurchaseOrders")?.InnerText })
                    .Where(e => e.iSQ.SelectSingleNode(i.Name.Replace(XML_ELEMENT_RET, "Ref") + "/FullName")?.InnerText == sItemFullName &&
                        (e.iSQ.SelectSingleNode("InventorySiteRef/FullName")?.InnerText == sSite.Split(';')[0] ||
                            e.iSQ.SelectSingleNode("InventorySiteLocationRef/FullName")?.InnerText.Split(':')[1] == sSite.Split(';')[0] &&
                            e.iSQ.SelectSingleNode("InventorySiteRef/FullName")?.InnerText == sSite.Split(';')[1]))
                    .Select(e => e.qtyOnSO).FirstOrDefault();
            }
            else
            {
                // A row without QuantityOnPurchaseOrders adds 0. Values are parsed with the
                // invariant culture, so "2.5" reads as two and a half on any machine locale.
                sQuantityOnPurchaseOrders = lstItemSiteQuantities.Where(iSQ => 
                    iSQ.SelectSingleNode(i.Name.Replace(XML_ELEMENT_RET, "Ref") + "/FullName")?.InnerText == sItemFullName &&
                    lstSite.Contains(iSQ.SelectSingleNode("InventorySiteRef/FullName")?.InnerText))
                    .GroupBy(iSQ => iSQ.SelectSingleNode(i.Name.Replace(XML_ELEMENT_RET, "Ref") + "/FullName")?.InnerText)
                    .Select(g => g.Sum(p => decimal.Parse(p.SelectSingleNode("QuantityOnPurchaseOrders") == null ? "0" : p.SelectSingleNode("QuantityOnPurchaseOrders").InnerText, CultureInfo.InvariantCulture))
                    .ToString(CultureInfo.InvariantCulture)).FirstOrDefault();
            }

            // If no row matched, the node carries 0.
            string sQuantityOnOrderNode = string.Format("<QuantityOnOrder>{0}</QuantityOnOrder>", string.IsNullOrEmpty(sQuantityOnPurchaseOrders) ? "0" : sQuantityOnPurchaseOrders);
            if (mode != "SUM")
            {
                // Same first-match rule, taking the sales-order figure for the site.
                sQuantityOnSalesOrders = lstItemSiteQuantities.Select(iSQ => new { iSQ, qtyOnPO = string.IsNullOrEmpty(iSQ.SelectSingleNode("QuantityOnSalesOrders")?.InnerText) ? "0" : iSQ.SelectSingleNode("QuantityOnSalesOrders")?.InnerText })
                    .Where(e => e.iSQ.SelectSingleNode(i.Name.Replace(XML_ELEMENT_RET, "Ref") + "/FullName")?.InnerText == sItemFullName &&
                        (e.iSQ.SelectSingleNode("InventorySiteRef/FullName")?.InnerText == sSite.Split(';')[0] ||
                            e.iSQ.SelectSingleNode("InventorySiteLocationRef/FullName")?.InnerText.Split(':')[1] == sSite.Split(';')[0] &&
                            e.iSQ.SelectSingleNode("InventorySiteRef/FullName")?.InnerText == sSite.Split(';')[1]))
                    .Select(e => e.qtyOnPO).FirstOrDefault();
            }
            else
            {
                // A row without QuantityOnSalesOrders adds 0 to the sum for the listed sites.
                sQuantityOnSalesOrders = lstItemSiteQuantities.Where(iSQ => 
                    iSQ.SelectSingleNode(i.Name.Replace(XML_ELEMENT_RET, "Ref") + "/FullName")?.InnerText == sItemFullName  &&
                    lstSite.Contains(iSQ.SelectSingleNode("InventorySiteRef/FullName")?.InnerText))
                    .GroupBy(iSQ => iSQ.SelectSingleNode(i.Name.Replace(XML_ELEMENT_RET, "Ref") + "/FullName")?.InnerText)
                    .Select(g => g.Sum(p => decimal.Parse(p.SelectSingleNode("QuantityOnSalesOrders") == null ? "0" : p.SelectSingleNode("QuantityOnSalesOrders").InnerText, CultureInfo.InvariantCulture))
                    .ToString(CultureInfo.InvariantCulture)).FirstOrDefault();
            }

            string sQuantityOnSalesOrderNode = string.Format("<QuantityOnSalesOrder>{0}</QuantityOnSalesOrder>", string.IsNullOrEmpty(sQuantityOnSalesOrders) ? "0" : sQuantityOnSalesOrders);
            // Gives the string form, for example
            // <ItemInventoryRet>…<QuantityOnHand>5</QuantityOnHand><QuantityOnOrder>0</QuantityOnOrder><QuantityOnSalesOrder>2</QuantityOnSalesOrder></ItemInventoryRet>;
            // the caller must treat it as XML text.
            return $"<{i.Name}>{i.InnerXml + sQuantityOnHandNode + sQuantityOnOrderNode + sQuantityOnSalesOrderNode}</{i.Name}>";
        }
        /// <summary>
        /// Appends a Sites element holding one Site for each entry of lstSiteNames, each with that
        /// entry's name and quantity on hand. It also overwrites the item's own three quantity
        /// children with totals. Entries use the same "name;site" form as in
        /// ProcessSiteForInventory.
        /// </summary>
        private string ProcessSiteForCatalog(XmlNode i, List<XmlNode> lstItemSiteQuantities, string sItemFullName, string sSite, List<string> lstSiteNames)
        {
            string sOutput = string.Empty;

            // For each site the match query runs twice. The first run yields "0" when no row
            // matches or the matching row has no QuantityOnHand element. The second run takes the
            // first match's value, with empty text read as "0". Site order follows lstSiteNames.
            var itemXml = new XElement("Sites",
                lstSiteNames.Select(s => new XElement("Site",
                new XElement(XML_ELEMENT_FULLNAME, s.Split(';')[0]),
                lstItemSiteQuantities.Select(iSQ => new { iSQ, sSiteQuantity = iSQ.SelectSingleNode("QuantityOnHand")?.InnerText })
                    .Where(e => e.iSQ.SelectSingleNode(i.Name.Replace(XML_ELEMENT_RET, "Ref") + "/FullName")?.InnerText == sItemFullName &&
                        (e.iSQ.SelectSingleNode("InventorySiteRef/FullName")?.InnerText == s.Split(';')[0] ||
                            e.iSQ.SelectSingleNode("InventorySiteLocationRef/FullName")?.InnerText.Split(':')[1] == s.Split(';')[0] &&
                            e.iSQ.SelectSingleNode("InventorySiteRef/FullName")?.InnerText == s.Split(';')[1]))
                    .Select(e => e.sSiteQuantity).FirstOrDefault() == null ? new XElement("SiteQuantityOnHand", "0") :
                     new XElement("SiteQuantityOnHand", lstItemSiteQuantities.Select(iSQ => new { iSQ, sSiteQuantity = string.IsNullOrEmpty(iSQ.SelectSingleNode("QuantityOnHand")?.InnerText) ? "0" : iSQ.SelectSingleNode("QuantityOnHand")?.InnerText })
                    .Where(e => e.iSQ.SelectSingleNode(i.Name.Replace(XML_ELEMENT_RET, "Ref") + "/FullName")?.InnerText == sItemFullName &&
                        (e.iSQ.SelectSingleNode("InventorySiteRef/FullName")?.InnerText == s.Split(';')[0] ||
                            e.iSQ.SelectSingleNode("InventorySiteLocationRef/FullName")?.InnerText.Split(':')[1] == s.Split(';')[0] &&
                            e.iSQ.SelectSingleNode("InventorySiteRef/FullName")?.InnerText == s.Split(';')[1]))
                    .Select(e => e.sSiteQuantity).FirstOrDefault().ToString()))));

            string sum = string.Empty;
            string sum1 = string.Empty;
            string sum2 = string.Empty;            
            // The totals only count rows whose InventorySiteRef name plus ";" is in lstSiteNames,
            // so only entries with an empty second part, such as "Main;", add to them. For
            // example, with {"Main;","Bin1;Main"} and rows Main 5 and Annex 3, the sum is "5". It
            // is null when no row qualifies.
            sum = lstItemSiteQuantities.Where(iSQ =>
                iSQ.SelectSingleNode(i.Name.Replace(XML_ELEMENT_RET, "Ref") + "/FullName")?.InnerText == sItemFullName    &&
                lstSiteNames.Contains(iSQ.SelectSingleNode("InventorySiteRef/FullName")?.InnerText+";"))
                .GroupBy(iSQ => iSQ.SelectSingleNode(i.Name.Replace(XML_ELEMENT_RET, "Ref") + "/FullName")?.InnerText)
                .Select(g => g.Sum(p => decimal.Parse(string.IsNullOrEmpty(p.SelectSingleNode("QuantityOnHand")?.InnerText) ? "0" : p.SelectSingleNode("QuantityOnHand").InnerText, CultureInfo.InvariantCulture))
                .ToString(CultureInfo.InvariantCulture)).FirstOrDefault();

            // Purchase-order total; it goes into QuantityOnOrder below.
            sum2 = lstItemSiteQuantities.Where(iSQ =>
                iSQ.SelectSingleNode(i.Name.Replace(XML_ELEMENT_RET, "Ref") + "/FullName")?.InnerText == sItemFullName &&
                lstSiteNames.Contains(iSQ.SelectSingleNode("InventorySiteRef/FullName")?.InnerText + ";"))
                .GroupBy(iSQ => iSQ.SelectSingleNode(i.Name.Replace(XML_ELEMENT_RET, "Ref") + "/FullName")?.InnerText)
                .Select(g => g.Sum(p => decimal.Parse(p.SelectSingleNode("QuantityOnPurchaseOrders") == null ? "0" : p.SelectSingleNode("QuantityOnPurchaseOrders").InnerText, CultureInfo.InvariantCulture))
                .ToString(CultureInfo.InvariantCulture)).FirstOrDefault();

            // Sales-order total; it goes into QuantityOnSalesOrder below.
            sum1 = lstItemSiteQuantities.Where(iSQ =>
                iSQ.SelectSingleNode(i.Name.Replace(XML_ELEMENT_RET, "Ref") + "/FullName")?.InnerText == sItemFullName &&
                lstSiteNames.Contains(iSQ.SelectSingleNode("InventorySiteRef/FullName")?.InnerText + ";"))
                .GroupBy(iSQ => iSQ.SelectSingleNode(i.Name.Replace(XML_ELEMENT_RET, "Ref") + "/FullName")?.InnerText)
                .Select(g => g.Sum(p => decimal.Parse(p.SelectSingleNode("QuantityOnSalesOrders") == null ? "0" : p.SelectSingleNode("QuantityOnSalesOrders").InnerText, CultureInfo.InvariantCulture))
                .ToString(CultureInfo.InvariantCulture)).FirstOrDefault();

            // The three children must already exist in i. They are set before i.InnerXml is read
            // on the return line, so the returned text carries the new totals.
            i.SelectSingleNode("QuantityOnHand").InnerText = sum;
            i.SelectSingleNode("QuantityOnSalesOrder").InnerText = sum1;
            i.SelectSingleNode("QuantityOnOrder").InnerText = sum2;
            // The Sites XML is written without indentation; spaces inside site names stay.
            return $"<{i.Name}>{i.InnerXml + itemXml.ToString(SaveOptions.DisableFormatting)}</{i.Name}>";
        }

        /// <summary>
        /// Rewrites the document in place. Each element whose local name is a key of
        /// _inventoryItemTypes is either wrapped in a new XML_ELEMENT_ITEM element with ItemType,
        /// Name and Warehouse attributes, or dropped with its whole subtree, depending on
        /// IncludeInDocument. Every other node is copied as it stands.
        /// </summary>
        private void BuildInventoryReportXmlBySettings(XmlDocument ItemReturnXmlDoc)
        {
            // The reader works on a serialized copy, so the same XmlDocument can be reloaded at
            // the end without disturbing the read.
            StringReader sr = new StringReader(ItemReturnXmlDoc.OuterXml);

            // create stringwriter for the outer items xml
            StringWriter sw1 = new StringWriter();
            XmlWriterSettings settings1 = new XmlWriterSettings();
            settings1.Indent = true;
            // These settings are also used for each item's buffer; omitting the declaration keeps
            // "<?xml" out of the text that WriteRaw inserts mid-document.
            settings1.OmitXmlDeclaration = true;

            using (XmlReader reader = XmlReader.Create(sr))
            using (XmlWriter writer1 = XmlWriter.Create(sw1, settings1))
            {
                while (reader.Read())
                {
                    // The reader is on the start tag of a configured item type.
                    if (reader.IsStartElement() && _inventoryItemTypes.ContainsKey(reader.LocalName))
                    {
                        // found a filtered item type
                        // should this item type be included?
                        if (_inventoryItemTypes[reader.LocalName].IncludeInDocument)
                        {
                            //get the name of the current item we are processing
                            string parentItemName = reader.LocalName;
                            // the property name for the name for this item we should search for
                            string nameProperty = _inventoryItemTypes[reader.LocalName].NameProperty;

                            // init our values
                            string itemName = string.Empty;
                            // Only the first name element and the first InventorySite in an item
                            // are captured; later ones are copied as ordinary nodes.
                            string warehouseName = string.Empty;

                            // this item is included, so output it
                            bool ourLittleFinder = true;
                            // let's look for a warehouse 
                            bool warehouseFinder = true;

                            // create a stringwriter for this item
                            StringWriter sw = new StringWriter();

                            // The item's subtree is buffered separately because its name and
                            // warehouse are found inside it, and XmlWriter needs those attributes
                            // on the wrapper before any content is written.
                            using (XmlWriter writer = XmlWriter.Create(sw, settings1))
                            {
                                // read myself
                                WriteShallowNode(reader, writer);

                                // get the next, will be first property
                                while (reader.Read())
                                {
                                    // Expects the name element to hold one text node: the start
                                    // tag, the text and the end tag are copied in three steps, and
                                    // the text becomes itemName.
                                    if (ourLittleFinder && reader.IsStartElement() && reader.LocalName == nameProperty)
                                    {
                                        WriteShallowNode(reader, writer);
                                        reader.Read();
                                        WriteShallowNode(reader, writer);
                                        itemName = reader.Value;
                                        reader.Read();
                                        WriteShallowNode(reader, writer);
                                        ourLittleFinder = false;
                                    }
                                    else if (warehouseFinder && reader.IsStartElement() && reader.LocalName == "InventorySite")
                                    {
                                        // Same three-step read for the first InventorySite; its
                                        // text becomes the Warehouse attribute.
                                        WriteShallowNode(reader, writer);
                                        reader.Read();
                                        WriteShallowNode(reader, writer);
                                        warehouseName = reader.Value;
                                        reader.Read();
                                        WriteShallowNode(reader, writer);
                                        warehouseFinder = false;
                                    }
                                    else
                                    {
                                        WriteShallowNode(reader, writer);
                                        // Stops once the item's own end tag has been copied, so
                                        // the buffer holds exactly one complete element.
                                        if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == parentItemName)
                                        {
                                            break;
                                        }
                                    }
                                }
                                writer.Flush();
                            };

                            // set the start and end items
                            writer1.WriteStartElement(XML_ELEMENT_ITEM);

                            writer1.WriteAttributeString("ItemType", parentItemName);
                            writer1.WriteAttributeString("Name", itemName);
                            // The attribute is left out when there is no InventorySite or its text
                            // is empty.
                            if (!string.IsNullOrEmpty(warehouseName)) writer1.WriteAttributeString("Warehouse", warehouseName);
                            // Inserts the buffered item unchecked inside the wrapper, giving
                            // wrapper > original item element > children.
                            writer1.WriteRaw(sw.ToString());

                            writer1.WriteEndElement();
                        }
                        else
                        {
                            // get the next read if we skip this item
                            // skip this element and all sub elements
                            int curNodeDepth = reader.Depth;
                            // An empty element has no content and no end tag, so reading ahead
                            // here would consume the next sibling. For other elements, the loop
                            // reads until the depth falls back, leaving the reader on the end tag,
                            // which the outer Read then passes.
                            if (!reader.IsEmptyElement)
                            {
                                reader.Read();
                                // keep reading through the subnodes we've skipped over
                                while (reader.Depth > curNodeDepth)
                                {
                                    reader.Read();
                                }
                            }
                        }
                    }
                    else
                    {
                        // write all the other items
                        WriteShallowNode(reader, writer1);
                    }
                }
                writer1.Flush();
                // The flush above makes sure all buffered output is in sw1 before LoadXml replaces
                // the document's contents with the new tree.
                ItemReturnXmlDoc.LoadXml(sw1.ToString());
            }
        }
        /// <summary>
        /// Copies only the reader's current node, writing start and end tags as separate steps so
        /// callers can add or skip nodes between them. Node types not listed here, such as None or
        /// Attribute, write nothing.
        /// </summary>
        private static void WriteShallowNode(XmlReader reader, XmlWriter writer)
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                    writer.WriteAttributes(reader, true);
                    // No EndElement node follows an empty element, so it is closed here or the
                    // writer's nesting would be off by one.
                    if (reader.IsEmptyElement)
                        writer.WriteEndElement();
                    break;

                case XmlNodeType.Text:
                    writer.WriteString(reader.Value);
                    break;

                case XmlNodeType.Whitespace:
                case XmlNodeType.SignificantWhitespace:
                    writer.WriteWhitespace(reader.Value);
                    break;

                case XmlNodeType.CDATA:
                    writer.WriteCData(reader.Value);
                    break;

                case XmlNodeType.EntityReference:
                    writer.WriteEntityRef(reader.Name);
                    break;

                case XmlNodeType.XmlDeclaration:
                case XmlNodeType.ProcessingInstruction:
                    // An XmlDeclaration is written as the processing instruction "xml" with its
                    // original text.
                    writer.WriteProcessingInstruction(reader.Name, reader.Value);
                    break;

                case XmlNodeType.DocumentType:
                    writer.WriteDocType(reader.Name, reader.GetAttribute("PUBLIC"), reader.GetAttribute("SYSTEM"), reader.Value);
                    break;

                case XmlNodeType.Comment:
                    writer.WriteComment(reader.Value);
                    break;

                case XmlNodeType.EndElement:
                    // A full end tag keeps an explicit close even when nothing was written between
                    // the tags.
                    writer.WriteFullEndElement();
                    break;
            }
        }
        /// <summary>
        /// Adds TransactionType, TransactionKey and TransactionID attributes to the element the
        /// writer has open, so it must be called after WriteStartElement and before any content.
        /// Values come from the first TxnID and the first ref-number element anywhere in the
        /// response XML; when one is missing, its attribute is an empty string.
        /// </summary>
        private void WriteTransactionIdentifiers(XmlTextWriter writer, IMsgSetResponse msgSetResponse, ENResponseType responseType)
        {
            string sDocumentType = string.Empty;
            string sTxnID = string.Empty;
            string sRefNumber = string.Empty;

            string sMessage = msgSetResponse.ToXMLString();
            XmlNode Node = StringToXmlNode(sMessage, string.Empty);

            // "//" searches the whole document and takes the first match in document order, across
            // every response in the set.
            XmlNode txnIDElement = Node.SelectSingleNode(string.Format("//{0}", "TxnID"));
            if (txnIDElement != null) sTxnID = txnIDElement.InnerText;

            XmlNode refNumber = Node.SelectSingleNode(string.Format("//{0}", XML_ELEMENT_REFNUMBER));
            if (refNumber != null) sRefNumber = refNumber.InnerText;
            // Maps add responses to display types.
            if (responseType == ENResponseType.rtInvoiceAddRs)
            {
                sDocumentType = DOCUMENTTYPE_INVOICE_DISPLAY;
            }
            else if (responseType == ENResponseType.rtPurchaseOrderAddRs)
            {
                sDocumentType = DOCUMENTTYPE_PURCHASEORDER_DISPLAY;
            }
            else if (responseType == ENResponseType.rtSalesOrderAddRs)
            {
                sDocumentType = DOCUMENTTYPE_SALESORDER_DISPLAY;
            }
            else if (responseType == ENResponseType.rtBillAddRs)
            {
                sDocumentType = DOCUMENTTYPE_BILL_DISPLAY;
            }
            else if (responseType == ENResponseType.rtCreditMemoAddRs)
            {
                sDocumentType = DOCUMENTTYPE_CREDITMEMO_DISPLAY;
            }
            else if (responseType == ENResponseType.rtSalesReceiptAddRs)
            {
                sDocumentType = DOCUMENTTYPE_SALESRECEIPTS;
            }
            // Starts a separate chain for modify and estimate responses. The add types set above
            // match none of its branches, so their value stands. A response type not listed in
            // either chain leaves TransactionType empty.
            if (responseType == ENResponseType.rtInvoiceModRs)
            {
                sDocumentType = DOCUMENTTYPE_INVOICE_DISPLAY;
            }
            else if (responseType == ENResponseType.rtPurchaseOrderModRs)
            {
                sDocumentType = DOCUMENTTYPE_PURCHASEORDER_DISPLAY;
            }
            else if (responseType == ENResponseType.rtSalesOrderModRs)
            {
                sDocumentType = DOCUMENTTYPE_SALESORDER_DISPLAY;
            }
            else if (responseType == ENResponseType.rtBillModRs)
            {
                sDocumentType = DOCUMENTTYPE_BILL_DISPLAY;
            }
            else if (responseType == ENResponseType.rtSalesReceiptModRs)
            {
                sDocumentType = DOCUMENTTYPE_SALESRECEIPTS;
            }
            else if (responseType == ENResponseType.rtEstimateAddRs)
            {
                sDocumentType = DOCUMENTTYPE_ES;
            }
            else if (responseType == ENResponseType.rtEstimateModRs)
            {
                sDocumentType = DOCUMENTTYPE_ES;
            }

            writer.WriteAttributeString("TransactionType", sDocumentType);
            writer.WriteAttributeString("TransactionKey", sTxnID);
            writer.WriteAttributeString("TransactionID", sRefNumber);
        }
        /// <summary>
        /// Writes status elements for a receive-payment run. The blank flag wins, then
        /// bPaymentMissing, and only if neither is set are the invoice-ID lists reported. When no
        /// flag is set and both lists are blank, one error status with an empty message is still
        /// written.
        /// </summary>
        private void WriteReceivePaymentMessages(XmlTextWriter writer, string sInvoiceIds, string sInvoiceOverpaidIds)
        {

            String sMessage = string.Empty;
            // The flag messages are far shorter than 150 characters, so only long invoice-ID lists
            // can reach the warning path.
            int nMaxMessageLength = 150;

            if (blank == true)
            {
                sMessage = sMessage + "Invoice Number was not supplied\n";
            }
            else if (bPaymentMissing == true)
            {
                sMessage = sMessage + "Payment Amount not supplied.\n";
            }
            else
            {
                if (string.IsNullOrWhiteSpace(sInvoiceIds) == false)
                {
                    // Invoice_ID_Not_Found is used as a format string, with the ID list as
                    // argument {0}.
                    sMessage = sMessage + string.Format(Invoice_ID_Not_Found, sInvoiceIds) + " \n";
                }
                if (string.IsNullOrWhiteSpace(sInvoiceOverpaidIds) == false)
                {
                    sMessage = sMessage + string.Format(Invoice_ID_Overpayed, sInvoiceOverpaidIds) + "\n";
                }
            }

            // Length counts the "\n" separators too.
            if (sMessage.Length <= nMaxMessageLength)
            {
                //  Send error only if message is not longer than max Size
                writer.WriteStartElement(STATUS_NODE);
                writer.WriteAttributeString(STATUSCODE_ATTRIBUTE, "-1");
                writer.WriteAttributeString(STATUSSEVERITY_ATTRIBUTE, FRAMEWORK_STATUS_SEVERITY_ERROR);
                writer.WriteAttributeString(STATUSMESSAGE_ATTRIBUTE, sMessage);
                writer.WriteEndElement();
            }
            else
            {
                //  Send Warning if message is longer than max Size
                writer.WriteStartElement(STATUS_NODE);
                // The full text goes out as a warning, followed by a short error that points the
                // user to Integration Activity.
                writer.WriteAttributeString(STATUSCODE_ATTRIBUTE, "-1");
                writer.WriteAttributeString(STATUSSEVERITY_ATTRIBUTE, FRAMEWORK_STATUS_SEVERITY_WARNING);
                writer.WriteAttributeString(STATUSMESSAGE_ATTRIBUTE, sMessage);
                writer.WriteEndElement();

                //  Send the errors reported
                sMessage = string.Empty;
                if (string.IsNullOrWhiteSpace(sInvoiceIds) == false)
                {
                    sMessage = sMessage + "Invoice Numbers not found. Please view Integration Activity for list. \n";
                }
                if (string.IsNullOrWhiteSpace(sInvoiceOverpaidIds) == false)
                {
                    sMessage = sMessage + "You cannot pay more than the amount due for invoices. Please view Integration Activity for list.\n";
                }
                writer.WriteStartElement(STATUS_NODE);
                writer.WriteAttributeString(STATUSCODE_ATTRIBUTE, "-1");
                writer.WriteAttributeString(STATUSSEVERITY_ATTRIBUTE, FRAMEWORK_STATUS_SEVERITY_ERROR);
                writer.WriteAttributeString(STATUSMESSAGE_ATTRIBUTE, sMessage);
                writer.WriteEndElement();
            }
        }
    }
}
