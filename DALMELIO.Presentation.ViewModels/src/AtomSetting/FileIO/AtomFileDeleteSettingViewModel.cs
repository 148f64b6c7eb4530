/*
 * Builds the editing rows for a file-delete step and keeps the row list matched to the chosen
 * delete rule. InitializeSettingItems creates every row view model once, binds each one to the
 * step's AtomFileDeleteSetting through getter and setter lambdas or reference items, and adds the
 * rows that every rule shares. ChangeDeleteRule runs at the end of initialization and again
 * whenever the rule radio changes. It strips the rule-specific rows and inserts the rows for the
 * current rule right after the rule selector. UpdateControlStatus disables several rows while
 * IsRuntime is true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO;
using IAtom = DALMELIO.Models.Base.Specific.Procedure.IAtom;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.FileIO
{
    public class AtomFileDeleteSettingViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// Every lambda below reads and writes through this field when it is called, so the field
        /// must be set before any row can fire. ChangeDeleteRule re-reads it from Atom.Setting.
        /// </summary>
        private AtomFileDeleteSetting _setting;

        public AtomRefItemControlViewModel Folder { get; private set; }

        public AtomRefItemControlViewModel Filter { get; private set; }

        public AtomRefItemControlViewModel RetentionTimes { get; private set; }

        public CheckBoxHeaderViewModel InludeSubDirectory { get; private set; }

        public CheckBoxHeaderViewModel IgnoreError { get; private set; }

        public AtomRefItemControlViewModel MaxNumVM { get; private set; }

        public AtomRefItemControlViewModel AvailableSizeVM { get; private set; }

        public EnumSettableRadiosHeaderViewModel DeleteRuleVM { get; private set; }

        public EnumSettableChoiceHeaderViewModel DeleteTimeVM { get; private set; }

        public StringSettableChoiceHeaderViewModel DiskNameVM { get; private set; }

        public AtomFileDeleteSettingViewModel(IAtom atom) : base(atom)
        {
        }

        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();

            _setting = Atom.Setting as AtomFileDeleteSetting;

            Folder = new AtomRefItemControlViewModel(Atom, _setting, _setting.Folder)
            {
                Description = "Folder",
                DirectoryMode = DirectoryMode.SelectFolder
            };

            Filter = new AtomRefItemControlViewModel(Atom, _setting, _setting.Filter)
            {
                Description = "Atom.FileDelete.Filter",
                ManualContent = new ChoiceWithInputRefItemManualContentViewModel(AtomFileDeleteSetting.Filters)
            };

            InludeSubDirectory = new CheckBoxHeaderViewModel("Atom.FileDelete.InludeSubDirectory",
                x =>
                {
                    _setting.IsInludeSubDirectory = x;
                },
                () => _setting.IsInludeSubDirectory);

            IgnoreError = new CheckBoxHeaderViewModel("Atom.FileDelete.IgnoreError",
                x =>
                {
                    _setting.IsIgnoreError = x;
                },
                () => _setting.IsIgnoreError);

            // The setter stores the rule first and then rebuilds the rows, because
            // ChangeDeleteRule reads the rule back from the setting rather than from the argument.
            DeleteRuleVM = new EnumSettableRadiosHeaderViewModel("Atom.DeleteFile.DeleteRule",
                typeof(DeleteRuleEnum),
                x =>
                {
                    _setting.DeleteRule = (DeleteRuleEnum)x;
                    ChangeDeleteRule();
                },
                () => _setting.DeleteRule, null);

            DeleteTimeVM = new EnumSettableChoiceHeaderViewModel("Atom.DeleteFile.DeleteTime",
                typeof(DeleteTimeEnum),
                x =>
                {
                    _setting.DeleteTime = (DeleteTimeEnum)x;
                },
                () => _setting.DeleteTime, null);

            // Retention days are edited as whole numbers from 0 upward. MaxNumVM below uses the
            // same limits, while AvailableSizeVM allows three decimal places.
            RetentionTimes = new AtomRefItemControlViewModel(Atom, _setting, _setting.RetentionDays)
            {
                Description = "Atom.FileDelete.RetentionDays",
                DecimalDigit = 0,
                MinValue = 0,
            };

            MaxNumVM = new AtomRefItemControlViewModel(Atom, _setting, _setting.MaxNum)
            {
                Description = "Atom.DeleteFile.MaxNum",
                DecimalDigit = 0,
                MinValue = 0,
            };

            AvailableSizeVM = new AtomRefItemControlViewModel(Atom, _setting, _setting.AvailableSize)
            {
                Description = "Atom.DeleteFile.AvailableSize",
                DecimalDigit = 3,
                MinValue = 0,
            };

            // The drive list is taken once, here, from the drives that report IsReady at this
            // moment. Each drive is offered by its root name.
            var disks = DriveInfo.GetDrives().Where(x => x.IsReady).Select(x => x.Name).ToList();
            DiskNameVM = new StringSettableChoiceHeaderViewModel("Atom.DeleteFile.DiskName",
                disks,
                x => _setting.DiskName = x,
                () => _setting.DiskName);

            // In this order DeleteRuleVM directly follows Folder and Filter. The inserts at index
            // 3 in ChangeDeleteRule rely on that position.
            Items.Add(Folder);
            Items.Add(Filter);
            Items.Add(DeleteRuleVM);
            Items.Add(InludeSubDirectory);
            Items.Add(IgnoreError);

            // Inserts the rows for the rule already stored in the setting, so a reopened step
            // shows the fields of its saved rule.
            ChangeDeleteRule();
        }

        /// <summary>
        /// Removes every rule-specific row that is present before inserting the rows for the
        /// current rule. Repeated calls therefore never leave duplicates or rows from a previous
        /// rule.
        /// </summary>
        private void ChangeDeleteRule()
        {
            _setting = Atom.Setting as AtomFileDeleteSetting;

            var deleteRule = _setting.DeleteRule;
            //DateTime
            if (Items.Contains(DeleteTimeVM))
            {
                Items.Remove(DeleteTimeVM);
            }
            if (Items.Contains(RetentionTimes))
            {
                Items.Remove(RetentionTimes);
            }

            //MaxNum
            if (Items.Contains(MaxNumVM))
            {
                Items.Remove(MaxNumVM);
            }

            //AvailableSize
            if (Items.Contains(AvailableSizeVM))
            {
                Items.Remove(AvailableSizeVM);
            }
            if (Items.Contains(DiskNameVM))
            {
                Items.Remove(DiskNameVM);
            }

            // Fixed indices 3 and 4 place the rows after DeleteRuleVM and before the subfolder and
            // ignore-error rows. Num adds one row. Size adds the disk row and then the
            // available-size row. Any other value leaves only the shared rows.
            switch (deleteRule)
            {
                case DeleteRuleEnum.Time:
                    // Time shows retention days then delete time, so the list becomes Folder,
                    // Filter, rule, days, time, subfolders, ignore error.
                    Items.Insert(3, RetentionTimes);
                    Items.Insert(4, DeleteTimeVM);
                    break;
                case DeleteRuleEnum.Num:
                    Items.Insert(3, MaxNumVM);
                    break;
                case DeleteRuleEnum.Size:
                    Items.Insert(3, DiskNameVM);
                    Items.Insert(4, AvailableSizeVM);
                    break;
                default:
                    break;
            }
        }

        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            var isRuntime = IsRuntime;
            Folder.IsEnabled = !isRuntime;
            Filter.IsEnabled = !isRuntime;
            RetentionTimes.IsEnabled = !isRuntime;
            InludeSubDirectory.IsEnabled = !isRuntime;
            IgnoreError.IsEnabled = !isRuntime;
        }
    }
}
