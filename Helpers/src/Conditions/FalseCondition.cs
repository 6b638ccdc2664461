/*
 * Condition that rejects every element, whatever its value.
 */
namespace Helpers.Conditions
{
	public class FalseCondition<T>:BaseCondition<T>
	{
		#region BaseCondition

		public override bool IsAccepted(T element)
		{
			return false;
		}

		#endregion
	}
}
