/*
 * Adds a new coordinate space to a copy of the input image. It takes the transform from the From
 * space to the To space, optionally folds its scale into the offsets, and appends the result under
 * a configured name, attached at the From space. The copied image is the single output, and the
 * input image does not receive the new space. DoRun stores the input in LastInputImage, which
 * CreateResultRecord reads together with the output to draw axes in the new space and in the
 * input's current space.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models.InvertSpace
{
    public class AtomInvertSpace : AtomAlgoBase
    {
        public const string SegInversedImage = "InversedImage";

        public const string SegInversedImageDisplayName = "Inversed Image";

        private AtomInvertSpaceSetting _setting;

        protected override void SetDefaultOutputItems()
        {
            // The single output: the copied image carrying the new space.
            AddOutputItem(SegInversedImage, true, typeof(IVPImage), SegInversedImageDisplayName, false);
        }

        protected override AtomStatus DoRun()
        {
            IVPImage inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            this.LastInputImage = inputImage;
            if (inputImage == null)
            {
                SetErrorInfo("0x0046000B");
                return AtomStatus.ERROR;
            }
            // Both space names must exist in the input image; each missing one has its own error
            // code and stops the run before timing starts.
            if (!inputImage.ContainsSpace(_setting.FromSpaceName))
            {
                SetErrorInfo("0x004110F0");
                return AtomStatus.ERROR;
            }
            if (!inputImage.ContainsSpace(_setting.ToSpaceName))
            {
                SetErrorInfo("0x004110F1");
                return AtomStatus.ERROR;
            }

            DateTime TimeBegin = DateTime.Now;
            VPTransform sourceTransform = inputImage.GetTransform(_setting.FromSpaceName,_setting.ToSpaceName);
            // Starts as identity and is then set entirely from the components below.
            VPTransform targetTransform = VPTransform.Identity;

            var scaleX = sourceTransform.ScaleX;
            var scaleY = sourceTransform.ScaleY;
            var offsetX = sourceTransform.OffsetX;
            var offsetY = sourceTransform.OffsetY;
            // KeepScaling divides each offset by its scale and sets both scales to 1; with ScaleX
            // 2 and OffsetX 10 the new space gets OffsetX 5 and ScaleX 1. Rotation components are
            // copied unchanged either way.
            if (_setting.KeepScaling)
            {
                offsetX =sourceTransform.OffsetX/ scaleX;
                offsetY = sourceTransform.OffsetY / scaleY;
                scaleX = 1;
                scaleY = 1;
            }
            targetTransform.SetMatrixByComponents(offsetX,offsetY,scaleX,scaleY,sourceTransform.RotationX,sourceTransform.RotationY);
            // The new space goes onto a clone with its own copy of the space tree, so later steps
            // that read the input image do not see it. With shared pixels, the image's Clone copies
            // the tree under Reset and starts a new one under Clone.
            IVPImage inversedImage = inputImage.Clone(true, VPImageSpaceTreeCloneMode.Reset);
            try
            {
                // The name is resolved on each run from the reference item. A null or empty result
                // stops the run with an error, and the elapsed time is still recorded.
                string spaceName = _setting.GetReferencedData<string>(_setting.InversedSpaceName);
                if (string.IsNullOrEmpty(spaceName))
                {
                    CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - TimeBegin).TotalMilliseconds);
                    SetErrorInfo("0x004110F2");
                    return AtomStatus.ERROR;
                }
                // Appended at FromSpaceName with this atom's Id; any exception here becomes an
                // error carrying the exception text.
                inversedImage.AppendSpace(_setting.FromSpaceName, Id, spaceName, targetTransform,true);
            }
            catch (Exception ex)
            {
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - TimeBegin).TotalMilliseconds);
                SetErrorInfo("0x0046000F", ex.ToString());
                return AtomStatus.ERROR;
            }
            CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - TimeBegin).TotalMilliseconds);
            OutputItems.SetValueByName(SegInversedImage, inversedImage);
            return AtomStatus.SUCCESS;
        }

        public override IAtom Clone()
        {
            // Unlike the filter and rotation atoms, this one serializes its state before DoClone
            // copies it into the new instance.
            Serialize();
            AtomInvertSpace atom = new AtomInvertSpace();
            DoClone(atom);
            return atom;
        }

        protected override void CreateSetting()
        {
            _setting = new AtomInvertSpaceSetting(this);
            this.Setting = _setting;
        }

        public override VPRecord CreateCurrentRecord()
        {
            IVPImage inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            VPRecord record = new VPRecord { Name = CURRENT_RECORD_NAME };
            record.SetImage(inputImage);
            return record;
        }

        public override VPRecord CreateResultRecord()
        {
            // Uses the input stored by the last DoRun rather than resolving the reference again,
            // so the axes belong to the run that produced the output.
            IVPImage inputImage = this.LastInputImage;
            VPRecord record = new VPRecord { Name = RESULT_RECORD_NAME };

            var result = OutputItems.GetValueByName(SegInversedImage);
            IVPImage image = result as IVPImage;
            record.SetImage(image);


            // Axes are drawn only when both images are present. Each axis is an origin at (0, 0)
            // with unit scales, placed by space name: the output's current space for the fixtured
            // axis and the input's current space for the unfixtured one.
            if (image != null && inputImage != null && image != null)
            {
                var lstGraphics = new List<VPGeometry>();
                if (_setting.ShowFixturedAxis)
                {
                    VPCoordinate fixtureCoord = new VPCoordinate(0, 0, 0, 0, 1, 1) { SpaceName = image.CurrentSpaceName };
                    lstGraphics.Add(fixtureCoord);
                }

                if (_setting.ShowUnfixturedAxis)
                {
                    VPCoordinate unfixturedCoord = new VPCoordinate(0, 0, 0, 0, 1, 1) { SpaceName = inputImage.CurrentSpaceName, Color = "#ffff00ff" };
                    lstGraphics.Add(unfixturedCoord);
                }
                // No graphics are added when both switches are off.
                if (lstGraphics.Count > 0)
                {
                    record.AddResultGraphic(lstGraphics);
                }
            }
            return record;
        }

        protected override IALTool CreateTool()
        {
            return null;
        }
    }
}
