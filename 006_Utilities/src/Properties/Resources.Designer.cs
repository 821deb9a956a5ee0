namespace Utilities.Properties
{
    /// <summary>
    /// The images of Resources.resx (the slider knob is the blank placeholder art/blank.png).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Utilities.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap sliderwd
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("sliderwd"); }
        }
    }
}
