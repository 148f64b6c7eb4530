/*
 * Shows one image from a Cog image database in the preview. The base class turns it into a bitmap
 * on demand through GetBitmap, and the Cog object itself is kept as the raw data.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    public class CogImageViewModel : WeakBmpImageViewModel
    {
        private IICogImage _cogImage;
        private PictureColor _color;

        public CogImageViewModel()
        {
        }

        public CogImageViewModel(IICogImage cogImage) : this()
        {
            _cogImage = cogImage;
        }

        public override PictureColor Color => _color;

        public string Comment => _cogImage?.Comment;

        public int IdbIndex => _cogImage.IdbIndex;

        public string FilePath => _cogImage?.FilePath;
        /// <summary>
        /// The label joins the image's database index and its comment with an underscore; index 3
        /// with comment "left" gives "3_left".
        /// </summary>
        public override string Info => $"{IdbIndex}_{Comment}";

        protected override IBitmap GetBitmap()
        {
            return _cogImage?.ToBitmap();
        }

        public override object GetRawData()
        {
            return _cogImage;
        }

        protected override void InnerFreeMemory()
        {
            // The base class releases its bitmap first, then the Cog image is disposed.
            base.InnerFreeMemory();
            _cogImage?.Dispose();
        }
    }
}
