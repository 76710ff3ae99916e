/*
 * Picks the data template for a print status item from templates assigned as properties, typically
 * in XAML; a template left unassigned yields null for its status.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel;

namespace Cal2.Wpf.Modules.CalCertificates.TemplateSelector
{
    internal class StatusTemplateSelector : DataTemplateSelector
    {
        #region Properties

        public DataTemplate PauseTemplate { get; set; }

        public DataTemplate OnWorkingTemplate { get; set; }

        public DataTemplate SuccessTemplate { get; set; }

        public DataTemplate FailureTemplate { get; set; }

        public DataTemplate WarringTemplate { get; set; }

        #endregion

        #region Methods

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var status = item as PrintWorkingStatus;
            // Items that are not statuses get the base selector's choice, which is null by
            // default.
            if (status == null)
                return base.SelectTemplate(item, container);
            if (status == PrintWorkingStatus.Pause)
                return PauseTemplate;
            if (status == PrintWorkingStatus.OnWorking)
                return OnWorkingTemplate;
            if (status == PrintWorkingStatus.Success)
                return SuccessTemplate;
            if (status == PrintWorkingStatus.Failure)
                return FailureTemplate;
            // Every other status, Waiting included, falls through to this template.
            return WarringTemplate;
        }

        #endregion
    }
}
