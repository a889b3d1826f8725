/*
 * Exposes basket items over HTTP as a generic, abstract controller whose actions hand their work
 * to an injected item service, or to a description service for item descriptions. Besides single
 * and list create, read, patch and delete, it imports open catalog baskets. A form post is first
 * turned into a Cart by grouping its fields by the bracketed index in each key and mapping each
 * group to a CartItem. Any other body is read whole as UTF-8 text and passed on as an XML string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Basket.Exceptions;
using Basket.Models.Entities;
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
    public abstract class BasketItemsController<T, TI, TD, TDto> : ControllerBase
        where T : Models.Entities.Basket
        where TI : BasketItem
        where TD : BasketItemDetail
        where TDto : BasketItemDto
    {
        protected readonly ILogger<BasketItemsController<T, TI, TD, TDto>> Logger;
        protected readonly IBasketItemService<T, TI, TD, TDto> Service;
        protected readonly IBasketItemDescriptionService BasketItemDescriptionService;

        protected BasketItemsController(ILogger<BasketItemsController<T, TI, TD, TDto>> logger, IBasketItemService<T, TI, TD, TDto> service, IBasketItemDescriptionService basketItemDescriptionService)
        {
            Logger = logger;
            Service = service;
            BasketItemDescriptionService = basketItemDescriptionService;
        }

        [HttpGet("{id}")]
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
            var basketItem = await Service.CreateAsync(itemDto);
            // The Location header is built from the Get action and the Id of the item the service
            // returned.
            return CreatedAtAction("Get", new {basketItem.Id}, basketItem);
        }

        [Route("List")]
        [HttpPost]
        [Consumes("application/vnd.api+json")]
        [ProducesResponseType(201)]
        public async Task<IActionResult> Create(List<TDto> itemDto)
        {
            var basketItem = await Service.CreateListAsync(itemDto);
            // The Location header points only at the first created item; an empty list is answered
            // without one.
            if (!basketItem.Any()) return StatusCode(201, basketItem);
            return CreatedAtAction("Get", new {Id = basketItem.FirstOrDefault()?.Id}, basketItem);
        }

        [HttpPatch("{id}")]
        [Consumes("application/vnd.api+json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Update(int id, TDto itemDto)
        {
            // A route id that differs from the Id in the body is rejected with ConflictException
            // before the service is called, so UpdateAsync only sees DTOs whose Id matches the
            // URL.
            if (id != itemDto.Id)
            {
                throw new ConflictException();
            }

            await Service.UpdateAsync(itemDto);
            return Ok();
        }

        [HttpDelete("{id}")]
        [Consumes("application/vnd.api+json")]
        [ProducesResponseType(204)]
        public async Task<IActionResult> Delete(int id)
        {
            await Service.DeleteAsync(id);
            return NoContent();
        }


        [HttpPost]
        [Route("GetItemDescription")]
        [Produces("application/json")]
        public IActionResult GetItemDescription([FromBody] TDto basketItem)
        {
            // The description service result is returned as plain JSON rather than the
            // vnd.api+json used by the other actions.
            var result = BasketItemDescriptionService.GetDescription(basketItem);
            return Ok(result);
        }

       [HttpPost]
        [Route("OpenCatalogXml/{id}/{productType}")]
        [ProducesResponseType(201)]
        public async Task<IActionResult> ProcessOpenCatalogXml(Guid id, string productType)
        {
            List<TDto> result;

            // Form posts and raw posts go to different service overloads: the form is turned into
            // a Cart here, while the body text is forwarded as it is.
            if (Request.HasFormContentType)
            {
                var catalog = CreateCartFromOpenCatalogFormData(Request.Form);
                result = await Service.ProcessOpenCatalogXml(id, productType, catalog);
            }
            else
            {
                using var reader = new StreamReader(Request.Body, Encoding.UTF8);
                var xml = await reader.ReadToEndAsync();
                result = await Service.ProcessOpenCatalogXml(id, productType, xml);
            }

            return CreatedAtAction("ProcessOpenCatalogXml", new {basketId = id, productType}, result);
        }

        private Cart CreateCartFromOpenCatalogFormData(IFormCollection collection)
        {
            var cart = new Cart();
            var items = new List<CartItem>();
            
            foreach (var element in ReadFormCollection(collection))
            {
                // Returns default when the group lacks the field, so a missing DESCRIPTION gives
                // null and a missing QUANTITY gives 0; a value Convert.ChangeType cannot convert
                // makes it throw.
                TX CellValue<TX>(string name)
                {
                    return element.TryGetValue(name, out var value)
                        ?  (TX) Convert.ChangeType(value, typeof(TX))
                        : default;
                }

                string VariantsText()
                {
                    // Every CUST_ field other than CUST_FIELD1 and CUST_PRICE becomes a variant
                    // with its five-character prefix cut off, e.g. CUST_COLOR=red and CUST_SIZE=L
                    // give "COLOR: red; SIZE: L"; with no such field the result is null.
                    var variants = element.Keys.Where(x=> x.StartsWith("CUST_") && x != "CUST_FIELD1" && x != "CUST_PRICE")
                                                .Select(x => x.Substring(5) + ": " + element[x])
                                                .ToList();

                    return variants.Any() ? string.Join("; ", variants) : null;
                }

                // QUANTITY is converted to float and then truncated by the int cast, so a quantity
                // of 2.9 becomes 2.
                var cartItem = new CartItem
                {
                    PartName = CellValue<string>("DESCRIPTION"),
                    Quantity =  (int) CellValue<float>("QUANTITY"),
                    Price = CellValue<string>("CUST_PRICE"),
                    Value = CellValue<string>("MATNR"),
                    Unit = CellValue<string>("UNIT"),
                    Variants = VariantsText(),
                };
                
                items.Add(cartItem);
            }

            cart.Items = items.ToArray();
            return cart;
        }
                
        IEnumerable<Dictionary<string, string>> ReadFormCollection(IFormCollection collection)
        {

            // Keyed by the bracketed index of each form key, each entry holding that index's
            // fields by name, so all fields of one item end up in one dictionary.
            var result = new Dictionary<int, Dictionary<string, string>>();
            
            foreach (var (key, values) in collection)
            {
                // Empty fields are dropped here, so CellValue later treats them as absent.
                if (StringValues.IsNullOrEmpty(values)) continue;

                var (name, index) = ParseKey(key);
                if(index == 0) continue; //Index cannot be 0, as they are recorded with key[1]
                
                if (!result.TryGetValue(index, out var group))
                {
                    group = new Dictionary<string, string>();
                    result[index] = group;
                }
                
                // Add throws if two keys with the same name share an index, e.g. A-UNIT[1] and
                // B-UNIT[1]; a key with several values is turned into one string by the implicit
                // StringValues conversion.
                group.Add(name, values);
            }

            static (string name, int index) ParseKey(string key)
            {
                // The name is the text after the last hyphen before the bracket and the index is
                // the digits inside it, so "X-QUANTITY[3]" gives ("QUANTITY", 3); keys that do not
                // match give index 0 and are skipped, and digits too large for int make int.Parse
                // throw.
                var regex = new Regex(@"^.+-(?<name>.+)\[(?<index>\d+)\]$");
                if(!regex.IsMatch(key))return (null, 0);
                
                var groups = regex.Match(key).Groups;
                return (groups["name"].Value, int.Parse(groups["index"].Value));
            }
            
            // Returns one field dictionary per index; the index numbers themselves are not passed
            // on.
            return result.Keys.Select(x => result[x]).ToList();
        }
    }
}
