/*
 * Base class for conditions that compare a current game value against a threshold, using an
 * operand chosen in data.
 */
using Game.Condition.Base;
using Game.Controller;

namespace Game.Condition
{
    public abstract class EqualityCondition : BaseCondition
    {
        public enum EqualityOperand
        {
            GreaterEqualThan,
            LessEqualThan ,
            GreaterThan,
            LessThan,
            Equal
        }

        public EqualityOperand Operand;

        /// <summary>
        /// Comparison is current against threshold, e.g. GreaterThan with 5 and 3 is true.
        /// </summary>
        protected bool Check<T>(T current, T threshold)
        {
            // Comparer<T>.Default uses the type's natural ordering, so an enum compares by its
            // underlying values in declaration order. The result is negative, zero or positive.
            int comparison = System.Collections.Generic.Comparer<T>.Default.Compare(current, threshold);

            switch (Operand)
            {
                case EqualityOperand.GreaterEqualThan:
                    return comparison >= 0;
                
                case EqualityOperand.LessEqualThan:
                    return comparison <= 0;
                
                case EqualityOperand.GreaterThan:
                    return comparison > 0;
                
                case EqualityOperand.LessThan:
                    return comparison < 0;

                case EqualityOperand.Equal:
                    return comparison == 0;
            }

            // An Operand value outside the listed cases makes the check fail.
            return false;
        }
    }
}
