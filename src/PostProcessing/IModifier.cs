/*
 * Modifiers take object values so a registry can store different modifiers together, and the typed
 * variant extends that contract.
 */
namespace Basket.PostProcessing
{
    public interface IModifier<in TContext>
    {
        bool CanProcess(object value, TContext context);
        object Process(object value, TContext context);
    }
    
    public interface IModifier<T, in TContext> : IModifier<TContext> where T : class where TContext : class
    {
        bool CanProcess(T value, TContext context);
        T Process(T value, TContext context);
    }
}
