/*
 * Tracks the image storage queue for display. Current is the context being stored,
 * ContextCollection lists the contexts still waiting, and two counters show lost and remaining
 * images. The constructor gets the storage and Zalnovio services and reads the initial lost count.
 * It also builds the cache-size editor bound to ExternConfig.MaxImageCacheNum, and subscribes to
 * both services' events. Every StateChanged is handed to the main dispatcher, where Update moves
 * the current context out of the list and reconciles the rest against the event's remaining
 * contexts. StatusChanged enables the cache-size editor only while editing. OnClean unsubscribes
 * both handlers.
 */
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Presentation.ViewModels
{
    public class ImageManagerViewModel : TitleViewModel
    {
        private readonly IImageStorageService _imageStorageService;
        private StorageContextViewModel _current;
        private IZalnovioService _zalnovioService;
        private int _lostImgNum;
        private int _remainImgNum;
        public StorageContextViewModel Current
        {
            get { return _current; }
            set
            {
                _current = value;
                RaisePropertyChanged(nameof(Current));
            }
        }

        public int LostImgNumber
        {
            get => _lostImgNum;
            set
            {
                _lostImgNum = value;
                RaisePropertyChanged(nameof(LostImgNumber));
            }
        }

        public int RemainImgNumber
        {
            get => _remainImgNum;
            set
            {
                _remainImgNum = value;
                RaisePropertyChanged(nameof(RemainImgNumber));
            }
        }
        public CollectionViewModel<StorageContextViewModel> ContextCollection { get; }

        public IntTextBoxHeaderViewModel MaxCacheNum { get; }
        public ImageManagerViewModel() : base("Toolbar.OpenImageManager")
        {
            _imageStorageService = ServiceManager.Instance.GetService<IImageStorageService>();
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            ContextCollection = new CollectionViewModel<StorageContextViewModel>(nameof(ContextCollection));

            // The editor reads its value through the lambda and writes through OnSetMaxCacheNum,
            // accepting values from 10 to 9999.
            MaxCacheNum = new IntTextBoxHeaderViewModel("ImageStorage.MaxCacheNum", OnSetMaxCacheNum, () => { return _zalnovioService.ExternConfig.MaxImageCacheNum; })
            {
                MinValue = 10,
                MaxValue = 9999
            };
            LostImgNumber = _imageStorageService.GetValue("LostImgNum");
            _imageStorageService.StateChanged += _imageStorageService_StateChanged;
            _zalnovioService.StatusChanged += _zalnovioService_StatusChanged;
            // Called once with null arguments to set the editor's initial enabled state; the
            // handler ignores its arguments.
            _zalnovioService_StatusChanged(null, null);
        }

        private void _zalnovioService_StatusChanged(object sender, System.EventArgs e)
        {
            MaxCacheNum.IsEnabled = _zalnovioService.Status == RunningStatus.Editing;
        }

        private void OnSetMaxCacheNum(int value)
        {
            // Outside Editing the entered value is not written to the config.
            if (_zalnovioService.Status == RunningStatus.Editing)
            {
                _zalnovioService.ExternConfig.MaxImageCacheNum = value;
            }
        }

        private void _imageStorageService_StateChanged(object sender, StorageContextEventArgs e)
        {
            // Update changes properties and a collection that the view binds to, so it is run
            // through the main dispatcher, not directly in the event handler.
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                Update(e);
            });

        }

        /// <summary>
        /// Example: the list holds A, B, C and the event has Current B and remaining C, D. B is
        /// taken out and becomes Current, and RemainImgNumber is 2. A is dropped because it is not
        /// remaining, and C is renumbered 1. D is new, so it is appended with Seq 2, giving C(1),
        /// D(2). Existing items keep their order and new ones go to the end.
        /// </summary>
        private void Update(StorageContextEventArgs e)
        {
            var otherContext = e.RemainingContexts;
            var models = ContextCollection.Items.ToList();
            // Contexts are compared with ==, which on the interface type is reference identity.
            var model = models.FirstOrDefault(x => x.Context == e.Current);
            if (model == null)
            {
                model = new StorageContextViewModel(e.Current);
            }
            else
            {
                // The current context is removed from both the working list and the bound
                // collection, so it is neither shown as waiting nor checked again below.
                models.Remove(model);
                ContextCollection.Remove(model);
            }
            Current = model;
            LostImgNumber = e.LostImgNumber;
            // Counted from the event's RemainingContexts, so it matches the contexts still queued.
            RemainImgNumber = otherContext.Count();

            foreach (var item in models)
            {
                // Items whose context is no longer among the remaining ones are removed from the
                // view.
                if (otherContext.FirstOrDefault(x => x == item.Context) == null)
                {
                    ContextCollection.Remove(item);
                }
            }

            // Renumbering from 1 happens after removals and before appends, so the appended items
            // continue at Count + 1.
            for (int i = 0; i < ContextCollection.Count; i++)
            {
                ContextCollection.Items[i].Seq = i + 1;
            }
             
            foreach (var item in otherContext)
            {
                // The check is against the snapshot taken before removals, so only contexts never
                // shown before get a new item.
                if (models.Find(x => x.Context == item) == null)
                {
                    var model2 = new StorageContextViewModel(item);
                    model2.Seq = ContextCollection.Items.Count + 1;
                    ContextCollection.Add(model2);
                }
            }

            if (RemainImgNumber == 0)
            {
                // With nothing left in the queue, the current entry's display fields are blanked
                // instead of replacing the object.
                Current = Current.ToDefault();
            }
        }

       

        protected override void OnClean()
        {
            _zalnovioService.StatusChanged -= _zalnovioService_StatusChanged;
            _imageStorageService.StateChanged -= _imageStorageService_StateChanged;
            base.OnClean();
        }
    }

    /// <summary>
    /// A display snapshot of one IStorageContext: the atom name, path and size are copied once at
    /// construction, and Seq is the position in the waiting list.
    /// </summary>
    public class StorageContextViewModel: ViewModel
    {
        private int _seq;

        public string AtomDisplayName { get;private set; }

        public string FilePath { get; private set; }

        public string Size { get; private set; }

        public IStorageContext Context { get; }

        public int Seq
        {
            get => _seq;
            set
            {
                _seq = value;
                RaisePropertyChanged(nameof(Seq));
            }
        }

        public StorageContextViewModel(IStorageContext context)
        {
            Context = context;
            // A context with no atom gives a null display name.
            AtomDisplayName = context.Atom?.DisplayName;
            FilePath = context.FilePath;
            // The 1d factor makes the division floating-point; a Size of 1572864 gives "1.50MB".
            Size = $"{context.Size * 1d / (1024 * 1024):f2}MB";
        }

        /// <summary>
        /// Blanks the three text fields in place and returns the same instance; Context and Seq are
        /// left as they were.
        /// </summary>
        public StorageContextViewModel ToDefault()
        {

            AtomDisplayName = "";

            FilePath = "";

            Size = "";

            return this;
        }


    }
}
