/*
 * Lets any XmlSerializer deserialize straight from an XML string by wrapping it in a StringReader
 * that is disposed after the call.
 */
using System.IO;

namespace System.Xml.Serialization;

public static class XmlSerializerExtensions
{
    public static object Deserialize(this XmlSerializer serializer, string xml)
    {
        using (StringReader reader = new StringReader(xml))
        {
            return serializer.Deserialize(reader);
        }
    }
}
