/*
 * Shows an image file in the preview by path. The base class calls GetBitmap to load the image on
 * demand, and the path itself is returned as the raw data.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    public class FileImageViewModel : WeakBmpImageViewModel
    {
        public FileImageViewModel()
        {
        }

        public FileImageViewModel(string filePath)
        {
            FilePath = filePath;
        }
        private PictureColor _color;
        /// <summary>
        /// Stays at its default value until GetBitmap has loaded the file at least once.
        /// </summary>
        public override PictureColor Color => _color;

        private string _filePath=string.Empty;
        public string FilePath
        {
            get => _filePath;
            set
            {
                if (_filePath == value) return;
                _filePath = value;
                this.RaisePropertyChanged(nameof(FilePath));
            }
        }

        public override string Info => FilePath??"";

        protected override IBitmap GetBitmap()
        {
            // Each load also sets the colour: a format name containing "rgb" gives Rgb, while any
            // other format, or a failed load that returns null, gives Gray.
            var bitmap = ServiceManager.Instance.GetService<IImageService>().LoadBitmapFromFile(FilePath, true);
            _color = bitmap != null && bitmap.Format.ToString().ToLower().Contains("rgb") ? PictureColor.Rgb : PictureColor.Gray;
            return bitmap;
        }

        public override object GetRawData()
        {
            return FilePath;
        }
    }
}
