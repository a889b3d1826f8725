/*
 * Keeps modifiers in registration order and applies every one whose CanProcess accepts a value,
 * with one context per call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Basket.PostProcessing
{
    public class ModifiersRegistry<TContext> : IModifiersRegistry<TContext> where TContext : class
    {
        protected List<IModifier<TContext>> Items = new List<IModifier<TContext>>();
        
        /// <summary>
        /// T needs a public parameterless constructor, and returning the registry lets
        /// registrations chain.
        /// </summary>
        public ModifiersRegistry<TContext> Register<T>() where T : IModifier<TContext>
        {
            return Register(Activator.CreateInstance<T>());
        }
        
        public ModifiersRegistry<TContext> Register(IModifier<TContext> modifier)
        {
            Items.Add(modifier);
            return this;
        }
        
        public void Process<T>(T value, TContext context = null)
        {
            // A missing context is built with TContext's parameterless constructor.
            if (context == null)
                context = Activator.CreateInstance<TContext>();
            
            ProcessInternal(value, context);
        }

        public void ProcessCollection<T>(ICollection<T> values, TContext context = null)
        {
            if (values == null)
                return;

            // One context is shared by the whole collection, so its state carries from item to
            // item.
            if (context == null)
                context = Activator.CreateInstance<TContext>();

            foreach (var value in values)
            {
                ProcessInternal(value, context);
            }
        }
        
        protected virtual void ProcessInternal<T>(T value, TContext context)
        {
            foreach (var modifier in Items.Where(modifier => modifier.CanProcess(value, context)))
            {
                // The return value is discarded, so a modifier has effect only by changing the
                // value or the context.
                modifier.Process(value, context);
            }
        }
    }
}
