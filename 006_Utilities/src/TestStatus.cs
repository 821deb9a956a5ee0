namespace Utilities
{
    // Use by TestCase 
    /// <summary>
    /// Enumeration used by TestCase objects to indicate their success status.
    /// </summary>
    public enum TestStatus { Passed, Failed, Incomplete};
}
