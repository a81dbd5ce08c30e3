/*
 * Tests the export of warehouse shipping advices. Each advice is an InvoiceAddRq naming a sales
 * order by number. The plugin is expected to store an invoice linked to that order and to raise
 * the Invoiced quantities on the order's lines. Host.Export wraps the advice in an export request
 * and runs it. The helpers then read the company file directly: they find invoices through their
 * LinkedTxn TxnID and an order's per-line Invoiced values through its RefNumber.
 */
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Xunit;

namespace BSPQuickbooks.Tests
{
    public class ShippingAdviceTests
    {
        /// <summary>
        /// Builds one InvoiceAdd per tuple: the order number goes in SalesOrderNumber, the customer
        /// in FullName, and the prebuilt Pack markup follows unescaped.
        /// </summary>
        private static string Advice(params (string Order, string Customer, string Packs)[] invoices) =>
            "<InvoiceAddRq>" + string.Concat(invoices.Select(i => $"<InvoiceAdd SalesOrderNumber=\"{i.Order}\"><FullName>{i.Customer}</FullName>{i.Packs}</InvoiceAdd>")) + "</InvoiceAddRq>";

        private static string Pack(string item, string quantity) =>
            $"<Pack><InvoiceLineAdd><ItemRef><FullName>{item}</FullName></ItemRef><Quantity>{quantity}</Quantity></InvoiceLineAdd></Pack>";

        /// <summary>
        /// Sales order 5001 is stored with TxnID 201-1700000000, which is the ID these tests look
        /// up.
        /// </summary>
        private static XElement[] InvoicesOf(string company, string orderTxnId) =>
            Host.Stored(company, "Invoice").Where(i => i.Elements("LinkedTxn").Any(l => (string)l.Element("TxnID") == orderTxnId)).ToArray();

        /// <summary>
        /// Single fails the test unless exactly one order has that number. The result holds one
        /// entry per order line, in line order.
        /// </summary>
        private static string[] Invoiced(string company, string orderNumber) =>
            Host.Stored(company, "SalesOrder").Single(o => (string)o.Element("RefNumber") == orderNumber).Elements("SalesOrderLineRet").Select(l => (string)l.Element("Invoiced")).ToArray();

        private static string Message(XmlNode response) => response.SelectSingleNode("ResponseStatus/Status/@StatusMessage").Value;

        [Fact]
        public void AShippingAdviceBecomesAnInvoiceLinkedToItsSalesOrder()
        {
            string company = Host.NewCompany();
            // Two packs of Widget, 2 and 1, are expected to merge into one invoice line of
            // quantity 3 and amount 37.50. The order's first line then shows 3 invoiced and its
            // second line stays 0.
            XmlNode response = Host.Export(company, "Warehouse Shipping Advice SOPI", Advice(("5001", "Acme Stores", Pack("Widget", "2") + Pack("Widget", "1"))));
            Assert.Equal("Status OK", Message(response));

            XElement invoice = InvoicesOf(company, "201-1700000000").Single();
            Assert.Equal("Acme Stores", (string)invoice.Element("CustomerRef").Element("FullName"));
            XElement line = invoice.Elements("InvoiceLineRet").Single();
            Assert.Equal("3", (string)line.Element("Quantity"));
            Assert.Equal("37.50", (string)line.Element("Amount"));
            Assert.Equal(new[] { "3", "0" }, Invoiced(company, "5001"));
        }

        [Fact]
        public void FractionalQuantitiesOfOneItemAreCombined()
        {
            string company = Host.NewCompany();
            Host.Export(company, "Warehouse Shipping Advice SOPI", Advice(("5001", "Acme Stores", Pack("Widget", "1.5") + Pack("Widget", "1"))));
            // Quantities add as decimals: 1.5 + 1 gives 2.5.
            Assert.Equal("2.5", (string)InvoicesOf(company, "201-1700000000").Single().Element("InvoiceLineRet").Element("Quantity"));
            Assert.Equal(new[] { "2.5", "0" }, Invoiced(company, "5001"));
        }

