/*
 * Drives the training and run workflow of a bead (glue) inspection tool held by the atom, exposing
 * it to a WPF view as commands and bindable properties. The usual order is: grab a training image,
 * auto-extract the glue route with Find, optionally edit the route or mask, train, then run.
 * IsFindEnabled, IsTrainEnabled, Trained and AverageGlueWidth are read live from the tool, so each
 * command raises change notifications for whatever it may have altered. Three region flags choose
 * the display: the training image with interactive graphics, or the input image with result
 * graphics. An advanced mode hosts the Cognex tool editor in a WinForms dialog and afterwards
 * re-raises every bound property.
 */
using System;
using System.Collections.Generic;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.Models.Base.Specific.Procedure;
using Cognex.VisionPro;
using Cognex.VisionPro.EdgeInspect;
using Cognex.VisionPro.Comm.Interface;
using DALMELIO.Infrastructure.Commands;
using System.Windows.Input;
using System.Windows.Forms;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Core;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Core.Enums;
using DALMELIO.CognexExt.UserControls.InnerAtoms;
using System.Drawing;
using System.Windows.Interop;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    public class InnerAtom_BeadInspect_ViewModel : InnerAtomGlueViewModelBase
    {
        /// <summary>
        /// Region flags for the view. Each setter only updates its own flag and never clears the
        /// other two.
        /// </summary>
        private bool _grabRegionSelected;
        private bool _trainRegionSelected;
        private bool _runRegionSelected;

        /// <summary>
        /// Filled with an "as" cast, so it is null for any other atom type; nearly every member
        /// dereferences it.
        /// </summary>
        private InnerAtom_BeadInspect _atom;

        public InnerAtom_BeadInspect_ViewModel(IAtom atom) : base(atom)
        {
            _atom = atom as InnerAtom_BeadInspect;

            GrabTrainImageCommand = new ButtonCommand("GrabTrainImage", OnGrabTrainImageCommandExecuted);
            AutoExtractGlueRouteCommand = new ButtonCommand("AutoExtractGlueRoute", OnAutoExtractGlueRouteCommandExecuted);
            EditGlueRouteCommand = new ButtonCommand("EditGlueRoute", OnEditGlueRouteCommandExecuted);
            TrainCommand = new ButtonCommand("Train", OnTrainCommandExecuted);
            RevertToRecommendedConfigCommand = new ButtonCommand("RevertToRecommendedConfig", OnRevertToRecommendedConfigCommandExecuted);
            EditMaskCommand = new ButtonCommand("EditMask", OnEditMaskCommandExecuted);
            RunCommand = new ButtonCommand("Run", OnRunCommandExecuted);
            OpenBeadInspectAdvanceModeCommand = new ButtonCommand("OpenBeadInspectAdvanceMode", OnOpenBeadInspectAdvanceModeCommandExecuted);

            // The field starts false, so this passes the setter's equality check and calls
            // UpdateResultDisplay, opening the view on run results.
            RunRegionSelected = true;
        }

        #region Command
        public ICommand GrabTrainImageCommand { get; }

        public ICommand AutoExtractGlueRouteCommand { get; }

        public ICommand EditGlueRouteCommand { get; }

        public ICommand TrainCommand { get; }

        public ICommand RevertToRecommendedConfigCommand { get; }

        public ICommand EditMaskCommand { get; }

        public ICommand RunCommand { get; }

        public ICommand OpenBeadInspectAdvanceModeCommand { get; }
        #endregion

        #region Properties
        /// <summary>
        /// Selecting a region redraws the training view. Deselecting only raises the notification
        /// and leaves the display as it is.
        /// </summary>
        public bool GrabRegionSelected
        {
            get =>  _grabRegionSelected;
            set
            {
                if (_grabRegionSelected == value)
                    return;
                _grabRegionSelected = value;
                RaisePropertyChanged(nameof(GrabRegionSelected));
                if (value == true)
                    UpdateTrainDisplay();
            }
        }

        public bool TrainRegionSelected
        {
            get => _trainRegionSelected;
            set
            {
                if (_trainRegionSelected == value)
                    return;
                _trainRegionSelected = value;
                RaisePropertyChanged(nameof(TrainRegionSelected));
                if (value == true)
                    UpdateTrainDisplay();
            }
        }

        /// <summary>
        /// Unlike the other two regions, selecting this one redraws the run results rather than the
        /// training view.
        /// </summary>
        public bool RunRegionSelected
        {
            get => _runRegionSelected;
            set
            {
                if (_runRegionSelected == value)
                    return;
                _runRegionSelected = value;
                RaisePropertyChanged(nameof(RunRegionSelected));
                if (value == true)
                    UpdateResultDisplay();
            }
        }

        /// <summary>
        /// Computed from tool state, not stored, so a command that changes the tool must raise
        /// PropertyChanged for it.
        /// </summary>
        public bool IsFindEnabled
        {
            get => _atom.CogTool.Pattern.TrainImage != null;
        }

        public bool IsTrainEnabled
        {
            get => _atom.CogTool.Pattern.Found;
        }

        public bool Trained
        {
            get => _atom.CogTool.Pattern.Trained;
        }

        /// <summary>
        /// Takes the bead width of the first find result, or 0 when Find has produced no results.
        /// </summary>
        public double AverageGlueWidth
        {
            get
            {
                if (_atom.CogTool.Pattern.FindResults != null && _atom.CogTool.Pattern.FindResults.Count > 0)
                    return _atom.CogTool.Pattern.FindResults[0].BeadWidth;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Passes straight through to the tool's run parameters. The equality guard skips the
        /// notification when the value is unchanged.
        /// </summary>
        public bool WidthMinEnabled
        {
            get => _atom.CogTool.RunParams.WidthMinEnabled; 
            set
            {
                if (_atom.CogTool.RunParams.WidthMinEnabled == value)
                    return;

                _atom.CogTool.RunParams.WidthMinEnabled = value;
                RaisePropertyChanged(nameof(WidthMinEnabled));
            }
        }

        public bool WidthMaxEnabled
        {
            get => _atom.CogTool.RunParams.WidthMaxEnabled;
            set
            {
                if (_atom.CogTool.RunParams.WidthMaxEnabled == value)
                    return;

                _atom.CogTool.RunParams.WidthMaxEnabled = value;
                RaisePropertyChanged(nameof(WidthMaxEnabled));
            }
        }

        public double WidthMin
        {
            get => _atom.CogTool.RunParams.WidthMin;
            set
            {
                if (_atom.CogTool.RunParams.WidthMin == value)
                    return;

                _atom.CogTool.RunParams.WidthMin = value;
                RaisePropertyChanged(nameof(WidthMin));
            }
        }

        public double WidthMax
        {
            get => _atom.CogTool.RunParams.WidthMax;
            set
            {
                if (_atom.CogTool.RunParams.WidthMax == value)
                    return;

                _atom.CogTool.RunParams.WidthMax = value;
                RaisePropertyChanged(nameof(WidthMax));
            }
        }
        #endregion

        /// <summary>
        /// Fetched again from the atom on every read. UpdateResultDisplay raises its change after
        /// each run.
        /// </summary>
        public List<BeadInspectDefect> Defects => _atom.GetDefects();

        /// <summary>
        /// The tool's InputImage is set before the null check, so a missing image leaves the tool's
        /// input null. The message is shown and GrabTrainImage is not called.
        /// </summary>
        private void OnGrabTrainImageCommandExecuted(object obj)
        {
            var vm = Atom as InnerAtom_BeadInspect;
            var tool = vm.CogTool;
            tool.InputImage = _atom.GetToolImage();
            if (tool.InputImage == null)
            {
                var messageService = ServiceManager.Instance.GetService<IMessageBoxService>();
                messageService.ShowMessageBox(TranslateHelper.Translate("Error"), TranslateHelper.Translate("Atom.BeadInspect.InputImageIsNull"));
                return;
            }
            _atom.GrabTrainImage();
            UpdateTrainDisplay();

            // Grabbing a training image can change whether Find, Train and the trained state
            // apply, so all three are re-raised.
            RaisePropertyChanged(nameof(IsFindEnabled));
            RaisePropertyChanged(nameof(IsTrainEnabled));
            RaisePropertyChanged(nameof(Trained));
        }

        /// <summary>
        /// A failing Find is reported as a message, but the display and flags are still refreshed
        /// so the view shows the state the tool is left in.
        /// </summary>
        private void OnAutoExtractGlueRouteCommandExecuted(object obj)
        {
            try {
                _atom.Find();
            }
            catch (Exception) {
                var messageService = ServiceManager.Instance.GetService<IMessageBoxService>();
                messageService.ShowMessageBox(TranslateHelper.Translate("Error"), TranslateHelper.Translate("Atom.BeadInspect.AutoExtractGlueRouteFailedTip"));
            }
            UpdateTrainDisplay();

            RaisePropertyChanged(nameof(IsTrainEnabled));
            RaisePropertyChanged(nameof(Trained));
            RaisePropertyChanged(nameof(AverageGlueWidth));
        }

        private void OnEditGlueRouteCommandExecuted(object obj)
        {
            CogContourEditForm dlg = new CogContourEditForm();
            dlg.Text = TranslateHelper.Translate("Atom.BeadInspect.ContourEditor");
            dlg.StartPosition = FormStartPosition.CenterScreen;
            // Opens the editor on the coarse path of the first find result, so at least one find
            // result must exist.
            dlg.SetSubjectAndInitialize(_atom.CogTool.Pattern.FindResults[0].GetCoarsePath(), _atom.CogTool.Pattern.TrainImage);
            dlg.ShowDialog();

            // When the dialog reports no change, it returns without touching the pattern or
            // redrawing.
            if (!dlg.ContourModified)
                return;
            try
            {
                // A contour the pattern rejects is shown as the exception's message. The display
                // is redrawn either way.
                _atom.CogTool.Pattern.SetCoarseContour(dlg.UpdatedContour);
            }
            catch (Exception ex)
            {
                var messageService = ServiceManager.Instance.GetService<IMessageBoxService>();
                messageService.ShowMessageBox(TranslateHelper.Translate("Error"), ex.Message);
            }
            UpdateTrainDisplay();
        }

        /// <summary>
        /// Trains and then offers to copy the suggested run parameters. Any exception, including
        /// one from the confirm window or the copy, returns before the redraw and before Trained is
        /// re-raised.
        /// </summary>
        private void OnTrainCommandExecuted(object obj)
        {
            try
            {
                _atom.Train();

                var confirm = new GlueInspectSuggestedParamsConfirmWindow();
                confirm.ShowDialog();
                // Only when the confirm window's IsCover is set are the suggested run parameters
                // copied, passing along its IncludeMask flag.
                if (confirm.IsCover)
                    _atom.CopySuggestedRunParams(confirm.IncludeMask);
            }
            catch (Exception ex)
            {
                var messageService = ServiceManager.Instance.GetService<IMessageBoxService>();
                messageService.ShowMessageBox(TranslateHelper.Translate("Error"), ex.Message);
                return;
            }

            UpdateTrainDisplay();
            RaisePropertyChanged(nameof(Trained));
        }

        /// <summary>
        /// Offers the same suggested-parameter copy as training, but without retraining. It raises
        /// no notifications and does not redraw.
        /// </summary>
        private void OnRevertToRecommendedConfigCommandExecuted(object obj)
        {
            var confirm = new GlueInspectSuggestedParamsConfirmWindow();
            confirm.ShowDialog();
            if (confirm.IsCover)
                _atom.CopySuggestedRunParams(confirm.IncludeMask);
        }

        private void OnEditMaskCommandExecuted(object obj)
        {
            // The editor is given the tool's own train result and run parameters, with the
            // training image as its subject. The training view is redrawn once it closes.
            var dlg = new CogBeadInspectMaskAndFillEdgeEditForm(_atom.CogTool.Pattern.TrainResult, _atom.CogTool.RunParams, true);
            dlg.Text = TranslateHelper.Translate("Atom.BeadInspect.MaskEditor");
            dlg.Subject = _atom.CogTool.Pattern.TrainImage as ICogImage;
            dlg.StartPosition = FormStartPosition.CenterScreen;
            dlg.ShowDialog();
            UpdateTrainDisplay();
        }

        /// <summary>
        /// Runs the atom and shows the new input image, result graphics, Result and Defects.
        /// </summary>
        private void OnRunCommandExecuted(object obj)
        {
            _atom.Run(false);
            UpdateResultDisplay();
        }

        /// <summary>
        /// Hosts the Cognex bead-inspect editor on the atom's tool inside a plain WinForms dialog.
        /// The subject is set before the image check, so on a bad image it is detached and the
        /// control disposed before returning.
        /// </summary>
        private void OnOpenBeadInspectAdvanceModeCommandExecuted(object obj)
        {
            CogBeadInspectTool tool = _atom.CogTool;
            CogBeadInspectEditV2 cogRecordEditV = new CogBeadInspectEditV2();
            cogRecordEditV.BackColor = Color.White;
            // The next two statements hide the editor's private tbbOpen and tbbReset toolbar
            // buttons by reflection. If either field is not found, GetField returns null and the
            // statement throws.
            cogRecordEditV.ForeColor = System.Drawing.Color.Black;
            (typeof(CogBeadInspectEditV2).GetField("tbbOpen", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cogRecordEditV) as ToolBarButton).Visible = false;
            (typeof(CogBeadInspectEditV2).GetField("tbbReset", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cogRecordEditV) as ToolBarButton).Visible = false;

            cogRecordEditV.Subject = tool;
            cogRecordEditV.ForeColor = System.Drawing.Color.Black;
            // Requires an 8-bit grey tool image; a missing image or any other image type is
            // reported and the editor is not opened. SharePixels reuses the pixels, so only the header is new.
            CogImage8Grey grey_image = _atom.GetToolImage() as CogImage8Grey;
            if (grey_image == null)
            {
                cogRecordEditV.Subject = null;
                cogRecordEditV.Dispose();
                var messageService = ServiceManager.Instance.GetService<IMessageBoxService>();
                messageService.ShowMessageBox(TranslateHelper.Translate("Error"), TranslateHelper.Translate("Atom.BeadInspect.InputImageIsNull"));
                return;
            }
            ICogImage temp_cog_image = grey_image.CopyBase(CogImageCopyModeConstants.SharePixels);
            // Only the copy's selected space is set to the configured UsingSpaceName, and that
            // copy becomes the tool's input.
            temp_cog_image.SelectedSpaceName = (_atom.Setting as InnerAtomSetting_BeadInspect).UsingSpaceName;
            tool.InputImage = temp_cog_image;

            Form dlg = new Form();
            dlg.StartPosition = FormStartPosition.CenterScreen;
            dlg.Size = new System.Drawing.Size(1000, 650);
            dlg.Text = DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.Glue.Advance.HeyperLink", true, false);
            cogRecordEditV.Dock = DockStyle.Fill;
            cogRecordEditV.AutoSize = false;
            dlg.Controls.Add(cogRecordEditV);
            dlg.ShowDialog();

            // Detaches the tool from the editor before disposing it, so the tool outlives the
            // control.
            cogRecordEditV.Subject = null;
            cogRecordEditV.Dispose();
            cogRecordEditV = null;

            // The editor can change training, find results and run parameters, so every
            // tool-backed property is re-raised.
            RaisePropertyChanged(nameof(IsFindEnabled));
            RaisePropertyChanged(nameof(IsTrainEnabled));
            RaisePropertyChanged(nameof(Trained));
            RaisePropertyChanged(nameof(AverageGlueWidth));
            RaisePropertyChanged(nameof(WidthMin));
            RaisePropertyChanged(nameof(WidthMax));
            RaisePropertyChanged(nameof(WidthMinEnabled));
            RaisePropertyChanged(nameof(WidthMaxEnabled));

            // Redraws the training view when the grab or train region is selected, otherwise the
            // run results.
            if (GrabRegionSelected || TrainRegionSelected)
                UpdateTrainDisplay();
            else
                UpdateResultDisplay();
        }

        /// <summary>
        /// An external display refresh always shows run results, whichever region is selected.
        /// </summary>
        public override void UpdateDisplay()
        {
            UpdateResultDisplay();
        }

        /// <summary>
        /// Clears both graphic sets (the calls with false and true), then shows the training image
        /// with the interactive graphics. With no training image it shows a new empty CogImage8Grey
        /// and no graphics, which blanks the display.
        /// </summary>
        private void UpdateTrainDisplay()
        {
            var tool = _atom.CogTool;
            _atom.TriggerToRemoveGraphic(_atom, false);
            _atom.TriggerToRemoveGraphic(_atom, true);

            if (tool.Pattern.TrainImage == null)
            {
                CogImage8Grey image = new CogImage8Grey();
                _atom.TriggerToUpdateImage(_atom, image);
            }
            else
            {
                _atom.TriggerToUpdateImage(_atom, tool.Pattern.TrainImage as ICogImage);
                _atom.TriggerToUpdateGraphic(_atom, _atom.GetExtensionInteractiveGraphics());
            }
        }

        /// <summary>
        /// Clears both graphic sets, shows the tool's current input image with the result graphics
        /// from GetResultGraphics, and notifies Result and Defects.
        /// </summary>
        private void UpdateResultDisplay()
        {
            var tool = _atom.CogTool;
            _atom.TriggerToRemoveGraphic(_atom, false);
            _atom.TriggerToRemoveGraphic(_atom, true);
            _atom.TriggerToUpdateImage(_atom, tool.InputImage as ICogImage);
            _atom.TriggerToUpdateGraphic(_atom, _atom.GetResultGraphics(tool));
            RaisePropertyChanged(nameof(Result));
            RaisePropertyChanged(nameof(Defects));
        }
    }

}
