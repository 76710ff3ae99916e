/*
 * Builds and copies SPRT fixed calibration points, each a set point that carries an ItemName
 * label. GetSPRTFixedCalPoints is the main entry: it adds points for the chosen low and high range
 * types and sorts them by set point, highest first. It then puts the Rtp point first, marks every
 * point for self-heating at the working-standard level, and sequences the result. NewCopy builds
 * an empty instance and fills it through CopyTo, which chains to the base copy before adding
 * ItemName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Core.Services;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Cal2.Core;
using Cal2.DomainModel.Temperatures;

namespace Cal2.DomainModel.Calibration.CalibrationPoint
{
    [Serializable]
    public class SPRTFixedCalPointInfo : GeneralTemperatureTaskCalPointInfo
    {
        #region static

        /// <summary>
        /// Named set-point values that GetSPRTFixedCalPoints passes unchanged as setPoint, together
        /// with the caller's unit string; WaterTriplePoint becomes the Rtp point.
        /// </summary>
        public const double WaterTriplePoint = 0.01;
        public const double Ag = 961.780;
        public const double Al = 660.323;
        public const double Zn = 419.527;
        public const double Sn = 231.928;
        public const double In = 156.599;
        public const double Ga = 29.765;
        public const double Hg = -38.834;
        public const double Ar = -189.344;
        #endregion

        private string _ItemName;

        /// <summary>
        /// Leaves IsParticipateInIndexing at its inherited value; NewCopy uses this constructor and
        /// relies on CopyTo for the rest of the state.
        /// </summary>
        public SPRTFixedCalPointInfo()
        {
        }

        public SPRTFixedCalPointInfo(double setPoint, string unit)
            : base(setPoint, unit)
        {
            // Every point created with a set point takes part in indexing, including each point
            // GetSPRTFixedCalPoints adds.
            IsParticipateInIndexing = true;
        }

        public string ItemName
        {
            get => _ItemName;
            set => SetPropertyValue(ref _ItemName, value, nameof(ItemName));
        }

        public override GeneralTemperatureTaskCalPointInfo NewCopy()
        {
            var newPointInfo = new SPRTFixedCalPointInfo();
            this.CopyTo(newPointInfo);
            return newPointInfo;
        }

        /// <summary>
        /// Inherited state is copied first; ItemName is copied only when the target is an SPRT
        /// point, so other targets get the base fields alone.
        /// </summary>
        protected override void CopyTo(GeneralTemperatureTaskCalPointInfo cp)
        {
            base.CopyTo(cp);

            if (cp is SPRTFixedCalPointInfo item)
            {
                item.ItemName = this.ItemName;
            }
        }

        /// <summary>
        /// Returns a new collection for each call, so callers can edit the points freely; an lrtype
        /// or hrtype that matches no case adds nothing for that range.
        /// </summary>
        public static ObservableCollection<SPRTFixedCalPointInfo> GetSPRTFixedCalPoints(SPRT_LR_Type lrtype, SPRT_HR_Type hrtype, string levelID, string unit)
        {
            ObservableCollection<SPRTFixedCalPointInfo> points = new ObservableCollection<SPRTFixedCalPointInfo>();
            // The low range adds either two points or, through default, none.
            switch (lrtype)
            {
                case SPRT_LR_Type.Ar_Hg:
                    points.Add(new SPRTFixedCalPointInfo(SPRTFixedCalPointInfo.Ar, unit) { ItemName = "Ar" });
                    points.Add(new SPRTFixedCalPointInfo(SPRTFixedCalPointInfo.Hg, unit) { ItemName = "Hg" });
                    break;
                case SPRT_LR_Type.Hg_Ga:
                    points.Add(new SPRTFixedCalPointInfo(SPRTFixedCalPointInfo.Hg, unit) { ItemName = "Hg" });
                    points.Add(new SPRTFixedCalPointInfo(SPRTFixedCalPointInfo.Ga, unit) { ItemName = "Ga" });
                    break;
                default:
                    break;
            }

            switch (hrtype)
            {
                case SPRT_HR_Type.Ag_Al_Zn_Sn:
                    points.Add(new SPRTFixedCalPointInfo(SPRTFixedCalPointInfo.Ag, unit) { ItemName = "Ag" });
                    points.Add(new SPRTFixedCalPointInfo(SPRTFixedCalPointInfo.Al, unit) { ItemName = "Al" });
                    points.Add(new SPRTFixedCalPointInfo(SPRTFixedCalPointInfo.Zn, unit) { ItemName = "Zn" });
                    points.Add(new SPRTFixedCalPointInfo(SPRTFixedCalPointInfo.Sn, unit) { ItemName = "Sn" });
                    break;
                case SPRT_HR_Type.Al_Zn_Sn:
                    points.Add(new SPRTFixedCalPointInfo(SPRTFixedCalPointInfo.Al, unit) { ItemName = "Al" });
                    points.Add(new SPRTFixedCalPointInfo(SPRTFixedCalPointInfo.Zn, unit) { ItemName = "Zn" });
                    points.Add(new SPRTFixedCalPointInfo(SPRTFixedCalPointInfo.Sn, unit) { ItemName = "Sn" });
                    break;
                case SPRT_HR_Type.Zn_Sn:
                    points.Add(new SPRTFixedCalPointInfo(SPRTFixedCalPointInfo.Zn, unit) { ItemName = "Zn" });
                    points.Add(new SPRTFixedCalPointInfo(SPRTFixedCalPointInfo.Sn, unit) { ItemName = "Sn" });
                    break;
                case SPRT_HR_Type.Sn_In:
                    points.Add(new SPRTFixedCalPointInfo(SPRTFixedCalPointInfo.Sn, unit) { ItemName = "Sn" });
                    points.Add(new SPRTFixedCalPointInfo(SPRTFixedCalPointInfo.In, unit) { ItemName = "In" });
                    break;
                case SPRT_HR_Type.In:
                    points.Add(new SPRTFixedCalPointInfo(SPRTFixedCalPointInfo.In, unit) { ItemName = "In" });
                    break;
                case SPRT_HR_Type.Ga:
                    // With Hg_Ga as the low range, Ga is already in the list, so this check keeps
                    // Ga from being added twice.
                    if (!points.Any(t => t.ItemName == "Ga"))
                        points.Add(new SPRTFixedCalPointInfo(SPRTFixedCalPointInfo.Ga, unit) { ItemName = "Ga" });
                    break;
                default:
                    break;
            }
            // Example: Ar_Hg with Zn_Sn is added as Ar, Hg, Zn, Sn and sorts to Zn 419.527, Sn
            // 231.928, Hg -38.834, Ar -189.344.
            points = new ObservableCollection<SPRTFixedCalPointInfo>(points.OrderByDescending(t => t.SetPoint));

            // Inserted after sorting so Rtp always comes first, even though 0.01 would otherwise
            // sort between the positive and negative points; unlike the others, it is set to
            // compute self-heating and has IsCalRtp off.
            points.Insert(0, new SPRTFixedCalPointInfo(SPRTFixedCalPointInfo.WaterTriplePoint, unit) { ItemName = "Rtp", IsParticipateInIndexing = true, IsCalSelfHeatingEffect = true, IsCalRtp = false });

            // At the working-standard level, self-heating is turned on for every point, Rtp
            // included.
            if (levelID == TemperatureUUTCalibrationLevel.WorkingStandard.LevelID)
            {
                foreach (var point in points)
                {
                    point.IsCalSelfHeatingEffect = true;
                }
            }

            // Runs last so the sequence follows the final order with Rtp at the head.
            SequencingService.SetCollectionSequence(points);
            return points;
        }
    }
}
