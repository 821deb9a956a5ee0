namespace Utilities
{
    // Use to provide a base class for initializer classes that provide the
    //  unmanaged code the name of a managed class to instantiate. This approach
    //  is required because instantiating the class's object directly from 
    //  within an unmanaged context may cause the garbage collector to 
    //  strip out the class as unused while not exiting the unmanaged 
    //  context before retrieving the object.
    // see Create(init)
    /// <summary>
    /// This interface specifies a means of instantiating a class from within
    /// an unmanaged thread.
    /// </summary>
    public interface TaldarixInitializer
    {
        // Return an instance of the named class, using 'init' as a way of
        //  receiving a link to the ctor of its base class.
        /// <summary>
        /// Use to provide a link to this base class rather than have it
        /// known and instantiated directly from the unmanaged code.
        /// </summary>
        /// <param name="name">The fully named class to instantiate.</param>
        /// <param name="init">The initializer class used to perform the instantiation.</param>
        object Create(string name, TaldarixInitializer init);
    }
}
