namespace Utilities
{
    /// <summary>
    /// Delegate used to execute a void method without providing additional
    /// information.
    /// </summary>
    public delegate void VoidDelegate();

    /// <summary>
    /// Delegate that returns a boolean through an out parameter.
    /// </summary>
    public delegate void BooleanReplyDelegate(out bool value);

    internal delegate void foo();
}
