/*
 * Registers AutoMapper maps for both basket families through one generic helper. Offers and orders
 * each get the same four two-way maps: basket, item, detail and discount. When a detail goes back
 * to an entity, an id below zero becomes 0. A discount DTO reads its Type from the entity's
 * ConditionType.
 */
using System;
using AutoMapper;
using Basket.Models.Entities;

namespace Basket.Types
{
    /// <summary>
    /// Entities to DTOs and back, for offers and orders alike.
    /// </summary>
    public class MappingProfile : Profile
    {
        public MappingProfile()
        {
            CreateFamilyMaps<Offer, OfferItem, OfferItemDetail, OfferDiscount, OfferDto, OfferItemDto, OfferItemDetailDto>();
            CreateFamilyMaps<Order, OrderItem, OrderItemDetail, OrderDiscount, OrderDto, OrderItemDto, OrderItemDetailDto>();
            // The namespace is written out because inside Basket.Types a bare Basket would mean
            // the namespace Basket, not the class.
            CreateMap<Models.Entities.Basket, BasketTransactionListItemDto>();
        }

        /// <summary>
        /// The constraints let the detail and discount maps name Id and ConditionType on the
        /// generic types.
        /// </summary>
        private void CreateFamilyMaps<TBasket, TItem, TDetail, TDiscount, TBasketDto, TItemDto, TDetailDto>()
            where TDetail : BasketItemDetail
            where TDetailDto : BasketItemDetailDto
            where TDiscount : BasketDiscount
        {
            CreateMap<TBasket, TBasketDto>().ReverseMap();
            CreateMap<TItem, TItemDto>().ReverseMap();
            // A ForMember placed after ReverseMap applies only to DTO-to-entity. Math.Max turns -3
            // into 0 and leaves 7 as 7, while entity-to-DTO copies ids as they are.
            CreateMap<TDetail, TDetailDto>().ReverseMap()
                // The modifiers hand out ids below zero to details that are not stored.
                .ForMember(detail => detail.Id, options => options.MapFrom(dto => Math.Max(dto.Id, 0)));
            CreateMap<TDiscount, BasketDiscountDto>()
                .ForMember(dto => dto.Type, options => options.MapFrom(discount => discount.ConditionType))
                .ReverseMap();
        }
    }
}
