/*
 * ConditionAttribute tags each condition class with a ConditionType. A factory that scans the
 * executing assembly then creates instances by that type. Check adds a random roll on top of each
 * subclass's own test.
 */
using System;
using Kernel.Game.AttributeFactory;
using System.Reflection;
namespace Game.Condition.Base
{
    public class ConditionAttribute : Attribute, IFactoryAttribute<ConditionType>
    {
        public ConditionAttribute(ConditionType code)
        {
            Code = code;
        }

        public ConditionType Code { get; private set; }
    }


    public abstract class BaseCondition
    {
        private static readonly BaseElementFactory<ConditionType, ConditionAttribute, BaseCondition> ElementFactory = new BaseElementFactory<ConditionType, ConditionAttribute, BaseCondition>(Assembly.GetExecutingAssembly());

        public static T Create<T>(ConditionType type) where T : BaseCondition
        {
            // The element is returned as T, so the requested T must match the class registered for
            // that type.
            return ElementFactory.GetFactoryElement<T>(type);
        }
        public float Chance;

        protected abstract bool InnerCheck();

        public bool Check()
        {
            // The roll happens only when InnerCheck passes. UnityEngine.Random.value lies in [0,
            // 1], so Chance 1 always passes, 0.3 passes about 30% of the time, and 0 passes only
            // when the roll is exactly 0.
            return InnerCheck() && Chance >= UnityEngine.Random.value;
        }
    }
}
