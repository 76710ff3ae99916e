/*
 * Restores which multiplexer board channel or sub-channel feeds each test panel (reference,
 * unit-under-test and cold-end) for the current set point of a temperature test program. The
 * parameterless method looks up the task's stored channel profile for the current set point's
 * solution and the working switch, then passes it to the virtual overload. The overload first
 * clears every panel's channel. It then either copies assignments from the task's scan-based
 * ChannelConfigInfo list or matches each profile entry against the board layout the multiplexer
 * reports. Matching goes board (type and number), then channel, then an optional sub-channel, and
 * skips any step that finds nothing.
 */
namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Cal2.Device.Base;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.Profiles.Temperature;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.DomainModel.TestConfiguration.TestProgram;
    using Cal2.Wpf.Modules.TestProgramBase;

    using Device.Base.TemperatureMultipexSwitch;


    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        /// <summary>
        /// Rebuilds the channel assignment for the current set point from the channel profile the
        /// task keeps for the set point's subscribed solution on the multiplexer switch this
        /// program works on.
        /// </summary>
        public void RecoverCurrentSetPointChannelConfig()
        {
            // CurrentSetPoint with its subscribed solution, and the working switch with its
            // CommInstance, must both be set, since each is dereferenced here. The profile is
            // keyed by the solution ID together with the switch's device ID.
            RecoverCurrentSetPointChannelConfig(CalibrationTask.GetChannelProfile(
                CurrentSetPoint.SubscribedTestSolution.SolutionID,
                GetMyWorkingMultiSwitch().CommInstance.DeviceID));
        }

        /// <summary>
        /// Being virtual, this can be overridden by derived programs. solutionChannelProfile may be
        /// null; then only the clearing steps run, unless scan-based configuration is enabled.
        /// </summary>
        public virtual void RecoverCurrentSetPointChannelConfig(TemperatureSolutionChannelProfile solutionChannelProfile)
        {
            // All is used only to visit each standard panel: the lambda always returns true, so
            // enumeration never stops early and every reference panel loses its channel.
            StdTestPanelList.All(t =>
            {
                t.SetChannelInfo(null);
                return true;
            });

            // General items accept DUT bindings tied to a specific set point; other item types
            // accept only bindings with no set point, as checked again in the profile path below.
            bool isGeneral = this.CurrentCalibrationItem.Type == TemperatureCalibrationItemType.General;

            // The cold-end panel is cleared as well, so a set point without a cold-end binding
            // leaves it unassigned.
            this.CoolTestDataPanel.SetChannelInfo(null);

            foreach (var uutPanel in DUTTestPanelList)
            {
                uutPanel.SetChannelInfo(null);
                // For General items every DUT panel needs a channel; otherwise
                // IsNeedConfigurationDUTChannel decides per unit for this set point.
                if (isGeneral)
                    uutPanel.IsNeedConfigChannel = true;
                else
                    uutPanel.IsNeedConfigChannel = IsNeedConfigurationDUTChannel(CurrentSetPoint, uutPanel.UUTInfo);
                if (uutPanel.IsEnableMultichannel)
                {
                    // The multichannel list is cleared through DispatcherInvoke rather than
                    // directly, and the ?. leaves a null ChannelInfos untouched.
                    DispatcherInvoke(() => { uutPanel.ChannelInfos?.Clear(); });
                }
            }
            
            // Scan-based configuration takes its assignments from the task's ChannelConfigInfo and
            // does not use solutionChannelProfile at all.
            if (this.IsEnabledChannelConfigWithScan())
            {
                if (CalibrationTask.ChannelConfigInfo != null)
                {
                    foreach (ChannelConfigInfo configInfo in CalibrationTask.ChannelConfigInfo)
                    {
                        // Entries whose sensor type is not DUT, Reference or Cool are ignored.
                        if (configInfo.SensorType == ChannelSensorType.DUT)
                        {
                            // Panels are matched by UUTID. If two panels share an ID only the
                            // first gets the channel, and an entry for a unit with no panel is
                            // skipped.
                            var panel = this.DUTTestPanelList.Where(t => t.UUTInfo.UUTID == configInfo.UUTInfo.UUTID)
                                .FirstOrDefault();

                            if (panel == null)
                            {
                                continue;
                            }

                            panel.SetChannelInfo(configInfo.ChannelInfo);
                        }
                        else if (configInfo.SensorType == ChannelSensorType.Reference)
                        {
                            // Reference entries go to StandardTestDataPanel, not to the
                            // StdTestPanelList searched in the profile path. Several reference
                            // entries each call SetChannelInfo on that same panel in list order.
                            this.StandardTestDataPanel.SetChannelInfo(configInfo.ChannelInfo);
                        }
                        else if (configInfo.SensorType == ChannelSensorType.Cool)
                        {
                            this.CoolTestDataPanel.SetChannelInfo(configInfo.ChannelInfo);
                        }
                    }
                }
            }
            else
            {
                // Without a profile or its channel list nothing is reassigned, so the panels keep
                // the cleared state from above.
                if (solutionChannelProfile != null && solutionChannelProfile.AllChannels != null)
                {
                    List<DataAcquisitionBoardInfo> multiplexChannelsInfo = this.GetMultiplexChannelDeviceChannelProfile();

                    if (multiplexChannelsInfo == null)
                    {
                        // If the multiplexer reports no board layout, the method returns with
                        // every panel already cleared.
                        return;
                    }
                    if (this.DUTTestPanelList != null)
                    {
                        // Entries are processed in profile order; when two entries resolve to the
                        // same panel, SetChannelInfo is called for each of them in that order.
                        foreach (DataAcquisitionChannelProfile channelProfile in solutionChannelProfile.AllChannels)
                        {
                            // An entry without its own instrument is a parent channel whose
                            // sub-channels carry the bindings. The parent supplies BoardType and
                            // BoardNumber, and each sub-channel supplies ParentChannelNumber and
                            // its own ChannelNumber.
                            if (channelProfile.AssociateInstrument == null)
                            {
                                if (channelProfile.SubChannelProfile != null && channelProfile.SubChannelProfile.Count > 0)
                                {
                                    foreach (var subChannelProfile in channelProfile.SubChannelProfile)
                                    {
                                        if (subChannelProfile.AssociateInstrument != null)
                                        {
                                            if (subChannelProfile.AssociateInstrument is DataAcquisitionChannelAssociatedDUT)
                                            {
                                                if (CurrentCalibrationItem.Type == TemperatureCalibrationItemType.General)
                                                {
                                                    // Example: for a General item at a set point whose
                                                    // InnerID is A, a binding tagged with set point B is
                                                    // skipped and one tagged A is used; continue here
                                                    // moves to the next sub-channel.
                                                    if ((subChannelProfile.AssociateInstrument as DataAcquisitionChannelAssociatedDUT).SetPointID != CurrentSetPoint.InnerID)
                                                    {
                                                        continue;
                                                    }
                                                }
                                                else if (!string.IsNullOrEmpty((subChannelProfile.AssociateInstrument as DataAcquisitionChannelAssociatedDUT).SetPointID))
                                                {
                                                    // For non-General items a binding tagged with any
                                                    // set point is skipped, leaving only
                                                    // set-point-independent bindings.
                                                    continue;
                                                }
                                                var panel = this.DUTTestPanelList.Where(t => t.UUTInfo.UUTID == subChannelProfile.AssociateInstrument.InstrumentID)
                                                        .FirstOrDefault();

                                                if (panel != null)
                                                {
                                                    // The board is looked up with the parent entry's
                                                    // BoardType and BoardNumber; the first matching
                                                    // board wins.
                                                    var channelsInfo = multiplexChannelsInfo.Where(t => t.BoardType == channelProfile.BoardType && t.BoardNumber == channelProfile.BoardNumber)
                                                        .FirstOrDefault();
                                                    if (channelsInfo != null)
                                                    {
                                                        // Only channels that have a SubChannelInfoList are
                                                        // candidates. Example: a sub-channel profile with
                                                        // ParentChannelNumber 3 and ChannelNumber 2, under a
                                                        // parent on board type T number 1, resolves to board
                                                        // (T, 1), then its channel 3, then sub-channel 2 in
                                                        // that channel's list.
                                                        var channelInfo = channelsInfo.Channels.Where(t => t.SubChannelInfoList != null && t.ChannelNumber == subChannelProfile.ParentChannelNumber)
                                                           .FirstOrDefault();
                                                        if (channelInfo != null)
                                                        {
                                                            var subChannelInfo = channelInfo.SubChannelInfoList.Where(t => t.ChannelNumber == subChannelProfile.ChannelNumber).FirstOrDefault();
                                                            // A missing sub-channel skips only this sub-channel
                                                            // profile; the remaining sub-channels of the same
                                                            // parent are still tried.
                                                            if (subChannelInfo == null)
                                                            {
                                                                continue;
                                                            }
                                                            // The parent entry, not the sub-channel profile, is
                                                            // stored as ChannelProfile. The solution's power
                                                            // supply is attached only for DUT bindings; the
                                                            // reference branch below sets no PowerSupply.
                                                            subChannelInfo.ChannelProfile = channelProfile;
                                                            subChannelInfo.PowerSupply = solutionChannelProfile.PowerSupply;
                                                            panel.SetChannelInfo(subChannelInfo);
                                                        }
                                                    }
                                                }
                                            }
                                            else if (subChannelProfile.AssociateInstrument is DataAcquisitionChannelAssociatedReference)
                                            {
                                                // Reference panels are matched by their Reference
                                                // device ID, so panels without a Reference are never
                                                // chosen.
                                                var panel = this.StdTestPanelList.Where(t => t.Reference != null && t.Reference.DeviceID == subChannelProfile.AssociateInstrument.InstrumentID)
                                                        .FirstOrDefault();

                                                if (panel != null)
                                                {
                                                    var channelsInfo = multiplexChannelsInfo.Where(t => t.BoardType == channelProfile.BoardType && t.BoardNumber == channelProfile.BoardNumber)
                                                        .FirstOrDefault();
                                                    if (channelsInfo != null)
                                                    {
                                                        var channelInfo = channelsInfo.Channels.Where(t => t.SubChannelInfoList != null && t.ChannelNumber == subChannelProfile.ParentChannelNumber).FirstOrDefault();
                                                        if (channelInfo != null)
                                                        {
                                                            var subChannelInfo = channelInfo.SubChannelInfoList.Where(t => t.ChannelNumber == subChannelProfile.ChannelNumber).FirstOrDefault();
                                                            if (subChannelInfo == null)
                                                            {
                                                                continue;
                                                            }
                                                            subChannelInfo.ChannelProfile = channelProfile;
                                                            panel.SetChannelInfo(subChannelInfo);
                                                        }
                                                    }
                                                }
                                            }
                                            else if (subChannelProfile.AssociateInstrument is DataAcquisitionChannelAssociatedCoolEnd)
                                            {
                                                // Cold-end bindings need no panel lookup and always
                                                // target CoolTestDataPanel; no ChannelProfile is
                                                // written onto the sub-channel in this case.
                                                var channelsInfo = multiplexChannelsInfo.Where(t => t.BoardType == channelProfile.BoardType && t.BoardNumber == channelProfile.BoardNumber)
                                                        .FirstOrDefault();
                                                if (channelsInfo != null)
                                                {
                                                    var channelInfo = channelsInfo.Channels.Where(t => t.SubChannelInfoList != null && t.ChannelNumber == subChannelProfile.ParentChannelNumber)
                                                        .FirstOrDefault();
                                                    if (channelInfo != null)
                                                    {
                                                        var subChannelInfo = channelInfo.SubChannelInfoList.Where(t => t.ChannelNumber == subChannelProfile.ChannelNumber)
                                                            .FirstOrDefault();
                                                        if (subChannelInfo == null)
                                                        {
                                                            continue;
                                                        }
                                                        CoolTestDataPanel.SetChannelInfo(subChannelInfo);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // Once its sub-channels are handled the parent entry is done,
                                // since its null AssociateInstrument would match none of the type
                                // checks below.
                                continue;
                            }
                            // Entries with their own instrument bind a whole channel: the lookup
                            // goes board, then ChannelNumber, with no sub-channel step and no
                            // SubChannelInfoList requirement.
                            if (channelProfile.AssociateInstrument is DataAcquisitionChannelAssociatedDUT)
                            {
                                if (this.CurrentCalibrationItem.Type == TemperatureCalibrationItemType.General)
                                {
                                    if ((channelProfile.AssociateInstrument as DataAcquisitionChannelAssociatedDUT).SetPointID != this.CurrentSetPoint.InnerID)
                                    {
                                        continue;
                                    }
                                }

                                // Same set-point rule as for sub-channels, but continue here skips
                                // to the next top-level entry.
                                if (this.CurrentCalibrationItem.Type != TemperatureCalibrationItemType.General)
                                {
                                    if (!string.IsNullOrEmpty((channelProfile.AssociateInstrument as DataAcquisitionChannelAssociatedDUT).SetPointID))
                                    {
                                        continue;
                                    }
                                }

                                // A DUT binding whose unit has no panel in DUTTestPanelList is
                                // dropped without error.
                                var panel = this.DUTTestPanelList.Where(t => t.UUTInfo.UUTID == channelProfile.AssociateInstrument.InstrumentID)
                                        .FirstOrDefault();

                                if (panel != null)
                                {
                                    var channelsInfo = multiplexChannelsInfo.Where(t => t.BoardType == channelProfile.BoardType && t.BoardNumber == channelProfile.BoardNumber)
                                        .FirstOrDefault();
                                    if (channelsInfo != null)
                                    {
                                        var channelInfo = channelsInfo.Channels.Where(t => t.ChannelNumber == channelProfile.ChannelNumber)
                                           .FirstOrDefault();
                                        // A channel number missing from the board moves on to the
                                        // next entry without touching the panel.
                                        if (channelInfo == null)
                                        {
                                            continue;
                                        }
                                        // ChannelProfile and the solution's PowerSupply are
                                        // written onto the board's channel entry before it is
                                        // passed to the panel.
                                        channelInfo.ChannelProfile = channelProfile;
                                        channelInfo.PowerSupply = solutionChannelProfile.PowerSupply;
                                        panel.SetChannelInfo(channelInfo);
                                    }
                                }
                            }
                            else if (channelProfile.AssociateInstrument is DataAcquisitionChannelAssociatedReference)
                            {
                                // As in the sub-channel path, the first reference panel whose
                                // device ID matches is used.
                                var panel = this.StdTestPanelList.Where(t => t.Reference != null && t.Reference.DeviceID == channelProfile.AssociateInstrument.InstrumentID)
                                        .FirstOrDefault();

                                if (panel != null)
                                {
                                    var channelsInfo = multiplexChannelsInfo.Where(t => t.BoardType == channelProfile.BoardType && t.BoardNumber == channelProfile.BoardNumber)
                                        .FirstOrDefault();
                                    if (channelsInfo != null)
                                    {
                                        var channelInfo = channelsInfo.Channels.Where(t => t.ChannelNumber == channelProfile.ChannelNumber)
                                           .FirstOrDefault();
                                        if (channelInfo == null)
                                        {
                                            continue;
                                        }
                                        channelInfo.ChannelProfile = channelProfile;
                                        // Reference channels receive the profile but no power
                                        // supply.
                                        panel.SetChannelInfo(channelInfo);
                                    }
                                }
                            }
                            else if (channelProfile.AssociateInstrument is DataAcquisitionChannelAssociatedCoolEnd)
                            {
                                // The cold-end channel goes to CoolTestDataPanel without a
                                // ChannelProfile; a later cold-end entry calls SetChannelInfo on
                                // the same panel again.
                                var channelsInfo = multiplexChannelsInfo.Where(t => t.BoardType == channelProfile.BoardType && t.BoardNumber == channelProfile.BoardNumber)
                                    .FirstOrDefault();
                                if (channelsInfo != null)
                                {
                                    var channelInfo = channelsInfo.Channels.Where(t => t.ChannelNumber == channelProfile.ChannelNumber)
                                        .FirstOrDefault();
                                    if (channelInfo == null)
                                    {
                                        continue;
                                    }
                                    CoolTestDataPanel.SetChannelInfo(channelInfo);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
