/*
 * A property-grid editor for the list of payment month points on ACalInstallerParameter. It
 * resizes the list to PaymentTimes entries, fills new entries with default months and shows them
 * in an EditorControl grid.
 */
namespace Cal2.Dongles.Client.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms.Design;

    public class Editor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (service != null)
            {
                try
                {
                    List<PaymentMonthPoint> list = value as List<PaymentMonthPoint>;
                    if (list == null)
                    {
                        list = new List<PaymentMonthPoint>();
                    }
                    // Pads the list up to PaymentTimes entries, numbering each new entry by its
                    // position with a default month of 3×i. For example, PaymentTimes 4 with two
                    // existing entries adds ("3", 9) and ("4", 12).
                    for (int i = 1; i < (context.Instance as ACalInstallerParameter).PaymentTimes + 1; i++)
                    {
                        if (i > list.Count)
                        {
                            list.Add(new PaymentMonthPoint(i.ToString(), 3 * i));
                        }
                    }
                    // Drops entries from the end until the count equals PaymentTimes.
                    while (list.Count > (context.Instance as ACalInstallerParameter).PaymentTimes)
                    {
                        list.RemoveAt(list.Count - 1);
                    }
                    // This display name switches the grid to Chinese headers; any other name gets
                    // English ones.
                    EditorControl control = new EditorControl(list, context.PropertyDescriptor.DisplayName == "分批回款时间点");
                    service.DropDownControl(control);
                    value = control.result;
                }
                catch
                {
                }
            }
            // The base UITypeEditor returns the value it is given, so an exception above leaves
            // value as it was passed in.
            return base.EditValue(context, provider, value);
        }
    }
}
