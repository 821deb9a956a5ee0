namespace Utilities
{
    /// <summary>
    /// Type-safe delegate for an object value together with its sender.
    /// </summary>
    public delegate void ObjectSenderDelegate(object sender, object value);
}
