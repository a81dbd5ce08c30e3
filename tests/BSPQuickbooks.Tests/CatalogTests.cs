/*
 * Runs catalog and inventory-report imports in Catalog processing mode and reads the item lists
 * from the returned XML. Import builds the request through Host.Request, appends any extra
 * parameters after the fixed ones and runs ImportTransactions. Items flattens each returned Item
 * to its name, adding "@" and the warehouse when the item carries one, so a whole list and its
 * order can be compared in one assert. Companies come from Host.NewCompany, sometimes with their
 * text edited first, or straight from a file path.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;

namespace BSPQuickbooks.Tests
{
    public class CatalogTests
    {
        /// <summary>
        /// TransactionType and InventoryType both carry the same type, and the key value is 0. Any
        /// extra parameters follow the fixed ones.
        /// </summary>
        private static XmlNode Import(string company, string type, params (string, string)[] parameters) =>
            Host.Run((p, r) => p.ImportTransactions(r), Host.Request(company, new[] { ("ProcessingMode", "Catalog"),
                ("TransactionKey", $"<Value TransactionType=\"{type}\">0</Value>"), ("InventoryType", type) }.Concat(parameters).ToArray()),
                BrateVex.Pub.Integration.Enumerations.CallerContext.Import);

        /// <summary>
        /// An item listed once per site has a Warehouse attribute, so Widget at East Depot becomes
        /// "Widget@East Depot".
        /// </summary>
        private static string[] Items(XmlNode response, string root) =>
            response.SelectNodes($"ResponseData/{root}/Item").Cast<XmlElement>()
                .Select(i => i.GetAttribute("Name") + (i.HasAttribute("Warehouse") ? "@" + i.GetAttribute("Warehouse") : "")).ToArray();

        [Fact]
        public void CatalogListsTheChosenItemKindsWithQuantitiesAndCustomFields()
        {
            // ItemTypes takes a pipe-separated list, and only the inventory and service items come
            // back, in this order.
            XmlNode catalog = Import(Host.NewCompany(), "Catalog", ("ItemTypes", "Inventory|Service"));
            Assert.Equal(new[] { "Widget", "Gadget", "Installation" }, Items(catalog, "Catalog"));
            XmlNode widget = catalog.SelectSingleNode("ResponseData/Catalog/Item/ItemInventoryRet");
            // With no site filter, Widget reports 40, which is its 30 at Main Warehouse plus its
            // 10 at East Depot. Custom fields appear under UDF.
            Assert.Equal("40", widget["QuantityOnHand"].InnerText);
            Assert.Equal("A-3", widget.SelectSingleNode("UDF/SHELF").InnerText);

            // Naming a site narrows the quantity to that site's 30 and adds a Sites list with a
            // single entry.
            XmlNode oneSite = Import(Host.NewCompany(), "Catalog", ("ItemTypes", "Inventory|Service"), ("Site", "Main Warehouse"));
            XmlNode siteWidget = oneSite.SelectSingleNode("ResponseData/Catalog/Item/ItemInventoryRet");
            Assert.Equal("30", siteWidget["QuantityOnHand"].InnerText);
            Assert.Equal(new[] { "30" }, siteWidget.SelectNodes("Sites/Site/SiteQuantityOnHand").Cast<XmlNode>().Select(n => n.InnerText));
            Assert.Equal("Main Warehouse", siteWidget.SelectSingleNode("Sites/Site/FullName").InnerText);
            // Per site, only inventory and assembly items can be reported.
            Assert.Equal(new[] { "Widget", "Gadget" }, Items(oneSite, "Catalog"));
        }

        [Fact]
        public void InventoryReportListsItemsOncePerSiteWhenAsked()
        {
            XmlNode report = Import(Host.NewCompany(), "Inventory Report", ("ItemTypes", "All"));
            // With ItemTypes All, every item is listed once and has no warehouse.
            Assert.Equal(new[] { "Widget", "Gadget", "Widget Kit", "Installation", "Gift Wrap", "Starter Bundle" }, Items(report, "ItemQueryRs"));

            // ReportItemQuantityperSite repeats each site-tracked item once per site, carrying
            // that site's quantity. Installation, Gift Wrap and Starter Bundle drop out of this
            // list.
            XmlNode perSite = Import(Host.NewCompany(), "Inventory Report", ("ItemTypes", "All"), ("ReportItemQuantityperSite", "true"));
            Assert.Equal(new[] { "Widget@Main Warehouse", "Widget@East Depot", "Gadget@Main Warehouse", "Gadget@East Depot",
                "Widget Kit@Main Warehouse", "Widget Kit@East Depot" }, Items(perSite, "ItemQueryRs"));
            Assert.Equal("10", perSite.SelectSingleNode("ResponseData/ItemQueryRs/Item[@Warehouse='East Depot']/ItemInventoryRet/QuantityOnHand").InnerText);
        }

        [Fact]
        public void MissingSiteRowsOrQuantitiesCountAsNothing()
        {
            // The regex deletes every ItemSitesRet block: Singleline lets it match across line
            // breaks, and the lazy .*? removes one block at a time. Items without site rows then
            // appear once with no warehouse instead of vanishing.
            string noSites = Host.NewCompany(text => Regex.Replace(text, @"<ItemSitesRet>.*?</ItemSitesRet>\s*", "", RegexOptions.Singleline));
            Assert.Equal(new[] { "Widget", "Gadget", "Widget Kit" }, Items(Import(noSites, "Inventory Report", ("ItemTypes", "All"), ("ReportItemQuantityperSite", "true")), "ItemQueryRs"));

            // The East Depot row of Widget has no QuantityOnHand.
            static string NoQuantity(string text) => text.Replace("<QuantityOnHand>10</QuantityOnHand>", "");
            // Sites are separated by a semicolon. The East Depot row without a quantity adds 0, so
            // Widget totals 30 + 0 = 30.
            XmlNode summed = Import(Host.NewCompany(NoQuantity), "Inventory Report", ("ItemTypes", "Inventory"), ("Site", "Main Warehouse;East Depot"));
            Assert.Equal("30", summed.SelectSingleNode("ResponseData/ItemQueryRs/Item[@Name='Widget']/ItemInventoryRet/QuantityOnHand").InnerText);
            // The catalog also gives 30 rather than the unedited 40, so its quantity is summed
            // from the same site rows.
            XmlNode catalog = Import(Host.NewCompany(NoQuantity), "Catalog", ("ItemTypes", "Inventory"));
            Assert.Equal("30", catalog.SelectSingleNode("ResponseData/Catalog/Item[@Name='Widget']/ItemInventoryRet/QuantityOnHand").InnerText);
        }

        [Fact]
        public void AnItemNameWithAnApostropheIsReportedPerSite()
        {
            // Renaming the assembly puts an apostrophe into the name used in the site lookups.
            static string Renamed(string text) => text.Replace("Widget Kit", "Bob's Kit");
            Assert.Equal(new[] { "Bob's Kit@Main Warehouse", "Bob's Kit@East Depot" },
                Items(Import(Host.NewCompany(Renamed), "Inventory Report", ("ItemTypes", "Inventory Assembly"), ("ReportItemQuantityperSite", "true")), "ItemQueryRs"));
            // Filtering to East Depot leaves one row for the kit.
            Assert.Equal(new[] { "Bob's Kit@East Depot" },
                Items(Import(Host.NewCompany(Renamed), "Inventory Report", ("ItemTypes", "Inventory Assembly"), ("Site", "East Depot")), "ItemQueryRs"));
        }

        [Fact]
        public void PagesGiveTheSameItemsAsOnePage()
        {
            // Pulling 4 records at a time needs two pages for six items. The pages must still
            // merge into one ItemQueryRs with the same names, in the same order, as a single pull.
            XmlNode paged = Import(Host.NewCompany(), "Inventory Report", ("ItemTypes", "All"), ("Pull Record Each Time", "4"));
            Assert.Single(paged.SelectNodes("ResponseData/ItemQueryRs"));
            Assert.Equal(Items(Import(Host.NewCompany(), "Inventory Report", ("ItemTypes", "All")), "ItemQueryRs"), Items(paged, "ItemQueryRs"));
        }

        [Fact]
        public void ACompanyWithNoItemsGivesTheAccountIdAll()
        {
            // The company file holds only a host record, and with no items the catalog's AccountID
            // is ALL.
            string empty = Path.GetTempFileName();
            File.WriteAllText(empty, "<QBCompany><HostRet><ProductName>QuickBooks Pro</ProductName></HostRet></QBCompany>");
            Assert.Equal("ALL", Import(empty, "Catalog").SelectSingleNode("ResponseData/Catalog/AccountID").InnerText);
        }
    }
}