        [Fact]
        public void OrderedNonInventoryLinesAreAddedWhateverTheirNames()
        {
            // The renamed item carries an apostrophe. With AutoFulfillNonInventory on, the ordered
            // Gift's Wrap line is still added after the packed Widget.
            string company = Host.NewCompany(text => text.Replace("Gift Wrap", "Gift's Wrap"));
            Host.Export(company, "Warehouse Shipping Advice SOPI", Advice(("5001", "Acme Stores", Pack("Widget", "2"))), ("AutoFulfillNonInventory", "true"));
            Assert.Equal(new[] { "Widget", "Gift's Wrap" },
                InvoicesOf(company, "201-1700000000").Single().Elements("InvoiceLineRet").Select(l => (string)l.Element("ItemRef").Element("FullName")));
        }

        [Fact]
        public void TareAndPackAdvicesLinkTheSameWay()
        {
            string company = Host.NewCompany();
            // Packs nested in a Tare element, under the SOTPI type, count the same as top-level
            // packs.
            Host.Export(company, "Warehouse Shipping Advice SOTPI", Advice(("5001", "Acme Stores", "<Tare>" + Pack("Widget", "6") + "</Tare>")));
            Assert.Single(InvoicesOf(company, "201-1700000000"));
            Assert.Equal(new[] { "6", "0" }, Invoiced(company, "5001"));
        }

        [Fact]
        public void AnAdviceForTwoOrdersGivesTwoInvoicesOrNone()
        {
            string company = Host.NewCompany();
            Host.Export(company, "Warehouse Shipping Advice SOPI", Advice(("5001", "Acme Stores", Pack("Widget", "2")), ("5002", "City Market", Pack("Gadget", "1"))));
            Assert.Single(InvoicesOf(company, "201-1700000000"));
            Assert.Single(InvoicesOf(company, "202-1700000000"));

            string other = Host.NewCompany();
            // The second order names customer Nobody, and the whole export fails. The file keeps
            // its four invoices and order 5001 stays uninvoiced, so the first order's invoice is
            // not kept either.
            XmlNode failed = Host.Export(other, "Warehouse Shipping Advice SOPI", Advice(("5001", "Acme Stores", Pack("Widget", "2")), ("5002", "Nobody", Pack("Gadget", "1"))));
            Assert.Equal("Error", failed.SelectSingleNode("ResponseStatus/Status/@StatusSeverity").Value);
            Assert.Equal(4, Host.Stored(other, "Invoice").Length);
            Assert.Equal(new[] { "0", "0" }, Invoiced(other, "5001"));
        }

        [Fact]
        public void AnUnorderedItemOrAFullyInvoicedOrderIsRefused()
        {
            string company = Host.NewCompany();
            XmlNode overShip = Host.Export(company, "Warehouse Shipping Advice SOPI", Advice(("5001", "Acme Stores", Pack("Gadget", "1"))));
            // Gadget is not on order 5001, and without the overship option the advice is refused
            // and no invoice is made.
            Assert.Equal("There're items which cannot be located in sales order. Allow overship additional items option is not enabled.", Message(overShip));
            Assert.Empty(InvoicesOf(company, "201-1700000000"));

            // Shipping 6 Widget and 6 Gift Wrap fills the order, so the next advice is refused and
            // only this invoice remains.
            Host.Export(company, "Warehouse Shipping Advice SOPI", Advice(("5001", "Acme Stores", Pack("Widget", "6") + Pack("Gift Wrap", "6"))));
            XmlNode again = Host.Export(company, "Warehouse Shipping Advice SOPI", Advice(("5001", "Acme Stores", Pack("Widget", "1"))));
            Assert.Equal("The Sales Order is already fully invoiced. No new invoices can be created from this Sales Order.", Message(again));
            Assert.Single(InvoicesOf(company, "201-1700000000"));
        }
    }
}
