/*
 * Builds a temperature calibration profile for a TAU import from a saved temperature-field or
 * stability result and the supplied reference devices. The UUT type ID selects either a
 * thermostatic-bath stability item or a calibration-furnace uniformity item. For the furnace, the
 * number of data entries decides between axial and radial test points. Every accepted result
 * yields one item holding one point, whose nominal temperature is the rounded average of the
 * imported readings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.Core;
using Cal2.Device.Base;
using Cal2.DomainModel.Calibration.TCalSettings;
using Selbera.Comm.Data.TAU;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TAUTaskImportAssistant
{
    /// <summary>
    /// TAU任务导入 视图模型类
    /// </summary>
    public partial class TAUTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Returns null when the record, its UUT info or the result is missing, when the references
        /// don't fit the data kind, or when the UUT type is neither handled ID.
        /// </summary>
        TemperatureCalibrationProfile GetCalibrationProfile_TF(CalibrationRecord calRecord, PBDataSaveModel_TF result, List<LabDevice> refs)
        {
            if (calRecord == null || calRecord.UUTInfo == null || result == null)
                return null;
            // Stability data needs only a non-null first reference. Other data needs exactly two
            // non-null references, so a list holding one device returns null here.
            if (result.IsStabilityTestData)
            {
                if (refs.Count == 0 || refs[0] == null) return null;
            }
            else
            {
                if (!(refs.Count == 2 && refs[0] != null && refs[1] != null)) return null;
            }

            TemperatureCalibrationProfile profile = new TemperatureCalibrationProfile();
            profile.TestItems = new List<TemperatureCalibrationItem>();
            TemperatureCalibrationItem item;

            // Only these two UUT type IDs build an item; any other ID falls through to the final
            // else and returns null.
            if (calRecord.UUTInfo.UUTType.UUTTypeID == 290000)
            {
                item = new ThermostaticBathCalibrationItem();
                item.Type = TemperatureCalibrationItemType.TemperatureStability;
                item.Cycles = 4;
                item.SetPointConfigDicts = new Dictionary<string, List<string>>();
            }
            else if (calRecord.UUTInfo.UUTType.UUTTypeID == 290010)
            {
                item = new CalibrationFurnaceCalibrationItem();
                CalibrationFurnaceCalibrationItem tCalItem = item as CalibrationFurnaceCalibrationItem;
                item.Type = TemperatureCalibrationItemType.WellUniformity;
                Cal2.DomainModel.TestConfiguration.UUTConfiguration uutConfig = UUTProfileDAO.GetDefaultUUTProfile(calRecord.UUTInfo.UUTType);
                // Eleven entries mean an axial test. A key becomes a point at key minus 5 when
                // either reference reading in its first entry is a number, so key 15 gives
                // position 10.
                if (result.Data.Count() == 11)
                {
                    tCalItem.IsEnableAxialTemperatureFieldTest = true;
                    tCalItem.IsEnableRadialTemperatureFieldTest = false;
                    tCalItem.AxialTemperatureFieldTestPoints = new List<CalibrationFurnaceTestPoint>();
                    foreach (var data in result.Data.ToList())
                    {
                        if (!Double.IsNaN(data.Value.FirstOrDefault().Value.Ref1Value) || !Double.IsNaN(data.Value.FirstOrDefault().Value.Ref2Value))
                            tCalItem.AxialTemperatureFieldTestPoints.Add(new CalibrationFurnaceTestPoint(data.Key - 5, true));
                    }
                }
                else if (result.Data.Count() == 5)
                {
                    tCalItem.IsEnableAxialTemperatureFieldTest = false;
                    tCalItem.IsEnableRadialTemperatureFieldTest = true;
                    tCalItem.RadialTemperatureFieldTestPoints = new List<CalibrationFurnaceTestPoint>();
                    tCalItem.RadialTemperatureFieldTestPoints.Add(new CalibrationFurnaceTestPoint(0, true));
                }

                // Radial testing ends up enabled only for a five-entry result, whichever branch
                // ran above.
                tCalItem.IsEnableRadialTemperatureFieldTest = result.Data.Count() == 5;
                
                // For this one default UUT profile ID, round trips are turned off and the radial
                // points are rebuilt from every data key plus 5, so key 0 gives position 5.
                if (uutConfig.ID == "E36EBC284E2D48D6B821968AB224F09C")
                {
                    tCalItem.IsRoundTripAxialTemperatureFieldTest = false;
                    tCalItem.IsRoundTripRadialTemperatureFieldTest = false;
                    tCalItem.RadialTemperatureFieldTestPoints.Clear();
                    foreach (var data in result.Data)
                    {
                        tCalItem.RadialTemperatureFieldTestPoints.Add(new CalibrationFurnaceTestPoint(data.Key + 5, true));
                    }
                }

                item.Cycles = 2;
                item.SetPointConfigDicts = new Dictionary<string, List<string>>();

            }
            else
                return null;
            // Both item kinds share these settings: enabled, one group and no down-trip groups.
            item.IsEnable = true;
            item.DownTripGroups = 0;
            item.Groups = 1;

            item.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
            var temperatures = new List<double>();

            // Collects non-NaN readings. Readings of 100.2, 99.9 and 100.4 average to about 100.17
            // and round to 100. With no readings, the point defaults to 100.
            if (result.IsStabilityTestData)
            {
                foreach (var d in result.DataItems)
                {
                    if (!Double.IsNaN(d.Y))
                        temperatures.Add(d.Y);
                }
            }
            else
            {
                foreach (var r in result.Data)
                {
                    foreach (var db in r.Value)
                    {
                        if (!Double.IsNaN(db.Value.Ref1Value))
                            temperatures.Add(db.Value.Ref1Value);
                        if (!Double.IsNaN(db.Value.Ref2Value))
                            temperatures.Add(db.Value.Ref2Value);
                    }
                }
            }
            double temperature = temperatures.Count > 0 ? Math.Round(temperatures.Average()) : 100;
            // The nominal point is always created in degrees Celsius.
            var pt = item.NewPoint(temperature, Selbera.Domain.Thermology.TemperatureUnit.C.Display);
            ((CalibrationPointInfo)pt).InnerID = Cal2Guid.NewGuid();
            pt.EReference = labDevice;
            pt.Reference = refs[0];
            // A second reference exists only for non-stability data, which was checked to hold two
            // devices.
            pt.Reference2 = refs.Count > 1 ? refs[1] : null;
            pt.ReferenceFeature = pt.ReferenceFeature2 = TemperatureReferenceFeature.SPRTCoefs;
            pt.TestGroupProgress = new ObservableCollection<TestGroupProgress>();
            // Adds one progress entry per group, numbered from 1. With Groups set to 1, this is a
            // single entry, 1, marked not done.
            for (int i = 0; i < item.Groups; ++i)
                pt.TestGroupProgress.Add(new TestGroupProgress((byte)(i + 1), false));
            item.Points.Add(pt);

            profile.TestItems.Add(item);

            return profile;
        }
    }
}
