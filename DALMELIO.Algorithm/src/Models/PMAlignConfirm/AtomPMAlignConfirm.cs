/*
 * Copies a found position (center X, center Y, angle) to its outputs, or asks for manual
 * confirmation in a dialog when the search result is missing. DoRun gets the image, contour model,
 * count and position through references in its setting. A count of zero or any NaN coordinate
 * opens a dialog built from a record that CreateConfirmRecord makes from the image, origin and
 * model contours. A confirmed dialog supplies the outputs, and a cancelled one ends the step with
 * an error. Validate checks that every reference the run needs is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DALMELIO.Algorithm.Models.PMAlign;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Algorithm.ViewModels.PMAlignConfirm;

namespace DALMELIO.Algorithm.Models.PMAlignConfirm
{
    public class AtomPMAlignConfirm : AtomBase, IAtomPMAlignConfirm
    {
        /// <summary>
        /// Count, Scale and Score have names here, but SetDefaultOutputItems registers only center
        /// X, center Y and angle.
        /// </summary>
        public const string SegCount = "Count";
        public const string SegCenterX = "CenterX";
        public const string SegCenterY = "CenterY";
        public const string SegAngle = "Angle";
        public const string SegScale = "Scale";
        public const string SegScore = "Score";

        public const string SegCountDisplayName = "Count";
        public const string SegCenterXDisplayName = "Center X";
        public const string SegCenterYDisplayName = "Center Y";
        public const string SegAngleDisplayName = "Angle";
        public const string SegScaleDisplayName = "Scale";
        public const string SegScoreDisplayName = "Score";

        protected override void SetDefaultOutputItems()
        {
            this.AddOutputItem(SegCenterX, true, typeof(double), SegCenterXDisplayName);
            this.AddOutputItem(SegCenterY, true, typeof(double), SegCenterYDisplayName);
            this.AddOutputItem(SegAngle, true, typeof(double), SegAngleDisplayName);
        }

        /// <summary>
        /// Points to the same object as Setting, assigned in CreateSetting, and typed so the
        /// reference items can be reached.
        /// </summary>
        private AtomPMAlignConfirmSetting _setting;

        /// <summary>
        /// The image and contour model are required, and a missing one ends the step with an error
        /// code before any position is read.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            var image = this.Setting.GetReferencedData<IVPImage>(this._setting.InputImage);
            if (image == null)
            {
                this.SetErrorInfo("0x0046000B");
                return AtomStatus.Error;
            }
            var contourModel = this.Setting.GetReferencedData<ContourModel>(this._setting.ContourModel);
            if (contourModel == null)
            {
                this.SetErrorInfo("0x00411110");
                return AtomStatus.Error;
            }
            var count = this.Setting.GetReferencedData<int>(this._setting.Count);
            var centerX = this.Setting.GetReferencedData<double>(this._setting.CenterX);
            var centerY = this.Setting.GetReferencedData<double>(this._setting.CenterY);
            var angle = this.Setting.GetReferencedData<double>(this._setting.Angle);

            // Example: count 1, center (120.5, 80) and angle 0.3 are copied straight to the
            // outputs; count 0, or a NaN center X, opens the dialog instead.
            if (count == 0 || double.IsNaN(centerX) || double.IsNaN(centerY) || double.IsNaN(angle))
            {
                var popupService = ServiceManager.Instance.GetService<IWindowPopupService>();
                var vm = new PMAlignConfirmWindowViewModel(this, this.CreateConfirmRecord(image, contourModel));

                // Dispatcher.Invoke runs the delegate on the UI thread and blocks until it
                // returns, so IsConfirmed is read only after the dialog code has run.
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    popupService.ShowDialogWindow(WindowType.PMAlignConfirmWindow, vm);
                    if (vm.IsConfirmed)
                    {
                        OutputItems.SetValueByName(SegCenterX, vm.X);
                        OutputItems.SetValueByName(SegCenterY, vm.Y);
                        OutputItems.SetValueByName(SegAngle, vm.Rotation);
                    }
                    else
                    {
                        // On cancel the original search values are output unchanged, possibly NaN,
                        // and the step returns an error.
                        OutputItems.SetValueByName(SegCenterX, centerX);
                        OutputItems.SetValueByName(SegCenterY, centerY);
                        OutputItems.SetValueByName(SegAngle, angle);
                    }
                });
                // The result is copied before Clean, so the return value does not depend on the
                // view model's state after cleanup.
                var confirmed = vm.IsConfirmed;
                vm.Clean();
                if (!confirmed)
                {
                    return AtomStatus.Error;
                }
            }
            else
            {
                // A usable search result passes through unchanged, and no dialog is shown.
                this.OutputItems.SetValueByName(SegCenterX, centerX);
                this.OutputItems.SetValueByName(SegCenterY, centerY);
                this.OutputItems.SetValueByName(SegAngle, angle);
            }
            return AtomStatus.OK;
        }

        public override IAtom Clone()
        {
            this.Serialize();
            var atom = new AtomPMAlignConfirm();
            this.DoClone(atom);
            return atom;
        }

        /// <summary>
        /// Setting and _setting both refer to this one instance.
        /// </summary>
        protected override void CreateSetting()
        {
            this._setting = new AtomPMAlignConfirmSetting(this);
            this.Setting = this._setting;
        }

        /// <summary>
        /// Makes the same field-by-field copy as the setting's CloneOrigin, but the new coordinate
        /// belongs to this atom's Setting, so the dialog record does not share the origin object.
        /// </summary>
        private RefCoordinate CloneOrigin(RefCoordinate coordinate)
        {
            var origin = new RefCoordinate(this.Setting)
            {
                SpaceName = coordinate.SpaceName,
                X = { CustomValue = coordinate.X.CustomValue },
                Y = { CustomValue = coordinate.Y.CustomValue }
            };
            origin.Rotation.CustomValue = coordinate.Rotation.CustomValue;
            origin.ScaleX.CustomValue = coordinate.ScaleX.CustomValue;
            origin.ScaleY.CustomValue = coordinate.ScaleY.CustomValue;
            origin.Skew.CustomValue = coordinate.Skew.CustomValue;
            return origin;
        }

        /// <summary>
        /// The record is named "Confirm" and holds the image and the copied origin as its ROI.
        /// Coarse and fine display points become polygons in the "Root" space, and the coarse one
        /// gets its own color. Null or empty point arrays are skipped, and no result graphic is
        /// added when neither array has points.
        /// </summary>
        private VPRecord CreateConfirmRecord(IVPImage image, Models.PMAlign.ContourModel contourModel)
        {
            VPRecord record = new VPRecord();
            record.Name = "Confirm";
            record.SetImage(image);
            record.AddROI(new List<RefGeometryBase> { CloneOrigin(contourModel.Origin) });

            if (contourModel != null && contourModel.Model != null)
            {
                var contours = new List<Core.Geometry.VPGeometry>();
                if (contourModel.Model.CoarseDisplayPoints != null && contourModel.Model.CoarseDisplayPoints.Length > 0)
                {
                    contours.Add(new Core.Geometry.VPPolygon(contourModel.Model.CoarseDisplayPoints.ToList()) { Color = "#ffffff00", SpaceName = "Root" });
                }

                if (contourModel.Model.FineDisplayPoints != null && contourModel.Model.FineDisplayPoints.Length > 0)
                {
                    contours.Add(new Core.Geometry.VPPolygon(contourModel.Model.FineDisplayPoints.ToList()) { SpaceName = "Root" });
                }

                if (contours.Count > 0)
                {
                    record.AddResultGraphic(contours);
                }
            }

            return record;
        }

        /// <summary>
        /// Every reference is checked even after a failure, so all build messages are collected in
        /// one pass; the step is valid only if the base check and all six checks pass.
        /// </summary>
        public override bool Validate()
        {
            var valid = base.Validate();
            if (!this._setting.ValidateRefItem(this._setting.InputImage))
            {
                this.AppendBuildMessage("0x00460009");
                valid = false;
            }

            if (!this._setting.ValidateRefItem(this._setting.Count))
            {
                this.AppendBuildMessage("0x00411300");
                valid = false;
            }

            if (!this._setting.ValidateRefItem(this._setting.CenterX))
            {
                this.AppendBuildMessage("0x00411301");
                valid = false;
            }

            if (!this._setting.ValidateRefItem(this._setting.CenterY))
            {
                this.AppendBuildMessage("0x00411302");
                valid = false;
            }

            if (!this._setting.ValidateRefItem(this._setting.Angle))
            {
                this.AppendBuildMessage("0x00411303");
                valid = false;
            }

            if (!this._setting.ValidateRefItem(this._setting.ContourModel))
            {
                this.AppendBuildMessage("0x00411304");
                valid = false;
            }

            return valid;
        }
    }
}
