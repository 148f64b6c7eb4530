/*
 * Lets a step pick a stored camera and lighting preset of type IMPAAdjustImageData from recipe
 * data and keeps the setting's SelectedMpa matched to that reference. InitializeSettingItems casts
 * the input setting, builds the reference control bound to it and restores any saved preset. After
 * that, MpaVM_RefItemChanged repeats the same lookup each time the linked source changes. If the
 * input setting is not an AtomUseMpaSetting, nothing is built and the handler is never attached.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Procedure.Atoms;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.MPA;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    /// <summary>
    /// Settings screen for a step that picks a stored camera and lighting preset without capturing
    /// an image.
    /// </summary>
    public class AtomSettingUseMpaViewModel : AtomSettingViewModelBase
    {


        private AtomUseMpaSetting _setting;


        public AtomSettingUseMpaViewModel(IAtom atom) : base(atom)
        {

        }

        public RefItemControlViewModel MpaVM { get; set; }

        protected override void InitializeSettingItems()
        {

            _setting = InputSetting as AtomUseMpaSetting;

            if (_setting != null)
            {
                // The reference is bound to this step's own setting object, not to Atom.Setting.
                MpaVM = new AtomRefItemControlViewModel(Atom, _setting, _setting.MpaDisplayName)
                {
                    Description = Translate("UseMpa"),
                    CompatibleTypes = new List<Type> { typeof(IMPAAdjustImageData) },
                    DataSourceFilter = DataSource.Recipe,
                };
                // Removing the handler before adding it means a second initialization still leaves
                // only one handler attached.
                MpaVM.RefItemChanged -= MpaVM_RefItemChanged;
                MpaVM.RefItemChanged += MpaVM_RefItemChanged;

                // Restore the saved preset only if the referenced type fits IMPAAdjustImageData.
                if (_setting.ContainsReference(_setting.MpaDisplayName))
                {
                    var type = _setting.GetReferencedType(_setting.MpaDisplayName);
                    if (typeof(IMPAAdjustImageData).IsAssignableFrom(type))
                    {
                        // If the referenced data is not itself an IMPAAdjustImageData, the as cast
                        // gives null, so SelectedMpa can still end up null here.
                        var bitmap = _setting.GetReferencedData((RefItemBase)_setting.MpaDisplayName) as IMPAAdjustImageData;
                        _setting.SelectedMpa = bitmap;
                    }
                }
            }

        }

        /// <summary>
        /// Only changes of the linked source are handled; clearing the reference also clears the preset.
        /// </summary>
        private void MpaVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            // Other change modes leave SelectedMpa as it was, so only a new source or a removed
            // source changes the preset.
            if (mode == RefChangeMode.SourceId)
            {
                if (_setting.ContainsReference(_setting.MpaDisplayName))
                {
                    var type = _setting.GetReferencedType(_setting.MpaDisplayName);
                    if (typeof(IMPAAdjustImageData).IsAssignableFrom(type))
                    {
                        var bitmap = _setting.GetReferencedData((RefItemBase)_setting.MpaDisplayName) as IMPAAdjustImageData;
                        _setting.SelectedMpa = bitmap;
                    }
                }
                else
                {
                    _setting.SelectedMpa = null;
                }
            }
        }

        protected override void OnClean()
        {
            base.OnClean();

            // MpaVM stays null when initialization found no AtomUseMpaSetting, so the
            // null-conditional call skips the cleanup in that case.
            MpaVM?.Clean();

        }

        private string Translate(string key)
        {
            // Keys are prefixed with the step name; for example, "UseMpa" is looked up as
            // "Atom.UseMpa.UseMpa".
            return TranslateHelper.Translate($"Atom.UseMpa.{key}");
        }

        private void Update()
        {

        }
    }
}
