/*
 * Workbook-level examination; it only passes its message to the base.
 */
namespace CalroLix.Examinations
{
    public class WorkbookExamination : NpoiExamination
    {
        public WorkbookExamination()
        {
        }

        public WorkbookExamination(string message)
            : base(message)
        {
        }
    }
}
