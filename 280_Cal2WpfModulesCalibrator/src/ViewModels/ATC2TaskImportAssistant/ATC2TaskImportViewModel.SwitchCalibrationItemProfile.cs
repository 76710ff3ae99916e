/*
 * Converts one imported ATC instrument description into an enabled temperature switch calibration
 * item with the given cycle count. The unit is resolved first through ATC2deviceInstance, and if
 * that lookup fails the item comes back with no points. A switch instrument yields one point from
 * its set point and bounds, while any other instrument is read dynamically as a contact instrument
 * giving up to two points. Each point gets labDevice as reference and an entry in
 * SetPointConfigDicts keyed by its InnerID, holding the instrument's GUID from ATC2DataBase.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Wpf.Modules.UUT;
using DIInstrument = Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments.DIInstrument;
using Cal2.Wpf.Helpers;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATC2TaskImportAssistant
{
    public partial class ATC2TaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Every path returns a non-null item, and cycles is copied as given without a range check.
        /// </summary>
        public TemperatureSwitchCalibrationItem GetSwitchCalibrationItemProfile(DIInstrument dIInstrument, int cycles)
        {
            TemperatureSwitchCalibrationItem item = new TemperatureSwitchCalibrationItem()
            {
                Type = TemperatureCalibrationItemType.Switch,

                IsEnable = true,
                Cycles = cycles,
                Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>(),
                SetPointConfigDicts = new Dictionary<String, List<String>>()
            };

            Selbera.Domain.Unit value = null;
            String uut_unit_text = "";
            // The unit id is looked up as a string; on failure the early return leaves Points and
            // SetPointConfigDicts empty but non-null.
            if (!ATC2deviceInstance.GetUnitByID(dIInstrument.InputInfo.Unit.Id.ToString(), out value))
            {
               
                return item;
            }
            else
            {
                uut_unit_text = value.Display;
            }

            if (dIInstrument is Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments.DIInstrumentSwitch)
            {

                Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments.DIInstrumentSwitch switchInstance = dIInstrument as Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments.DIInstrumentSwitch;

                TemperatureSwitchCalPointInfo point = new TemperatureSwitchCalPointInfo(switchInstance.SetPoint, uut_unit_text);
               
                // The lower and upper setpoint bounds become the point's action recognition range.
                point.ActionRecognizationLRV = switchInstance.SetpointLower;


                point.ActionRecognizationURV = switchInstance.SetpointUpper;;
                point.Reference = labDevice;

                item.Points.Add(point);
                // Dictionary.Add throws on a duplicate key, so each point added here needs a
                // distinct InnerID.
                item.SetPointConfigDicts.Add(point.InnerID, new List<String>() { ATC2DataBase.GetACalGUID(dIInstrument.Id) });

            }
            else
            {
                
                try
                {
                    // Members are bound at run time; if the instrument lacks ContactCount or a
                    // contact property, the exception is swallowed below and the item keeps any
                    // points already added.
                    dynamic contactInstance = dIInstrument;
                    if (contactInstance.ContactCount >= 1)
                    {
                        TemperatureSwitchCalPointInfo firstContactPoint = new TemperatureSwitchCalPointInfo(contactInstance.FirstContact, uut_unit_text);
                        firstContactPoint.ActionRecognizationLRV = contactInstance.FirstContactLower;
                        firstContactPoint.ActionRecognizationURV = contactInstance.FirstContactUpper;

                        firstContactPoint.Reference = labDevice;
                        item.Points.Add(firstContactPoint);
                        item.SetPointConfigDicts.Add(firstContactPoint.InnerID, new List<String>() { ATC2DataBase.GetACalGUID(dIInstrument.Id) });
                    }
                    // This check is independent of the first, so a count of 2 adds both points in
                    // order, first then second, and a count of 0 or less adds none.
                    if (contactInstance.ContactCount >= 2)
                    {
                        var secondContactPoint = item.NewPoint(contactInstance.SecondContact, uut_unit_text);
                        secondContactPoint.ActionRecognizationLRV = contactInstance.SecondContactLower;
                        secondContactPoint.ActionRecognizationURV = contactInstance.SecondContactUpper;
                        secondContactPoint.Reference = labDevice;
                        item.Points.Add(secondContactPoint);
                        item.SetPointConfigDicts.Add(secondContactPoint.InnerID, new List<String>() { ATC2DataBase.GetACalGUID(dIInstrument.Id) });
                    }
                }
                catch
                {
                    
                }
            }
            return item;
        }
    }
}
