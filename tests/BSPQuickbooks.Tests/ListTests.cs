/*
 * Exercises the plugin's list operations: GetItemList, GetPartnerList, GetAddressList and
 * GetParameterValues. Each is run once on a fresh company copy through Host.Run. Name filters go
 * in as MatchName.* parameters and paging as Pull Record Each Time. The Names helper flattens an
 * XPath selection to its text, so a whole expected list can be compared at once.
 */
using System.Linq;
using System.Xml;
using Xunit;

namespace BSPQuickbooks.Tests
{
    public class ListTests
    {
        /// <summary>
        /// The result keeps the response's document order, so each assert also pins the order of
        /// the records.
        /// </summary>
        private static string[] Names(XmlNode response, string path) =>
            response.SelectNodes(path).Cast<XmlNode>().Select(n => n.InnerText).ToArray();

        [Fact]
        public void GetItemListReturnsEveryItemOrOneKind()
        {
            XmlNode all = Host.Run((p, r) => p.GetItemList(r), Host.Request(Host.NewCompany(), ("Item Type", "All")));
            // With All, items of every kind share one ItemQueryRs under their own Ret elements,
            // which the * step covers. The expected order is not alphabetical.
            Assert.Equal(new[] { "Widget", "Gadget", "Widget Kit", "Installation", "Gift Wrap", "Starter Bundle" }, Names(all, "ResponseData/ItemQueryRs/*/Name"));

            XmlNode inventory = Host.Run((p, r) => p.GetItemList(r), Host.Request(Host.NewCompany(), ("Item Type", "Inventory")));
            Assert.Equal(new[] { "Widget", "Gadget" }, Names(inventory, "ResponseData/ItemInventoryQueryRs/ItemInventoryRet/Name"));
        }

        /// <summary>
        /// Matching ignores case, as wid, ADG and kit show. Range keeps names from G up to J, so
        /// Gift Wrap and Installation are in while Widget and Starter Bundle are out. None with a
        /// value keeps only the name equal to it.
        /// </summary>
        [Theory]
        [InlineData("Starts With", "wid", "", "", "Widget|Widget Kit")]
        [InlineData("Contains", "ADG", "", "", "Gadget")]
        [InlineData("Ends With", "kit", "", "", "Widget Kit")]
        [InlineData("Range", "", "G", "J", "Gadget|Installation|Gift Wrap")]
        [InlineData("None", "Gift Wrap", "", "", "Gift Wrap")]
        public void ItemNameFiltersKeepOnlyTheMatchingItems(string criteria, string value, string from, string to, string expected)
        {
            XmlNode response = Host.Run((p, r) => p.GetItemList(r), Host.Request(Host.NewCompany(), ("Item Type", "All"),
                ("MatchName.Criteria", criteria), ("MatchName.Value", value), ("MatchName.RangeFrom", from), ("MatchName.RangeTo", to)));
            Assert.Equal(expected.Split('|'), Names(response, "ResponseData/ItemQueryRs/*/Name"));
        }

        [Fact]
        public void PullRecordEachTimePagesThroughTheIterator()
        {
            // A page size of 4 over six items gives two ItemQueryRs blocks, each with its own
            // Status code 0, and together they still hold all six items in order.
            XmlNode response = Host.Run((p, r) => p.GetItemList(r), Host.Request(Host.NewCompany(), ("Item Type", "All"), ("Pull Record Each Time", "4")));
            Assert.Equal(2, response.SelectNodes("ResponseData/ItemQueryRs").Count);
            Assert.Equal(new[] { "Widget", "Gadget", "Widget Kit", "Installation", "Gift Wrap", "Starter Bundle" }, Names(response, "ResponseData/ItemQueryRs/*/Name"));
            Assert.Equal(2, response.SelectNodes("ResponseStatus/Status[@StatusCode='0']").Count);
        }

        [Fact]
        public void AFilterThatMatchesNothingAnswersNoMatchingObject()
        {
            XmlNode response = Host.Run((p, r) => p.GetPartnerList(r), Host.Request(Host.NewCompany(), ("Partner Type", "Vendor"),
                ("MatchName.Criteria", "Contains"), ("MatchName.Value", "zzz")));
            // A filter with no hits is reported in the status message, prefixed with the query's
            // response name, rather than as a bare empty list.
            Assert.Equal("rtVendorQueryRs: A query request did not find a matching object in QuickBooks", response.SelectSingleNode("ResponseStatus/Status/@StatusMessage").Value);
        }

        [Fact]
        public void GetPartnerListReturnsCustomersOrVendorsByName()
        {
            XmlNode customers = Host.Run((p, r) => p.GetPartnerList(r), Host.Request(Host.NewCompany(), ("Partner Type", "Customer")));
            Assert.Equal(new[] { "Acme Stores", "Bolt Hardware", "City Market" }, Names(customers, "ResponseData/CustomerQueryRs/CustomerRet/FullName"));
            // Partner lists leave out ship addresses; GetAddressList is the call that returns
            // them.
            Assert.Null(customers.SelectSingleNode("//ShipAddress"));

            XmlNode vendors = Host.Run((p, r) => p.GetPartnerList(r), Host.Request(Host.NewCompany(), ("Partner Type", "Vendor"),
                ("MatchName.Criteria", "Starts With"), ("MatchName.Value", "north")));
            Assert.Equal(new[] { "Northwind Parts" }, Names(vendors, "ResponseData/VendorQueryRs/VendorRet/Name"));
        }

        [Fact]
        public void GetAddressListReturnsShipOrVendorAddresses()
        {
            // No Partner Type is passed here, and customer ship addresses are what is expected.
            XmlNode customers = Host.Run((p, r) => p.GetAddressList(r), Host.Request(Host.NewCompany()));
            Assert.Equal(new[] { "12 Harbor Road", "98 Forge Lane", "3 Main Street" }, Names(customers, "ResponseData/CustomerQueryRs/CustomerRet/ShipAddress/Addr2"));

            XmlNode vendors = Host.Run((p, r) => p.GetAddressList(r), Host.Request(Host.NewCompany(), ("Partner Type", "Vendor")));
            Assert.Equal(new[] { "4 Mill Street", "77 Dock Road" }, Names(vendors, "ResponseData/VendorQueryRs/VendorRet/VendorAddress/Addr2"));
        }

        [Fact]
        public void GetParameterValuesReturnsNull()
        {
            // GetParameterValues is expected to answer null rather than an XML node.
            Assert.Null(Host.Run((p, r) => p.GetParameterValues(r), Host.Request(Host.NewCompany())));
        }
    }
}
