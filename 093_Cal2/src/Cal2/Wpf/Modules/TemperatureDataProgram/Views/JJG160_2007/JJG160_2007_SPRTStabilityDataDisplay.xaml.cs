/*
 * Defines a user control with no properties or handlers of its own; what it shows comes from its
 * markup.
 */
namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG160_2007 {
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    
    
    /// <summary>
    /// JJG160_2007_SPRTStabilityDataDisplay
    /// </summary>
    public partial class JJG160_2007_SPRTStabilityDataDisplay : System.Windows.Controls.UserControl {

        /// <summary>
        /// InitializeComponent must run here, before the control is displayed.
        /// </summary>
        public JJG160_2007_SPRTStabilityDataDisplay() {
            this.InitializeComponent();
        }
    }
}
