/*
 * Delegate types for custom conversion of an object to a string and back.
 */
namespace fastJSONModBelvinia
{
    public delegate string Serialize(object data);
    public delegate object Deserialize(string data);
}
