/*
 * Converts objects to text and back, by generic type or runtime Type.
 */
using System;

namespace AD
{
    public interface ITextSerializer
    {
        T DeserializeObject<T>(string inputText);

        string SerializeObject(object toSerialise);

        object DeserializeObject(Type type, string inputText);

    }
}
