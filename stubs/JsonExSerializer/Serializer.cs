// Stand-in for the JsonExSerializer library, which no package registry serves. It holds only what
// FSCabinCrewCore calls and hands the work on to Newtonsoft.Json.
using System;
using System.IO;
using Newtonsoft.Json;

namespace JsonExSerializer
{
    public class Serializer
    {
        private readonly Type type;
        private readonly JsonSerializer json = new JsonSerializer();

        public Serializer(Type type)
        {
            this.type = type;
        }

        public void Serialize(object value, TextWriter writer)
        {
            json.Serialize(writer, value, type);
        }

        public object Deserialize(TextReader reader)
        {
            return json.Deserialize(reader, type);
        }
    }
}
