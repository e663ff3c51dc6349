using System;
using FullSerializer;

public static class StringSerializationAPI
{
    /// <summary>
    /// fsSerializer instance to use when serializing and deserializing objects.
    /// 用于序列化和反序列化对象时使用的fsSerializer实例。
    /// </summary>
    private static readonly fsSerializer _serializer = new fsSerializer();

    /// <summary>
    /// Serializes an object into a compressed JSON string.
    /// 将一个对象序列化为压缩的JSON字符串。
    /// </summary>
    /// <param name="type">The serialized object Type 序列化对象的类型</param>
    /// <param name="value">The object to serialize. 要序列化的对象。</param>
    /// <returns>Returns the serialized string. 返回序列化后的字符串</returns>
    public static string Serialize(Type type, object value)
    {
        // serialize the data
        fsData data;
        _serializer.TrySerialize(type, value, out data).AssertSuccessWithoutWarnings();
        return fsJsonPrinter.CompressedJson(data);
    }

    /// <summary>
    /// Deserializes a serialized string.
    /// 反序列化一个序列化的字符串。
    /// </summary>
    /// <param name="type">The serialized object Type 序列化对象的类型</param>
    /// <param name="serializedState">The string representing the serialized object. 表示序列化对象的字符串。</param>
    /// <returns>An instance of the specified type. 指定类型的一个实例</returns>
    public static object Deserialize(Type type, string serializedState)
    {
        // step 1: parse the JSON data
        fsData data = fsJsonParser.Parse(serializedState);

        // step 2: deserialize the data
        object deserialized = null;
        _serializer.TryDeserialize(data, type, ref deserialized).AssertSuccessWithoutWarnings();

        return deserialized;
    }
}
