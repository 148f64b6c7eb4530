using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models.Fixture
{
    /// <summary>
    /// Node that reads an image and a coordinate ROI and outputs a copy of the image with a new
    /// space attached, whose transform is the inverse of the ROI's pose; the pose parts are also
    /// output as numbers.
    /// </summary>
    public class AtomFixture : AtomAlgoBase, IAtomOutputImage
    {
        public const string SegTransformImage = "TransformImage";
        public const string SegTranslationX = "TranslationX";
        public const string SegTranslationY = "TranslationY";
        public const string SegRotation = "Rotation";
        public const string SegScaleX = "ScaleX";
        public const string SegScaleY = "ScaleY";
        public const string SegTransformImageDisplayName = "Transform Image";
        public const string SegTranslationXDisplayName = "Translation X";
        public const string SegTranslationYDisplayName = "Translation Y";
        public const string SegRotationDisplayName = "Rotation";
        public const string SegScaleXDisplayName = "Scale X";
        public const string SegScaleYDisplayName = "Scale Y";

        /// <summary>
        /// Same object as the base Setting, but typed so the fixture-specific members can be
        /// reached; both are assigned together in CreateSetting.
        /// </summary>
        private AtomFixtureSetting _setting;

        /// <summary>
        /// DoRun fills these six outputs by the same names, so a name changed here must also be
        /// changed where the values are set.
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            AddOutputItem(SegTransformImage, true, typeof(IVPImage), SegTransformImageDisplayName);
            AddOutputItem(SegTranslationX, true, typeof(double), SegTranslationXDisplayName);
            AddOutputItem(SegTranslationY, true, typeof(double), SegTranslationYDisplayName);
            AddOutputItem(SegRotation, true, typeof(double), SegRotationDisplayName);
            AddOutputItem(SegScaleX, true, typeof(double), SegScaleXDisplayName);
            AddOutputItem(SegScaleY, true, typeof(double), SegScaleYDisplayName);
        }

        /// <summary>
        /// Checks run in a fixed order (input image, then ROI values, then space name), and the
        /// first failure returns Error before any output is written.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            // Stored before the null check, so CreateResultRecord sees the image from the latest
            // run, which may be null.
            LastInputImage = image;
            if (image == null)
            {
                // 记录产品图片未创建，计算退出
                SetErrorInfo("0x0046000B");
                return AtomStatus.Error;
            }

            var coordinate = _setting.FixtureROISetting.ROI.ToGeometry() as VPCoordinate;
            // A NaN in any one of the six pose parts rejects the ROI, so no transform is ever
            // built from a partly unset coordinate.
            if (double.IsNaN(coordinate.X) || double.IsNaN(coordinate.Y) || double.IsNaN(coordinate.ScaleX) ||
                double.IsNaN(coordinate.ScaleY) || double.IsNaN(coordinate.Rotation) || double.IsNaN(coordinate.Skew))
            {
                //ROI无效
                SetErrorInfo("0x004110E1");
                return AtomStatus.Error;
            }

            // The sixth argument is rotation plus skew, so a skew of zero gives both axes the same
            // rotation; the inverted matrix is what gets attached to the new space.
            var matrix = VPTransform.Identity;
            matrix.SetMatrixByComponents(coordinate.X, coordinate.Y, coordinate.ScaleX, coordinate.ScaleY, coordinate.Rotation, coordinate.Rotation + coordinate.Skew);
            matrix.Invert();
            // AppendSpace is called on the clone, not on the input image.
            var retImg = image.Clone();
            try
            {
                // Reads the name through its reference; unless it is bound elsewhere it holds the
                // "Fixture" default set in the setting constructor.
                var tranfromName = _setting.GetReferencedData<string>(_setting.FixturedSpaceName);
                if (string.IsNullOrEmpty(tranfromName))
                {
                    //空间名称无效
                    SetErrorInfo("0x004110E2");
                    return AtomStatus.Error;
                }

                // The new space is added after the image's current space, and Id links it to this
                // node.
                retImg.AppendSpace(image.CurrentSpaceName, Id, tranfromName, matrix, true);
            }
            catch (Exception ex)
            {
                // Any exception from reading the name or adding the space becomes an error that
                // carries the exception text.
                SetErrorInfo("0x0046000F", ex.ToString());
                return AtomStatus.Error;
            }

            // These are reached only when every check passed, so a failed run does not set them
            // here.
            OutputItems.SetValueByName(SegTransformImage, retImg);
            OutputItems.SetValueByName(SegTranslationX, coordinate.X);
            OutputItems.SetValueByName(SegTranslationY, coordinate.Y);
            OutputItems.SetValueByName(SegRotation, coordinate.Rotation);
            OutputItems.SetValueByName(SegScaleX, coordinate.ScaleX);
            OutputItems.SetValueByName(SegScaleY, coordinate.ScaleY);

            return AtomStatus.Normal;
        }

        /// <summary>
        /// Serialize runs before DoClone copies into the new instance.
        /// </summary>
        public override IAtom Clone()
        {
            Serialize();
            var atom = new AtomFixture();
            DoClone(atom);
            return atom;
        }

        /// <summary>
        /// CreateFixtureROI sets the ROI match region to Coordinate, so the ROI should give the
        /// VPCoordinate that DoRun casts to.
        /// </summary>
        protected override void CreateSetting()
        {
            _setting = new AtomFixtureSetting(this);
            Setting = _setting;
            _setting.CreateFixtureROI();
        }

        public override VPRecord CreateCurrentRecord()
        {
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            var record = new VPRecord { Name = CURRENT_RECORD_NAME };
            record.SetImage(image);

            // This changes the space name on the setting's own ROI object, not on a copy.
            _setting.FixtureROISetting.ROI.SpaceName = CURRENT_RECORD_NAME;
            record.AddROI(new List<RefGeometryBase> { _setting.FixtureROISetting.ROI });
            return record;
        }

        /// <summary>
        /// Draws axes only when an output image and an input image both exist; without them the
        /// record holds just the output image, which may be null.
        /// </summary>
        public override VPRecord CreateResultRecord()
        {
            var image = LastInputImage;
            var record = new VPRecord
            {
                Name = RESULT_RECORD_NAME
            };

            var imagePro = OutputItems.GetValueByName(SegTransformImage) as IVPImage;
            record.SetImage(imagePro);
            if (imagePro != null && image != null && imagePro != null)
            {
                var resultGeos = new List<VPGeometry>();
                if (_setting.ShowFixturedAxis)
                {
                    // ShowFixturedAxis defaults to true, so this axis in the new space is drawn
                    // unless it is turned off.
                    resultGeos.Add(new VPCoordinate(0, 0, 0, 0, 1, 1) { SpaceName = imagePro.CurrentSpaceName });
                }
                if (_setting.ShowUnfixturedAxis)
                {
                    // The yellow axis is drawn in the input image's space, so it can be told apart
                    // from the fixtured one.
                    resultGeos.Add(new VPCoordinate(0, 0, 0, 0, 1, 1) { SpaceName = image.CurrentSpaceName, Color = "#ffff00ff" });
                }
                // Nothing is added when both axis flags are off.
                if (resultGeos.Count > 0)
                {
                    record.AddResultGraphic(resultGeos);
                }
            }
            return record;
        }

        /// <summary>
        /// Has no separate tool; DoRun does the work itself.
        /// </summary>
        protected override IALTool CreateTool()
        {
            return null;
        }

        /// <summary>
        /// The base result is kept, and an unset ROI only turns it false.
        /// </summary>
        public override bool Validate()
        {
            var ret = base.Validate();
            if (!_setting.FixtureROISetting.IsValid())
            {
                TranslateHelper.Translate("ROINotConfig");
                AppendBuildMessage("0x00460010", type: InfoType.Error);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Returns an empty list, never null, before any successful run.
        /// </summary>
        public IList<IVPImage> GetOutputImage()
        {
            var outputImage = OutputItems.GetValueByName(SegTransformImage) as IVPImage;
            if (outputImage != null)
            {
                return new List<IVPImage> { outputImage };
            }
            return new List<IVPImage>();
        }
    }

    public class AtomFixtureSetting : AtomAlgoSettingBase
    {
        public const string SegFixtureROISetting = "FixtureROISetting";
        public const string SegFixturedSpaceName = "FixturedSpaceName";
        /// <summary>
        /// The saved attribute names differ from the property names; renaming them would make older
        /// saved files fall back to the defaults.
        /// </summary>
        public const string SegShowShowUnfixturedAxis = "ShowUnfixedAxis";
        public const string SegShowFixturedAxis = "ShowFixedAxis";

        public const string SegDefaultFixturedSpaceName = "Fixture";


        /// <summary>
        /// The space name starts as "Fixture", and the ROI is made for the same node.
        /// </summary>
        public AtomFixtureSetting(AtomFixture atom) : base(atom)
        {
            FixtureROISetting = new AlgoROISetting(atom);
            FixturedSpaceName = CreateRefItem<string>();
            FixturedSpaceName.CustomValue = SegDefaultFixturedSpaceName;
        }

        public AlgoROISetting FixtureROISetting { get; private set; }

        public RefItem<string> FixturedSpaceName { get; set; }

        public bool ShowUnfixturedAxis { get; set; }

        public bool ShowFixturedAxis { get; set; } = true;

        /// <summary>
        /// The ROI and space name are written as child elements, and the two flags as attributes.
        /// </summary>
        protected override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            ele.Add(new XElement(SegFixtureROISetting, FixtureROISetting.Serialize()));
            ele.Add(new XElement(SegFixturedSpaceName, FixturedSpaceName.Serialize()));
            ele.SetAttributeValue(SegShowShowUnfixturedAxis, ShowUnfixturedAxis);
            ele.SetAttributeValue(SegShowFixturedAxis, ShowFixturedAxis);
            return ele;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // Expects both child elements to be present; XElement.Element returns null for a
            // missing one, so the chained call would then throw.
            FixtureROISetting.Deserialize(ele.Element(SegFixtureROISetting).Element("ROISetting"));
            // Replaces the reference item with a new instance instead of filling the one made in
            // the constructor.
            FixturedSpaceName = CreateRefItem(ele.Element(SegFixturedSpaceName).Element("RefItem")) as RefItem<string>;
            // Defaults of false and true match the property defaults, so a missing attribute
            // behaves like a new setting.
            ShowUnfixturedAxis = ele.GetAttributeValue(SegShowShowUnfixturedAxis, false);
            ShowFixturedAxis = ele.GetAttributeValue(SegShowFixturedAxis, true);
        }

        public void CreateFixtureROI()
        {
            // Makes the ROI a coordinate, which DoRun needs.
            FixtureROISetting.ChangeMatchRegion(MatchRegion.Coordinate, false);
        }
    }
}
