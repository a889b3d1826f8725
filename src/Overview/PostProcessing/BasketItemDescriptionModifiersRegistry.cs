/*
 * Registry for description modifiers; IncludeModifiers registers NoDriveLockHandleModifier and
 * returns the registry for chaining.
 */
using Basket.PostProcessing;

namespace Basket.Overview.PostProcessing
{
    public class BasketItemDescriptionModifiersRegistry:
        ModifiersRegistry<BasketItemDescriptionModifierProcessingContext>,
        IBasketItemDescriptionModifiersRegistry
    {
        /// <summary>
        /// After the base handling of a value, a value that is also a groups container has its
        /// Groups run through the same collection processing, so modifiers reach nested groups.
        /// </summary>
        protected override void ProcessInternal<T>(T value, BasketItemDescriptionModifierProcessingContext context)
        {
            base.ProcessInternal(value, context);
            if (value is IBasketItemDescriptionGroupsContainer groupsContainer)
            {
                base.ProcessCollection(groupsContainer.Groups, context);
            }
        }

        public IBasketItemDescriptionModifiersRegistry IncludeModifiers()
        {
            Register<NoDriveLockHandleModifier>();

            return this;
        }
    }
}
