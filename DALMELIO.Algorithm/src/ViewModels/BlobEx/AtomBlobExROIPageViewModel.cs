/*
 * Supplies the BlobEx basic settings page, which adds a command that opens the mask editor for the
 * BlobEx atom.
 */
using DALMELIO.Algorithm.UserControls.BlobEx;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Algorithm.Models.BlobEx;

namespace DALMELIO.Algorithm.ViewModels.BlobEx;

internal class AtomBlobExROIPageViewModel : AtomAlgoSettingROIPageViewModel
{
    public AtomBlobExROIPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
    {
        Description = "Atom.Algorithm2D.BaseSetting";
        
        EditMaskCommand = new ButtonCommand("EditMask", OnEditMaskCommandExecuted);
    }

    public override string DataTemplateKey => "AtomAlgo.BlobEx.BasicPage.DataTemplate";

    public ButtonCommand EditMaskCommand { get; }

    public AtomBlobExSetting Setting => Parent.Setting as AtomBlobExSetting;

    private void OnEditMaskCommandExecuted(object obj)
    {
        // Without a referenced input image, the user gets a translated warning and no editor
        // opens.
        if (Setting.GetReferencedData<IVPImage>(Setting.InputImage) == null)
        {
            var messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
            messageBoxService.ShowMessageBox("Warning".Translate(), "Atom.Algorithm2D.InputImageIsNull".Translate());
            return;
        }


        // A fresh edit mask view model is built each time the command runs.
        var vm = new AtomBlobExEditMaskViewModel(Parent.Atom as AtomBlobEx);
        var realTimeService = ServiceManager.Instance.GetService<IRealTimeInteropService>();

        var window = new BlobExEditMaskWindow { DataContext = vm };
        // The window is registered with the real-time interop service for the duration of the
        // ShowWindow call. Once that call returns, the window's DataContext and the service's
        // reference are both cleared.
        realTimeService.BlobExEditMaskWindow = window;
        ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.BlobExEditMaskWindow);
        window.DataContext = null;
        realTimeService.BlobExEditMaskWindow = null;
    }
}
