// Stand-in for the host platform's caller context: the kind of run that called the plug-in.
namespace BrateVex.Pub.Integration.Enumerations
{
    public enum CallerContext
    {
        None,
        Export,
        Import
    }
}
