using System;

namespace CalroLix.Examinations.Interfaces
{
    /// <summary>
    /// An examination whose defect can be repaired: Check tells whether the template passes,
    /// Repair removes the defect.
    /// </summary>
    public interface IRepairExaminationDefect
    {
        Func<bool> Check { get; set; }

        Action Repair { get; set; }
    }
}
