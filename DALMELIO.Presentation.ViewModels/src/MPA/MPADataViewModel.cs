/*
 * Wraps one IMPAData item for the view by building two MPAAdjustImageDataViewModel instances, one
 * over its template data and one over its current data, both given the same running-mode flag.
 * Property setters write straight through to the item or field and raise a change notification
 * only when the value really differs. UpdateData makes the current record judge itself against the
 * template by handing it tolerance maps built from the template's enabled gray and definition
 * controls. Video on both view models is closed before they are cleaned, whether the owner calls
 * CloseVidieo or OnClean runs.
 */
using System.Collections.Generic;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Services.Zalnovio.MPA;

namespace DALMELIO.Presentation.ViewModels.MPA
{
    /// <summary>
    /// Pairs the template and current view models of one data item; the operation buttons on the
    /// template record show only outside running mode.
    /// </summary>
    public class MPADataViewModel : ViewModel
    {
        #region 变量

        /// <summary>
        /// The wrapped item; DisplayName and UpdateTime read and write it directly, with no copy
        /// kept here.
        /// </summary>
        private IMPAData _mpaData;
        private MPAAdjustImageDataViewModel _templateVM;
        private MPAAdjustImageDataViewModel _currentVM;
        private bool _isSelected;
        /// <summary>
        /// Group given by the caller, exposed read-only through Owne.
        /// </summary>
        private IMPADataGroup _owner;
        /// <summary>
        /// Fixed at construction and handed to both child view models.
        /// </summary>
        private bool _isRunningMode;

        #endregion

        public MPADataViewModel(IMPADataGroup owner, IMPAData mpaData, bool isRunningMode)
        {
            _owner = owner;
            _mpaData = mpaData;
            _isRunningMode = isRunningMode;
            this._templateVM = new MPAAdjustImageDataViewModel(mpaData.TemplateData, isRunningMode);
            _templateVM.MPARecordVM.ShowOperationButtons = !isRunningMode;
            // Titles are looked up by key through TranslateHelper so the template and current
            // records read differently in the view.
            this._templateVM.MPARecordVM.DisplayTitle = TranslateHelper.Translate("MPA.Template.MPARecord.DisplayTitle");
            // ShowOperationButtons is set only on the template's record, not on this one.
            this._currentVM = new MPAAdjustImageDataViewModel(mpaData.CurrentData, isRunningMode);

            this._currentVM.MPARecordVM.DisplayTitle = TranslateHelper.Translate("MPA.Current.MPARecord.DisplayTitle");
        }


        #region 属性
        public IMPADataGroup Owne
        {
            get => _owner;
        }

        public IMPAData Data => _mpaData;
        public bool IsRunningMode => _isRunningMode;

        public string DisplayName
        {
            get => _mpaData.DisplayName; set
            {
                // Comparing first means assigning the same name raises no PropertyChanged.
                if (_mpaData.DisplayName != value)
                {
                    _mpaData.DisplayName = value;
                    RaisePropertyChanged("DisplayName");
                }
            }
        }
        /// <summary>
        /// Reads and writes the item's UpdateTime; its name is left as it is.
        /// </summary>
        public string UpdateTime
        {
            get => _mpaData.UpdateTime; set
            {
                if (_mpaData.UpdateTime != value)
                {
                    _mpaData.UpdateTime = value;
                    RaisePropertyChanged("UpdateTime");
                }
            }
        }
        public bool IsSelected
        {
            get => _isSelected; set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }

        public MPAAdjustImageDataViewModel TemplateVM
        {
            get => _templateVM; set
            {
                // Reference comparison; assigning the same instance raises nothing.
                if (value != _templateVM)
                {
                    _templateVM = value;
                    RaisePropertyChanged("TemplateVM");
                }
            }
        }
        public MPAAdjustImageDataViewModel CurrentVM
        {
            get => _currentVM; set
            {
                if (value != _currentVM)
                {
                    _currentVM = value;
                    RaisePropertyChanged("CurrentVM");
                }
            }
        }


        #endregion

        #region 函数

        /// <summary>
        /// Builds tolerance maps keyed by No from the template's enabled controls. Items with an
        /// empty No are skipped, and when two share a No the first one wins. Example: two enabled
        /// gray items with No "A" give one entry.
        /// </summary>
        public void UpdateData()
        {
            Dictionary<string, MPADataControlItem> gray = new Dictionary<string, MPADataControlItem>();
            // The template view model's data must be an MPAAdjustImageData; any other type gives
            // null here and the loop below throws a NullReferenceException.
            var template = TemplateVM.Data as MPAAdjustImageData;
            foreach (var item in template.DataControl.GrayList)
            {
                if (item.ControlValid && !string.IsNullOrEmpty(item.No) && !gray.ContainsKey(item.No))
                {
                    gray.Add(item.No, item);
                }
            }
            // A new dictionary is built on every call, so the current record gets a whole new
            // tolerance set rather than additions to the old one.
            CurrentVM.MPARecordVM.GrayscaleTolerance = gray;
            Dictionary<string, MPADataControlItem> sharpness = new Dictionary<string, MPADataControlItem>();
            foreach (var item in template.DataControl.DefinitionList)
            {
                if (item.ControlValid && !string.IsNullOrEmpty(item.No) && !sharpness.ContainsKey(item.No))
                {
                    sharpness.Add(item.No, item);
                }
            }
            // Sharpness follows the same rules as gray but reads DefinitionList.
            CurrentVM.MPARecordVM.SharpnessTolerance = sharpness;

        }

        /// <summary>
        /// Null-conditional calls let this run when a child view model is unset; the base list view
        /// model calls it on the item being deselected.
        /// </summary>
        public void CloseVidieo()
        {

            _templateVM?.CloseVideo();
            _currentVM?.CloseVideo();

        }

        /// <summary>
        /// Video is stopped before each view model is cleaned.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            _templateVM?.CloseVideo();
            _currentVM?.CloseVideo();
            this._templateVM.Clean();
            this._currentVM.Clean();
        }
        #endregion
    }
}
