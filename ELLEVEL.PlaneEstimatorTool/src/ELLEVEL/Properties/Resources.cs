// The part's button images (Properties/Resources.resx) are not in the repo. This class reads them
// the way the generated one does, so asking for one throws MissingManifestResourceException.
using System.Drawing;
using System.Resources;

namespace ELLEVEL.Properties
{
    internal static class Resources
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("ELLEVEL.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap _1 => (Bitmap)ResourceManager.GetObject("_1");

        internal static Bitmap _2 => (Bitmap)ResourceManager.GetObject("_2");
    }
}
