/*
 * Runs registered modifiers over one value or over each item of a collection, with an optional
 * context.
 */
using System.Collections.Generic;

namespace Basket.PostProcessing
{
    public interface IModifiersRegistry<in TContext> where TContext : class
    {
        void Process<T>(T value, TContext context = null);
        void ProcessCollection<T>(ICollection<T> values, TContext context = null);
    }
}
