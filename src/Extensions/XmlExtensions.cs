/*
 * Deserializes an XML string into T with a new XmlSerializer on each call; XML that does not fit T
 * makes Deserialize throw.
 */
using System.IO;
using System.Xml.Serialization;

namespace Basket.Extensions
{
    public static class XmlExtensions
    {
        public static T ParseXml<T>(this string xml)
        {
            using var reader = new StringReader(xml);
            return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }
}
