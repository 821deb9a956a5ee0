namespace Utilities
{
    /// <summary>
    /// Type-safe delegate for object array items.
    /// </summary>
    public delegate void ObjectArrayDelegate(object[] values);
}
