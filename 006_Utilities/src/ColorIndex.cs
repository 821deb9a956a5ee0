namespace Utilities
{
    /// <summary>
    /// Enumeration of named colors used in Utilities.
    /// </summary>
    public enum ColorIndex
    {  
        /// <summary>Transparent</summary>
        Transparent,
        /// <summary>Black</summary>
        Black, 
        /// <summary>White</summary>
        White, 
        /// <summary>Red</summary>
        Red, 
        /// <summary>LightGreen</summary>
        LightGreen,
        /// <summary>Blue</summary>
        Blue,
        /// <summary>Yellow</summary>
        Yellow,
        /// <summary>Pink</summary>
        Pink,
        /// <summary>Light Blue</summary>
        LightBlue,
        /// <summary>Brown</summary>
        Brown,
        /// <summary>Green</summary>
        Green,
        /// <summary>Dark Blue</summary>
        DarkBlue

    };
}
