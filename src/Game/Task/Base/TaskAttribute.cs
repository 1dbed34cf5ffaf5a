/*
 * Marks a task class with the TaskType code that the task factory uses to find it.
 */
using System;
using Kernel.Game.AttributeFactory;

namespace Game.Task.Base
{
    public class TaskAttribute : Attribute, IFactoryAttribute<TaskType>
    {
        public TaskAttribute(TaskType code)
        {
            Code = code;
        }

        public TaskType Code { get; private set; }
    }
}
