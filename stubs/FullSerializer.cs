// Stand-in for FullSerializer: the members StringSerializationAPI calls, handing on to Newtonsoft.Json.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    public struct fsResult
    {
        /// <summary>
        /// Never throws here; FullSerializer throws when the result failed or carries warnings.
        /// </summary>
        public fsResult AssertSuccessWithoutWarnings() => this;
    }

    public class fsData { internal JToken token; }

    public class fsSerializer
    {
        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            data = new fsData { token = instance == null ? JValue.CreateNull() : JToken.FromObject(instance) };
            return default;
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            result = data.token.ToObject(storageType);
            return default;
        }
    }

    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData data) => data.token.ToString(Formatting.None);
    }

    public static class fsJsonParser
    {
        public static fsData Parse(string input) => new fsData { token = JToken.Parse(input) };
    }
}
