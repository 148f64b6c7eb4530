/*
 * Serves as a shared holder through which separate parts of the UI reach one another: the current
 * atom and HMI tool, a response pop-up flag, copied display cells, module import and export paths,
 * and many view models, windows and controls typed as object.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific
{
    public interface IRealTimeInteropService
    {
        IAtom Atom { get; set; }

        IHMITool HMITool { get; set; }

        /// <summary>
        /// True while a device's response pop-up window is open.
        /// </summary>
        bool IsResponsePopupWindow { get; set; }

        IDictionary<KeyValuePair<IDisplayCell, XElement>, ToolInfo> CopyedTempItems { get; set; }

        /// <summary>
        /// Most slots here are typed object, so callers cast on read, and a wrong cast fails only
        /// at runtime.
        /// </summary>
        object RecipeViewModel { get; set; }

        object CustomPreviewViewModel { get; set; }

        object CogPreviewViewModel { get; set; }

        object CogPreviewControl { get; set; }

        object HalconPreviewViewModel { get; set; }

        object HalconPreviewControl { get; set; }

        object FindResultsViewModel { get; set; }

        object ViewExplorerViewModel { get; set; }

        object RenameWindowViewModel { get; set; }

        object DeviceViewModel { get; set; }

        object HMILogViewViewModel { get; set; }

        void Release();

        object GuideCalculationViewModel { get; set; }

        /// <summary>
        /// CurrentHMIToolViewModel and HMISettingViewModelType are set-only, so they cannot be read
        /// back through this interface. The two Action&lt;object&gt; properties ending in Changed
        /// are plain settable delegates, not events, so assigning one replaces any handler assigned
        /// before.
        /// </summary>
        object CurrentHMIToolViewModel { set; }

        object HMISettingViewModelType { set; }

        object StartPageViewModel { get; set; }

        object CheckerboardEditor { get; set; }

        object ToolBlockEditor { get; set; }

        object CalibrationResultDataEditWindowViewModel { get; set; }

        object CalibrationResultToolDataCompensationEditWindowViewModel { get; set; }

        object CalibrationCommandFormatWindowViewModel { get; set; }

        object CalibrationCommandStatusWindowViewModel { get; set; }

        object CalibrationNPointDetailWindowViewModel { get; set; }

        (object vm, bool isDelegate, string text) CalibResultData { get; set; }

        Action<object> CurrentHMIToolViewModelChanged { get; set; }

        Action<object> HMISettingViewModelTypeChanged { get; set; }

        object StatisticTableSettingViewModel { get; set; }

        object ConnectorSignalChoiceViewModel { get; set; }

        object ObjectViewerTarget { get; set; }

        string ModuleExportPath { get; set; }

        string ModuleImportPath { get; set; }

        /// <summary>
        /// PreviewToolBlock is one of the few typed slots: it holds an IAtomToolBlock rather than
        /// an object.
        /// </summary>
        IAtomToolBlock PreviewToolBlock { get; set; }

        object ConnectorEditPinROIWindow { get; set; }

        object ConnectorUpdateParameterToOtherPinsWindow { get; set; }

        object ConnectorBlobConfigWindow { get; set; }

        object ConnectorToolBlockConfigWindow { get; set; }

        object ConnectorPMAlignConfigWindow { get; set; }

        object ConnectorSearchMaxConfigWindow { get; set; }

        object ConnectorDataViewModel { get; set; }

        bool AtomLogicOperationDeleting { get; set; }

        object AlertOverviewCtr { get; set; }

        object PMAlignEditModelWindow { get; set; }

        object BlobExEditMaskWindow { get; set; }

        object EditModuleWindowViewModel { get; set; }

        object EditImageParameterWindowViewModel { get; set; }

        object DeviationAnalysisDataViewModel { get; set; }

        object ELClassifyTrainingWindow { get; set; }

        object ELClassifyModelSelectWindow { get; set; }

        object GuideAnalysisHistoryDataViewModel { get; set; }

        object DLSetPinPMAlign { get; set; }

        object SelectCogGraphicControl { get; set; }

        object AdvancedRecordItemViewModel { get; set; }

        object ColorMapEditorWindow { get; set; }
    }
}
