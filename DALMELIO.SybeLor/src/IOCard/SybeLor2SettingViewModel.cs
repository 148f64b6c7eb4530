/*
 * Presents four choice lists (device description, input mode, output mode and module index) and
 * keeps them in step with a SybeLor2Setting. The offered choices come from the card's Visitor
 * parameter queries, and each list's SelectItemChanged handler writes its selection back to the
 * setting. The module list depends on the device: choosing a description looks up the matching
 * device node and reloads that node's module indexes. Handlers are attached in the constructor and
 * detached in OnClean.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Core.Collections;

namespace DALMELIO.SybeLor.IOCard;
using System;
using System.Collections.Generic;
using System.Linq;

public class SybeLor2SettingViewModel : SybeLorSettingViewModel
{
    /// <summary>
    /// Taken from the owner's device once; every update method reads its parameter lists through
    /// this card's Visitor.
    /// </summary>
    readonly SybeLorCard _sybeLorCard;

    /// <summary>
    /// Direct cast of the base setting, so a setting of any other type throws InvalidCastException
    /// here.
    /// </summary>
    public SybeLor2Setting SybeLor2Setting => (SybeLor2Setting) SybeLorSetting;

    public StringChoiceHeaderViewModel DeviceDescription { get; }
    public EnumChoiceHeaderViewModel InputMode { get; }
    public EnumChoiceHeaderViewModel OutputMode { get; }
    public IntChoiceHeaderViewModel ModuleIndex { get; }

    public SybeLor2SettingViewModel(SybeLorCardViewModel owner, SybeLor2Setting setting)
        : base(owner, setting, "SybeLor2Setting")
    {
        // The cast yields null when the owner's device is not a SybeLorCard, and the update
        // methods below would then throw on the first Visitor access.
        _sybeLorCard = owner.Device as SybeLorCard;

        DeviceDescription = new StringChoiceHeaderViewModel("SybeLor.DeviceDescription");
        InputMode = new EnumChoiceHeaderViewModel("SybeLor.InputMode");
        OutputMode = new EnumChoiceHeaderViewModel("SybeLor.OutputMode");
        ModuleIndex = new IntChoiceHeaderViewModel("SybeLor.ModuleIndex");

        Items.Add(DeviceDescription);
        Items.Add(InputMode);
        Items.Add(OutputMode);
        Items.Add(ModuleIndex);

        DeviceDescription.SelectItemChanged += DeviceDescription_SelectItemChanged;
        InputMode.SelectItemChanged += InputMode_SelectItemChanged;
        OutputMode.SelectItemChanged += OutputMode_SelectItemChanged;
        ModuleIndex.SelectItemChanged += ModuleIndex_SelectItemChanged;

        // Module indexes are not loaded here directly: UpdateDeviceDescription calls the
        // description handler, which loads them for the chosen device.
        UpdateSettings();
    }

    void UpdateSettings()
    {
        UpdateDeviceDescription();
        UpdateInputMode();
        UpdateOutputMode();
    }

    void UpdateInputMode()
    {
        // If the query does not return Ok, the list keeps its previous items and selection.
        if (_sybeLorCard.Visitor.GetParamValue(DeviceParameterEnum.SybeLorIOCardInputModeList, out AccessModeEnum[] list) == ParamResultEnum.Ok)
        {
            List<Enum> items = new();

            foreach (AccessModeEnum item in list) items.Add(item);

            AccessModeEnum currentItem = SybeLor2Setting.InputMode;

            InputMode.UpdateItems(items);
            InputMode.SelectedIndex = list.FindIndex(currentItem);

            // A stored mode missing from the offered list falls back to the first entry; for
            // example, list {ModeRead, ModeWriteShared} with stored ModeWrite gives index -1, then
            // 0, so ModeRead is shown.
            if (InputMode.SelectedIndex == -1) InputMode.SelectedIndex = 0;
        }
    }

    void UpdateOutputMode()
    {
        if (_sybeLorCard.Visitor.GetParamValue(DeviceParameterEnum.SybeLorIOCardOutputModeList, out AccessModeEnum[] list) == ParamResultEnum.Ok)
        {
            List<Enum> items = new();

            foreach (AccessModeEnum item in list)
            {
                items.Add(item);
            }

            AccessModeEnum currentItem = SybeLor2Setting.OutputMode;

            OutputMode.UpdateItems(items);
            OutputMode.SelectedIndex = list.FindIndex(currentItem);

            if (OutputMode.SelectedIndex == -1) OutputMode.SelectedIndex = 0;
        }
    }

    void UpdateDeviceDescription()
    {
        if (_sybeLorCard.Visitor.GetParamValue(DeviceParameterEnum.SybeLorIOCardDeviceDescriptionList, out string[] list) == ParamResultEnum.Ok)
        {
            string currentItem = SybeLor2Setting.DeviceDescription;

            DeviceDescription.UpdateItems(list);
            DeviceDescription.SelectedIndex = list.FindIndex(currentItem);

            if (DeviceDescription.SelectedIndex == -1) DeviceDescription.SelectedIndex = 0;

            // Invoked directly so the chosen description is written to the setting and its module
            // list is loaded, whether or not setting SelectedIndex raised the event.
            DeviceDescription_SelectItemChanged(null, null);
        }
    }

    /// <summary>
    /// When the query succeeds and a node matches the stored description, that node's indexes fill
    /// the list; when no node matches or the query fails, the list is emptied.
    /// </summary>
    void UpdateModuleIndex()
    {
        if (_sybeLorCard.Visitor.GetParamValue(DeviceParameterEnum.SybeLorIOCardDeviceNodeList, out SybeLorDeviceNode[] nodes) == ParamResultEnum.Ok)
        {
            SybeLorDeviceNode activeNode = nodes.FirstOrDefault(x => x.Description == SybeLor2Setting.DeviceDescription);

            if (activeNode != null)
            {
                int currentItem = SybeLor2Setting.ModuleIndex;
                    
                ModuleIndex.UpdateItems(activeNode.ModulesIndex);
                    
                ModuleIndex.SelectedIndex = activeNode.ModulesIndex.FindIndex(currentItem);

                // A stored module index that the node does not offer falls back to the first one.
                if (ModuleIndex.SelectedIndex == -1)
                {
                    ModuleIndex.SelectedIndex = 0;
                
                    return;
                }
            }
            else
            {
                ModuleIndex.UpdateItems(Array.Empty<int>());

                return;
            }
        }
        else
        {
            ModuleIndex.UpdateItems(Array.Empty<int>());
        }
    }

    void DeviceDescription_SelectItemChanged(object sender, EventArgs e)
    {
        if (DeviceDescription.SelectedIndex >= 0)
        {
            SybeLor2Setting.DeviceDescription = DeviceDescription.SelectedItem;

            UpdateModuleIndex();
        }
        else
        {
            // With nothing selected, the stored description is cleared and the module list is left
            // as it was.
            SybeLor2Setting.DeviceDescription = String.Empty;
        }
    }

    void ModuleIndex_SelectItemChanged(object sender, EventArgs e)
    {
        // Written without an index check, unlike the mode handlers, so whatever SelectedItem holds
        // at that moment is stored.
        SybeLor2Setting.ModuleIndex = ModuleIndex.SelectedItem;
    }

    void OutputMode_SelectItemChanged(object sender, EventArgs e)
    {
        if (OutputMode.SelectedIndex >= 0)
        {
            // The boxed enum in the choice item is cast back to AccessModeEnum; a negative index
            // means nothing is selected, and the setting is left unchanged.
            SybeLor2Setting.OutputMode = (AccessModeEnum) OutputMode.SelectedItem.Value;
        }
    }

    void InputMode_SelectItemChanged(object sender, EventArgs e)
    {
        if (InputMode.SelectedIndex >= 0)
        {
            SybeLor2Setting.InputMode = (AccessModeEnum) InputMode.SelectedItem.Value;
        }
    }

    /// <summary>
    /// Detaching the four handlers stops the choice views from calling back into this view model
    /// and its setting.
    /// </summary>
    protected override void OnClean()
    {
        base.OnClean();

        DeviceDescription.SelectItemChanged -= DeviceDescription_SelectItemChanged;
        InputMode.SelectItemChanged -= InputMode_SelectItemChanged;
        OutputMode.SelectItemChanged -= OutputMode_SelectItemChanged;
        ModuleIndex.SelectItemChanged -= ModuleIndex_SelectItemChanged;
    }

    public override void ResetParams()
    {
        UpdateSettings();

        // After the lists are rebuilt, the module selection is restored from the stored setting by
        // value rather than by position.
        ModuleIndex.SelectedItem = SybeLor2Setting.ModuleIndex;
    }
}
