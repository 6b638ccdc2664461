/*
 * Root of the condition tree: decides whether one element is accepted.
 */
namespace Helpers.Conditions
{
    public abstract class BaseCondition<T>
    {
        public abstract bool IsAccepted(T element);
    }

}
