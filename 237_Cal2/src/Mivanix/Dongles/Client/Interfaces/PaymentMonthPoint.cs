/*
 * Pairs a sequence string with a month count capped at 99.
 */
using System;

namespace Cal2.Dongles.Client.Interfaces
{
    [Serializable()]
    public class PaymentMonthPoint
    {
        private string _Sequence;
        private int _Month;

        public string Sequence
        {
            get => _Sequence;
            set => _Sequence=value;
        }
        public int Month
        {
            set {
                // Values above 99 are stored as 99, so 120 becomes 99, while zero and negatives
                // pass unchanged. The constructor sets Month through this setter, so the cap
                // applies there too.
                if (value > 99) value = 99;    
                _Month =value;
            }
            get => _Month;   
        }

        public PaymentMonthPoint() { }
        public PaymentMonthPoint(string sequence, int month)
        {
            this.Sequence = sequence;
            this.Month = month;
        }

    }
}
