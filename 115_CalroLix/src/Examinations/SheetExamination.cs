/*
 * Examination that also records the name of the sheet it concerns.
 */
namespace CalroLix.Examinations
{
    public class SheetExamination : NpoiExamination
    {
        public SheetExamination()
        {
        }

        public SheetExamination(string message)
            : base(message)
        {
        }

        public string SheetName { get; set; }
    }
}
