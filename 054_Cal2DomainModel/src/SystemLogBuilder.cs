/*
 * Builds SystemLog records for queue screens: the base builder returns the globally configured
 * record, and each subclass replaces its content with the IDs of the items involved. Callers set
 * the list properties first and then call Build.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    public class SystemLogBuilderBase : ISystemLogBuilder
    {
       
        public virtual SystemLog Build()
        {
            return SystemLog.CreateLog(TestConfiguration.GlobalParam.Instance); ;
        }
    }

    public class CalibratorQueueSystemLogBuilder : SystemLogBuilderBase
    {
        public List<TestConfiguration.MyCalibratorTask> MyCalibratorTasks { get; set; }
        public List<TestConfiguration.MyCalibratorCalData> MyCalibratorCalDatas { get; set; }

        public override SystemLog Build()
        {
            var baseLog = base.Build();
            StringBuilder sb = new StringBuilder();
            // Null or empty lists add nothing; if both lists are empty, LogContent ends up as an
            // empty string, not null.
            if (MyCalibratorTasks != null && MyCalibratorTasks.Count > 0)
            {
                // UUTIDs 7 and 9 give "[7][9]", shown after the localized device-ID label.
                string str = string.Join("", MyCalibratorTasks.Select(t => "[" + t.UUTID + "]"));

                string title = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DUTID");
                sb.Append(title + ": " + str);
            }
            if (MyCalibratorCalDatas != null && MyCalibratorCalDatas.Count > 0)
            {
                string str = string.Join("", MyCalibratorCalDatas.Select(t => "[" + t.DataID + "]"));
                string title = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RECORDID");
                // The record-ID part is appended straight after the device-ID part with no
                // separator between them.
                sb.Append(title + ": " + str);
            }
            baseLog.LogContent = sb.ToString();
            return baseLog;
        }
    }

    public class ToCalListSystemLogBuilder : SystemLogBuilderBase
    {
        public List<TestConfiguration.MyUUTTestQueueItem> MyUUTTestQueueItems { get; set; }

        public override SystemLog Build()
        {
            var baseLog = base.Build();
            StringBuilder sb = new StringBuilder();
            if (MyUUTTestQueueItems != null && MyUUTTestQueueItems.Count > 0)
            {
                // Same bracket format as the calibrator queue builder: items with UUTIDs 3 and 4
                // give the label followed by ": [3][4]".
                string str = string.Join("", MyUUTTestQueueItems.Select(t => "[" + t.UUTID + "]"));

                string title = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DUTID");
                sb.Append(title + ": " + str);
            }
            baseLog.LogContent = sb.ToString();
            return baseLog;
        }
    }
}
