/*
 * Holds QuickBooks plugin helpers for three jobs: building an invoice query, reading
 * inventory-site query results, and reshaping response XML so that custom-field entries become
 * plain named elements. The site methods follow the same steps. Each calls DoInventorySiteQuery,
 * checks the response with GetResponse and ResponseHasDetail, parses the ToXMLString output
 * through StringToXmlNode, and keeps only sites whose IsActive text is exactly "true". The
 * configured list in _sSites is decoded with HTMLDeCode, split on semicolons, stripped of blank
 * entries and compared in upper case. UDF_XmlModifier and its catalog variant copy a node into
 * LINQ to XML, rewrite UDF_NODE elements pass by pass until no DataExtRet remains, and load the
 * result into a new XmlDocument.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Threading;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;

using BrateVex.Platform.BSPPlugin;

namespace BrateVex.Platform.BSPQuickbooks
{
    public partial class BSPQuickbooks : BSPBasePlugin
    {
        /// <summary>
        /// Numbering starts at 1, so default(TransactionMode), which is 0, matches no named member.
        /// </summary>
        public enum TransactionMode
        {
            None = 1,
            List = 2,
            Import = 3,
            Export = 4
        }

        /// <summary>
        /// Filters invoices by one customer full name, asks for linked transactions, and limits
        /// each returned InvoiceRet to TxnID, the ref-number element and LinkedTxn.
        /// </summary>
        void BuildInvoiceQueryRq(Interop.QBFC15.IMsgSetRequest requestMsgSet, string SONo, string CustomerFullName)
        {
            Interop.QBFC15.IInvoiceQuery iQuery = requestMsgSet.AppendInvoiceQueryRq();
            iQuery.ORInvoiceQuery.InvoiceFilter.EntityFilter.OREntityFilter.FullNameList.Add(CustomerFullName);
            iQuery.IncludeLinkedTxns.SetValue(true);
            iQuery.IncludeRetElementList.Add("TxnID");
            iQuery.IncludeRetElementList.Add(XML_ELEMENT_REFNUMBER);
            iQuery.IncludeRetElementList.Add("LinkedTxn");
        }

        /// <summary>
        /// Finds the first InvoiceRet in document order whose PONumber text equals PONo exactly,
        /// then climbs back to that invoice's TxnID. Returns an empty string when nothing matches.
        /// PONo goes through ToXPathLiteral before it is placed in the expression.
        /// </summary>
        string FindExsitedInvoiceID(System.Xml.XmlDocument resXML, string PONo)
        {
            XmlNode node = resXML.SelectSingleNode("//InvoiceRet/PONumber[text() = " + ToXPathLiteral(PONo) + "]/ancestor::InvoiceRet/TxnID");
            string InvoiceID = "";
            if (node != null)
            {
                InvoiceID = node.InnerText;
            }
            return InvoiceID;
        }

        string GetItemSiteInfo(List<string> lstSite)
        {
            string lstSiteString = string.Empty;

            Interop.QBFC15.IMsgSetResponse responseMsgSet = DoItemSiteQuery(lstSite);
            Interop.QBFC15.IResponse response = GetResponse(responseMsgSet);

            if (ResponseHasDetail(response))
            {
                string result = responseMsgSet.ToXMLString();
            }

            return lstSiteString;
        }

        /// <summary>
        /// Builds one "name;parent" string per active site, for example "East;Main", or "East;"
        /// when the site has no ParentSiteRef. It also appends the name and ListID to the two ref
        /// lists in the same order, so index i refers to the same site in all three lists. The ref
        /// lists are appended to, never cleared, so callers must pass lists that already exist.
        /// </summary>
        List<string> GetInventorySite(List<string> lstSite, ref List<string> lstSiteName, ref List<string> lstSiteID)
        {
            List<string> lstSiteString = new List<string>();

            Interop.QBFC15.IMsgSetResponse responseMsgSet = DoInventorySiteQuery(lstSite);
            Interop.QBFC15.IResponse response = GetResponse(responseMsgSet);

            if (ResponseHasDetail(response))
            {
                string result = responseMsgSet.ToXMLString();

                foreach (System.Xml.XmlNode nSiteRet in StringToXmlNode(result, string.Empty).SelectNodes(string.Format("//{0}", XML_ELEMENT_INVENTORYSITESRET)))
                {
                    // Every InventorySiteRet needs IsActive, Name and ListID children, or the
                    // InnerText access throws. Any IsActive text other than lowercase "true" skips
                    // the site.
                    if (nSiteRet.SelectSingleNode(XML_ELEMENT_ISACTIVE).InnerText.ToString() == "true")
                    {
                        lstSiteName.Add(nSiteRet.SelectSingleNode(XML_ELEMENT_NAME).InnerText.ToString().Trim());
                        lstSiteID.Add(nSiteRet.SelectSingleNode(XML_ELEMENT_LISTID).InnerText.ToString().Trim());

                        if (nSiteRet.SelectSingleNode("ParentSiteRef") != null)
                        {
                            // The site name is trimmed but the parent full name is not.
                            lstSiteString.Add(nSiteRet.SelectSingleNode(XML_ELEMENT_NAME).InnerText.ToString().Trim() + ";" + nSiteRet.SelectSingleNode("ParentSiteRef").SelectSingleNode(XML_ELEMENT_FULLNAME).InnerText.ToString());
                        }
                        else
                        {
                            lstSiteString.Add(nSiteRet.SelectSingleNode(XML_ELEMENT_NAME).InnerText.ToString().Trim() + ";");
                        }
                    }
                }
            }
            return lstSiteString;
        }

        /// <summary>
        /// Runs only when splitting by site or when a site list is configured. The empty filter
        /// list fetches every site. A response with no detail is treated as site support being
        /// unavailable and throws.
        /// </summary>
        void ValidateInventorySite()
        {
            if (_bSplitSite || !string.IsNullOrEmpty(_sSites))
            {
                List<string> lstInventorySite = new List<string>();
                
                Interop.QBFC15.IMsgSetResponse responseMsgSet = DoInventorySiteQuery(new List<string>());
                Interop.QBFC15.IResponse response = GetResponse(responseMsgSet);

                if (ResponseHasDetail(response))
                {
                    string result = responseMsgSet.ToXMLString();

                    foreach (System.Xml.XmlNode nSiteRet in StringToXmlNode(result, string.Empty).SelectNodes(string.Format("//{0}", XML_ELEMENT_INVENTORYSITESRET)))
                    {
                        if (nSiteRet.SelectSingleNode(XML_ELEMENT_ISACTIVE).InnerText.ToString() == "true")
                        {
                            lstInventorySite.Add(nSiteRet.SelectSingleNode(XML_ELEMENT_NAME).InnerText.ToString().Trim().ToUpper());
                        }
                    }
                }
                else
                {
                    //No result found, then the multiple inventory site support probably isn't enabled.
                    throw new Exception(MSG_ERROR_INVENTORY_SITE_NOT_AVAILABLE);
                }

                //validate the input engine parameter if it is specified
                if (!string.IsNullOrEmpty(_sSites))
                {
                    // Blank entries are dropped here but kept entries are not trimmed. Trimming
                    // and upper-casing happen at comparison, so "east; ;Main" checks "EAST" and
                    // "MAIN" against the active names.
                    string[] lstSpecifiedSite = HTMLDeCode(_sSites).Split(';').Where(e => !string.IsNullOrEmpty(e.Trim())).Select(e => e).ToArray();
                    
                    foreach (string sSite in lstSpecifiedSite)
                    {
                        if (!lstInventorySite.Contains(sSite.Trim().ToUpper()))
                        {
                            // The first unknown entry stops validation, and its trimmed text goes
                            // into the message.
                            throw new Exception(string.Format(MSG_ERROR_INVALID_SITE, sSite.Trim()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the names of active sites, narrowed to the configured list when that list has at
        /// least one non-blank entry. lstXmlSites is replaced with the matching XmlNodes. When the
        /// response has no detail, an empty list comes back and lstXmlSites is left untouched.
        /// </summary>
        List<string> CheckAnyInventorySiteExisting(ref List<System.Xml.XmlNode> lstXmlSites)
        {
            List<string> lstValidSite = new List<string>();

            Interop.QBFC15.IMsgSetResponse responseMsgSet = DoInventorySiteQuery(new List<string>());
            Interop.QBFC15.IResponse response = GetResponse(responseMsgSet);

            if (ResponseHasDetail(response))
            {
                string result = responseMsgSet.ToXMLString();

                XmlNodeList SiteRets = StringToXmlNode(result, string.Empty).SelectNodes(string.Format("//{0}", XML_ELEMENT_INVENTORYSITESRET));

                // A list made only of separators or spaces, such as "; ;", counts as unspecified
                // and falls through to the all-active branch.
                if (!string.IsNullOrEmpty(_sSites) && HTMLDeCode(_sSites)?.Split(';')?.Where(e => !string.IsNullOrEmpty(e.Trim())).Select(e => e.Trim())?.ToList()?.Count > 0)//input engine specified the sites 
                {
                    List<string> lstSpecifiedSites = HTMLDeCode(_sSites).Split(';').Where(e => !string.IsNullOrEmpty(e.Trim())).Select(e => e.Trim().ToUpper()).ToList();

                    // Names come back exactly as QuickBooks stored them, while matching against
                    // the trimmed configured entries ignores case.
                    lstValidSite = SiteRets.Cast<XmlNode>().Where(s => s.SelectSingleNode(XML_ELEMENT_ISACTIVE).InnerText == "true").Select(s => s.SelectSingleNode(XML_ELEMENT_NAME).InnerText).Where(s => lstSpecifiedSites.Contains(s.ToUpper())).ToList();
                    lstXmlSites = SiteRets.Cast<XmlNode>().Where(s => lstSpecifiedSites.Contains(s.SelectSingleNode(XML_ELEMENT_NAME).InnerText.ToUpper()) && s.SelectSingleNode(XML_ELEMENT_ISACTIVE).InnerText == "true").ToList();
                }
                else//input engine does not specify the sites then select all active items
                {
                    lstValidSite = SiteRets.Cast<XmlNode>().Where(s => (s.SelectSingleNode(XML_ELEMENT_ISACTIVE).InnerText == "true")).Select(s => s.SelectSingleNode(XML_ELEMENT_NAME).InnerText).ToList();
                    lstXmlSites = SiteRets.Cast<XmlNode>().Where(s => (s.SelectSingleNode(XML_ELEMENT_ISACTIVE).InnerText == "true")).ToList();
                }
            }
            return lstValidSite;
        }

        /// <summary>
        /// Returns xmldoc.FirstChild, taken from a document loaded straight from the element's
        /// reader.
        /// </summary>
        static XmlNode UDF_XmlModifier(XmlNode xResponseXml)
        {
            //write xml to xDocument
            XDocument xDoc = new XDocument();
            using (XmlWriter xWriter = xDoc.CreateWriter())
                xResponseXml.WriteTo(xWriter);

            //Get xElement
            XElement x = xDoc.Root;
            xDoc = null;

            // Each pass makes one rewrite, and XMLContains serializes and reparses the whole tree,
            // so the work grows with fields times document size.
            while (XMLContains(x, "//DataExtRet"))
                UDF_XmlModifier_Recursion(x);

            //write xml to xmldoc
            XmlReader xReader = x.CreateReader();
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.Load(xReader);
            xReader = null;

            return xmldoc.FirstChild;
        }

        /// <summary>
        /// Walks children depth-first. At the first UDF_NODE it replaces that element with one
        /// named "UDF_" plus DataExtName, cleaned and upper-cased, holding the DataExtValue text.
        /// For example, "Ship Via" with value "UPS" becomes UDF_SHIP_VIA containing "UPS". It then
        /// returns true up the chain.
        /// </summary>
        static bool UDF_XmlModifier_Recursion(XElement Node)
        {
            string sName, sValue;
            bool bContinue = false;

            foreach (XElement xml in Node.Elements())
            {
                if (xml.Name == UDF_NODE)
                {
                    sValue = xml.Element("DataExtValue").Value;

                    // Hack #1 - Added prefix UDF_
                    sName = "UDF_" + xml.Element("DataExtName").Value;

                    //Hack - Strip illegal xml name characters (e.g. _x003A_)
                    sName = StripIllegalXmlNameChars(sName).ToUpper();

                    //Convert UDF to xml element
                    xml.ReplaceWith(new XElement(sName, sValue));

                    bContinue = true;
                }
                else if (xml.HasElements)
                    bContinue = UDF_XmlModifier_Recursion(xml);

                // Stopping at once matters because the element being enumerated has just been
                // replaced.
                if (bContinue)
                    break;
            }

            return bContinue;
        }

        static bool XMLContains(XElement XML, string sXPath)
        {
            bool bContains = false;

            //Check if QBFC result contains any userdefined fields
            XmlDocument xmlResultConverter = new XmlDocument();
            xmlResultConverter.Load(new StringReader(XML.ToString()));

            if (xmlResultConverter.DocumentElement.SelectSingleNode(sXPath) != null)
                bContains = true;

            return bContains;
        }

        /// <summary>
        /// Spaces become underscores, EncodeName escapes the other invalid characters as _xHHHH_
        /// sequences, and the regex deletes those escapes and any colons, so "A/B" ends up "AB".
        /// </summary>
        static string StripIllegalXmlNameChars(string sName)
        {
            Regex rgx = new Regex("_x[0-9A-F]{4}_|:");

            sName = sName.Replace(" ", "_");
            sName = XmlConvert.EncodeName(sName);
            sName = rgx.Replace(sName, "");

            return sName;
        }

        /// <summary>
        /// Same round trip as UDF_XmlModifier, but each pass uses the catalog rewrite.
        /// </summary>
        static XmlNode UDF_XmlModifier_Catalog(XmlNode xResponseXml)
        {
            //write xml to xDocument
            XDocument xDoc = new XDocument();
            using (XmlWriter xWriter = xDoc.CreateWriter())
                xResponseXml.WriteTo(xWriter);

            //Get xElement
            XElement x = xDoc.Root;
            xDoc = null;

            while (XMLContains(x, "//DataExtRet"))
                UDF_XmlModifier_Recursion_Catalog(x);

            //write xml to xmldoc
            XmlReader xReader = x.CreateReader();
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.Load(xReader);
            xReader = null;

            return xmldoc.FirstChild;
        }

        /// <summary>
        /// At the first node holding UDF_NODE children, this gathers all of them into one new UDF
        /// element. That element starts with a copy of the node's full-name element, or its name
        /// element when no full-name element exists, followed by one element per field with the
        /// cleaned, upper-cased DataExtName and no prefix. Fields "Region"/"West" and "Tier"/"Gold"
        /// become REGION and TIER children.
        /// </summary>
        static bool UDF_XmlModifier_Recursion_Catalog(XElement Node)
        {
            string sName, sValue;
            bool bContinue = false;

            foreach (XElement xml in Node.Elements())
            {
                if (xml.Name == UDF_NODE)
                {
                    IEnumerable<XElement> xChilds =
                            from child in Node.Elements()
                            where child.Name == UDF_NODE
                            select child;

                    // The siblings are copied into a list so that removing them below does not
                    // disturb the query.
                    List<XElement> xChildElement = xChilds.ToList();

                    XElement xName =
                            (from child in Node.Elements()
                             where child.Name == XML_ELEMENT_FULLNAME
                             select child).Cast<XElement>().ToList().FirstOrDefault();

                    if (xName == null)
                    {
                        xName =
                                (from child in Node.Elements()
                                 where child.Name == XML_ELEMENT_NAME
                                 select child).Cast<XElement>().ToList().FirstOrDefault();
                    }

                    XElement xUDF = new XElement("UDF", "");
                    // The node must have a full-name or name child; otherwise xName is null and
                    // this line throws.
                    XElement xNewName = new XElement(XML_ELEMENT_FULLNAME, xName.Value);

                    xUDF.Add(xNewName);

                    foreach (XElement child in xChildElement)
                    {
                        sValue = child.Element("DataExtValue").Value;
                        sName = child.Element("DataExtName").Value;

                        //Hack - Strip illegal xml name characters (e.g. _x003A_)
                        sName = StripIllegalXmlNameChars(sName).ToUpper();

                        child.Remove();

                        xUDF.Add(new XElement(sName, sValue));
                    }

                    Node.Add(xUDF);

                    // Leaves the loop because children of Node have just been removed and UDF
                    // appended during its enumeration. bContinue stays false on this path.
                    break;
                }
                else if (xml.HasElements)
                    bContinue = UDF_XmlModifier_Recursion_Catalog(xml);
            }

            return bContinue;
        }

        /// <summary>
        /// Splits on spaces and title-cases each piece with the current thread's culture, joining
        /// them with no separator, so "ship via" becomes "ShipVia". Empty pieces from doubled
        /// spaces add nothing.
        /// </summary>
        static string processing(string str)
        {
            string[] strArray = str.Split(" ".ToCharArray());
            string strRes = string.Empty;

            foreach (string item in strArray)
                strRes += Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(item);

            return strRes;
        }

        /// <summary>
        /// Throws when sHTML is null. &amp;amp; is decoded after the other entities, so
        /// "&amp;amp;lt;" becomes "&amp;lt;" rather than "&lt;".
        /// </summary>
        public static string HTMLDeCode(string sHTML)
        {
            if (sHTML.Length == 0)
                return "";
            return sHTML.Replace("&lt;", "<")
                        .Replace("&gt;", ">")
                        .Replace("&#39;", "'")
                        .Replace("&nbsp;", " ")
                        .Replace("&quot;", "\"")
                        .Replace("&amp;", "&")
                        .Replace("<br />", "\n");
        }

        /// <summary>
        /// Casts lazily. An element that is not a T throws InvalidCastException only when
        /// enumeration reaches it.
        /// </summary>
        public static IEnumerable<T> Shim<T>(IEnumerable enumerable)
        {
            foreach (var current in enumerable)
            {
                yield return (T)current;
            }
        }

    }
}
