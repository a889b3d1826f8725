/*
 * Sets up and starts the web service: controllers, AutoMapper, the SQLite basket context,
 * repositories, the offer and order services, an in-memory message bus, a retrying HTTP client,
 * modifier registries and PDF and XLSM generation. Before serving requests it creates the database
 * if none exists, then adds the exception handler, Swagger and controller routes.
 */
using System;
using Basket;
using Basket.Configuration;
using Basket.Database;
using Basket.Database.Repositories;
using Basket.Extensions;
using Basket.Overview;
using Basket.Overview.PostProcessing;
using Basket.PostProcessing;
using Basket.Services;
using Basket.Types;
using DocumentCreation.ToHtml;
using MassTransit;
using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using NovoXlsmGenerator.Services;
using Polly;
using Swashbuckle.AspNetCore.Swagger;
using Wkhtmltopdf.NetCore;

var builder = WebApplication.CreateBuilder(args);
var services = builder.Services;

services.AddControllers();
services.AddAutoMapper(typeof(MappingProfile));
services.AddDbContext<BasketContext>(options => options.UseSqlite(builder.Configuration.GetConnectionString("Basket")));
services.AddHttpContextAccessor();
// Scoped, so each request gets a user context of its own.
services.AddScoped<IUserContext, UserContext>();

// Open generic registrations let each closed type, such as IBasketsRepository<Offer>, resolve to
// the matching implementation.
services.AddScoped(typeof(IBasketsRepository<>), typeof(BasketsRepository<>));
services.AddScoped(typeof(IBasketItemsRepository<>), typeof(BasketItemsRepository<>));
services.AddScoped(typeof(IBasketItemDetailsRepository<>), typeof(BasketItemDetailsRepository<>));
services.AddScoped<IConditionsRepository, ConditionsRepository>();

// The discount, PDF and XLSM services are registered as concrete types, which is how the item
// services and controllers ask for them.
services.AddScoped<OfferDiscountsService>();
services.AddScoped<OfferPdfService>();
services.AddScoped<OfferXlsmService>();
services.AddScoped<IBasketService<OfferDto>, OfferService>();
services.AddScoped<IBasketItemService<OfferItemDto>, OfferItemService>();
services.AddScoped<IBasketItemDetailService<OfferItemDetailDto>, OfferItemDetailService>();
services.AddScoped<OrderDiscountsService>();
services.AddScoped<OrderPdfService>();
services.AddScoped<OrderXlsmService>();
services.AddScoped<IBasketService<OrderDto>, OrderService>();
services.AddScoped<IBasketItemService<OrderItemDto>, OrderItemService>();
services.AddScoped<IBasketItemDetailService<OrderItemDetailDto>, OrderItemDetailService>();
// Transactions run over the base Basket entity, so offers and orders are listed together.
services.AddScoped<ITransactionsService<BasketTransactionListItemDto>, TransactionsService<Basket.Models.Entities.Basket, BasketTransactionListItemDto>>();
services.AddSingleton<IDocumentService, DocumentService>();

// An in-memory transport keeps messages inside this process; endpoints for registered consumers
// are configured automatically.
services.AddMassTransit(bus => bus.UsingInMemory((context, configurator) => configurator.ConfigureEndpoints(context)));
services.AddScoped<INCPublishEndpoint, NCPublishEndpoint>();

// The TfdConfigurator section must be present with Url, RetryTimes and RetryTimeSpanMilliseconds;
// the values are read once, here at startup.
var tfdConfigurator = builder.Configuration.GetSection("TfdConfigurator").Get<HttpClientConfiguration>();
// Transient HTTP failures are retried RetryTimes times at a fixed interval; RetryTimes 3 and 500
// milliseconds give up to four attempts half a second apart.
services.AddHttpClient("TfdConfigurator", client => client.BaseAddress = new Uri(tfdConfigurator.Url))
    .AddTransientHttpErrorPolicy(policy => policy.WaitAndRetryAsync(tfdConfigurator.RetryTimes,
        _ => TimeSpan.FromMilliseconds(tfdConfigurator.RetryTimeSpanMilliseconds)));

// The registry is filled before it is registered, so the one instance holding its modifier is
// shared by the whole application.
var basketItemsModifiersRegistry = new BasketItemsModifiersRegistry();
basketItemsModifiersRegistry.Register<TubularFrameDoorModifier>();
services.AddSingleton<IBasketItemsModifiersRegistry>(basketItemsModifiersRegistry);
services.AddSingleton(new BasketItemDescriptionModifiersRegistry().IncludeModifiers());
services.AddScoped<IBasketItemDescriptionService, BasketItemDescriptionService>();

services.Configure<BasketPdfConfiguration>(builder.Configuration.GetSection("BasketPdfConfiguration"));
services.AddSingleton<BasketHtmlGenerator>();
services.AddSingleton<IXlsmService, XlsmService>();
services.AddWkhtmltopdf();
services.AddSingleton<ISwaggerProvider, SwaggerProvider>();

var app = builder.Build();

// A scope is needed because the context is scoped; EnsureCreated builds the schema only when the
// database does not exist and never migrates an existing one.
using (var scope = app.Services.CreateScope())
{
    scope.ServiceProvider.GetRequiredService<BasketContext>().Database.EnsureCreated();
}

// Registered first, so the handler wraps everything added to the pipeline after it.
app.UseHttpExceptionHandler();
app.UseSwagger();
app.UseSwaggerUI();
app.MapControllers();
app.Run();

public partial class Program
{
}
