/*
 * Builds the TempFieldCalibration profile view from markup and tags it with an ExportUIVisualizer
 * string that repeats the full type name, so both must change together.
 */
#region

using Cal2.Metro;
using Cal2.Metro.Controls;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.Windows.UI;
using Cal2.Wpf.Business.Base.ViewModels;
using Newtonsoft.Json;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

#endregion

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// TempFieldCalibrationProfileView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.TempFieldCalibrationProfileView")]
    public partial class TempFieldCalibrationProfileView
    {
        #region Constructors

        public TempFieldCalibrationProfileView()
        {
            // InitializeComponent creates the elements declared in markup, so any code added to
            // this constructor that touches them must come after this call.
            InitializeComponent();
        }

        #endregion
    }
}
