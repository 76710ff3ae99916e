/*
 * Supplies the list of QR code label fields shown as help. The static constructor runs once per
 * process, before the first instance is built, and renames QrCodeLabelField entries after the
 * number settings in GlobalParam. Changes to those settings after that first run are not applied
 * by this class. Each instance then fills QrCodeLabelFieldList from
 * QrCodeLabelField.GetQrCodeLabelFields, so the list carries whatever descriptions were set.
 */
using System.Collections.Generic;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Scanner;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using DataGrid = System.Windows.Controls.DataGrid;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;

namespace Cal2.Wpf.Modules.Settings.ViewModels
{
    public class QrCodeLabelHelpViewModel
    {
        static QrCodeLabelHelpViewModel()
        {
            RenameDUTNumbers();
        }

        private static void RenameDUTNumbers()
        {
            if (GlobalParam.Instance.FactoryNoSetting.IsUsing)
                QrCodeLabelField.FactoryNo.SetDescription(GlobalParam.Instance.FactoryNoSetting.Name);
            if (GlobalParam.Instance.SampleNoSetting.IsUsing)
                QrCodeLabelField.SampleNo.SetDescription(GlobalParam.Instance.SampleNoSetting.Name);
            // ConsignationNoSetting renames the OrderNo field, not a field of its own name. Each
            // rename applies only while its setting's IsUsing flag is true; otherwise the field
            // keeps its existing description.
            if (GlobalParam.Instance.ConsignationNoSetting.IsUsing)
                QrCodeLabelField.OrderNo.SetDescription(GlobalParam.Instance.ConsignationNoSetting.Name);
            if (GlobalParam.Instance.ReserveNoOneSetting.IsUsing)
                QrCodeLabelField.ReserveNoOne.SetDescription(GlobalParam.Instance.ReserveNoOneSetting.Name);
            if (GlobalParam.Instance.ReserveNoTwoSetting.IsUsing)
                QrCodeLabelField.ReserveNoTwo.SetDescription(GlobalParam.Instance.ReserveNoTwoSetting.Name);
            if (GlobalParam.Instance.DUTNoSetting.IsUsing)
                QrCodeLabelField.DUTNo.SetDescription(GlobalParam.Instance.DUTNoSetting.Name);
        }

        public List<QrCodeLabelField> QrCodeLabelFieldList { get; set; }

        public QrCodeLabelHelpViewModel()
        {
            QrCodeLabelFieldList = QrCodeLabelField.GetQrCodeLabelFields();
        }
    }
}
