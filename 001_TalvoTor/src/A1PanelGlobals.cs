/*
 * Holds the A1 panel's category string as a constant, so code can name that category without
 * creating an instance.
 */
namespace TalvoTor
{
	using Utilities;

    public class A1PanelGlobals
    {
		/// <summary>
		/// This is the category of the A1 Panel.
		/// </summary>
        public const string A1Category = "A1";

        /// <summary>
        /// Initializes a new instance of the <see cref="A1PanelGlobals"/> class.
        /// </summary>
        public A1PanelGlobals()
        {
        }
    }
}
