// Part of the QuickBooks stand-in: a small qbXML engine over a company file. The file's root holds
// qbXML records as QuickBooks returns them (CustomerRet, ItemInventoryRet, InvoiceRet, ...); each
// request of a message set is answered from them, and changes are saved back to the file. Only the
// few derived fields the plug-in reads are kept true; the rest of QuickBooks' bookkeeping is not.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Interop.QBFC15
{
    internal partial class CompanyEngine
    {
        internal const string StatusOk = "Status OK";
        internal const string NoMatch = "A query request did not find a matching object in QuickBooks";

        private static readonly string[] ItemKinds =
        {
            "ItemService", "ItemNonInventory", "ItemOtherCharge", "ItemInventory", "ItemInventoryAssembly", "ItemFixedAsset",
            "ItemSubtotal", "ItemDiscount", "ItemPayment", "ItemSalesTax", "ItemSalesTaxGroup", "ItemGroup"
        };

        private readonly string _path;
        private XDocument _company;
        private readonly Dictionary<string, List<XElement>> _iterators = new Dictionary<string, List<XElement>>();

        internal CompanyEngine(string path)
        {
            _path = path;
            _company = XDocument.Load(path);
            _lastId = HighestId();
        }

        private XElement Root => _company.Root;

        internal XDocument Process(XDocument request)
        {
            XElement msgs = request.Root.Element("QBXMLMsgsRq");
            string onError = (string)msgs.Attribute("onError") ?? "stopOnError";
            XDocument before = onError == "rollbackOnError" ? new XDocument(_company) : null;
            XElement responses = new XElement("QBXMLMsgsRs");
            bool changed = false;

            foreach (XElement rq in msgs.Elements())
            {
                XElement rs;
                try
                {
                    rs = Handle(rq, ref changed);
                }
                catch (QBError error)
                {
                    rs = Status(rq, error.Code, "Error", error.Message);
                }
                responses.Add(rs);
                if ((string)rs.Attribute("statusSeverity") == "Error" && onError != "continueOnError")
                {
                    if (onError == "rollbackOnError")
                    {
                        _company = before;
                        changed = false;
                    }
                    break;
                }
            }

            if (changed)
            {
                _company.Save(_path);
            }
            return new XDocument(new XDeclaration("1.0", null, null), new XElement("QBXML", responses));
        }

        private XElement Handle(XElement rq, ref bool changed)
        {
            string name = rq.Name.LocalName;
            if (name == "HostQueryRq")
            {
                // The answer is the fixed HostRet stored in the company file, not the details of a
                // running QuickBooks product.
                XElement host = Root.Element("HostRet");
                return host == null ? Status(rq, 1, "Info", NoMatch) : Status(rq, 0, "Info", StatusOk, new XElement(host));
            }
            if (name.EndsWith("QueryRq"))
            {
                return Query(rq, name.Substring(0, name.Length - "QueryRq".Length));
            }
            return Change(rq, name, ref changed);
        }

        /// <summary>The response element of a request, with its status and content.</summary>
        internal static XElement Status(XElement rq, int code, string severity, string message, params object[] content)
        {
            string name = rq.Name.LocalName;
            XElement rs = new XElement(name.Substring(0, name.Length - 2) + "Rs");
            if (rq.Attribute("requestID") != null) rs.Add(new XAttribute("requestID", (string)rq.Attribute("requestID")));
            rs.Add(new XAttribute("statusCode", code), new XAttribute("statusSeverity", severity), new XAttribute("statusMessage", message));
            rs.Add(content);
            return rs;
        }

        #region Queries

        private IEnumerable<XElement> Records(string kind)
        {
            if (kind == "Item") return Root.Elements().Where(e => ItemKinds.Any(k => e.Name.LocalName == k + "Ret"));
            if (kind == "Transaction") return Root.Elements().Where(e => e.Element("TxnID") != null).Select(TransactionRet);
            return Root.Elements(kind + "Ret");
        }

        /// <summary>The reference to the customer, vendor or other name a transaction is for.</summary>
        private static XElement EntityRef(XElement txn) =>
            txn.Elements().FirstOrDefault(e => e.Name.LocalName is "CustomerRef" or "VendorRef" or "EntityRef" or "PayeeEntityRef");

        private static XElement TransactionRet(XElement txn)
        {
            XElement entity = EntityRef(txn);
            return new XElement("TransactionRet",
                new XElement("TxnType", KindOf(txn)),
                txn.Element("TxnID"), txn.Element("TimeCreated"), txn.Element("TimeModified"),
                entity == null ? null : new XElement("EntityRef", entity.Elements()),
                txn.Element("TxnDate"), txn.Element("RefNumber"),
                new XElement("Amount", txn.Element("TotalAmount")?.Value ?? txn.Element("Subtotal")?.Value ?? "0.00"));
        }

        private XElement Query(XElement rq, string kind)
        {
            int? max = (int?)rq.Descendants("MaxReturned").FirstOrDefault();
            string iterator = (string)rq.Attribute("iterator");
            List<XElement> matches;
            if (iterator == "Continue")
            {
                string id = (string)rq.Attribute("iteratorID");
                if (id == null || !_iterators.TryGetValue(id, out matches))
                {
                    throw new QBError(3170, $"The iterator ID \"{id}\" is not valid.");
                }
            }
            else
            {
                matches = Records(kind).Where(r => Matches(rq, r)).Select(r => Shape(rq, r)).ToList();
            }

            List<XElement> page = max.HasValue ? matches.Take(max.Value).ToList() : matches;
            List<XElement> rest = matches.Skip(page.Count).ToList();
            XElement rs = page.Count == 0 ? Status(rq, 1, "Info", NoMatch) : Status(rq, 0, "Info", StatusOk, page);
            if (iterator == "Start" || iterator == "Continue")
            {
                string id = (string)rq.Attribute("iteratorID") ?? "{" + Guid.NewGuid().ToString() + "}";
                _iterators[id] = rest;
                rs.Add(new XAttribute("iteratorRemainingCount", rest.Count), new XAttribute("iteratorID", id));
            }
            return rs;
        }

        /// <summary>The kind of a record: its element name without "Ret".</summary>
        private static string KindOf(XElement record) => record.Name.LocalName.Substring(0, record.Name.LocalName.Length - 3);

        private static string NameOf(XElement record) => (string)record.Element("FullName") ?? (string)record.Element("Name");

        private static bool In(IEnumerable<XElement> wanted, string value, StringComparer comparer = null) =>
            !wanted.Any() || (value != null && wanted.Select(w => w.Value).Contains(value, comparer ?? StringComparer.Ordinal));

        private static bool Matches(XElement rq, XElement record)
        {
            if (!In(rq.Elements("ListID"), (string)record.Element("ListID"))) return false;
            if (!In(rq.Elements("FullName"), NameOf(record), StringComparer.OrdinalIgnoreCase)) return false;
            if (!In(rq.Elements("TxnID"), (string)record.Element("TxnID"))) return false;
            if (!In(rq.Elements("RefNumber"), (string)record.Element("RefNumber"))) return false;

            XElement nameFilter = rq.Descendants("NameFilter").FirstOrDefault();
            if (nameFilter != null && !Like(NameOf(record), (string)nameFilter.Element("MatchCriterion"), (string)nameFilter.Element("Name"))) return false;
            XElement nameRange = rq.Descendants("NameRangeFilter").FirstOrDefault();
            if (nameRange != null && !InRange(NameOf(record), (string)nameRange.Element("FromName"), (string)nameRange.Element("ToName"))) return false;

            XElement refFilter = rq.Descendants("RefNumberFilter").FirstOrDefault();
            if (refFilter != null && !Like((string)record.Element("RefNumber"), (string)refFilter.Element("MatchCriterion"), (string)refFilter.Element("RefNumber"))) return false;
            XElement refRange = rq.Descendants("RefNumberRangeFilter").FirstOrDefault();
            if (refRange != null && !InRange((string)record.Element("RefNumber"), (string)refRange.Element("FromRefNumber"), (string)refRange.Element("ToRefNumber"))) return false;

            string active = (string)rq.Descendants("ActiveStatus").FirstOrDefault() ?? "ActiveOnly";
            string isActive = (string)record.Element("IsActive");
            if (isActive != null && (active == "ActiveOnly" && isActive == "false" || active == "InactiveOnly" && isActive == "true")) return false;

            if (!InDates((string)record.Element("TxnDate"), rq.Descendants("FromTxnDate").FirstOrDefault(), rq.Descendants("ToTxnDate").FirstOrDefault())) return false;
            if (!InDates((string)record.Element("TimeModified"), rq.Descendants("FromModifiedDate").FirstOrDefault(), rq.Descendants("ToModifiedDate").FirstOrDefault())) return false;

            XElement entityFilter = rq.Descendants("EntityFilter").FirstOrDefault();
            if (entityFilter != null)
            {
                XElement entity = EntityRef(record);
                if (entity == null) return false;
                if (!In(entityFilter.Descendants("ListID"), (string)entity.Element("ListID"))) return false;
                if (!In(entityFilter.Descendants("FullName"), (string)entity.Element("FullName"), StringComparer.OrdinalIgnoreCase)) return false;
            }

            XElement siteFilter = rq.Descendants("SiteFilter").FirstOrDefault();
            if (siteFilter != null)
            {
                XElement site = record.Element("InventorySiteRef");
                if (site == null) return false;
                if (!In(siteFilter.Descendants("ListID"), (string)site.Element("ListID"))) return false;
                if (!In(siteFilter.Descendants("FullName"), (string)site.Element("FullName"), StringComparer.OrdinalIgnoreCase)) return false;
            }
            XElement itemFilter = rq.Descendants("ItemFilter").FirstOrDefault();
            if (itemFilter != null)
            {
                XElement item = record.Elements().FirstOrDefault(e => e.Name.LocalName is "ItemInventoryRef" or "ItemInventoryAssemblyRef" or "ItemRef");
                if (item == null || !In(itemFilter.Descendants("FullName"), (string)item.Element("FullName"), StringComparer.OrdinalIgnoreCase)) return false;
            }
            return true;
        }

        private static bool Like(string value, string criterion, string pattern)
        {
            if (value == null || pattern == null) return false;
            return criterion switch
            {
                "StartsWith" => value.StartsWith(pattern, StringComparison.OrdinalIgnoreCase),
                "Contains" => value.Contains(pattern, StringComparison.OrdinalIgnoreCase),
                "EndsWith" => value.EndsWith(pattern, StringComparison.OrdinalIgnoreCase),
                _ => string.Equals(value, pattern, StringComparison.OrdinalIgnoreCase)
            };
        }

        /// <summary>Inclusive range; numbers compare as numbers, other text alphabetically.</summary>
        private static bool InRange(string value, string from, string to)
        {
            if (value == null) return false;
            return (string.IsNullOrEmpty(from) || Compare(value, from) >= 0) && (string.IsNullOrEmpty(to) || Compare(value, to) <= 0);
        }

        private static int Compare(string a, string b) =>
            decimal.TryParse(a, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal x) && decimal.TryParse(b, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal y)
                ? x.CompareTo(y)
                : string.Compare(a, b, StringComparison.OrdinalIgnoreCase);

        private static bool InDates(string value, XElement from, XElement to)
        {
            if (from == null && to == null) return true;
            if (value == null) return false;
            DateTime date = DateTime.Parse(value, CultureInfo.InvariantCulture);
            // A bare date as upper bound takes in the whole day.
            bool toDateOnly = to != null && !to.Value.Contains('T');
            return (from == null || date >= DateTime.Parse(from.Value, CultureInfo.InvariantCulture))
                && (to == null || (toDateOnly ? date.Date : date) <= DateTime.Parse(to.Value, CultureInfo.InvariantCulture));
        }

        /// <summary>A copy of a record as QuickBooks answers it: without the links its lines keep for bookkeeping.</summary>
        private static XElement Shape(XElement record)
        {
            XElement copy = new XElement(record);
            copy.Descendants("LinkToTxn").Remove();
            return copy;
        }

        /// <summary>A copy of the record with what the request asks to leave out taken away.</summary>
        private static XElement Shape(XElement rq, XElement record)
        {
            XElement copy = Shape(record);
            if ((string)rq.Element("IncludeLineItems") != "true")
            {
                copy.Elements().Where(IsLine).Remove();
            }
            if ((string)rq.Element("IncludeLinkedTxns") != "true")
            {
                copy.Elements("LinkedTxn").Remove();
            }
            HashSet<string> owners = rq.Elements("OwnerID").Select(o => o.Value).ToHashSet();
            copy.Descendants("DataExtRet").Where(d => !owners.Contains((string)d.Element("OwnerID"))).Remove();
            HashSet<string> included = rq.Elements("IncludeRetElement").Select(o => o.Value).ToHashSet();
            if (included.Count > 0)
            {
                copy.Elements().Where(e => !included.Contains(e.Name.LocalName)).Remove();
            }
            return copy;
        }

        #endregion
    }

    /// <summary>An error status that QuickBooks answers a request with.</summary>
    internal class QBError : Exception
    {
        internal int Code { get; }

        internal QBError(int code, string message) : base(message)
        {
            Code = code;
        }
    }
}
