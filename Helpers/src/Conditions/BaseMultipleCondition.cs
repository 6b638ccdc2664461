/*
 * Combines several conditions into one by folding their answers with a binary operator, and
 * supplies the OR and AND versions. Both constructors copy the given conditions into a fresh list,
 * so a null or empty argument just leaves it empty, and Add appends more later. IsAccepted asks
 * each inner condition in list order and folds the answers from the left through Operation, which
 * each subclass defines.
 */
using System.Linq;
using System.Collections.Generic;

namespace Helpers.Conditions
{
    public abstract class BaseMultipleCondition<T> : BaseCondition<T>
    {
        protected List<BaseCondition<T>> InnerConditions { get; set; }

        #region constructors
        public BaseMultipleCondition(params BaseCondition<T>[] conditions)
        {
            InnerConditions = new List<BaseCondition<T>>();
            if (!CollectionHelper.IsNullOrEmpty(conditions))
                InnerConditions.AddRange(conditions);
        }

        public BaseMultipleCondition(List<BaseCondition<T>> conditions)
        {
            InnerConditions = new List<BaseCondition<T>>();
            if (!CollectionHelper.IsNullOrEmpty(conditions))
                InnerConditions.AddRange(conditions);
        }
        #endregion

        #region public methods
        /// <summary>
        /// Adds new condition
        /// </summary>
        /// <param name="condition"></param>
        public void Add(BaseCondition<T> condition)
        {
            InnerConditions.Add(condition);
        }


        #endregion



        public override bool IsAccepted(T element)
        {
            // With no inner conditions the result is true for both OR and AND.
            if (CollectionHelper.IsNullOrEmpty(InnerConditions))
                return true;
            bool result = InnerConditions.First().IsAccepted(element);
            // Every condition runs even when the result is already settled, since its answer is
            // computed before Operation sees it. Example for AND over answers true, false, true:
            // true, then true && false = false, then false && true = false.
            InnerConditions.Skip(1).ToList().ForEach(c => result = Operation(result, c.IsAccepted(element)));
            return result;
        }

        public abstract bool Operation(bool condition1, bool condition2);
    }

    public class OrCondition<T> : BaseMultipleCondition<T>
    {
        #region constructors
        public OrCondition(params BaseCondition<T>[] conditions)
            : base(conditions)
        { }

        public OrCondition(List<BaseCondition<T>> conditions)
            : base(conditions)
        { }
        #endregion
        public override bool Operation(bool condition1, bool condition2)
        {
            return condition1 || condition2;
        }
    }

    public class AndCondition<T> : BaseMultipleCondition<T>
    {
        #region constructors
        public AndCondition(params BaseCondition<T>[] conditions)
            : base(conditions)
        { }

        public AndCondition(List<BaseCondition<T>> conditions)
            : base(conditions)
        { }
        #endregion
        public override bool Operation(bool condition1, bool condition2)
        {
            return condition1 && condition2;
        }
    }
}
