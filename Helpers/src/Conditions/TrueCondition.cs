/*
 * Condition that accepts every element, whatever its value.
 */
namespace Helpers.Conditions
{
	public class TrueCondition<T>:BaseCondition<T>
	{
		#region BaseCondition
		public override bool IsAccepted(T element)
		{
			return true;
		}
		#endregion
	}
}
