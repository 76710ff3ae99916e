/*
 * Describes a temperature field calibration profile for a device under test: the field model, its
 * ID and the inherited set points. The constructor starts with an empty Points list, and the
 * static factory returns such an empty profile. ToString builds a two-line localized summary from
 * the model name and the set points.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.MetrologyBase;
using Selbera.Domain;

namespace Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField
{
    [Serializable]
    public class TempFieldDUTCalibrationProfile : CalibrationProfileBase
    {
        /// <summary>
        /// 温度场模板信息
        /// </summary>
        private FieldModel _TempFieldModel;
        /// <summary>
        /// 温度场模板信息
        /// </summary>
        public FieldModel TempFieldModel
        {
            get { return _TempFieldModel; }
            set { SetPropertyValue(ref _TempFieldModel, value, () => TempFieldModel); }
        }
        /// <summary>
        /// 温度场模型ID
        /// </summary>
        private string _TempFieldModelID;
        /// <summary>
        /// 温度场模型ID
        /// </summary>
        public string TempFieldModelID
        {
            get { return _TempFieldModelID; }
            set { SetPropertyValue(ref _TempFieldModelID, value, () => TempFieldModelID); }
        }

        /// <summary>
        /// Points is never null on a new profile, so the ToString check matters only when a caller
        /// later assigns null.
        /// </summary>
        public TempFieldDUTCalibrationProfile()
            : base()
        {
            this.Points = new ObservableCollection<CalibrationPointInfo>();
        }
        /// <summary>
        /// 获取默认的校准方案信息
        /// </summary>
        /// <returns></returns>
        public static TempFieldDUTCalibrationProfile GetDefaultCalibrationProfile(UUT uut)
        {
            // The result does not depend on uut: it is always a new profile with no model and no
            // set points.
            TempFieldDUTCalibrationProfile result = new TempFieldDUTCalibrationProfile();
            return result;
        }

        /// <summary>
        /// 获取校准方案信息的描述文本
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The output is "model label:name", a line break, then "set point label:" followed by
            // the points joined with commas, for example "...:p1,p2". With no model the name part
            // is empty, and with no points the text ends at the colon.
            StringBuilder strBuild = new StringBuilder();
            // When TempFieldModel is not set yet, the model name is left empty.
            strBuild.Append(string.Format("{0}:{1}", Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_FIELDTEST_MODEL"), this.TempFieldModel != null ? this.TempFieldModel.Name : string.Empty));
            strBuild.AppendLine();
            strBuild.Append(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT") + ":");
            if (this.Points != null && this.Points.Count > 0)
            {
                List<string> pointStrList = this.Points.Select(t => t.ToString()).ToList();
                strBuild.Append(string.Join(",", pointStrList));
            }
            return strBuild.ToString();
        }
    }


}
