/*
 * Provides a struct catalogue of calibration service conditions, each with an int ID in steps of
 * 100, a fixed type name and a localized description. The predefined values come from static field
 * initializers that go through the private constructor. Their descriptions are fetched once from
 * LanguageHelper when the type initializes. The lookup methods return fresh lists of those values,
 * and equality compares IDs only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    [Serializable]
    public struct ServiceConditionType
    {
        #region Property

        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _TypeName;
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        private string _Desc;
        public string Description
        {
            // When no description was set, the getter falls back to Unknown's description and
            // stores it in this copy's field. A default value, such as an unmatched lookup result,
            // therefore reports Unknown's text.
            get { if (_Desc == null) _Desc = Unknown.Description; return _Desc; }
            set { _Desc = value; }
        }

        #endregion

        #region Predefined SignalType

        /// <summary>
        /// Static initializers run in textual order, so Unknown exists before the other values. The
        /// Description getter reads it as its fallback.
        /// </summary>
        private static ServiceConditionType _Unknown = new ServiceConditionType(0, "", "");
        /// <summary>
        /// The description string is fetched once here and kept, so a later language change does
        /// not update it.
        /// </summary>
        private static ServiceConditionType _FirstCalibration =
            new ServiceConditionType(100, "FirstCalibration", LanguageHelper.Instance.GetString("LANG_DOMAIN_SERVICECONDITIONTYPE_FIRSTCALIBRATION"));

        private static ServiceConditionType _InServiceCalibration =
            new ServiceConditionType(200, "InSerivceCalibration", LanguageHelper.Instance.GetString("LANG_DOMAIN_SERVICECONDITIONTYPE_INSERVICECALIBRATION"));

        private static ServiceConditionType _FollowUpCalibration =
            new ServiceConditionType(300, "FollowUpCalibration", LanguageHelper.Instance.GetString("LANG_DOMAIN_SERVICECONDITIONTYPE_FOLLOWUPCALIBRATION"));

        private static ServiceConditionType _SnapCheckCalibration =
            new ServiceConditionType(400, "SnapCheckCalibration", LanguageHelper.Instance.GetString("LANG_DOMAIN_SERVICECONDITIONTYPE_SNAPCHECKCALIBRATION"));

        #region retrieval for changeable resource
        /// <summary>
        /// Returns the three general conditions. SnapCheckCalibration appears only in the
        /// locomotive list and in the lookup by id.
        /// </summary>
        public static List<ServiceConditionType> GetServiceConditionType()
        {
            return new List<ServiceConditionType>() {FirstCalibration, InServiceCalibration, FollowUpCalibration };
        }
        /// <summary>
        /// A one-entry list holding only FirstCalibration, built fresh on each call.
        /// </summary>
        public static List<ServiceConditionType> Get17025ServiceConditionType()
        {
            return new List<ServiceConditionType>() { FirstCalibration};
        }
        public static List<ServiceConditionType> GetServiceConditionType_Locomotive()
        {
            return new List<ServiceConditionType>() { FirstCalibration, InServiceCalibration, FollowUpCalibration, SnapCheckCalibration };
        }
        /// <summary>
        /// Searches the four named values but not Unknown. An unmatched id, for example 999, yields
        /// default(ServiceConditionType) with ID 0, which == treats as equal to Unknown.
        /// </summary>
        public static ServiceConditionType GetServiceConditionType(int id)
        {
            return new List<ServiceConditionType>() { FirstCalibration, InServiceCalibration, FollowUpCalibration, SnapCheckCalibration }.Where(t => t.ID == id).FirstOrDefault();
        }
        #endregion

        public static ServiceConditionType Unknown
        {
            get { return _Unknown; }
        }

        public static ServiceConditionType FirstCalibration
        {
            get { return _FirstCalibration; }
        }

        public static ServiceConditionType InServiceCalibration
        {
            get { return _InServiceCalibration; }
        }

        public static ServiceConditionType FollowUpCalibration
        {
            get { return _FollowUpCalibration; }
        }
        public static ServiceConditionType SnapCheckCalibration
        {
            get { return _SnapCheckCalibration; }
        }


        /// <summary>
        /// Private, so only the static initializers above create named values; outside code can
        /// still get default values through default(ServiceConditionType).
        /// </summary>
        private ServiceConditionType(int id, string typeName, string desc)
        {
            _ID = id;
            _TypeName = typeName;
            _Desc = desc;
        }

        #endregion

        /// <summary>
        /// Returns Description, so a value with no text set shows Unknown's description.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Compares ID only; TypeName and Description take no part.
        /// </summary>
        public static bool operator ==(ServiceConditionType s1, ServiceConditionType s2)
        {
            if ((object)s1 != null && (object)s2 != null)
            {
                return s1.ID == s2.ID;
            }

            else if ((object)s1 == null && (object)s2 == null) { return true; }
            else { return false; }
        }

        public static bool operator !=(ServiceConditionType s1, ServiceConditionType s2)
        {
            if ((object)s1 != null && (object)s2 != null) { return !(s1.ID == s2.ID); }
            else if ((object)s1 == null && (object)s2 == null) { return false; }
            else { return true; }
        }

    }
}
