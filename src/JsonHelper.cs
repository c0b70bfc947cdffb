/*
 * Turns any object into JSON text with Json.NET's default settings.
 */
using Newtonsoft.Json;

namespace CommManager
{
    /// <summary>
    /// Json 序列化
    /// </summary>
    public static class JsonHelper
    {
        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
