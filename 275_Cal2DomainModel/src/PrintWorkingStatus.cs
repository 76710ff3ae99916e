/*
 * Named print job states modelled as a class with seven shared instances. They carry IDs 0 through
 * 6, each paired with a fixed English name that is not localized.
 */
using System;

namespace Cal2.DomainModel
{
    [Serializable]
    public class PrintWorkingStatus
    {
        private int _ID;
        private string _Name;

        private static PrintWorkingStatus _UnKnown;
        private static PrintWorkingStatus _Pause;
        private static PrintWorkingStatus _OnWorking;
        private static PrintWorkingStatus _Success;
        private static PrintWorkingStatus _Failure;
        private static PrintWorkingStatus _Warning;
        private static PrintWorkingStatus _Waiting;
        /// <summary>
        /// Builds the instances once: Unknown is 0, Pause 1, Working 2, Success 3, Failure 4,
        /// Warning 5 and Waiting 6.
        /// </summary>
        static PrintWorkingStatus()
        {
            _UnKnown = new PrintWorkingStatus() { ID = 0, Name = "Unknown" };
            _Pause = new PrintWorkingStatus() { ID = 1, Name = "Pause" };
            _OnWorking = new PrintWorkingStatus() { ID = 2, Name = "Working" };
            _Success = new PrintWorkingStatus() { ID = 3, Name = "Success" };
            _Failure = new PrintWorkingStatus() { ID = 4, Name = "Failure" };
            _Warning = new PrintWorkingStatus() { ID = 5, Name = "Warning" };
            _Waiting = new PrintWorkingStatus() { ID = 6, Name = "Waiting" };
        }


        /// <summary>
        /// No equality operators are defined, so == compares references. A new PrintWorkingStatus {
        /// ID = 3 } is not == Success; matching by value means comparing ID.
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Every shared status has a public setter, and ID and Name are writable as well. A change
        /// made through any reference is therefore seen by all code holding that instance.
        /// </summary>
        public static PrintWorkingStatus UnKnown
        {
            get { return _UnKnown; }
            set { _UnKnown = value; }
        }

        public static PrintWorkingStatus Pause
        {
            get { return _Pause; }
            set { _Pause = value; }
        }

        public static PrintWorkingStatus OnWorking
        {
            get { return _OnWorking; }
            set { _OnWorking = value; }
        }

        public static PrintWorkingStatus Success
        {
            get { return _Success; }
            set { _Success = value; }
        }

        public static PrintWorkingStatus Failure
        {
            get { return _Failure; }
            set { _Failure = value; }
        }

        public static PrintWorkingStatus Warning
        {
            get { return _Warning; }
            set { _Warning = value; }
        }

        public static PrintWorkingStatus Waiting
        {
            get { return _Waiting; }
            set { _Waiting = value; }
        }

    }
}
