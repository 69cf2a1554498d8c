// Stand-in for Prime31's Json class: encode and decode hand on to Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prime31
{
    public static class Json
    {
        public static string encode(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// With a rootElement, only that member of the top object is decoded.
        /// </summary>
        public static T decode<T>(string json, string rootElement = null)
        {
            if (rootElement == null)
                return JsonConvert.DeserializeObject<T>(json);

            var root = JObject.Parse(json)[rootElement];
            return root == null ? default(T) : root.ToObject<T>();
        }
    }
}
