/*
 * A captioned group of description elements with an optional price. One AddElement overload sets a
 * price, the other an id and type; neither sets the other pair, so those stay null.
 */
using System.Collections.Generic;

namespace Basket.Overview
{
    public class BasketItemDescriptionGroup
    {
        public string Caption { get; set; }
        public decimal? Price { get; set; }
        public List<BasketItemDescriptionElement> Elements { get; set; } = new List<BasketItemDescriptionElement>();

        public void AddElement(string caption, string value, decimal? price = null)
        {
            Elements.Add(new BasketItemDescriptionElement { Caption = caption, Value = value, Price = price });
        }

        public void AddElement(string id, string type, string caption, string value)
        {
            Elements.Add(new BasketItemDescriptionElement { Id = id, Type = type, Caption = caption, Value = value });
        }
    }
}
