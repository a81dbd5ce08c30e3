/*
 * Exports sales orders, purchase orders and other documents to fresh companies, then checks both
 * the returned status lines and what Host.Stored holds afterwards. SalesOrder builds a one-line
 * request and can append sibling requests, such as CustomerAddRq, inside the same SalesOrderAddRq.
 * Order fetches a stored sales order by RefNumber, or null if there is none. Statuses turns each
 * Status element into "Severity: Message" so a whole status list compares in one assert.
 * Parameters passed to Export switch the verification, creation and duplicate handling being
 * tested.
 */
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Xunit;

namespace BSPQuickbooks.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// The PO number is always "PO-" followed by the order number, which the lettered duplicate
        /// check depends on. The extra text lands after SalesOrderAdd but inside the request.
        /// </summary>
        private static string SalesOrder(string number, string customer, string item, string quantity, string rate, string extra = "") =>
            $"<SalesOrderAddRq><SalesOrderAdd><CustomerRef><FullName>{customer}</FullName></CustomerRef><RefNumber>{number}</RefNumber><PONumber>PO-{number}</PONumber>" +
            $"<SalesOrderLineAdd><ItemRef><FullName>{item}</FullName></ItemRef><Quantity>{quantity}</Quantity><Rate>{rate}</Rate></SalesOrderLineAdd>" +
            $"</SalesOrderAdd>{extra}</SalesOrderAddRq>";

        private static XElement Order(string company, string number) =>
            Host.Stored(company, "SalesOrder").SingleOrDefault(o => (string)o.Element("RefNumber") == number);

        /// <summary>
        /// Keeps the statuses in order, so a warning followed by the OK info is checked as a pair.
        /// </summary>
        private static string[] Statuses(XmlNode response) =>
            response.SelectNodes("ResponseStatus/Status").Cast<XmlElement>().Select(s => s.GetAttribute("StatusSeverity") + ": " + s.GetAttribute("StatusMessage")).ToArray();

        [Fact]
        public void ASalesOrderIsAddedWithItsLinesAndCustomField()
        {
            string company = Host.NewCompany();
            string body = "<SalesOrderAddRq><SalesOrderAdd><CustomerRef><FullName>Acme Stores</FullName></CustomerRef><RefNumber>5100</RefNumber>" +
                "<SalesOrderLineAdd><ItemRef><FullName>Widget</FullName></ItemRef><Quantity>3</Quantity><Rate>12.50</Rate></SalesOrderLineAdd>" +
                "<SalesOrderLineAdd><ItemRef><FullName>Installation</FullName></ItemRef><Quantity>1</Quantity><Rate>80</Rate></SalesOrderLineAdd></SalesOrderAdd>" +
                "<DataExtModRq><DataExtMod><OwnerID>0</OwnerID><DataExtName>Dept Code</DataExtName><TxnDataExtType>SalesOrder</TxnDataExtType><DataExtValue>D-50</DataExtValue></DataExtMod></DataExtModRq></SalesOrderAddRq>";

            // The status also carries the transaction type, the document number as TransactionID,
            // and the TransactionKey that the import below uses.
            XmlElement status = (XmlElement)Host.Export(company, "Sales Order", body).SelectSingleNode("ResponseStatus/Status");
            Assert.Equal("Status OK", status.GetAttribute("StatusMessage"));
            Assert.Equal("Sales Order", status.GetAttribute("TransactionType"));
            Assert.Equal("5100", status.GetAttribute("TransactionID"));

            // Importing by that key returns the stored order. Its line amounts are 3 × 12.50 =
            // 37.50 and 1 × 80 = 80.00, totalling 117.50, and the Dept Code extension comes back
            // as UDF_DEPT_CODE.
            XmlNode imported = Host.Run((p, r) => p.ImportTransactions(r), Host.Request(company,
                ("TransactionKey", $"<Value TransactionType=\"Sales Order\">{status.GetAttribute("TransactionKey")}</Value>")));
            XmlNode order = imported.SelectSingleNode("ResponseData/Transaction/SalesOrderRet");
            Assert.Equal(new[] { "37.50", "80.00" }, order.SelectNodes("SalesOrderLineRet/Amount").Cast<XmlNode>().Select(a => a.InnerText));
            Assert.Equal("117.50", order["TotalAmount"].InnerText);
            Assert.Equal("D-50", order["UDF_DEPT_CODE"].InnerText);
        }

        [Fact]
        public void AMissingCustomerIsCreatedOnlyWhenCreationIsEnabled()
        {
            string company = Host.NewCompany();
            string body = SalesOrder("5200", "Delta Foods", "Widget", "2", "12.50",
                "<CustomerAddRq><CustomerAdd><Name>Delta Foods</Name><CompanyName>Delta Foods Inc.</CompanyName></CustomerAdd></CustomerAddRq>");

            // By default the unknown customer is an error and no order is stored, even though the
            // request carries a CustomerAdd.
            Assert.StartsWith("Error: There is an invalid reference to QuickBooks Customer \"Delta Foods\"", Statuses(Host.Export(company, "Sales Order", body)).Single());
            Assert.Null(Order(company, "5200"));

            // With creation enabled and customers matched by name, the customer is added first and
            // reported as a warning, and the order is then stored under that customer.
            XmlNode created = Host.Export(company, "Sales Order", body, ("EnableCustomerCreationOnExport", "true"), ("CustomerVerificationOnExport", "Customer Name"));
            Assert.Equal(new[] { "Warning: Customer 'Delta Foods' was successfully created in QuickBooks.", "Info: Status OK" }, Statuses(created));
            Assert.Contains(Host.Stored(company, "Customer"), c => (string)c.Element("FullName") == "Delta Foods");
            Assert.Equal("Delta Foods", (string)Order(company, "5200").Element("CustomerRef").Element("FullName"));
        }

        [Fact]
        public void PriceAndQuantityVerificationFollowTheConfiguration()
        {
            string company = Host.NewCompany();
            // Assign replaces the sent rate of 9.99 with Widget's price in QuickBooks, which is
            // 12.5.
            Host.Export(company, "Sales Order", SalesOrder("5301", "Acme Stores", "Widget", "2", "9.99"), ("PriceVerification", "Assign the QuickBooks Unit Price"));
            Assert.Equal(12.5m, (decimal)Order(company, "5301").Element("SalesOrderLineRet").Element("Rate"));

            // Validate compares the prices instead. 9.99 and 12.5 differ, so the order is refused
            // with both prices in the message.
            XmlNode refused = Host.Export(company, "Sales Order", SalesOrder("5302", "Acme Stores", "Widget", "2", "9.99"), ("PriceVerification", "Validate EDI/QB Price (Error if Different)"));
            Assert.Equal("Error: Price Difference for Item: Widget EDI price: 9.99 QuickBooks price: 12.5", Statuses(refused).Single());
            Assert.Null(Order(company, "5302"));

            // Five Gadgets trigger a stock warning that is listed first, but the order is still
            // stored.
            XmlNode warned = Host.Export(company, "Sales Order", SalesOrder("5303", "Acme Stores", "Gadget", "5", "30"), ("QuantityVerification", "Warn if Out of Stock"));
            Assert.Equal("Warning: Insufficient Inventory for Item 'Gadget'", Statuses(warned).First());
            Assert.NotNull(Order(company, "5303"));

            // On a machine that writes numbers with a decimal comma, the price sent is still 12.5.
            Host.InCulture("de-DE", () => Host.Export(company, "Sales Order", SalesOrder("5304", "Acme Stores", "Widget", "2", "9.99"), ("PriceVerification", "Assign the QuickBooks Unit Price")));
            Assert.Equal(12.5m, (decimal)Order(company, "5304").Element("SalesOrderLineRet").Element("Rate"));
        }

        [Fact]
        public void ACustomersPriceLevelAdjustsTheQuickBooksPrice()
        {
            string company = Host.NewCompany();
            // With RefCustPriceLvl, Bolt Hardware's price level adjusts the QuickBooks price, so
            // 12.50 becomes 11.25, 10% lower. The sent rate of 1 plays no part.
            Host.Export(company, "Sales Order", SalesOrder("5500", "Bolt Hardware", "Widget", "2", "1"),
                ("PriceVerification", "Assign the QuickBooks Unit Price"), ("RefCustPriceLvl", "true"));
            Assert.Equal(11.25m, (decimal)Order(company, "5500").Element("SalesOrderLineRet").Element("Rate"));
        }

        [Fact]
        public void ADuplicateDocumentNumberIsRefusedOrUpdatesTheFirstOrder()
        {
            string company = Host.NewCompany();
            Host.Export(company, "Sales Order", SalesOrder("5401", "Acme Stores", "Widget", "2", "12.50"));

            // Error on duplicate refuses the second 5401 and leaves the first order as it was.
            XmlNode refused = Host.Export(company, "Sales Order", SalesOrder("5401", "Acme Stores", "Widget", "3", "12.50"), ("DupDocNumHandle", "Error on Duplicate Document Number"));
            Assert.Equal("Error: The Document Number already exists in QuickBooks.", Statuses(refused).Single());

            // Update replaces the first order's lines, so its first line is now Gadget and its
            // total is 1 × 30 = 30.00.
            Host.Export(company, "Sales Order", SalesOrder("5401", "Acme Stores", "Gadget", "1", "30"), ("DupDocNumHandle", "Update on Duplicate Document Number"));
            XElement order = Order(company, "5401");
            Assert.Equal("Gadget", (string)order.Element("SalesOrderLineRet").Element("ItemRef").Element("FullName"));
            Assert.Equal("30.00", (string)order.Element("TotalAmount"));

            // Order 5001, with PO number PO-A1, is found although another order's number has letters.
            string lettered = Host.NewCompany(text => text.Replace("<RefNumber>5001</RefNumber>", "<RefNumber>SO-5001</RefNumber>"));
            XmlNode found = Host.Export(lettered, "Sales Order", SalesOrder("A1", "Acme Stores", "Widget", "1", "12.50"), ("DupDocNumHandle", "Error on Duplicate Document Number"));
            Assert.Equal("Error: The Document Number already exists in QuickBooks.", Statuses(found).Single());
        }

        [Fact]
        public void ACustomerFoundByItsDetailsIsUpdatedForTheOrder()
        {
            string company = Host.NewCompany();
            // The new customer carries the same last name and email as an existing customer.
            string body = SalesOrder("5600", "Acme West", "Widget", "1", "12.50",
                "<CustomerAddRq><CustomerAdd><Name>Acme West</Name><FirstName>Acme</FirstName><LastName>Stores</LastName><Email>orders@acme.example</Email></CustomerAdd></CustomerAddRq>");
            // Verifying by Last Name, Email finds that customer, so nothing is created and only
            // the OK status comes back. The found record takes the new name, and the order refers
            // to it.
            XmlNode response = Host.Export(company, "Sales Order", body, ("EnableCustomerCreationOnExport", "true"), ("CustomerVerificationOnExport", "Last Name, Email"));
            Assert.Equal("Info: Status OK", Statuses(response).Single());
            Assert.Equal("Acme West", (string)Host.Stored(company, "Customer").Single(c => (string)c.Element("ListID") == "80000001-1700000000").Element("FullName"));
            Assert.Equal("Acme West", (string)Order(company, "5600").Element("CustomerRef").Element("FullName"));
        }

        [Fact]
        public void EachLineIsFollowedByItsOwnSubItems()
        {
            // Builds one line with a single sub-item nested in SubItems.
            static string Line(string item, string rate, string subItem, string subRate) =>
                $"<SalesOrderLineAdd><ItemRef><FullName>{item}</FullName></ItemRef><Quantity>1</Quantity><Rate>{rate}</Rate>" +
                $"<SubItems><SubItem><ItemRef><FullName>{subItem}</FullName></ItemRef><Quantity>1</Quantity><Rate>{subRate}</Rate></SubItem></SubItems></SalesOrderLineAdd>";
            string company = Host.NewCompany();
            Host.Export(company, "Sales Order", "<SalesOrderAddRq><SalesOrderAdd><CustomerRef><FullName>Acme Stores</FullName></CustomerRef><RefNumber>6200</RefNumber>" +
                Line("Installation", "80", "Widget", "12.50") + Line("Gift Wrap", "3", "Gadget", "30") + "</SalesOrderAdd></SalesOrderAddRq>");
            // Stored lines come out flat and in order, with each parent followed by its own
            // sub-item rather than all sub-items placed after the lines.
            Assert.Equal(new[] { "Installation", "Widget", "Gift Wrap", "Gadget" },
                Order(company, "6200").Elements("SalesOrderLineRet").Select(l => (string)l.Element("ItemRef").Element("FullName")));
        }

        [Fact]
        public void APurchaseOrderBecomesAnInvoiceOrTheConfiguredDocument()
        {
            // The kind names the request and Add elements, the lines use the generic LineAdd, and
            // a given createType goes before the Add element.
            static string Body(string kind, string number, string createType = "") =>
                $"<{kind}AddRq>{createType}<{kind}Add><CustomerRef><FullName>City Market</FullName></CustomerRef><RefNumber>{number}</RefNumber></{kind}Add>" +
                "<LineAdd><ItemRef><FullName>Widget</FullName></ItemRef><Quantity>2</Quantity><Rate>12.50</Rate></LineAdd>" +
                $"<LineAdd><ItemRef><FullName>Gift Wrap</FullName></ItemRef><Quantity>2</Quantity><Rate>3</Rate></LineAdd></{kind}AddRq>";
            string company = Host.NewCompany();

            // By default a purchase order export creates an invoice, with a subtotal of 2 × 12.50
            // + 2 × 3 = 31.00.
            Host.Export(company, "Purchase Order", Body("Invoice", "6001"));
            XElement invoice = Host.Stored(company, "Invoice").Single(i => (string)i.Element("RefNumber") == "6001");
            Assert.Equal(2, invoice.Elements("InvoiceLineRet").Count());
            Assert.Equal("31.00", (string)invoice.Element("Subtotal"));

            // DocTypeCreationOnPOExport makes a sales order instead, and a CreateType of estimate
            // in the request makes an estimate.
            Host.Export(company, "Purchase Order", Body("SalesOrder", "6002"), ("DocTypeCreationOnPOExport", "Sales Order"));
            Assert.NotNull(Order(company, "6002"));
            Host.Export(company, "Purchase Order", Body("Estimate", "6003", "<CreateType>estimate</CreateType>"));
            Assert.Contains(Host.Stored(company, "Estimate"), e => (string)e.Element("RefNumber") == "6003");
        }

        [Fact]
        public void AGroupLineOfAPurchaseOrderKeepsItsItemsAtTheCustomersPrices()
        {
            string company = Host.NewCompany();
            // The group line names only Starter Bundle. The stored invoice expands it into its
            // items, each priced at Bolt Hardware's level, giving Widget 11.25 as in the
            // price-level test and Installation 72.
            Host.Export(company, "Purchase Order", "<InvoiceAddRq><InvoiceAdd><CustomerRef><FullName>Bolt Hardware</FullName></CustomerRef><RefNumber>6100</RefNumber></InvoiceAdd>" +
                "<LineGroupAdd><ItemGroupRef><FullName>Starter Bundle</FullName></ItemGroupRef><Quantity>1</Quantity></LineGroupAdd></InvoiceAddRq>",
                ("PriceVerification", "Assign the QuickBooks Unit Price"), ("RefCustPriceLvl", "true"));
            XElement group = Host.Stored(company, "Invoice").Single(i => (string)i.Element("RefNumber") == "6100").Element("InvoiceLineGroupRet");
            Assert.Equal(new[] { "Widget 11.25", "Installation 72" },
                group.Elements("InvoiceLineRet").Select(l => (string)l.Element("ItemRef").Element("FullName") + " " + (string)l.Element("Rate")));
        }

        [Fact]
        public void OtherTypesAreAddedAsGivenAndAnUnknownItemLeavesNothing()
        {
            string company = Host.NewCompany();
            // A credit memo is stored as sent, with a total of 1 × 30 = 30.00.
            XmlNode added = Host.Export(company, "Credit Memo", "<CreditMemoAddRq><CreditMemoAdd><CustomerRef><FullName>Bolt Hardware</FullName></CustomerRef><RefNumber>9100</RefNumber>" +
                "<CreditMemoLineAdd><ItemRef><FullName>Gadget</FullName></ItemRef><Quantity>1</Quantity><Rate>30</Rate></CreditMemoLineAdd></CreditMemoAdd></CreditMemoAddRq>");
            Assert.Equal("Info: Status OK", Statuses(added).Single());
            Assert.Contains(Host.Stored(company, "CreditMemo"), c => (string)c.Element("RefNumber") == "9100" && (string)c.Element("TotalAmount") == "30.00");

            // An unknown item refuses the whole order, so nothing is stored.
            XmlNode refused = Host.Export(company, "Sales Order", SalesOrder("5305", "Acme Stores", "Sprocket", "1", "30"));
            Assert.StartsWith("Error: There is an invalid reference to QuickBooks Item \"Sprocket\"", Statuses(refused).Single());
            Assert.Null(Order(company, "5305"));
        }
    }
}
