/*
 * Fills in missing lock-and-handle and operator entries of description groups for a fixed set of
 * product types. CanProcess decides from the basket item's product type alone, not from the group,
 * so every group of a matching item is processed, each getting the two fixed German captions when
 * absent.
 */
using System.Linq;
using Basket.PostProcessing;

namespace Basket.Overview.PostProcessing
{
    public class NoDriveLockHandleModifier : AbstractModifier<BasketItemDescriptionGroup,
        BasketItemDescriptionModifierProcessingContext>
    {
        public override bool CanProcess(BasketItemDescriptionGroup value,
            BasketItemDescriptionModifierProcessingContext context)
        {
            // A null basket item gives a null product type, which falls to the discard arm and
            // returns false; matching is exact and case-sensitive.
            return context.BasketItem?.ProductType switch
            {
                "Iso20" => true,
                "NextDoorIso20" =>true,
                "Iso45" => true,
                "NextDoorIso45" => true,
                "Iso70" => true,
                "UpAndOver" => true,
                "DuoPort" => true,
                "NovoRol" => true,
                "FunctionalDoor1Leaf" => true,
                "FunctionalDoor1Leaf_premiovario" => true,
                "FunctionalDoor1Leaf_premioplano" => true,
                "FunctionalDoor2Leaf" => true,
                "FunctionalDoor2Leaf_premiovario" => true,
                "FunctionalDoor2Leaf_premioplano" => true,
                "FunctionalStandardDoor" => true,
                "GarageISO20Action" => true,
                "GarageISO45Action" => true,
                _ => false
            };
        }

        public override BasketItemDescriptionGroup Process(BasketItemDescriptionGroup value,
            BasketItemDescriptionModifierProcessingContext context)
        {
            // Each element is added only when no element already has that caption, so existing
            // entries are kept and a second run adds nothing.
            if(value.Elements.All(x => x.Caption != "LockHandle"))
                value.AddElement("LockHandle", "Ohne Schloss und Griff");
            if (value.Elements.All(x => x.Caption != "Operator"))
                value.AddElement("Operator", "Ohne Antrieb");

            return value;
        }
    }
}
