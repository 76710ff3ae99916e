// Load-only names of WindowsFormsIntegration, which Mono lacks: the type the library's fields name, bare.
namespace System.Windows.Forms.Integration
{
    public class WindowsFormsHost
    {
    }
}
