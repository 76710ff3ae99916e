/*
 * Turns an imported DI instrument into an enabled temperature switch-point calibration item with
 * the given cycle count. Each set point becomes a calibration point with lower and upper
 * action-recognition bounds and the lab device as its reference. Each point's InnerID is mapped to
 * a GUID derived from the instrument Id. Switch instruments give one point. Other instrument types
 * are read dynamically and give up to two points, depending on their contact count.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Selbera.Domain;
using Cal2.Metro;
using Selbera.Comm.Devices.ATC;
using Selbera.Comm.Device;
using System.ComponentModel.Composition;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATCTaskImportAssistant
{
    public partial class ATCTaskImportViewModel : TaskImportBaseViewModel
    {
        public Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureSwitchCalibrationItem GetSwitchCalibrationItemProfile(Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments.DIInstrument dIInstrument, int cycles)
        {
            var profile = new DomainModel.Calibration.Profiles.Temperature.TemperatureSwitchCalibrationItem() { Type = Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationItemType.SwitchPoint, IsEnable = true, Cycles = cycles };
            profile.Points = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo>();
            profile.SetPointConfigDicts = new Dictionary<string, List<string>>();
            Unit unitInfo = default(Unit);
            // If the unit id is not found, the profile is returned with no points and an empty
            // dictionary, but it is still enabled and keeps its cycles.
            if (!this.ATCdeviceInstance.GetUnitByID(dIInstrument.InputInfo.Unit.Id.ToString(), out unitInfo)) return profile;
            var unitName = unitInfo.Display;
            if (dIInstrument is Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments.DIInstrumentSwitch)
            {
                var switchDIInstrument = dIInstrument as Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments.DIInstrumentSwitch;
                var switchCalPoint = new DomainModel.Calibration.CalibrationPoint.TemperatureSwitchCalPointInfo(switchDIInstrument.SetPoint, unitName);
                switchCalPoint.ActionRecognizationLRV = switchDIInstrument.SetpointLower;
                switchCalPoint.ActionRecognizationURV = switchDIInstrument.SetpointUpper;
                switchCalPoint.Reference = labDevice;
                profile.Points.Add(switchCalPoint);
                // Dictionary.Add throws on a duplicate key, so each point's InnerID must differ
                // from the InnerIDs of points already added.
                profile.SetPointConfigDicts.Add(switchCalPoint.InnerID, new List<string> {
                    ATCDataBase.GetACalGUID(dIInstrument.Id)
                });
            }
            else
            {
                try
                {
                    // Members are bound at run time, so a type without ContactCount or the contact
                    // members throws RuntimeBinderException. The empty catch swallows it and keeps
                    // any points added before the failure.
                    dynamic objSwitch = dIInstrument;
                    // ContactCount 0 adds nothing, 1 adds the first contact, and 2 or more adds
                    // two points; contacts beyond the second are ignored.
                    if (objSwitch.ContactCount >= 1)
                    {
                        var switchCalPoint = new DomainModel.Calibration.CalibrationPoint.TemperatureSwitchCalPointInfo(objSwitch.FirstContact, unitName);
                        switchCalPoint.ActionRecognizationLRV = objSwitch.FirstContactLower;
                        switchCalPoint.ActionRecognizationURV = objSwitch.FirstContactUpper;
                        switchCalPoint.Reference = labDevice;
                        profile.Points.Add(switchCalPoint);
                        profile.SetPointConfigDicts.Add(switchCalPoint.InnerID, new List<string> {
                            ATCDataBase.GetACalGUID(dIInstrument.Id)
                        });
                    }
                    if (objSwitch.ContactCount >= 2)
                    {
                        // The second point is built by profile.NewPoint rather than the
                        // constructor, but gets the same bounds, reference and GUID mapping as the
                        // first.
                        var newPoint = profile.NewPoint(objSwitch.SecondContact, unitName);
                        newPoint.ActionRecognizationLRV = objSwitch.SecondContactLower;
                        newPoint.ActionRecognizationURV = objSwitch.SecondContactUpper;
                        newPoint.Reference = labDevice;
                        profile.Points.Add(newPoint);
                        profile.SetPointConfigDicts.Add(newPoint.InnerID, new List<string> {
                            ATCDataBase.GetACalGUID(dIInstrument.Id)
                        });
                    }
                }
                catch
                {
                }

            }
            // The profile may hold zero, one or two points, depending on the branch taken.
            return profile;


        }
    }
}
