/*
 * Holds a module's trial window and reports whether it has run out. IsEmpty treats any date before
 * 1900-01-01 as unset, for example a default DateTime, and IsExpired returns false for such data.
 * Otherwise IsExpired compares the clock with the last recorded check and, when time has moved on,
 * stores the current time in TrialUpdateDate, so every such call changes the object.
 */
using System;

namespace Cal2.Dongles.Client.Interfaces
{
    [Serializable()]
    public class  ModuleTrialData
    {
        public string ModuleSN { get; set; }
        public DateTime TrialStartDate { get; set; }
        public DateTime TrialEndDate { get; set; }
        public DateTime TrialUpdateDate { get; set; }
        public bool IsShow { get; set; }

        public bool IsEmpty()
        {
            return (TrialStartDate < new DateTime(1900, 1, 1)
                    || TrialUpdateDate < new DateTime(1900, 1, 1))
                   || TrialEndDate < new DateTime(1900, 1, 1);
        }

        public bool IsExpired()
        {
           
            if (this.IsEmpty())
                return false;

            var now = DateTime.Now - TrialUpdateDate;
            var diff = TrialEndDate - TrialUpdateDate;

            // Expired when the clock is behind the last check (the int cast lets a gap under one
            // second pass) or the end date is before it. Example: update 10 May, end 20 May, now
            // 12 May gives TrialUpdateDate = 12 May, 8 days left, false.
            if((int)now.TotalSeconds < 0)
            {
                return true;
            }else if(diff.TotalSeconds<0)
            {
                return true;
            }else
            {
                if (now.TotalSeconds > 0)
                {
                    this.TrialUpdateDate = DateTime.Now;
                }

                if ((this.TrialEndDate - this.TrialUpdateDate).TotalSeconds <= 0)
                {
                    return true;

                }
                else
                {
                    return false;
                }
            }
        }
      
    }
}
