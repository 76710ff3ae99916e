/*
 * Attribute carrying one DTO test specification type. The setter is private, so the value is fixed
 * at construction.
 */
using Selbera.ACal.Dto.Reports;

namespace ACalAPIService.DtoConverters.Attributes
{
    class TestRecordConvertAttribute : System.Attribute
    {
        public TestSpecificationType TestSpecificationType { get; private set; }
        public TestRecordConvertAttribute(TestSpecificationType type)
        {
            TestSpecificationType = type;
        }
    }
}
