namespace dalteNix.Properties
{
    /// <summary>
    /// Strongly typed resources of netSearch (Properties/Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// ResourceManager of this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("dalteNix.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Image of the Excel button.
        /// </summary>
        internal static global::System.Drawing.Bitmap EXCEL_0
        {
            get
            {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("EXCEL_0");
            }
        }

        /// <summary>
        /// Image of the search button.
        /// </summary>
        internal static global::System.Drawing.Bitmap iexplore_20
        {
            get
            {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("iexplore_20");
            }
        }
    }
}
