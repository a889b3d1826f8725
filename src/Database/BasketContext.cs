/*
 * Entity Framework model for baskets, their items, item details, discounts and company conditions,
 * where each family's typed lists are the mapped navigations.
 */
using Basket.Models.Entities;
using Microsoft.EntityFrameworkCore;

namespace Basket.Database
{
    /// <summary>
    /// One table per hierarchy: baskets, items, details and discounts of both families.
    /// </summary>
    public class BasketContext : DbContext
    {
        public BasketContext(DbContextOptions<BasketContext> options) : base(options)
        {
        }

        /// <summary>
        /// Spans offers and orders together; the repositories use Set&lt;T&gt;() to reach one
        /// family.
        /// </summary>
        public DbSet<Models.Entities.Basket> Baskets { get; set; }
        public DbSet<BasketItem> BasketItems { get; set; }
        public DbSet<BasketItemDetail> BasketItemDetails { get; set; }
        public DbSet<BasketDiscount> BasketDiscounts { get; set; }
        public DbSet<Condition> Conditions { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // The base types' lists are views of each family's own, which are the navigations.
            modelBuilder.Entity<Models.Entities.Basket>().Ignore(b => b.Items);
            modelBuilder.Entity<BasketItem>().Ignore(i => i.Details).Ignore(i => i.Discounts);
            // WithOne() without a lambda gives the item no navigation back to its basket, only the
            // BasketId key.
            modelBuilder.Entity<Offer>().HasMany(b => b.Items).WithOne().HasForeignKey(i => i.BasketId);
            modelBuilder.Entity<Order>().HasMany(b => b.Items).WithOne().HasForeignKey(i => i.BasketId);
            // Details have no key property to their item, so EF adds a shadow one; IsRequired
            // makes it non-nullable, so a detail cannot exist without its item.
            modelBuilder.Entity<OfferItem>().HasMany(i => i.Details).WithOne().IsRequired();
            modelBuilder.Entity<OrderItem>().HasMany(i => i.Details).WithOne().IsRequired();
            // BasketItemId is a non-nullable int, so this relationship is required as well.
            modelBuilder.Entity<OfferItem>().HasMany(i => i.Discounts).WithOne().HasForeignKey(d => d.BasketItemId);
            modelBuilder.Entity<OrderItem>().HasMany(i => i.Discounts).WithOne().HasForeignKey(d => d.BasketItemId);
            // Without a key EF can only query conditions, never track or save them, so they are
            // read-only here.
            modelBuilder.Entity<Condition>().HasNoKey();
        }
    }
}
