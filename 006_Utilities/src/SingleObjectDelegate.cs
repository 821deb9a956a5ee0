namespace Utilities
{
    /// <summary>
    /// Type-safe delegate for a single object item.
    /// </summary>
    public delegate void SingleObjectDelegate(object value);
}
