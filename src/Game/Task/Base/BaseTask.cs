/*
 * Base for tasks built by type through a factory that scans the executing assembly for classes
 * marked with TaskAttribute. Each task can run, be checked before running, and describe itself for
 * display as a number and a sprite.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using Kernel.Game.AttributeFactory;
using UnityEngine;

namespace Game.Task.Base
{
    using Helpers;
    [Serializable]
    public abstract class BaseTask
    {
        [IgnoreDataMember]
        private static readonly BaseElementFactory<TaskType, TaskAttribute, BaseTask> ElementFactory = new BaseElementFactory<TaskType, TaskAttribute, BaseTask>(Assembly.GetExecutingAssembly());

        [IgnoreDataMember]
        public abstract TaskType Type { get; }

        public abstract void Run();
        public abstract bool Check();

        public abstract Tuple<int, Sprite> GetData();

        /// <summary>
        /// Asks the shared factory for the element registered under type.
        /// </summary>
        public static T Create<T>(TaskType type) where T : BaseTask
        {
            return ElementFactory.GetFactoryElement<T>(type);
        }
    }
}
