// Part of the QuickBooks stand-in's engine: requests that change the company file. An add stores a
// new record (...Add becomes ...Ret, new IDs, lines with amounts, totals from the lines); a change
// names its record first and needs the record's current EditSequence; a link to another
// transaction's line is recorded on both sides and keeps the few derived quantities the plug-in
// reads true; a delete undoes those.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Interop.QBFC15
{
    internal partial class CompanyEngine
    {
        private static readonly string[] NumberedKinds = { "Invoice", "SalesOrder", "Estimate", "SalesReceipt", "CreditMemo", "PurchaseOrder" };

        private XElement Change(XElement rq, string name, ref bool changed)
        {
            XElement rs;
            if (name == "TxnDelRq") rs = Delete(rq);
            else if (name == "DataExtModRq" || name == "DataExtAddRq") rs = SetDataExt(rq, name.Substring(0, name.Length - 2));
            else if (name.EndsWith("AddRq")) rs = Add(rq, name.Substring(0, name.Length - "AddRq".Length));
            else if (name.EndsWith("ModRq")) rs = Modify(rq, name.Substring(0, name.Length - "ModRq".Length));
            else throw new QBError(3250, $"The request \"{name}\" is not supported by this QuickBooks.");
            changed = true;
            return rs;
        }

        private static bool IsList(string kind) => kind is "Customer" or "Vendor" || ItemKinds.Contains(kind);

        private static string Num(decimal value) => value.ToString("0.00", CultureInfo.InvariantCulture);

        private static decimal Dec(XElement element) =>
            element == null || element.Value.Length == 0 ? 0m : decimal.Parse(element.Value, NumberStyles.Number, CultureInfo.InvariantCulture);

        private long _lastId;

        /// <summary>The serial part of the highest ListID, TxnID or TxnLineID in the file.</summary>
        private long HighestId() =>
            Root.Descendants().Where(e => e.Name.LocalName is "TxnID" or "ListID" or "TxnLineID")
                .Select(e => long.TryParse(e.Value.Split('-')[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long n) ? n : 0)
                .DefaultIfEmpty(0).Max();

        /// <summary>A new ListID, TxnID or TxnLineID: a serial number above every one in the file, and the time.</summary>
        private string NewId() => $"{++_lastId:X}-{DateTimeOffset.UtcNow.ToUnixTimeSeconds()}";

        /// <summary>Sets a header field; a new one goes before the lines, links and custom fields.</summary>
        private static void SetField(XElement txn, string name, object value)
        {
            XElement field = txn.Element(name);
            if (field != null) { field.Value = Convert.ToString(value, CultureInfo.InvariantCulture); return; }
            XElement next = txn.Elements().FirstOrDefault(e => IsLine(e) || e.Name.LocalName is "LinkedTxn" or "DataExtRet" or "AppliedToTxnRet");
            if (next != null) next.AddBeforeSelf(new XElement(name, value)); else txn.Add(new XElement(name, value));
        }

        private static string Now() => DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

        private XElement FindTxn(string txnId) =>
            Root.Elements().FirstOrDefault(e => (string)e.Element("TxnID") == txnId) ?? throw NotFound(txnId);

        private static XElement FindLine(XElement txn, string lineId) =>
            Lines(txn).FirstOrDefault(l => (string)l.Element("TxnLineID") == lineId) ?? throw NotFound(lineId);

        private static QBError NotFound(string id) => new QBError(3120, $"Object \"{id}\" specified in the request cannot be found.");

        /// <summary>The qbXML of an add or change turned into the record's form: ...Add and ...Mod become ...Ret.</summary>
        private static XElement ToRet(XElement element)
        {
            string name = element.Name.LocalName;
            if (name.EndsWith("Add") || name.EndsWith("Mod")) name = name.Substring(0, name.Length - 3) + "Ret";
            return new XElement(name, element.Elements().Select(e => e.HasElements || e.Name.LocalName.EndsWith("Add") || e.Name.LocalName.EndsWith("Mod") ? ToRet(e) : new XElement(e)));
        }

        #region References

        /// <summary>The list record a reference names, or QuickBooks' invalid reference error.</summary>
        private XElement Resolve(XElement reference, string kind, string txnKind)
        {
            string listId = (string)reference.Element("ListID");
            string fullName = (string)reference.Element("FullName");
            IEnumerable<XElement> candidates = kind == "Item" ? Records("Item") : kind == "Entity" ? Root.Elements("CustomerRet").Concat(Root.Elements("VendorRet")) : Root.Elements(kind + "Ret");
            XElement record = candidates.FirstOrDefault(r => listId != null ? (string)r.Element("ListID") == listId : string.Equals(NameOf(r), fullName, StringComparison.OrdinalIgnoreCase));
            if (record == null)
            {
                throw new QBError(3140, $"There is an invalid reference to QuickBooks {kind} \"{fullName ?? listId}\" in the {txnKind}. QuickBooks error message: Invalid argument. The specified record does not exist in the list.");
            }
            reference.ReplaceNodes(new XElement("ListID", (string)record.Element("ListID")), new XElement("FullName", NameOf(record)));
            return record;
        }

        private void ResolveReferences(XElement ret, string kind)
        {
            foreach (XElement reference in ret.Descendants().ToList())
            {
                switch (reference.Name.LocalName)
                {
                    case "CustomerRef": Resolve(reference, "Customer", kind); break;
                    case "VendorRef": Resolve(reference, "Vendor", kind); break;
                    case "EntityRef": Resolve(reference, "Entity", kind); break;
                    case "ItemRef":
                    case "ItemGroupRef": Resolve(reference, "Item", kind); break;
                }
            }
        }

        #endregion

        #region Adds and changes

        private XElement Add(XElement rq, string kind)
        {
            XElement body = rq.Element(kind + "Add") ?? throw new QBError(3250, $"The request has no {kind}Add.");
            XElement ret = ToRet(body);
            string time = Now();
            if (IsList(kind))
            {
                string name = (string)ret.Element("Name");
                string isActive = (string)ret.Element("IsActive") ?? "true";
                string fullName = ret.Element("ParentRef") == null ? name : (string)ret.Element("ParentRef").Element("FullName") + ":" + name;
                // Customers and vendors share one list of names; items have their own.
                IEnumerable<XElement> names = ItemKinds.Contains(kind) ? Records("Item") : Root.Elements("CustomerRet").Concat(Root.Elements("VendorRet"));
                // Only customers and vendors are checked here, though the shared name list in
                // QuickBooks also holds employees and other names, so a new customer or vendor may
                // reuse the name of an employee record in the file.
                if (names.Any(r => string.Equals(NameOf(r), fullName, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new QBError(3100, $"The name \"{fullName}\" of the list element is already in use.");
                }
                ret.Elements().Where(e => e.Name.LocalName is "Name" or "IsActive").Remove();
                ret.AddFirst(new XElement("ListID", NewId()), new XElement("TimeCreated", time), new XElement("TimeModified", time),
                    new XElement("EditSequence", DateTimeOffset.UtcNow.ToUnixTimeSeconds()), new XElement("Name", name), new XElement("FullName", fullName), new XElement("IsActive", isActive));
                Root.Add(ret);
                return Status(rq, 0, "Info", StatusOk, Shape(ret));
            }

            ResolveReferences(ret, kind);
            string refNumber = (string)ret.Element("RefNumber");
            if (refNumber != null && Root.Elements(kind + "Ret").Any(r => (string)r.Element("RefNumber") == refNumber))
            {
                throw new QBError(3180, $"There was an error when saving a {kind}. QuickBooks error message: The number \"{refNumber}\" is already in use.");
            }
            if (refNumber == null && NumberedKinds.Contains(kind))
            {
                decimal last = Root.Elements(kind + "Ret").Select(r => decimal.TryParse((string)r.Element("RefNumber"), out decimal n) ? n : 0).DefaultIfEmpty(0).Max();
                ret.AddFirst(new XElement("RefNumber", last + 1));
            }
            if (ret.Element("TxnDate") == null) ret.AddFirst(new XElement("TxnDate", DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
            int txnNumber = Root.Elements().Select(r => (int?)r.Element("TxnNumber") ?? 0).DefaultIfEmpty(0).Max() + 1;
            ret.AddFirst(new XElement("TxnID", NewId()), new XElement("TimeCreated", time), new XElement("TimeModified", time),
                new XElement("EditSequence", DateTimeOffset.UtcNow.ToUnixTimeSeconds()), new XElement("TxnNumber", txnNumber));

            foreach (XElement line in Lines(ret).ToList()) PrepareLine(line, kind);
            Root.Add(ret);
            ApplyLinks(ret, +1);
            Total(ret, kind);
            return Status(rq, 0, "Info", StatusOk, Shape(ret));
        }

        private XElement Modify(XElement rq, string kind)
        {
            XElement body = rq.Element(kind + "Mod") ?? throw new QBError(3250, $"The request has no {kind}Mod.");
            bool list = IsList(kind);
            // qbXML elements keep their schema order: a change names its record first, and a line
            // change its line.
            if (body.Elements().FirstOrDefault()?.Name.LocalName != (list ? "ListID" : "TxnID")
                || body.Descendants().Where(e => e.Name.LocalName.EndsWith("LineMod") || e.Name.LocalName.EndsWith("LineGroupMod")).Any(l => l.Elements().FirstOrDefault()?.Name.LocalName != "TxnLineID"))
            {
                throw new QBError(-1, "QuickBooks found an error when parsing the provided XML text stream.");
            }
            string id = (string)body.Element(list ? "ListID" : "TxnID");
            XElement record = Root.Elements(kind + "Ret").FirstOrDefault(r => (string)r.Element(list ? "ListID" : "TxnID") == id) ?? throw NotFound(id);
            string sequence = (string)body.Element("EditSequence");
            if (sequence != (string)record.Element("EditSequence"))
            {
                throw new QBError(3200, $"The provided edit sequence \"{sequence}\" is out-of-date.");
            }

            XElement changes = ToRet(body);
            if (!list) ResolveReferences(changes, kind);
            if (!list) ApplyLinks(record, -1);
            List<XElement> lineChanges = changes.Elements().Where(IsLine).ToList();
            foreach (XElement change in changes.Elements().Where(e => !IsLine(e) && e.Name.LocalName is not ("TxnID" or "ListID" or "EditSequence")))
            {
                Put(record, change);
            }
            if (list && changes.Element("Name") != null) record.SetElementValue("FullName", (string)changes.Element("Name"));

            if (lineChanges.Count > 0)
            {
                // The lines of a change replace the record's lines: an existing TxnLineID keeps and
                // updates that line, "-1" adds one, and a line that is not named goes.
                List<XElement> lines = new List<XElement>();
                foreach (XElement change in lineChanges)
                {
                    string lineId = (string)change.Element("TxnLineID");
                    XElement line = lineId == "-1" ? null : FindLine(record, lineId);
                    if (line == null)
                    {
                        line = new XElement(change);
                        line.Elements("TxnLineID").Remove();
                    }
                    else
                    {
                        line = new XElement(line);
                        if (change.Element("Amount") == null && (change.Element("Quantity") != null || change.Element("Rate") != null)) line.Elements("Amount").Remove();
                        foreach (XElement field in change.Elements().Where(f => f.Name.LocalName != "TxnLineID"))
                        {
                            Put(line, field);
                        }
                    }
                    lines.Add(line);
                }
                record.Elements().Where(IsLine).Remove();
                XElement anchor = record.Elements("DataExtRet").FirstOrDefault();
                if (anchor != null) anchor.AddBeforeSelf(lines); else record.Add(lines);
                foreach (XElement line in Lines(record).Where(l => l.Element("TxnLineID") == null).ToList()) PrepareLine(line, kind);
                foreach (XElement line in Lines(record)) Amount(line);
            }

            record.SetElementValue("TimeModified", Now());
            long next = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            record.SetElementValue("EditSequence", next.ToString() == sequence ? next + 1 : next);
            if (!list)
            {
                ApplyLinks(record, +1);
                Total(record, kind);
            }
            return Status(rq, 0, "Info", StatusOk, Shape(record));
        }

        /// <summary>A copy of a changed field in place of the record's own (a line: the one of its TxnLineID), or added when it has none.</summary>
        private static void Put(XElement record, XElement field)
        {
            XElement current = IsLine(field) ? record.Elements(field.Name).FirstOrDefault(l => (string)l.Element("TxnLineID") == (string)field.Element("TxnLineID")) : record.Element(field.Name);
            if (current != null) current.ReplaceWith(new XElement(field));
            else record.Add(new XElement(field));
        }

        private static bool IsLine(XElement e) => e.Name.LocalName.EndsWith("LineRet") || e.Name.LocalName.EndsWith("LineGroupRet");

        /// <summary>The item and expense lines of a transaction, those inside line groups too.</summary>
        private static IEnumerable<XElement> Lines(XElement txn) =>
            txn.Elements().Where(IsLine).SelectMany(l => l.Name.LocalName.EndsWith("GroupRet") ? new[] { l }.Concat(l.Elements().Where(IsLine)) : new[] { l });

        /// <summary>A new line: its ID, its amount, and for an item group the group's item lines.</summary>
        private void PrepareLine(XElement line, string kind)
        {
            line.AddFirst(new XElement("TxnLineID", NewId()));
            if (line.Name.LocalName.EndsWith("GroupRet"))
            {
                XElement group = Records("Item").First(i => (string)i.Element("ListID") == (string)line.Element("ItemGroupRef").Element("ListID"));
                decimal quantity = line.Element("Quantity") == null ? 1 : Dec(line.Element("Quantity"));
                line.SetElementValue("Quantity", quantity);
                if (line.Element("Desc") == null) line.Add(new XElement("Desc", (string)group.Element("ItemDesc")));
                string lineName = line.Name.LocalName.Replace("GroupRet", "Ret");
                foreach (XElement part in group.Elements("ItemGroupLine"))
                {
                    XElement item = new XElement("ItemRef", part.Element("ItemRef").Elements());
                    XElement record = Resolve(item, "Item", kind);
                    decimal rate = Dec(record.Element("SalesPrice") ?? record.Element("SalesOrPurchase")?.Element("Price") ?? record.Element("SalesAndPurchase")?.Element("SalesPrice"));
                    XElement partLine = new XElement(lineName, new XElement("TxnLineID", NewId()), item,
                        new XElement("Quantity", Dec(part.Element("Quantity")) * quantity), new XElement("Rate", Num(rate)));
                    line.Add(partLine);
                }
            }
            foreach (XElement itemLine in line.DescendantsAndSelf().Where(l => l.Name.LocalName.EndsWith("LineRet"))) Amount(itemLine);
            if (line.Name.LocalName.EndsWith("GroupRet"))
            {
                SetField(line, "TotalAmount", Num(line.Elements().Where(IsLine).Sum(l => Dec(l.Element("Amount")))));
            }
            if (kind == "SalesOrder") foreach (XElement l in line.DescendantsAndSelf("SalesOrderLineRet")) l.SetElementValue("Invoiced", (string)l.Element("Invoiced") ?? "0");
            if (kind == "PurchaseOrder") foreach (XElement l in line.DescendantsAndSelf("PurchaseOrderLineRet")) l.SetElementValue("ReceivedQuantity", (string)l.Element("ReceivedQuantity") ?? "0");
        }

        /// <summary>A line's amount, when it has none: quantity times rate (or cost).</summary>
        private static void Amount(XElement line)
        {
            XElement price = line.Element("Rate") ?? line.Element("Cost");
            if (line.Element("Amount") == null && line.Element("Quantity") != null && price != null)
            {
                line.Add(new XElement("Amount", Num(Dec(line.Element("Quantity")) * Dec(price))));
            }
        }

        /// <summary>The totals of a transaction, from its lines.</summary>
        private static void Total(XElement txn, string kind)
        {
            decimal subtotal = Lines(txn).Where(l => !l.Name.LocalName.EndsWith("GroupRet")).Sum(l => Dec(l.Element("Amount")));
            // QuickBooks works out sales tax from the tax item and the taxable lines, but this
            // stub keeps whatever SalesTaxTotal the record already holds, which is 0 when it has
            // none.
            decimal tax = Dec(txn.Element("SalesTaxTotal"));
            switch (kind)
            {
                case "Invoice":
                    decimal applied = txn.Elements("LinkedTxn").Where(t => (string)t.Element("LinkType") == "AMTTYPE").Sum(t => -Dec(t.Element("Amount")));
                    SetField(txn, "Subtotal", Num(subtotal));
                    SetField(txn, "SalesTaxTotal", Num(tax));
                    SetField(txn, "AppliedAmount", Num(-applied));
                    SetField(txn, "BalanceRemaining", Num(subtotal + tax - applied));
                    SetField(txn, "IsPaid", subtotal + tax - applied <= 0 ? "true" : "false");
                    break;
                case "SalesOrder":
                case "Estimate":
                case "SalesReceipt":
                case "CreditMemo":
                    SetField(txn, "Subtotal", Num(subtotal));
                    SetField(txn, "SalesTaxTotal", Num(tax));
                    SetField(txn, "TotalAmount", Num(subtotal + tax));
                    if (kind == "SalesOrder") SetField(txn, "IsFullyInvoiced", (string)txn.Element("IsFullyInvoiced") ?? "false");
                    if (kind == "SalesOrder" || kind == "Estimate") SetField(txn, "IsManuallyClosed", (string)txn.Element("IsManuallyClosed") ?? "false");
                    break;
                case "PurchaseOrder":
                    SetField(txn, "TotalAmount", Num(subtotal));
                    SetField(txn, "IsManuallyClosed", (string)txn.Element("IsManuallyClosed") ?? "false");
                    SetField(txn, "IsFullyReceived", (string)txn.Element("IsFullyReceived") ?? "false");
                    break;
                // IsPaid is always false and OpenAmount is always the full line total here,
                // whereas QuickBooks lowers OpenAmount and sets IsPaid as bill payments are
                // applied.
                case "Bill":
                    SetField(txn, "AmountDue", Num(subtotal));
                    SetField(txn, "OpenAmount", Num(subtotal));
                    SetField(txn, "IsPaid", "false");
                    break;
                case "ReceivePayment":
                    decimal used = txn.Elements("AppliedToTxnRet").Sum(a => Dec(a.Element("PaymentAmount")));
                    SetField(txn, "UnusedPayment", Num(Dec(txn.Element("TotalAmount")) - used));
                    break;
            }
        }

        #endregion

        #region Links

        /// <summary>
        /// Records (sign +1) or takes back (sign -1) what a transaction's links do to the transactions
        /// they name: a linked line adds to a sales order line's Invoiced or a purchase order line's
        /// ReceivedQuantity, a payment lowers an invoice's balance; both sides list each other as LinkedTxn.
        /// </summary>
        private void ApplyLinks(XElement txn, int sign)
        {
            string txnId = (string)txn.Element("TxnID");
            string kind = KindOf(txn);
            var linked = new Dictionary<XElement, decimal>();

            foreach (XElement line in Lines(txn))
            {
                XElement link = line.Element("LinkToTxn");
                if (link == null) continue;
                XElement target = FindTxn((string)link.Element("TxnID"));
                XElement targetLine = FindLine(target, (string)link.Element("TxnLineID"));
                if (line.Element("ItemRef") == null && targetLine.Element("ItemRef") != null)
                {
                    // A linked line without an item takes the item of the line it is linked to.
                    line.Element("TxnLineID").AddAfterSelf(new XElement(targetLine.Element("ItemRef")));
                }
                if (sign > 0 && line.Element("Amount") == null && line.Element("Rate") == null && line.Element("Cost") == null && targetLine.Element("Rate") != null)
                {
                    // Nor a price: the linked line's rate is taken (as the cost of a bill line).
                    line.Add(new XElement(line.Name.LocalName == "ItemLineRet" ? "Cost" : "Rate", (string)targetLine.Element("Rate")));
                    Amount(line);
                }
                decimal quantity = sign * Dec(line.Element("Quantity"));
                string counter = target.Name.LocalName == "SalesOrderRet" ? "Invoiced" : target.Name.LocalName == "PurchaseOrderRet" ? "ReceivedQuantity" : null;
                if (counter != null)
                {
                    targetLine.SetElementValue(counter, (Dec(targetLine.Element(counter)) + quantity).ToString(CultureInfo.InvariantCulture));
                    bool complete = Lines(target).Where(l => l.Element("ItemRef") != null && l.Element("Quantity") != null)
                        .All(l => Dec(l.Element(counter)) >= Dec(l.Element("Quantity")));
                    target.SetElementValue(counter == "Invoiced" ? "IsFullyInvoiced" : "IsFullyReceived", complete ? "true" : "false");
                }
                linked[target] = (linked.TryGetValue(target, out decimal sum) ? sum : 0) + Dec(line.Element("Amount"));
            }

            foreach (XElement applied in txn.Elements("AppliedToTxnRet"))
            {
                XElement invoice = FindTxn((string)applied.Element("TxnID"));
                decimal amount = Dec(applied.Element("PaymentAmount"));
                applied.SetElementValue("TxnType", KindOf(invoice));
                applied.SetElementValue("RefNumber", (string)invoice.Element("RefNumber"));
                linked[invoice] = -amount;
            }

            foreach (KeyValuePair<XElement, decimal> pair in linked)
            {
                XElement target = pair.Key;
                string targetKind = KindOf(target);
                string linkType = kind == "ReceivePayment" ? "AMTTYPE" : "QUANTYPE";
                target.Elements("LinkedTxn").Where(l => (string)l.Element("TxnID") == txnId).Remove();
                txn.Elements("LinkedTxn").Where(l => (string)l.Element("TxnID") == (string)target.Element("TxnID")).Remove();
                if (sign > 0)
                {
                    target.Add(LinkedTxn(txn, kind, linkType, pair.Value));
                    txn.Add(LinkedTxn(target, targetKind, linkType, pair.Value));
                }
                if (targetKind == "Invoice") Total(target, targetKind);
            }
        }

        private static XElement LinkedTxn(XElement txn, string kind, string linkType, decimal amount) =>
            new XElement("LinkedTxn", new XElement("TxnID", (string)txn.Element("TxnID")), new XElement("TxnType", kind),
                new XElement("TxnDate", (string)txn.Element("TxnDate")), new XElement("RefNumber", (string)txn.Element("RefNumber")),
                new XElement("LinkType", linkType), new XElement("Amount", Num(amount)));

        #endregion

        #region Deletes and custom fields

        private XElement Delete(XElement rq)
        {
            string txnId = (string)rq.Element("TxnID");
            string type = (string)rq.Element("TxnDelType");
            XElement txn = Root.Elements(type + "Ret").FirstOrDefault(r => (string)r.Element("TxnID") == txnId) ?? throw NotFound(txnId);
            ApplyLinks(txn, -1);
            txn.Remove();
            return Status(rq, 0, "Info", StatusOk, new XElement("TxnDelType", type), new XElement("TxnID", txnId), new XElement("TimeDeleted", Now()));
        }

        /// <summary>Sets a custom field (DataExtRet) on a transaction, one of its lines, or a list record.</summary>
        private XElement SetDataExt(XElement rq, string name)
        {
            XElement body = rq.Element(name) ?? throw new QBError(3250, $"The request has no {name}.");
            XElement owner;
            if (body.Element("TxnID") != null)
            {
                owner = FindTxn((string)body.Element("TxnID"));
                string lineId = (string)body.Element("TxnLineID");
                if (lineId != null) owner = FindLine(owner, lineId);
            }
            else
            {
                XElement reference = body.Element("ListObjRef") ?? throw new QBError(3250, $"The {name} names no owner.");
                string kind = (string)body.Element("ListDataExtType");
                owner = Resolve(new XElement(reference), kind == "Item" ? "Item" : kind, name);
            }
            string ownerId = (string)body.Element("OwnerID") ?? "0";
            string extName = (string)body.Element("DataExtName");
            owner.Elements("DataExtRet").Where(d => (string)d.Element("OwnerID") == ownerId && (string)d.Element("DataExtName") == extName).Remove();
            // QuickBooks needs the custom field to be defined first and answers with its defined
            // type, but this stub accepts any DataExtName and always reports the type as
            // STR255TYPE.
            XElement ext = new XElement("DataExtRet", new XElement("OwnerID", ownerId), new XElement("DataExtName", extName),
                new XElement("DataExtType", "STR255TYPE"), new XElement("DataExtValue", (string)body.Element("DataExtValue")));
            owner.Add(ext);
            return Status(rq, 0, "Info", StatusOk, new XElement(ext));
        }

        #endregion
    }
}
