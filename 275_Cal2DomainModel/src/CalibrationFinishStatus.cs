/*
 * Provides two shared status objects: Unfinished with ID 0 and Finished with ID 1. Their display
 * names come from LanguageHelper when the class is first used. Parse maps a stored ID back to the
 * shared object, and ToString shows the localized name.
 */
using System.Collections.Generic;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    public class CalibrationFinishStatus
    {
        /// <summary>
        /// The public fields and the property setters both let callers swap out the shared
        /// instances.
        /// </summary>
        public static CalibrationFinishStatus _Finished;
        public static CalibrationFinishStatus _Unfinished;
        static CalibrationFinishStatus()
        {
            _Unfinished = new CalibrationFinishStatus() { ID = 0, Name = LanguageHelper.Instance.GetString("LANG_SCHEDULE_UNFINISHED") };
            _Finished = new CalibrationFinishStatus() { ID = 1, Name = LanguageHelper.Instance.GetString("LANG_SCHEDULE_FINISHED") };
        
        }

        public int ID { get; set; }
        public string Name { get; set; }

        public static CalibrationFinishStatus Finished
        {
            get { return _Finished; }
            set { _Finished = value; }
        }

        public static CalibrationFinishStatus Unfinished
        {
            get { return _Unfinished; }
            set { _Unfinished = value; }
        }

        /// <summary>
        /// Builds a new list on every call, with Finished first and Unfinished second.
        /// </summary>
        public static List<CalibrationFinishStatus> GetAllCalibrationStatus()
        {
            return new List<CalibrationFinishStatus>() 
            {
                Finished,
                Unfinished
            };
        }

        /// <summary>
        /// Reads through the properties, so if an instance has been replaced, the replacement is
        /// returned. Any ID other than 0 or 1 gives null, e.g. Parse(2) is null.
        /// </summary>
        public static CalibrationFinishStatus Parse(int ID)
        {
            if (ID == 0)
                return Unfinished;
            else if (ID == 1)
                return Finished;
            else
                return null;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
