using Newtonsoft.Json;

namespace Common
{
    public static class JsonHelper
    {
        public static string Serialize(object obj)
        {
            // Uses the Json.NET default settings: no indentation, and null values are written.
            return JsonConvert.SerializeObject(obj);
        }
    }
}
