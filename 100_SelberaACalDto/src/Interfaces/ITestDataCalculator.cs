/*
 * Implementers compute results from TestDataBase into a TestReport and report success through the
 * Boolean return value.
 */
using System;
using Selbera.ACal.Dto.Reports;

namespace Selbera.ACal.Dto.Interfaces
{
    public interface ITestDataCalculator
    {
        Boolean Calculate(TestDataBase data, TestReport report);
    }
    
}
