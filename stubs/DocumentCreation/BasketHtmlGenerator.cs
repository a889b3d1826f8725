// Stand-in for the DocumentCreation library, which is not to be had here: the model that the PDF
// views of a basket render, with German labels unless the language asks for English.
using System;
using System.Collections.Generic;
using System.Globalization;
using Basket.Types;

namespace DocumentCreation.ToHtml
{
    public class BasketHtmlGenerator
    {
        private static readonly IReadOnlyDictionary<string, string> German = new Dictionary<string, string>
        {
            ["Offer"] = "Angebot", ["Order"] = "Bestellung", ["Reference"] = "Referenz", ["Date"] = "Datum",
            ["ShippingAddress"] = "Lieferadresse", ["Item"] = "Artikel", ["Quantity"] = "Menge", ["Price"] = "Preis",
            ["TotalNetPrice"] = "Summe netto", ["TotalVatValue"] = "MwSt.", ["TotalGrossPrice"] = "Summe brutto"
        };

        private static readonly IReadOnlyDictionary<string, string> English = new Dictionary<string, string>
        {
            ["Offer"] = "Offer", ["Order"] = "Order", ["Reference"] = "Reference", ["Date"] = "Date",
            ["ShippingAddress"] = "Shipping address", ["Item"] = "Item", ["Quantity"] = "Quantity", ["Price"] = "Price",
            ["TotalNetPrice"] = "Total net", ["TotalVatValue"] = "VAT", ["TotalGrossPrice"] = "Total gross"
        };

        /// <summary>
        /// The language is a raw Accept-Language value; its first language decides.
        /// </summary>
        public PdfModel GetPdfModel(BasketDto basket, string language)
        {
            var english = language?.TrimStart().StartsWith("en", StringComparison.OrdinalIgnoreCase) == true;
            return new PdfModel
            {
                Basket = basket,
                Labels = english ? English : German,
                Culture = CultureInfo.GetCultureInfo(english ? "en-GB" : "de-DE")
            };
        }
    }

    public class PdfModel
    {
        public BasketDto Basket { get; set; }
        public IReadOnlyDictionary<string, string> Labels { get; set; }
        public CultureInfo Culture { get; set; }
    }
}
