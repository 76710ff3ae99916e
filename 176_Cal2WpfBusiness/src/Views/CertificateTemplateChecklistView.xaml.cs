/*
 * Code-behind with no logic beyond loading the checklist view's XAML.
 */
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Business.Views
{
    public partial class CertificateTemplateChecklistView
    {
        public CertificateTemplateChecklistView()
        {
            InitializeComponent();
        }
    }
}
