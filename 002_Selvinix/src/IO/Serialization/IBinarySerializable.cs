/*
 * Lets a type write itself to a context and rebuild itself from one.
 */
namespace Selvinix.IO.Serialization
{
    internal interface IBinarySerializable
    {
        void Serialize(ISerializationContext context);

        void Deserialize(IDeserializationContext context);
    }
}
