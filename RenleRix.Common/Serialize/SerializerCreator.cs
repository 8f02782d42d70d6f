/*
 * XML serialization behind an interface: the factory returns an XmlSerializeObject, which writes
 * an object through XmlSerializer into memory in the caller's encoding and reads it back from a
 * string encoded the same way.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace RenleRix.Common.Serialize
{
    /// <summary>
    /// 对象序列化接口
    /// </summary>
    public interface ISerializeObject
    {
        string SerializeObject<T>(T obj, Encoding encoding);

        T DeserializeObject<T>(string text, Encoding encoding);
    }

    /// <summary>
    /// 序列化器工厂
    /// </summary>
    public static class SerializerCreator
    {
        public static ISerializeObject CreateSerializer()
        {
            return new XmlSerializeObject();
        }
    }

    /// <summary>
    /// XML 序列化，按给定编码写出
    /// </summary>
    public class XmlSerializeObject : ISerializeObject
    {
        public string SerializeObject<T>(T obj, Encoding encoding)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = encoding }))
                {
                    new XmlSerializer(typeof(T)).Serialize(writer, obj);
                }
                // The writer is disposed first so its buffered output reaches the stream before
                // the bytes are taken; they are then decoded with the same encoding the writer
                // used, so the XML declaration matches the text.
                return encoding.GetString(stream.ToArray());
            }
        }

        public T DeserializeObject<T>(string text, Encoding encoding)
        {
            using (var stream = new MemoryStream(encoding.GetBytes(text)))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
