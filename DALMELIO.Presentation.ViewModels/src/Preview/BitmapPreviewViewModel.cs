/*
 * Shows the IBitmap output of a finished atom in a bitmap preview and saves it as a BMP file on
 * request. UpdatePreviewSource and OnReset both set Image while holding the base class's _lockObj,
 * and each real change of Image raises a property change for the view.
 */
using System.Linq;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Presentation.ViewModels.Preview
{
    public class BitmapPreviewViewModel : CustomPreviewViewModelBase
    {
        private IBitmap _image;
        public BitmapPreviewViewModel() : base(PreviewType.BITMAP_VIEW)
        {
        }
        public IBitmap Image
        {
            get { return _image; }
            set
            {
                if(_image != value)
                {
                    _image = value;
                    RaisePropertyChanged(nameof(Image));
                }
            }
        }
        /// <summary>
        /// Uses exact type equality, so only an output type declared as IBitmap itself matches, not
        /// a type that merely implements it.
        /// </summary>
        public override bool IsOutputItemMatch(System.Type type)
        {
            return type == typeof(IBitmap);
        }
        protected override void OnSaveImage(object obj)
        {
            if(Image != null && Image.Control != null)
            {
                // path starts as the desktop folder and is passed by reference; whatever SaveFile
                // leaves in it becomes the FilePath that is written.
                string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
                // Only the filter label depends on the pixel format: FORMAT_8GRAY gives
                // "8Gray(*.bmp)|*.bmp", and any other format gets the 24RGB label.
                if(DialogUtilities.SaveFile(ref path, Image.Format == PixelFormat.FORMAT_8GRAY? "8Gray(*.bmp)|*.bmp" : "24RGB(*.bmp)|*.bmp", null))
                {
                    var io = ServiceManager.Instance.GetService<IImageStorageService>();
                    var ext = ImageFormat.BMP;
                    var imageInfo = new ImageInfo
                    {
                        FilePath = path,
                        ImageFormat = ext,
                        Bitmap = Image
                    };
                    io.Save(imageInfo, true);
                }
            }
        }
        public override void UpdatePreviewSource()
        {
            lock (_lockObj)
            {
                // The image is shown only when an item is selected, this preview type is active
                // and the atom is FINISHED; any other state clears it.
                if (SelectedItem != null && CurrentPreviewType == PreviewType.BITMAP_VIEW && SelectedItem.Atom.Status == AtomStatus.FINISHED)
                {
                    // Takes the output whose Id equals the selected OutputId; if there is none, or
                    // its value is not an IBitmap, Image becomes null.
                    Image = SelectedItem.Atom.OutputItems.Items.FirstOrDefault(o => o.Id.Equals(SelectedItem.OutputId))?.Value as IBitmap;
                }
                else
                {
                    Image = null;
                }
            }
        }
        protected override void OnReset()
        {
            lock (_lockObj)
            {
                Image = null;
            }
        }
    }
}
