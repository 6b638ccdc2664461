/*
 * Negates one wrapped condition; the wrapped condition may be swapped later through Set.
 */
namespace Helpers.Conditions
{
	public class NotCondition<T>:BaseCondition<T>
	{
        protected BaseCondition<T> InnerCondition { get; set; }
        #region constructor
        public NotCondition(BaseCondition<T> condition)
        {
            if(condition != null)
                InnerCondition = condition;
        }
        #endregion

		/// <summary>
		/// Sets inner condition
		/// </summary>
		/// <param name="condition"></param>
        public void Set(BaseCondition<T> condition)
        {
            InnerCondition = condition;
        }
		#region BaseCondition
		public override bool IsAccepted(T element)
		{
            // With no inner condition, from a null constructor argument or Set(null), the element
            // is rejected rather than accepted.
            if (InnerCondition == null)
                return false;
            var result = !InnerCondition.IsAccepted(element);
            return result;
        }
        #endregion
    }
}
