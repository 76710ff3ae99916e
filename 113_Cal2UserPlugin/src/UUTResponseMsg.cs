/*
 * Holds one response result: a success flag, error text, a function code, unique-number entries
 * and an observable UUT collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.DomainModel;

namespace Cal2.UserPlugin
{
    public class UUTResponseMsg
    {
        private bool _IsSuccess = true;
        private List<UserPlugsBase.UUTUniqueNumberType> _UniqueNoList = null;
        /// <summary>
        /// Starts true, so a new response counts as successful until a caller sets it to false.
        /// </summary>
        public bool IsSuccess
        {
            get { return _IsSuccess; }
            set { _IsSuccess = value; }
        }
        public string ErrorMsg { get; set; }
        public string FuncCode { get; set; }
        public List<UserPlugsBase.UUTUniqueNumberType> UniqueNoList { get; set; }
        public ObservableCollection<UUT> UUTList { get; set; }
    }
}
