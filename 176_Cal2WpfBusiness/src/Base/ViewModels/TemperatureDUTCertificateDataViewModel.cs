/*
 * Edits the set points of a temperature device's certificate data while working on a clone of the
 * device's calibration profile. The constructor takes the clone's certificate data. When there is
 * none, it falls back to the defaults for the device, then to new data built from the measure
 * range unit and a second unit: ohms for RTD, mV for TC, unknown otherwise. The add, insert and
 * delete commands change CertData.Points, renumber them through SequencingService and keep a point
 * selected whenever one exists. Save puts the edited data into the cloned profile, assigns that
 * profile to the UUT info and writes it through UUTDAO when the UUT has an ID. Cancel only closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    /// <summary>
    /// 温度证书的设置点
    /// </summary>
    public class TemperatureDUTCertificateDataViewModel : ViewModel
    {
        private List<Unit> _UnitList;
        private UUTBaseInfo _UUTInfo;
        /// <summary>
        /// Working clone of the UUT's profile; it becomes UUTInfo.DUTProfile only in Save.
        /// </summary>
        TemperatureDUTCalibrationProfile dutProfile;
        private TemperatureDUTCertificateData _CertData;
        private TemperatureCertificateSetPointData _SelectedSetPointData;

        #region Public Properties
        public IDelegateCommand AddSetPointCommand { get; private set; }

        public IDelegateCommand InsertSetPointCommand { get; private set; }

        public IDelegateCommand DeleteSetPointCommand { get; private set; }

        public IDelegateCommand SetDefaultSetPointCommand { get; private set; }

        public IDelegateCommand SetNominalValueCommand { get; private set; }

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        public List<Unit> UnitList
        {
            get { return _UnitList; }
            set { SetPropertyValue(ref _UnitList, value, "UnitList"); }
        }

        /// <summary>
        /// Read-only: set once, from the constructor argument.
        /// </summary>
        public UUTBaseInfo UUTInfo { get { return _UUTInfo; } }

        public TemperatureDUTCertificateData CertData
        {
            get { return _CertData; }
            set { SetPropertyValue(ref this._CertData, value, () => this.CertData); }
        }

        public TemperatureCertificateSetPointData SelectedSetPointData
        {
            get { return _SelectedSetPointData; }
            set { SetPropertyValue(ref this._SelectedSetPointData, value, () => this.SelectedSetPointData); }
        }
        #endregion

        #region Constructors

        public TemperatureDUTCertificateDataViewModel(UUTBaseInfo uutInfo)
        {
            AddSetPointCommand = new DelegateCommand(AddSetPoint);
            // Insert, Delete and SetNominalValue need a selected point; Add and SetDefault don't.
            InsertSetPointCommand = new DelegateCommand(InsertSetPoint, () => SelectedSetPointData != null);
            DeleteSetPointCommand = new DelegateCommand(DeleteSetPoint, () => SelectedSetPointData != null);
            SetDefaultSetPointCommand = new DelegateCommand(SetDefaultSetPoint);
            SetNominalValueCommand = new DelegateCommand(SetNominalValue, () => SelectedSetPointData != null);
            OKCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
            UnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            _UUTInfo = uutInfo;

            // Second unit for newly built CertData, used only when no defaults exist.
            Unit unit1 = Unit.unknown;
            if (uutInfo.UUTType.IsRTD())
            {
                unit1 = ResistanceUnit.Ohm;
            }
            else if (uutInfo.UUTType.IsTC()) {
                unit1 = VoltageUnit.mV;
            }

            // Cloning keeps UUTInfo.DUTProfile out of the edit until Save. When the clone is null
            // or isn't a TemperatureDUTCalibrationProfile, the as-cast gives null and a new empty
            // profile is used.
            dutProfile = uutInfo.DUTProfile.Clone() as TemperatureDUTCalibrationProfile;
            if (dutProfile == null) dutProfile = new TemperatureDUTCalibrationProfile();
            CertData = dutProfile.CertData;

            if (CertData == null)
            {
                CertData = TemperatureDUTCalibrationProfile.GetDefaultTemperatureCertificateSetPoint(uutInfo);

                if (CertData == null)
                    CertData = new TemperatureDUTCertificateData((uutInfo as TemperatureUUTInfo).MeasureRange.Unit, unit1);
            }

            // Starts with the first point selected, so the selection-based commands are available
            // whenever points exist.
            if (CertData.Points.Count > 0) SelectedSetPointData = CertData.Points[0];
            
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Appends a copy of the last point, or a new point when the list is empty, so each new
        /// point starts from the previous values. Renumbering then gives it its sequence, and it
        /// becomes the selection.
        /// </summary>
        private void AddSetPoint() {
            TemperatureCertificateSetPointData lastData = CertData.Points.LastOrDefault();
            TemperatureCertificateSetPointData newData = null;
            if (lastData == null) {
                newData = new TemperatureCertificateSetPointData();
            }else
            {
                newData = lastData.Clone();
            }
            CertData.Points.Add(newData);
            SequencingService.SetCollectionSequence(CertData.Points);
            SelectedSetPointData = CertData.Points.LastOrDefault();
        }

        private void InsertSetPoint()
        {
            // The copy goes in at the selected point's index, so it lands before that point. With
            // [A, B, C] and B selected, the list becomes [A, B', B, C] and B' at index 1 is
            // selected.
            int index = CertData.Points.IndexOf(this.SelectedSetPointData);
            TemperatureCertificateSetPointData newData = SelectedSetPointData.Clone();
            CertData.Points.Insert(index, newData);
            SequencingService.SetCollectionSequence(CertData.Points);
            SelectedSetPointData = CertData.Points[index];
        }

        private void DeleteSetPoint()
        {

            // The index is read before removal; after Remove, the point that followed slides into
            // it.
            int index = CertData.Points.IndexOf(this.SelectedSetPointData);
            CertData.Points.Remove(SelectedSetPointData);

            if (CertData.Points.Count == 0)
            {
                SelectedSetPointData = null;
            }
            else
                while (true)
                {
                    // The loop selects the point that moved into the removed slot, or steps back
                    // when the last point was deleted. Deleting C from [A, B, C] gives index 2,
                    // which is not below the new count of 2, so the index drops to 1 and B is
                    // selected. Deleting B selects C.
                    if (index == 0)
                    {
                        SelectedSetPointData = CertData.Points[0];
                        break;
                    }
                    if (index < CertData.Points.Count)
                    {
                        SelectedSetPointData = CertData.Points[index];
                        break;
                    }
                    if (--index < 0) break;
                }

            // Renumbers the remaining points, also when none are left.
            SequencingService.SetCollectionSequence(CertData.Points);
        }

        private void SetDefaultSetPoint()
        {
           // This replaces all current points with the defaults, when the device has any. The
           // selection moves to the first point of the new set.
           TemperatureDUTCertificateData defaults = TemperatureDUTCalibrationProfile.GetDefaultTemperatureCertificateSetPoint(_UUTInfo);
           if (defaults == null) return;
           // CertData is replaced as a whole, not merged, so Save later stores this default
           // object.
           CertData = defaults;
           SelectedSetPointData = CertData.Points.FirstOrDefault();
        }

        private void SetNominalValue()
        {
            // Passes the CertData being edited here, not the copy stored in the profile. The
            // selection is not changed.
            TemperatureDUTCalibrationProfile.SetTemperatureCertificateNominalValue(UUTInfo, CertData);
        }

        public void Save()
        {
            dutProfile.CertData = CertData;

            UUTInfo.DUTProfile = dutProfile;
           // Without a UUTID the profile is only attached to UUTInfo in memory. With one, it is
           // also written through UUTDAO.
           if (!string.IsNullOrEmpty(UUTInfo.UUTID))
                UUTDAO.UpdateCalProfile(UUTInfo.UUTID, dutProfile);

            RaiseCloseRequest(true);
        }

        public void Cancel()
        {
            // Cancel never assigns UUTInfo.DUTProfile or calls UUTDAO, so the cloned profile is
            // dropped.
            RaiseCloseRequest(false);
        }
        #endregion
    }
}
