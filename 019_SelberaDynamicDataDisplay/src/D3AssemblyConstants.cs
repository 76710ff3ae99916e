/*
 * Holds the library's default XML namespace as a compile-time constant.
 */
namespace Selbera.DynamicDataDisplay
{
    public static class D3AssemblyConstants
    {
        public const string DefaultXmlNamespace = "http://www.chartsuite.example/DynamicDataDisplay";
    }
}
