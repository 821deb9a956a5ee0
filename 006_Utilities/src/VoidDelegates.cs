using System;


namespace Utilities
{
    // Use to close a processing sequence when an event is generated, e.g., 
    //  the 'Cancel' event raised when a function is cancelled by the user.
    //  at the Forms level during processing.
    /// <summary>
    /// Type-safe delegate for boolean field items;
    /// </summary>
    /// <param name="value"></param>
    public delegate void BooleanDelegate(bool value);

    /// <summary>
    /// Type-safe delegate for DialogResult items;
    /// </summary>
    public delegate System.Windows.Forms.DialogResult DialogResultDelegate();

    // Use to close a processing sequence when an event is generated, e.g., 
    //  the 'Cancel' event raised when a function is cancelled by the user.
    //  at the Forms level during processing.
    /// <summary>
    /// Type-safe delegate for double field items;
    /// </summary>
    /// <param name="value"></param>
    public delegate void DoubleDelegate(double value);

    /// <summary>
    /// Type-safe delegate for EventArg items;
    /// </summary>
    /// <param name="value"></param>
    public delegate void EventArgsDelegate(EventArgs value);

    // used to generate a delegate for Gui.Object.Event usage
    /// <summary>
    /// Type-safe delegate for all managed events that do not have a purpose built delegate.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void GuiEventDelegate(object sender, EventArgs e);

    // Use to close a processing sequence when an event is generated, e.g., 
    //  the 'Cancel' event raised when a function is cancelled by the user.
    //  at the Forms level during processing.
    /// <summary>
    /// Type-safe delegate for integer field items;
    /// </summary>
    /// <param name="value"></param>
    public delegate void IntegerDelegate(int value);

    // use to get a string'ish arg set from within the guts of something
    /// <summary>
    /// Type-safe delegate for StringEventArg items;
    /// </summary>
    public delegate void StringDelegate(object sender, StringEventArg e);
}
