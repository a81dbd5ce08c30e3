/*
 * Tests GetTransactionList on fresh company copies. The List helper reduces each entry to "type
 * number", so the content and order of a filtered list read as one array. The tests cover each
 * entry's fields, the kind order of an All listing, amount text under a comma-decimal culture, the
 * date, number, name and ship filters, and Catalog mode.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;

namespace BSPQuickbooks.Tests
{
    public class TransactionListTests
    {
        private static string[] List(params (string, string)[] parameters)
        {
            XmlNode response = Host.Run((p, r) => p.GetTransactionList(r), Host.Request(Host.NewCompany(), parameters));
            // Entries are nested Transactions elements under ResponseData/Transactions, each with
            // TransactionType and TransactionID children.
            return response.SelectNodes("ResponseData/Transactions/Transactions").Cast<XmlNode>()
                .Select(t => t["TransactionType"].InnerText + " " + t["TransactionID"].InnerText).ToArray();
        }

        [Fact]
        public void GetTransactionListListsInvoicesWithTheirKeysAmountsAndCustomers()
        {
            XmlNode response = Host.Run((p, r) => p.GetTransactionList(r), Host.Request(Host.NewCompany(), ("Document Type", "Invoice")));
            XmlNode first = response.SelectSingleNode("ResponseData/Transactions/Transactions");
            Assert.Equal("101-1700000000", first["TransactionKey"].InnerText);
            Assert.Equal("1001", first["TransactionID"].InnerText);
            Assert.Equal(new DateTime(2024, 3, 1), DateTime.Parse(first["TransactionDate"].InnerText));
            // The amount is compared as text, so its format matters: a point as decimal separator
            // and no trailing zero.
            Assert.Equal("140.4", first["TransactionAmount"].InnerText);
            Assert.Equal("Acme Stores", first["CustomerName"].InnerText);
            Assert.Equal(4, response.SelectNodes("ResponseData/Transactions/Transactions").Count);

            // All lists kinds in the order invoice, purchase order, sales order, credit memo, each
            // kind by ascending number.
            Assert.Equal(new[] { "Invoice 1001", "Invoice 1002", "Invoice 1003", "Invoice 1004", "Purchase Order 7001", "Purchase Order 7002",
                "Sales Order 5001", "Sales Order 5002", "Credit Memo 9001", "Credit Memo 9002" }, List(("Document Type", "All")));
        }

        [Fact]
        public void EachInvoiceAmountIsItsOwnAndHasADecimalPoint()
        {
            // Invoice 1002 has no Subtotal or SalesTaxTotal, and the machine writes numbers with a decimal comma.
            string company = Host.NewCompany(text => Regex.Replace(text, @"<Subtotal>30.00</Subtotal>\s*<SalesTaxPercentage>8.00</SalesTaxPercentage>\s*<SalesTaxTotal>0.00</SalesTaxTotal>", ""));
            XmlNode response = Host.InCulture("de-DE", () => Host.Run((p, r) => p.GetTransactionList(r), Host.Request(company, ("Document Type", "Invoice"))));
            // Under de-DE the amounts must still use a point. Invoice 1002, with its totals
            // removed, shows 0 rather than another invoice's total.
            Assert.Equal(new[] { "140.4", "0", "125", "60" }, response.SelectNodes("ResponseData/Transactions/Transactions/TransactionAmount").Cast<XmlNode>().Select(a => a.InnerText));
        }

        [Fact]
        public void DateNumberAndPartnerFiltersNarrowTheList()
        {
            // One date window applies across all kinds at once.
            Assert.Equal(new[] { "Invoice 1002", "Invoice 1003", "Sales Order 5002", "Credit Memo 9001" },
                List(("Document Type", "All"), ("DocumentDate.StartDate", "2024-03-15"), ("DocumentDate.EndDate", "2024-05-10")));
            // The number range also spans kinds: 1002 to 5001 takes three invoices and sales order
            // 5001, leaving out 1001, 5002 and the 7000s and 9000s.
            Assert.Equal(new[] { "Invoice 1002", "Invoice 1003", "Invoice 1004", "Sales Order 5001" },
                List(("Document Type", "All"), ("DocumentNumber.RangeFrom", "1002"), ("DocumentNumber.RangeTo", "5001")));
            // Name matching ignores case and applies to each record's customer or vendor. With no
            // criteria given, a value alone still narrows the list to that partner.
            Assert.Equal(new[] { "Invoice 1001", "Invoice 1004", "Sales Order 5001", "Credit Memo 9001" },
                List(("Document Type", "All"), ("MatchName.Criteria", "Starts With"), ("MatchName.Value", "acme")));
            Assert.Equal(new[] { "Purchase Order 7002" },
                List(("Document Type", "Purchase Order"), ("MatchName.Criteria", "Contains"), ("MatchName.Value", "wind")));
            Assert.Equal(new[] { "Credit Memo 9002" }, List(("Document Type", "Credit Memo"), ("MatchName.Value", "Bolt Hardware")));
        }

        [Fact]
        public void ShipFiltersNarrowInvoicesAndSalesOrders()
        {
            Assert.Equal(new[] { "Invoice 1002" }, List(("Document Type", "Invoice"), ("Ship Via", "fedex")));
            // Ship Date set to Range takes its window from the ShipDateRange start and end dates.
            Assert.Equal(new[] { "Sales Order 5001" }, List(("Document Type", "Sales Order"), ("Ship Date", "Range"),
                ("ShipDateRange.StartDate", "2024-03-01"), ("ShipDateRange.EndDate", "2024-03-31")));
            Assert.Equal(new[] { "Invoice 1003" }, List(("Document Type", "Invoice"), ("ShipAddr.Criteria", "Contains"), ("ShipAddr.Value", "Forge")));
        }

        [Fact]
        public void CatalogModeOnlyChecksTheSites()
        {
            XmlNode response = Host.Run((p, r) => p.GetTransactionList(r), Host.Request(Host.NewCompany(), ("ProcessingMode", "Catalog"), ("Site", "Main Warehouse")));
            // For a valid site, Catalog mode returns a native-mode ResponseData with an empty
            // Transactions element. Otherwise the call throws, with the site's name in the
            // message, instead of answering with an error status.
            Assert.Equal("<ResponseData Mode=\"Native\"><Transactions /></ResponseData>", response.InnerXml);

            Exception inactive = Assert.ThrowsAny<Exception>(() => Host.Run((p, r) => p.GetTransactionList(r),
                Host.Request(Host.NewCompany(), ("ProcessingMode", "Catalog"), ("Site", "Old Shed"))));
            Assert.Equal("Error: Invalid Site 'Old Shed'.", inactive.Message);
        }
    }
}
