/*
 * Shows an image from one of an HMI image tool's bitmap inputs, with a selector that lists the
 * inputs plus an "All" entry. InitializeSettingItems reads compression options from the app
 * settings, builds the input editor and the window position and size items, then fills the
 * selector through OnDropDownOpenedCommand. Setting SelectedRefItem stores its id in the setting
 * and loads the matching bitmap, or the first input's bitmap for "All". RefInputItemChanged pushes
 * live bitmap values when they belong to the selected input. UpdateImage copies the bitmap,
 * optionally shrunk, into one reused image source on the main dispatcher and publishes it as
 * ImageSource.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using System.Windows.Input;
using DALMELIO.Models.Base;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Services.Zalnovio.HMI.Tools;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Models.Base.Specific.Recipe;
using DALMELIO.Windows.Infrastructure.WPFContainers;
using System.Windows.Media;
using DALMELIO.Models.Base.Specific.Log;


namespace DALMELIO.Presentation.ViewModels.HMI.Tools
{
    /// <summary>
    /// HMIImageViewModel
    /// </summary>
    public sealed class HMIImageViewModel : HMIToolThumbnailViewModel
    {
        /// <summary>
        /// Both compression fields are set from the FactoryDebug settings in InitializeSettingItems
        /// and only read by UpdateImage.
        /// </summary>
        private bool _isCompress;
        private int _compressRatio;
        private IImageService _imageService;
        private IWindowPopupService _windowPopupService;
        private double _frequency;
        private IImageSource _imageSource;
        /// <summary>
        /// The single container that every update refills; ImageSource is pointed at this same
        /// instance each time.
        /// </summary>
        private IImageSource _tempImageSource;
        private ObservableCollection<SelectedInfo> _refItemCollection = new ObservableCollection<SelectedInfo>();
        private SelectedInfo _selectedRefItem;
        /// <summary>
        /// The "All" entry, recreated each time the selector list is rebuilt.
        /// </summary>
        private SelectedInfo _all;
        /// <summary>
        /// Used as both Id and Description of the All entry; an input whose id equalled it would be
        /// treated as All.
        /// </summary>
        private const string SelectedInfo_All = "All";
        private HMIImageInputSetting _setting;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tool"></param>
        public HMIImageViewModel(IHMITool tool) : base(tool)
        {
            // Only the commands are created here; the services and the setting are obtained later
            // in InitializeSettingItems.
            this.OpenCommand = new Command("Open", this.OnOpenCommandExecuted);
            this.DropDownOpenedCommand = new Command("DropDownOpened", this.OnDropDownOpenedCommand);
        }

        /// <summary>
        /// Image显示区域的数据
        /// </summary>
        public IImageSource ImageSource
        {
            get
            {
                return this._imageSource;
            }
            private set
            {
                this._imageSource = value;
                // The event is raised even when the same container instance is assigned again, so
                // bindings still get notified after a refill.
                RaisePropertyChanged("ImageSource");
            }
        }
        public ICommand OpenCommand { get; }
        public ICommand DropDownOpenedCommand { get; }
        
        public ObservableCollection<SelectedInfo> RefItemCollection
        {
            get
            {
                return this._refItemCollection;
            }
            set
            {
                if (this._refItemCollection != value)
                {
                    this._refItemCollection = value;
                    this.RaisePropertyChanged("RefItemCollection");
                }
            }
        }
        public SelectedInfo SelectedRefItem
        {
            get
            {
                return this._selectedRefItem;
            }
            set
            {
                // A reference comparison: assigning the same SelectedInfo again does nothing and
                // reloads no image.
                if (this._selectedRefItem != value)
                {
                    this._selectedRefItem = value;
                    this.RaisePropertyChanged("SelectedRefItem");
                    // A null selection leaves SelectedRefInput unchanged but still clears the
                    // image, since bitmap stays null.
                    if (value != null)
                    {
                        this._setting.SelectedRefInput = value.Id;
                    }
                    IBitmap bitmap = null;
                    if (this.SelectedRefItem != null)
                    {
                        //不为All
                        if (this.SelectedRefItem.Id != SelectedInfo_All)
                        {
                            // If no input has the selected id, bitmap stays null and the image is
                            // cleared.
                            var refInput = this._setting.RefInputImages.FirstOrDefault(p => p.Id == this.SelectedRefItem.Id);
                            if (refInput != null)
                            {
                                bitmap = this._setting.GetReferencedData(refInput) as IBitmap;
                            }
                        }
                        else //为All时，默认选择第一张
                        {
                            // All with no inputs shows nothing; with inputs it shows the first
                            // one, e.g. RefInputImages[0].
                            if (this._setting.RefInputImages.Count > 0)
                            {
                                bitmap = this._setting.GetReferencedData(this._setting.RefInputImages[0]) as IBitmap;
                            }
                        }
                    }
                    // Runs for every change, so a null bitmap clears the display.
                    this.UpdateImage(bitmap);
                }
            }
        }
        public HMIRefInputItemCollectionControlViewModel RefInputItemCollectionControlVM { get; set; }
        public IntTextBoxHeaderViewModel WindowLeftVM { get; private set; }
        public IntTextBoxHeaderViewModel WindowTopVM { get; private set; }
        public IntTextBoxHeaderViewModel WindowWidthVM { get; private set; }
        public IntTextBoxHeaderViewModel WindowHeightVM { get; private set; }
        public double Frequency
        {
            get
            {
                return this._frequency;
            }
            set
            {
                if (this._frequency != value)
                {
                    this._frequency = value;
                    this.RaisePropertyChanged("Frequency");
                }
            }
        }
        protected override void InitializeSettingItems()
        {
            this._windowPopupService = ServiceManager.Instance.GetService<IWindowPopupService>();
            // Only the value "1" turns compression on; a missing key falls back to "0", which
            // leaves it off.
            this._isCompress = ResourceManager.AppSettings("FactoryDebug", "IsHMIImageCompress", "0") == "1";
            // Default ratio is 10 and is passed unchanged to CreateThumbnailImage.
            this._compressRatio = ResourceManager.GetValue<int>("FactoryDebug", "HMIImageCompressRatio", 10);            //compress ratio比例
            this._imageService = ServiceManager.Instance.GetService<IImageService>();
            this._tempImageSource = new ImageSourceContainer(null);
            this._setting = this.HMITool.InputSetting as HMIImageInputSetting;
            // With a setting of another type, none of the items below are built.
            if (this._setting != null)
            {
                // The input editor creates bitmap inputs by default, with no type selector and no
                // header.
                this.RefInputItemCollectionControlVM = new HMIRefInputItemCollectionControlViewModel(this._setting, this._setting.RefInputImages, null) { ShowSelectType = false, ShowHeader = false, DefaultType = typeof(IBitmap) };
                RefInputItemCollectionControlVM.RefInputItemChanged += RefInputItemCollectionControlVM_RefInputItemChanged;
                // Each window box reads and writes the setting through the delegates and limits
                // input to 0 through 99999.
                this.WindowLeftVM = new IntTextBoxHeaderViewModel("Left", v => _setting.WindowLeft = v, () => _setting.WindowLeft) { InputControl = NumbericInputControlEnum.NumbericInput, MinValue = 0, MaxValue = 99999 };
                this.WindowTopVM = new IntTextBoxHeaderViewModel("Top", v => _setting.WindowTop = v, () => _setting.WindowTop) { InputControl = NumbericInputControlEnum.NumbericInput, MinValue = 0, MaxValue = 99999 };
                this.WindowWidthVM = new IntTextBoxHeaderViewModel("Width", v => _setting.WindowWidth = v, () => _setting.WindowWidth) { InputControl = NumbericInputControlEnum.NumbericInput, MinValue = 0, MaxValue = 99999 };
                this.WindowHeightVM = new IntTextBoxHeaderViewModel("Height", v => _setting.WindowHeight = v, () => _setting.WindowHeight) { InputControl = NumbericInputControlEnum.NumbericInput, MinValue = 0, MaxValue = 99999 };
                // Fills the selector right away and restores the saved selection, which also loads
                // the first image shown.
                this.OnDropDownOpenedCommand(null);
            }
        }
        protected override void OnClean()
        {
            base.OnClean();
            RefInputItemCollectionControlVM.RefInputItemChanged -= RefInputItemCollectionControlVM_RefInputItemChanged;
            RefInputItemCollectionControlVM.Clean();
            // The container is frozen only when it has a Control; the lock serialises this with
            // other code locking the same Control.
            if (this._tempImageSource != null && this._tempImageSource.Control != null)
            {
                lock (this._tempImageSource.Control)
                {
                    this._tempImageSource.Freeze();
                }
            }
        }
        private void OnOpenCommandExecuted(object obj)
        {
            // Hands this view model to the popup service, which opens it in the HMI image dialog.
            this._windowPopupService.ShowDialogWindow(WindowType.OpenHmiImage, this);
        }
        /// <summary>
        /// Rebuilds the list from scratch each time the drop-down opens, so inputs added or removed
        /// since then appear.
        /// </summary>
        private void OnDropDownOpenedCommand(object obj)
        {
            //更新InputItemids
            this._refItemCollection.Clear();
            this._all = new SelectedInfo { Id = HMIImageViewModel.SelectedInfo_All, Description = HMIImageViewModel.SelectedInfo_All };
            this._refItemCollection.Add(this._all);
            // RefSources is keyed by input id; each value's SourceId is used only to build the
            // description.
            foreach (var kv in this._setting.RefSources)
            {
                string sourceId = kv.Value.SourceId;
                this.RefItemCollection.Add(this.GetRefInfo(kv.Key, sourceId));
            }
            if (!string.IsNullOrEmpty(this._setting.SelectedRefInput))
            {
                // If the saved id no longer exists, the selection becomes null, which clears the
                // image but keeps the saved id.
                this.SelectedRefItem = this._refItemCollection.FirstOrDefault(p => p.Id == this._setting.SelectedRefInput);
            }
            else
            {
                // An empty saved selection defaults to All.
                this.SelectedRefItem = this._all;
            }
        }

        #region inner methods

        /// <summary>
        /// Only value changes refresh the image; reference changes are ignored here.
        /// </summary>
        private void RefInputItemCollectionControlVM_RefInputItemChanged(object sender, RefChangeMode mode, ValueChangedEventArgs<object> e)
        {
            if (mode == RefChangeMode.Value)
            {
                //非All类型，则需要判断是否是更换的和选择的InputItem一致
                if (this.SelectedRefItem != null && this.SelectedRefItem.Id != SelectedInfo_All && (sender as HMIRefInputItemControlViewModel).RefInputItem.Id != this.SelectedRefItem.Id)
                {
                    return;
                }
                this.UpdateImage(e.NewValue as IBitmap);
            }
        }
        private void UpdateImage(IBitmap bitmap)
        {
            // A bitmap without a Control is treated like no bitmap and clears ImageSource.
            if (bitmap != null && bitmap.Control != null)
            {
                if (this._isCompress)
                {
                    IDisposable bmp = null;
                    try
                    {
                        // The thumbnail is made while holding the lock on the source Control,
                        // serialising with other code that locks it.
                        lock (bitmap.Control)
                        {
                            bmp = this._imageService.CreateThumbnailImage(bitmap, this._compressRatio);
                        }
                        // Invoke is synchronous, so the thumbnail stays alive during the copy; the
                        // finally block disposes it afterwards, or after a failure.
                        ServiceManager.MainDispatcher.Invoke(() =>
                        {
                            this._imageService.FillWriteableBitmap(this._tempImageSource, bmp);
                            this.ImageSource = this._tempImageSource;
                        });
                    }
                    finally
                    {
                        if (bmp != null)
                        {
                            bmp.Dispose();
                        }
                    }
                }
                else
                {
                    // Without compression the bitmap's Control is copied directly on the UI
                    // thread, with no lock taken.
                    ServiceManager.MainDispatcher.Invoke(() =>
                    {
                        this._imageService.FillWriteableBitmap(this._tempImageSource, bitmap.Control as IDisposable);
                        this.ImageSource = this._tempImageSource;
                    });
                }
            }
            else
            {
                this.ImageSource = null;
            }
        }

        /// <summary>
        /// Builds a selector entry holding the input id and a readable description found from the
        /// source id's kind. When the source cannot be resolved, Description stays unset. Recipe
        /// and SystemVariable entries keep the default IdType.
        /// </summary>
        private SelectedInfo GetRefInfo(string inputItemId, string sourceId)
        {
            SelectedInfo selectedInfo = new SelectedInfo
            {
                Id = inputItemId,
            };
            var sourceType = IDHelper.GetIdType(sourceId);
            switch (sourceType)
            {
                case IdType.Atom:
                    selectedInfo.IdType = IdType.Atom;
                    // The parent id taken from the source id names an atom on the main page. Its
                    // output items are searched first, then its common results, giving e.g.
                    // "AtomName.ItemName".
                    if (IDHelper.ExtractParentId(sourceId, out string atomId))
                    {
                        var atom = this.Atoms.FirstOrDefault(x => x.Id == atomId);
                        if (atom != null)
                        {
                            IDataItem dataItem = atom.OutputItems.GetItemById(sourceId);
                            if (dataItem == null)
                            {
                                dataItem = atom.CommonResultItems.GetItemById(sourceId);
                            }
                            if (dataItem != null)
                            {
                                selectedInfo.Description = atom.DisplayName + "." + dataItem.Name;
                            }
                        }
                    }
                    break;
                case IdType.Variable:
                    selectedInfo.IdType = IdType.Variable;
                    // Uses the first variable group that contains the id.
                    var group = ServiceManager.Instance.GetService<IVariableService>().Groups.FirstOrDefault(x => x.ContainsById(sourceId));
                    var variable = group?.GetItemById(sourceId);
                    if (variable != null)
                    {
                        selectedInfo.Description = variable.Name;
                    }
                    break;
                case IdType.Recipe:
                    if (IDHelper.ExtractParentId(sourceId, out string recipeId))
                    {
                        var template = ServiceManager.Instance.GetService<IRecipeService>().Templates.FirstOrDefault(x => x.Id == recipeId);
                        if (template != null)
                        {
                            selectedInfo.Description = template.Name;
                        }
                    }
                    break;
                case IdType.SystemVariable:
                    var sysVariableItem = ServiceManager.Instance.GetService<ISystemVariableService>().GetItemById(sourceId);
                    if (sysVariableItem != null)
                    {
                        selectedInfo.Description = sysVariableItem.Name;
                    }
                    break;
            }
            return selectedInfo;
        }
        #endregion
        #region properties
        /// <summary>
        /// Always read at call time from the main page of the flow page service, so it reflects the
        /// current atoms.
        /// </summary>
        IReadableList<IAtom> Atoms
        {
            get
            {
                return ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.MainPage.Atoms;
            }
        }
        #endregion
    }

    /// <summary>
    /// Selector entry pairing an input id with the kind of its source; the Description set on it
    /// comes from the ViewModel base.
    /// </summary>
    public class SelectedInfo : ViewModel
    {
        public IdType IdType { get; set; }
        public string Id { get; set; }
    }
}
