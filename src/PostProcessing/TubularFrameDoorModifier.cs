/*
 * Replaces the details of a TFD basket item with values read from its JSON configuration: the
 * outer frame dimension, the DIN direction in lower case and, when present, the lvPosition. Order
 * and offer items get their own detail types; any other item type passes through unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Basket.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Basket.PostProcessing
{
    public class TubularFrameDoorModifier : AbstractModifier<BasketItemDto, ModifierProcessingContext>
    {
        public override bool CanProcess(BasketItemDto value, ModifierProcessingContext context) =>
            value?.ProductType == "TFD";

        public override BasketItemDto Process(BasketItemDto value, ModifierProcessingContext context)
        {
            try
            {
                var configuration = (JObject)JsonConvert.DeserializeObject(value.Configuration);
                // The attributes are read from data.base.data.attributes; a missing level or a
                // non-object configuration throws and lands in the catch, which returns the item
                // as it is.
                var filtered = configuration["data"]["base"]["data"]["attributes"];

                // The first input dimension whose dimensionType is OuterFrameDimension supplies
                // width and height, giving for example 1000mm x 2100mm; with no match, First
                // throws.
                var outerDimension = filtered["inputDimensions"].First(x => x["dimensionType"]?.ToString() == "OuterFrameDimension");

                if (value is OrderItemDto typedValueOrder)
                {
                    typedValueOrder.Details = new List<OrderItemDetailDto>
                    {
                        Assemble<OrderItemDetailDto>("outerFrameDimension", $"{outerDimension["width"]}mm x {outerDimension["height"]}mm"),
                        Assemble<OrderItemDetailDto>("dindirection", filtered["dinDirection"].ToString().ToLowerInvariant()),
                    };

                    if (filtered["lvPosition"] != null)
                    {
                        typedValueOrder.Details.Add(Assemble<OrderItemDetailDto>("lvPosition", filtered["lvPosition"].ToString()));
                    }
                }
                else if (value is OfferItemDto typedValueOffer)
                {
                    typedValueOffer.Details = new List<OfferItemDetailDto>
                    {
                        Assemble<OfferItemDetailDto>("outerFrameDimension", $"{outerDimension["width"]}mm x {outerDimension["height"]}mm"),
                        Assemble<OfferItemDetailDto>("dindirection", filtered["dinDirection"].ToString().ToLowerInvariant()),
                    };

                    if (filtered["lvPosition"] != null)
                    {
                        typedValueOffer.Details.Add(Assemble<OfferItemDetailDto>("lvPosition", filtered["lvPosition"].ToString()));
                    }
                }

                return value;
            }
            catch
            {
                return value;
            }

            // Each detail takes its Id by decrementing the shared context Id first, so a context
            // starting at 0 yields -1, -2 and then -3 for lvPosition.
            T Assemble<T>(string key, string val)
                where T : BasketItemDetailDto, new()
            {
                var ret = new T();
                ret.Id = --context.Id;
                ret.Value = val;
                ret.Key = key;
                return ret;
            }
        }
    }
}
