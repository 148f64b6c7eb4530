/*
 * Shows an Advantech I/O card's settings as four choice lists (device description, input mode,
 * output mode, module index) and writes each selection back into the Advantech2Setting it edits.
 * The choices come from the card's Visitor parameter lists, and the value already stored in the
 * setting is preselected, falling back to the first entry when it is not offered. The module index
 * list depends on the chosen description, so it is rebuilt whenever the description changes. The
 * handlers are attached in the constructor before the lists are first filled, and OnClean detaches
 * them.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device;
using System.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Common;

namespace DALMELIO.Advantech.IOCard
{
    /// <summary>
    /// 配置AAdvantech2Setting的ViewModel
    /// </summary>
    public class Advantech2SettingViewModel : AdvantechSettingViewModel
    {
        #region 属性

        /// <summary>
        /// The card whose Visitor supplies every list shown here; it is taken from the owner's
        /// device with an "as" cast.
        /// </summary>
        private readonly AdvantechIOCard _advantechIOCard;

        /// <summary>
        /// Advantech2Setting参考
        /// </summary>
        public Advantech2Setting Advantech2Setting => (Advantech2Setting)AdvantechSetting;

        public StringChoiceHeaderViewModel DeviceDescription { get; }

        public EnumChoiceHeaderViewModel InputMode { get; }

        public EnumChoiceHeaderViewModel OutputMode { get; }

        public IntChoiceHeaderViewModel ModuleIndex { get; }

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="setting"></param>
        public  Advantech2SettingViewModel(AdvantechIOCardViewModel owner, Advantech2Setting setting) : base(owner, setting, "Advantech2Setting")
        {
            _advantechIOCard = owner.Device as AdvantechIOCard;
            DeviceDescription = new StringChoiceHeaderViewModel("Advantech.DeviceDescription");
            InputMode = new EnumChoiceHeaderViewModel("Advantech.InputMode");
            OutputMode = new EnumChoiceHeaderViewModel("Advantech.OutputMode");
            ModuleIndex = new IntChoiceHeaderViewModel("Advantech.ModuleIndex");

            // These four headers are added to Items in the order they are displayed.
            Items.Add(DeviceDescription);
            Items.Add(InputMode);
            Items.Add(OutputMode);
            Items.Add(ModuleIndex);

            DeviceDescription.SelectItemChanged += DeviceDescription_SelectItemChanged;
            InputMode.SelectItemChanged += InputMode_SelectItemChanged;
            OutputMode.SelectItemChanged += OutputMode_SelectItemChanged;
            ModuleIndex.SelectItemChanged += ModuleIndex_SelectItemChanged;

            // Runs after the handlers are attached, so selections made while filling the lists are
            // written back into the setting.
            UpdateSettings();
        }

        /// <summary>
        /// 更新参数
        /// </summary>
        private void UpdateSettings()
        {
            // Description goes first because choosing it rebuilds the module index list, which
            // looks up the node by Advantech2Setting.DeviceDescription.
            UpdateDeviceDescription();
            UpdateInputMode();
            UpdateOutputMode();
        }

        /// <summary>
        /// 输入模式设置
        /// </summary>
        private void UpdateInputMode()
        {
            // If the query does not return OK, the input mode choice is left as it was.
            var result = _advantechIOCard.Visitor.GetParamValue(DeviceParameterEnum.AdvantechIOCardInputModeList, out AccessModeEnum[] array);
            if (result == ParamResultEnum.OK)
            {
                // Each AccessModeEnum is boxed into a List<Enum>, the item type this header's
                // UpdateItems is given.
                var list = new List<Enum>();

                foreach (var item in array)
                {
                    list.Add(item);
                }

                // The stored mode is read before the items are replaced, because the handlers
                // write the selection back into the setting. Example: offered [ModeRead,
                // ModeWrite] with ModeWriteShared stored gives index -1, which falls back to 0
                // (ModeRead).
                var accessMode = Advantech2Setting.InputMode;
                InputMode.UpdateItems(list);
                InputMode.SelectedIndex = array.FindIndex(accessMode);

                if (InputMode.SelectedIndex == -1)
                {
                    InputMode.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// 输出模式设置
        /// </summary>
        private void UpdateOutputMode()
        {
            var result = _advantechIOCard.Visitor.GetParamValue(DeviceParameterEnum.AdvantechIOCardOutputModeList, out AccessModeEnum[] array);
            if (result == ParamResultEnum.OK)
            {
                var list = new List<Enum>();

                foreach (var item in array)
                {
                    list.Add(item);
                }

                // Same capture-then-select steps as for the input mode, using the output mode list
                // and the stored output mode.
                var accessMode = this.Advantech2Setting.OutputMode;
                OutputMode.UpdateItems(list);
                OutputMode.SelectedIndex = array.FindIndex(accessMode);

                if (OutputMode.SelectedIndex == -1)
                {
                    OutputMode.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// 设备描述设置
        /// </summary>
        private void UpdateDeviceDescription()
        {
            var result = _advantechIOCard.Visitor.GetParamValue(DeviceParameterEnum.AdvantechIOCardDeviceDescriptionList, out string[] array);
            if (result == ParamResultEnum.OK)
            {
                // The stored description is kept before the list changes, then looked up in the
                // new array; -1 means it is not offered, so the first description is chosen.
                var description = AdvantechSetting.DeviceDescription;
                DeviceDescription.UpdateItems(array);
                DeviceDescription.SelectedIndex = array.FindIndex(description);

                if (DeviceDescription.SelectedIndex == - 1)
                {
                    DeviceDescription.SelectedIndex = 0;
                }

                // Calls the handler directly so the chosen description is stored and the module
                // index list is rebuilt for it, without relying on the index assignment raising
                // the event.
                DeviceDescription_SelectItemChanged(null, null);
            }
        }

        /// <summary>
        /// 模块索引设置
        /// </summary>
        private void UpdateModuleIndex()
        {
            // Reached only from the description handler, after Advantech2Setting.DeviceDescription
            // has been set to the current choice.
            var result = _advantechIOCard.Visitor.GetParamValue(DeviceParameterEnum.AdvantechIOCardDeviceNodeList, out AdvantechDeviceNode[] nodes);
            if (result == ParamResultEnum.OK)
            {
                // Matches the node on the exact description text; if several nodes match, the
                // first one wins.
                var node = nodes.FirstOrDefault(x => x.Description == Advantech2Setting.DeviceDescription);
                if (node != null)
                {
                    var index = Advantech2Setting.ModuleIndex;
                    ModuleIndex.UpdateItems(node.ModulesIndex);
                    // Example: the node offers modules [0, 2, 5] and 2 is stored, giving index 1;
                    // if 7 is stored, the index falls back to 0, which selects module 0.
                    ModuleIndex.SelectedIndex = node.ModulesIndex.FindIndex(index);

                    if (ModuleIndex.SelectedIndex == -1)
                    {
                        ModuleIndex.SelectedIndex = 0;
                    }
                }
                else
                {
                    // No node has this description, so the module list is emptied.
                    ModuleIndex.UpdateItems(Array.Empty<int>());
                }
            }
            else
            {
                ModuleIndex.UpdateItems(Array.Empty<int>());
            }
        }

        /// <summary>
        /// 设备描述选择 处理
        /// </summary>
        private void DeviceDescription_SelectItemChanged(object sender, EventArgs e)
        {
            if (DeviceDescription.SelectedIndex >= 0)
            {
                Advantech2Setting.DeviceDescription = DeviceDescription.SelectedItem;
                UpdateModuleIndex();
            }
            else
            {
                // With nothing selected, the stored description is cleared, and the module list is
                // not rebuilt.
                Advantech2Setting.DeviceDescription = string.Empty;
            }
        }

        /// <summary>
        /// 模块索引选择 处理
        /// </summary>
        private void ModuleIndex_SelectItemChanged(object sender, EventArgs e)
        {
            // Unlike the other handlers, this writes the selected item without checking
            // SelectedIndex.
            Advantech2Setting.ModuleIndex = ModuleIndex.SelectedItem;
        }

        /// <summary>
        /// 输出模式选择 处理
        /// </summary>
        private void OutputMode_SelectItemChanged(object sender, EventArgs e)
        {
            // The selected item's Value holds the boxed enum, so it is cast back to
            // AccessModeEnum; a negative index leaves the stored mode unchanged.
            if (OutputMode.SelectedIndex >= 0)
                Advantech2Setting.OutputMode = (AccessModeEnum)OutputMode.SelectedItem.Value;
        }

        /// <summary>
        /// 输入模式选择 处理
        /// </summary>
        private void InputMode_SelectItemChanged(object sender, EventArgs e)
        {
            if (InputMode.SelectedIndex >= 0)
                Advantech2Setting.InputMode = (AccessModeEnum)InputMode.SelectedItem.Value;
        }

        protected override void OnClean()
        {
            base.OnClean();

            // Detaches the four handlers attached in the constructor, so later changes to the
            // headers no longer write into the setting.
            DeviceDescription.SelectItemChanged -= DeviceDescription_SelectItemChanged;
            InputMode.SelectItemChanged -= InputMode_SelectItemChanged;
            OutputMode.SelectItemChanged -= OutputMode_SelectItemChanged;
            ModuleIndex.SelectItemChanged -= ModuleIndex_SelectItemChanged;
        }

        public override void ResetParams()
        {
            UpdateSettings();
            // After the lists are refilled, the module is selected again by its stored value
            // rather than by position.
            ModuleIndex.SelectedItem = Advantech2Setting.ModuleIndex;
        }
    }
}
