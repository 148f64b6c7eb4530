using System.Drawing;
using System.Drawing.Imaging;
using LanlaZa.Framework;
using System.Windows.Forms;

namespace LanlaZa.Algorithm
{
    //可以用來做 模糊化影像...

    public class BlurImageFactory : IModuleFactory
    {
        public BlurImageFactory()
        {
        }

        #region IModuleFactory Members

        public string Title
        {
            get { return Language.Translate("CLanlaZa.lgo.Edge.Image smoothing(Blurring)"); }
        }

        /// <summary>
        /// Each call builds a new BlurImage, so created modules never share state.
        /// </summary>
        public ModuleBase Create()
        {
            return new BlurImage();
        }

        #endregion
    }
}
