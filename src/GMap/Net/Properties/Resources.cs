using System.Drawing;

namespace RaldaNo.GMap.Net.Properties
{
    /// <summary>
    /// Images of the map dialogs, embedded in the assembly (blank placeholders)
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap pin24 => Load("pin24");

        internal static Bitmap pin24del => Load("pin24del");

        internal static Bitmap job_edit => Load("job_edit");

        private static Bitmap Load(string name)
        {
            // The stream stays open for as long as the bitmap uses it.
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("RaldaNo.GMap.Net.Properties." + name + ".png"));
        }
    }
}
