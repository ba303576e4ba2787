namespace LF_Update_List.Properties
{
    /// <summary>
    /// Strongly typed access to the images in Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static readonly System.Resources.ResourceManager resourceMan = new System.Resources.ResourceManager("LF_Update_List.Properties.Resources", typeof(Resources).Assembly);

        internal static System.Drawing.Bitmap Splash_Screen1
        {
            get { return (System.Drawing.Bitmap)resourceMan.GetObject("Splash_Screen1"); }
        }
    }
}
