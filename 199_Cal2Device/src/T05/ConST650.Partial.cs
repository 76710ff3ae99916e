/*
 * Declares the task type IDs and reference type ID strings this device reports, twelve and two
 * respectively. Each getter builds a new list on every access, so a caller that changes the
 * returned list does not affect later reads.
 */
using Cal2.Device.Base.Multimeters;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Temperatures;
using System;
using System.Collections.Generic;
using Selbera.Domain.Thermology;

namespace Cal2.Device.T05
{
    public partial class ConST650
    {
        public override List<Int32> TASK_TYPE_IDS
        {
            get
            {
                return new List<Int32>()
                {
                    200100,
                    200000,
                    200200,
                    200400,
                    220010,
                    220000,
                    220020,
                    210000,
                    210020,
                    210010,
                    210060,
                    210040
                };
            }
        }
        public override List<string> REFERENCE_TYPE_IDS
        {
            get
            {
                return new List<string>()
                {
                    "89852FE28CE446F4AF03A4EFFDBD6D82",
                    "00475EDF9FB3470C8DC814A30593924B"
                };
            }
        }
    }
}
