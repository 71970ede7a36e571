/*
 * Internal enum naming positions within JSON structure: inside an array or object, at a property,
 * not at one, or at a value.
 */
namespace LitJson
{
    internal enum Condition
    {
        InArray = 0,
        InObject = 1,
        NotAProperty = 2,
        Property = 3,
        Value = 4,
    }
}
