/*
 * Subclasses implement typed CanProcess and Process, while the explicit object-based members adapt
 * registry calls to them.
 */
namespace Basket.PostProcessing
{
    public abstract class AbstractModifier<T, TContext> : IModifier<T, TContext> where T : class where TContext : class
    {
        public abstract bool CanProcess(T value, TContext context);

        public abstract T Process(T value, TContext context);

        bool IModifier<TContext>.CanProcess(object value, TContext context)
        {
            // Values of another type are rejected, so the typed Process never receives them.
            return value is T && CanProcess(value as T, context);
        }

        object IModifier<TContext>.Process(object value, TContext context)
        {
            return Process((T)value, context);
        }
    }
}
