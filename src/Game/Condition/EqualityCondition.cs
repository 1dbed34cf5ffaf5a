using Game.Condition.Base;
using Game.Controller;

namespace Game.Condition
{
    /// <summary>
    /// Base for checks comparing a session value against a configured threshold via Operand.
    /// </summary>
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
        /// Comparison is p0 against p1, e.g. GreaterThan with 5 and 3 is true.
        /// </summary>
        protected bool Check<T>(T p0, T p1)
        {
            int value = System.Collections.Generic.Comparer<T>.Default.Compare(p0, p1);

            switch (Operand)
            {
                case EqualityOperand.GreaterEqualThan:
                    return value >= 0;
                
                case EqualityOperand.LessEqualThan:
                    return value <= 0;
                
                case EqualityOperand.GreaterThan:
                    return value > 0;
                
                case EqualityOperand.LessThan:
                    return value < 0;

                case EqualityOperand.Equal:
                    return value == 0;
            }

            // Reached only for an Operand outside the enum.
            return false;
        }
    }
}
