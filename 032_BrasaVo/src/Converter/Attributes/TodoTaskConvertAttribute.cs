/*
 * Attribute that pairs an integer type ID with a TaskType value; both are set once in the
 * constructor and exposed through properties with private setters.
 */
namespace BrasaVo.Converter.Attributes
{
    using BrasaVo.Common;
    using System;

    internal class TodoTaskConvertAttribute : Attribute
    {
        public TodoTaskConvertAttribute(int acalInsTypeID, TaskType taskTypeID)
        {
            this.ACalInsTypeID = acalInsTypeID;
            this.TodoTaskTypeID = taskTypeID;
        }

        public int ACalInsTypeID { get; private set; }

        public TaskType TodoTaskTypeID { get; private set; }
    }
}
