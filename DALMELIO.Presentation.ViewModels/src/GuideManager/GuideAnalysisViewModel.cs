/*
 * Binds a guide analysis and opens a history window for one of its guide points.
 * GuideAnalysisViewModel forwards the folder setting to the model. When ViewHistoryDataCommand
 * runs with a GuidePoint, it builds a HistoryDataViewModel, hands it to the real-time interop
 * service and asks the popup service to show the history window. HistoryDataViewModel exposes the
 * point's history list and a record view model built from the point, and it releases that record
 * view model when cleaned.
 */
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Services.Zalnovio.GuideManager;

namespace DALMELIO.Presentation.ViewModels.GuideManager
{
    public class GuideAnalysisViewModel : ViewModel
    {
        public GuideAnalysisViewModel(GuideAnalysis guideAnalysis)
        {
            GuideAnalysis = guideAnalysis;
            SelectZALNOVIOFolderCommand = new ButtonCommand("SelectZALNOVIOFolder", OnSelectedZALNOVIOFolderCommandExecuted);
            ViewHistoryDataCommand = new ButtonCommand("ViewHistoryData", OnViewHistoryDataCommandExecuted);
        }

        public GuideAnalysis GuideAnalysis { get; private set; }

        public string ZALNOVIOFolder
        {
            get => GuideAnalysis.ZALNOVIOFolder;
            set
            {
                if (GuideAnalysis.ZALNOVIOFolder == value)
                    return;

                GuideAnalysis.ZALNOVIOFolder = value;
                RaisePropertyChanged(nameof(ZALNOVIOFolder));
            }
        }

        /// <summary>
        /// Null-conditional, so the binding receives null instead of an exception when
        /// GuideAnalysis is null.
        /// </summary>
        public List<GuideTool> Tools => GuideAnalysis?.Tools;

        public ButtonCommand SelectZALNOVIOFolderCommand { get; }

        public ButtonCommand ViewHistoryDataCommand { get; }


        private void OnSelectedZALNOVIOFolderCommandExecuted(object obj)
        {
        }

        private void OnViewHistoryDataCommandExecuted(object obj)
        {
            // The command parameter must be a GuidePoint; any other argument does nothing.
            if(obj is GuidePoint guidePoint)
            {
                var vm = new HistoryDataViewModel(guidePoint);
                // The interop service must hold the view model before the window is shown.
                ServiceManager.Instance.GetService<IRealTimeInteropService>().GuideAnalysisHistoryDataViewModel = vm;
                ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.GuideAnalysisHistoryData);
                // Cleaning runs as soon as ShowWindow returns and drops the record view model
                // built for this point.
                vm?.Clean();
            }
        }
    }


    public class HistoryDataViewModel : ViewModel
    {
        public HistoryDataViewModel(GuidePoint guidePoint)
        {
            GuidePoint = guidePoint;
            // The record is created from the point once, here; guidePoint must not be null because
            // CreateRecord is called on it directly.
            RecordVM = new VPRecordViewModel(null, guidePoint.CreateRecord(), true);
        }

        public GuidePoint GuidePoint { get; private set; }
        public List<VPPointRGuideExt> History => GuidePoint?.History;

        public VPRecordViewModel RecordVM { get; set; }

        /// <summary>
        /// Cleans the record view model first, then clears the reference so it cannot be used after
        /// cleanup.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            RecordVM?.Clean();
            RecordVM = null;
        }
    }
}
