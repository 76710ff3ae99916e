/*
 * Converts one digital-input instrument record from an imported PCB task into an enabled
 * temperature switch calibration item. The instrument's unit id is looked up through
 * DeviceInstance, and that unit's display text is given to each point. A plain switch instrument
 * gives one set point, while other instrument kinds are read dynamically for up to two contacts.
 * Each point gets lower and upper action recognition values, labDevice as its reference, and an
 * entry mapping its InnerID to the ACal GUID derived from the instrument id.
 */
using System;
using System.Windows;
using Selbera.Comm.Devices.ATC.Task.Serialization;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Cal2.Wpf.Modules.Calibrator.Views.PCBTaskImportAssistant;
using Selbera.Comm.Devices.PCB;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using System.Collections.ObjectModel;
using Selbera.Domain;
using System.Windows.Markup;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant
{
    /// <summary>
    /// Import tasks in PCB format
    /// </summary>
    public partial class PCBTaskImportViewModel : TaskImportBaseViewModel
    {
        #region Methods

        /// <summary>
        /// Returns an item with empty Points and SetPointConfigDicts when the unit id is not found,
        /// so callers get a non-null item on that path.
        /// </summary>
        public TemperatureSwitchCalibrationItem GetSwitchCalibrationItemProfile(DIInstrument dIInstrument ,int cycles)
        {
            TemperatureSwitchCalibrationItem ret = new TemperatureSwitchCalibrationItem();
            ret.Type = TemperatureCalibrationItemType.Switch;
            ret.IsEnable = true;
            ret.Cycles = cycles;
            ret.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
            ret.SetPointConfigDicts = new Dictionary<string, List<string>>();

            Unit uut = null;
            if (!DeviceInstance.GetUnitByID(dIInstrument.InputInfo.Unit.Id.ToString(), out uut))
            {
                return ret;
            }
            string unitType = uut.Display;

            if (dIInstrument is DIInstrumentSwitch)
            {
                DIInstrumentSwitch diswitch = dIInstrument as DIInstrumentSwitch;
                TemperatureSwitchCalPointInfo point = new TemperatureSwitchCalPointInfo(diswitch.SetPoint, unitType);
                point.ActionRecognizationLRV = diswitch.SetpointLower;
                point.ActionRecognizationURV = diswitch.SetpointUpper;
                point.Reference = labDevice;
                ret.Points.Add(point);
                ret.SetPointConfigDicts.Add(point.InnerID, new List<string>() { PCBDataBase.GetACalGUID(dIInstrument.Id) });
            }
            else
            {
                try
                {
                    // Other instrument types are read through dynamic binding on ContactCount and
                    // the first and second contact members; if a member is missing or cannot bind,
                    // the exception is swallowed and any points already added stay in the item.
                    dynamic instrument = dIInstrument;
                    if (instrument.ContactCount >= 1)
                    {
                        TemperatureSwitchCalPointInfo point = new TemperatureSwitchCalPointInfo(instrument.FirstContact, unitType);
                        point.ActionRecognizationLRV = instrument.FirstContactLower;
                        point.ActionRecognizationURV = instrument.FirstContactUpper;
                        point.Reference = labDevice;
                        ret.Points.Add(point);
                        ret.SetPointConfigDicts.Add(point.InnerID, new List<string>() { PCBDataBase.GetACalGUID(dIInstrument.Id) });
                    }

                    // A ContactCount of 2 or more adds both contacts, so a ContactCount of 3 still
                    // gives exactly two points; each point maps to its own list holding the GUID
                    // from the same instrument id.
                    if (instrument.ContactCount >= 2)
                    {
                        var point = ret.NewPoint(instrument.SecondContact, unitType);
                        point.ActionRecognizationLRV = instrument.SecondContactLower;
                        point.ActionRecognizationURV = instrument.SecondContactUpper;
                        point.Reference = labDevice;
                        ret.Points.Add(point);
                        ret.SetPointConfigDicts.Add(point.InnerID, new List<string>() { PCBDataBase.GetACalGUID(dIInstrument.Id) });
                    }
                }
                catch
                { }
            }
            // Type, IsEnable and Cycles are set before any early exit, so they hold on every
            // return path.
            return ret;
        }
        #endregion
    }
}
