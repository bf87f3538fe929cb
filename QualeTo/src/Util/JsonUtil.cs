using Newtonsoft.Json;
using System.IO;

namespace QualeTo.Util
{
    public static class JsonUtil
    {
        public static T DeserializeFromFile<T>(string path)
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
        }

        public static void SerializeToFile(object value, string path)
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(value, Formatting.Indented));
        }
    }
}
