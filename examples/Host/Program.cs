// Does the host platform's part: creates the plug-in, sets the caller context as the platform
// would, connects with the request, runs the named operation with the same request, prints the
// returned XML (or "null") and disconnects.
using System;
using System.Xml;
using BrateVex.Platform.BSPQuickbooks;
using BrateVex.Pub.Integration.Enumerations;

if (args.Length != 2)
{
    Console.Error.WriteLine("usage: Host <Operation> <request.xml>");
    return 2;
}

string operation = args[0];
XmlDocument request = new XmlDocument();
request.Load(args[1]);

BSPQuickbooks plugin = new BSPQuickbooks();
plugin.CallerContext = operation == "ExportTransactions" ? CallerContext.Export
    : operation == "ImportTransactions" ? CallerContext.Import
    : CallerContext.None;
try
{
    XmlNode response = plugin.Connect(request.DocumentElement);
    if (operation != "Connect")
    {
        // Disconnect returns nothing; the Disconnect below is its call.
        response = operation switch
        {
            "Disconnect" => null,
            "GetItemList" => plugin.GetItemList(request.DocumentElement),
            "GetAddressList" => plugin.GetAddressList(request.DocumentElement),
            "GetTransactionList" => plugin.GetTransactionList(request.DocumentElement),
            "GetPartnerList" => plugin.GetPartnerList(request.DocumentElement),
            "GetParameterValues" => plugin.GetParameterValues(request.DocumentElement),
            "ImportTransactions" => plugin.ImportTransactions(request.DocumentElement),
            "ExportTransactions" => plugin.ExportTransactions(request.DocumentElement),
            _ => throw new ArgumentException("Unknown operation: " + operation)
        };
    }
    Console.WriteLine(response == null ? "null" : response.OuterXml);
    plugin.Disconnect();
    return 0;
}
catch (Exception ex)
{
    Console.WriteLine(ex.Message);
    return 1;
}
