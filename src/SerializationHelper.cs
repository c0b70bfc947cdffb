using System.IO;
using System.Xml.Serialization;

namespace CommManager
{
    /// <summary>
    /// 反序列化
    /// </summary>
    public static class SerializationHelper
    {
        /// <summary>
        /// 文本反序列化为对象
        /// </summary>
        /// <param name="text">文本</param>
        /// <param name="type">0:XML</param>
        /// <returns></returns>
        public static T Deserialize<T>(string text, int type)
        {
            // 只支持 XML
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(text))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
