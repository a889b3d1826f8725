/*
 * Generic base controller for basket items; concrete subclasses pick the DTO and, through the
 * [controller] token, the route. Most actions delegate to IBasketItemService, while
 * GetItemDescription calls only the description service. The OpenCatalog import accepts either a
 * form post, regrouped into a Cart by the index in each field name, or a raw XML body read as
 * UTF-8.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Basket.Exceptions;
using Basket.Models.OpenCatalog;
using Basket.Overview;
using Basket.Services;
using Basket.Types;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;

namespace Basket.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public abstract class BasketItemsController<TDto> : ControllerBase where TDto : BasketItemDto
    {
        protected readonly ILogger<BasketItemsController<TDto>> Logger;
        protected readonly IBasketItemService<TDto> Service;
        protected readonly IBasketItemDescriptionService BasketItemDescriptionService;
        
        protected BasketItemsController(
            ILogger<BasketItemsController<TDto>> logger,
            IBasketItemService<TDto> service,
            IBasketItemDescriptionService basketItemDescriptionService)
        {
            Logger = logger;
            Service = service;
            BasketItemDescriptionService = basketItemDescriptionService;
        }

        [HttpGet]
        [Route("{id}")]
        [Produces("application/vnd.api+json")]
        public async Task<IActionResult> Get(int id)
        {
            var entity = await Service.GetAsync(id);
            return Ok(entity);
        }

        [HttpPost]
        [Consumes("application/vnd.api+json")]
        [ProducesResponseType(201)]
        public async Task<IActionResult> Create(TDto itemDto)
        {
            // CreatedAtAction points the Location header at Get with the created item's id, e.g.
            // the item route plus /42 for Id 42.
            var basketItem = await Service.CreateAsync(itemDto);

            return CreatedAtAction(
                nameof(Get),
                new {id = basketItem.Id},
                basketItem);
        }
        [Route("List")]
        [HttpPost]
        [Consumes("application/vnd.api+json")]
        [ProducesResponseType(201)]
        public async Task<IActionResult> Create(List<TDto> itemDto)
        {
            // The Location header points at the first created item only; an empty result has none, so
            // it is answered without a Location header.
            var basketItem = await Service.CreateListAsync(itemDto);
            if (!basketItem.Any())
            {
                return StatusCode(201, basketItem);
            }

            return CreatedAtAction(
                nameof(Get),
                new { id = basketItem.FirstOrDefault()?.Id },
                basketItem);
        }

        [HttpPatch]
        [Route("{id}")]
        [Consumes("application/vnd.api+json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Update(int id, TDto itemDto)
        {
            if (id != itemDto.Id)
            {
                throw new ConflictException();
            }

            await Service.UpdateAsync(itemDto);
            return Ok();
        }

        [HttpDelete]
        [Route("{id}")]
        [Consumes("application/vnd.api+json")]
        [ProducesResponseType(204)]
        public async Task<IActionResult> Delete(int id)
        {
            await Service.DeleteAsync(id);
            return NoContent();
        }

        /// <summary>
        /// Only the description service is called, not the item service, so the posted item is
        /// described as sent; the response is plain JSON, not JSON:API.
        /// </summary>
        [HttpPost]
        [Route("GetItemDescription")]
        [Produces("application/json")]
        public IActionResult GetItemDescription([FromBody] TDto basketItem)
        {
            BasketItemDescription description = BasketItemDescriptionService.GetDescription(basketItem);

            return Ok(description);
        }

        [HttpPost]
        [Route("OpenCatalogXml/{id}/{productType}")]
        [ProducesResponseType(201)]
        public async Task<IActionResult> ProcessOpenCatalogXml(Guid id, string productType)
        {
            List<TDto> itemsDto;

            // Form posts are turned into a Cart here; any other body is passed to the service as
            // XML text.
            if (Request.HasFormContentType)
            {
                var cart = CreateCartFromOpenCatalogFormData(Request.Form);
                itemsDto = await Service.ProcessOpenCatalogXml(id, productType, cart);
            }
            else
            {
                using (var reader = new StreamReader(Request.Body, Encoding.UTF8))
                {
                    var xml = await reader.ReadToEndAsync();

                    itemsDto = await Service.ProcessOpenCatalogXml(id, productType, xml);
                }
            }

            // The Location header points back at this import route with the same id and
            // productType, not at any single created item.
            return CreatedAtAction(nameof(ProcessOpenCatalogXml), new { id, productType }, itemsDto);
        }

        /// <summary>
        /// Builds one CartItem per form index found by ReadFormCollection; fields absent for an
        /// index become null, or 0 for Quantity.
        /// </summary>
        private Cart CreateCartFromOpenCatalogFormData(IFormCollection collection)
        {
            var cart = new Cart();
            var items = new List<CartItem>();

            foreach (var dictionary in ReadFormCollection(collection))
            {
                // Missing keys give default(T); present values go through Convert.ChangeType, so a
                // QUANTITY of "2.5" becomes 2.5f and is truncated to 2 by the int cast, while a
                // non-numeric value throws.
                T Get<T>(string name)
                {
                    return dictionary.TryGetValue(name, out var value) ? (T)Convert.ChangeType(value, typeof(T)) : default;
                }

                string GetVariants()
                {
                    // Every CUST_ field except CUST_FIELD1 and CUST_PRICE becomes a variant with
                    // the five-character prefix cut off, so CUST_COLOR=red gives "COLOR: red";
                    // variants are joined with "; ", and an item with none gets null.
                    var variants = dictionary.Keys
                        .Where(x => x.StartsWith("CUST_") && x != "CUST_FIELD1" && x != "CUST_PRICE")
                        .Select(x => x.Substring(5) + ": " + dictionary[x]).ToList();

                    return variants.Any() ? string.Join("; ", variants) : null;
                }

                items.Add(new CartItem
                {
                    PartName = Get<string>("DESCRIPTION"),
                    Quantity = (int)Get<float>("QUANTITY"),
                    Price = Get<string>("CUST_PRICE"),
                    Value = Get<string>("MATNR"),
                    Unit = Get<string>("UNIT"),
                    Variants = GetVariants()
                });
            }

            cart.Items = items.ToArray();

            return cart;
        }

        /// <summary>
        /// Groups form fields by the index in their name, one dictionary per index, keyed by the
        /// name part; X-QUANTITY[1] and X-UNIT[1] land in the same dictionary as QUANTITY and UNIT.
        /// </summary>
        private IEnumerable<Dictionary<string, string>> ReadFormCollection(IFormCollection collection)
        {
            var result = new Dictionary<int, Dictionary<string, string>>();

            foreach (var (name, value) in collection)
            {
                // Fields with no value are dropped, so their key is simply absent for that index.
                if (StringValues.IsNullOrEmpty(value))
                {
                    continue;
                }

                var (key, index) = ParseFormKey(name);

                // Index 0 marks a name that did not match the pattern, so a field literally
                // numbered [0] is dropped too.
                if (index == 0)
                {
                    continue;
                }

                if (!result.TryGetValue(index, out var dictionary))
                {
                    dictionary = new Dictionary<string, string>();

                    result[index] = dictionary;
                }

                // Add throws if two fields with the same index reduce to the same name, such as
                // A-UNIT[1] and B-UNIT[1]; a multi-value field is stored as one comma-joined
                // string.
                dictionary.Add(key, value);
            }

            return result.Keys.Select(x => result[x]).ToList();
        }

        private static (string key, int index) ParseFormKey(string key)
        {
            // Greedy matching splits at the last hyphen before the bracket: NEW-ITEM-QUANTITY[2]
            // gives name QUANTITY and index 2. int.Parse throws for an index too large for int.
            var regex = new Regex(@"^.+-(?<name>.+)\[(?<index>\d+)\]$");

            if (!regex.IsMatch(key)) return (null, 0);

            var groups = regex.Match(key).Groups;

            return (groups["name"].Value, int.Parse(groups["index"].Value));
        }

        [HttpPatch]
        [Route("{id}/index/{newValue}")]
        public async Task<IActionResult> UpdateIndex(int id, int newValue)
        {
            await Service.UpdateIndexAsync(id, newValue);
            return Ok();
        }
    }
}
