// Part of the QuickBooks SDK stand-in. The project's copies of the SDK interfaces carry
// [TypeIdentifier], which makes the compiler hide them from every assembly that references this
// one (it takes them for embedded interop types). This source definition takes the place of the
// framework's attribute inside this assembly, and being conditional on a symbol that is never
// defined, it is left out of the compiled metadata, so the interfaces stay visible to the plug-in.
namespace System.Runtime.InteropServices
{
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Delegate, Inherited = false)]
    [Diagnostics.Conditional("QBFC15_TYPE_EQUIVALENCE")]
    internal sealed class TypeIdentifierAttribute : Attribute
    {
        public TypeIdentifierAttribute() { }
        public TypeIdentifierAttribute(string scope, string identifier) { }
    }
}
