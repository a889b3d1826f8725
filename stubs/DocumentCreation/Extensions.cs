// Stand-in for the DocumentCreation library, which is not to be had here: its sorting extensions.
using System;
using System.Collections.Generic;
using System.Linq;
using Basket.Types;

namespace DocumentCreation.Extensions
{
    public static class SortingExtensions
    {
        /// <summary>
        /// Sorts by the place of each key in the order; keys not in it come last.
        /// </summary>
        public static IEnumerable<T> OrderBySequence<T, TKey>(this IEnumerable<T> source, IEnumerable<TKey> order, Func<T, TKey> keySelector)
        {
            var places = order.ToList();

            int Place(T item)
            {
                var place = places.IndexOf(keySelector(item));
                return place < 0 ? int.MaxValue : place;
            }

            return source.OrderBy(Place);
        }

        /// <summary>
        /// The stand-in gives every product type the same order: by key, alphabetically.
        /// </summary>
        public static IEnumerable<BasketItemDetailDto> SortDetails(this List<BasketItemDetailDto> details, string productType) =>
            details.OrderBy(detail => detail.Key, StringComparer.OrdinalIgnoreCase);
    }
}
