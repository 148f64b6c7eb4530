/*
 * Defines a fixture-setting atom that takes a grey image from its setting and runs calibration and
 * a feature grabbing package on a copy of it. It publishes the transform produced by the result
 * step as its single Result output. CreateSetting builds the typed setting used by both DoRun and
 * Validate, and SetDefaultOutputItems declares the output that DoRun later fills by name.
 */
using Cognex.VisionPro;
using System.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms.Connector
{
    public class AtomSetFixture : AtomFeatureBase
    {
        #region 字段
        private const string SegResult = "Result";
        private const string SegResultDisplayName = "Result";
        /// <summary>
        /// Typed copy of Setting, assigned in CreateSetting. Validate reads it directly, while
        /// DoRun casts Setting instead.
        /// </summary>
        private AtomSetFixtureSetting _setting;
        #endregion

        #region 构造函数
        public AtomSetFixture() : base()
        {
           
        }
        #endregion

        #region AtomBase 成员
        public override string RelativeFolder => @"Config\FlowAndTool\ModuleTool\ConnectorTool";
        public override string OldRelativeFolder => @"Config\Connector";
        public override FeatureCodeType FeatureCode => FeatureCodeType.SetFixtureTool;

        /// <summary>
        /// 创建设置。
        /// </summary>
        protected override void CreateSetting()
        {
            _setting = new AtomSetFixtureSetting(this);
            Setting = _setting;
            _setting.Initialize();
        }

        /// <summary>
        /// 设置默认输出项。
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            AddOutputItem(SegResult, true, typeof(ICogTransform2D), SegResultDisplayName);
        }

        /// <summary>
        /// 运行。
        /// </summary>
        /// <returns>运行结果。</returns>
        protected override AtomStatus DoRun()
        {
            
            base.DoRun();

            var setting = Setting as AtomSetFixtureSetting;

            // get input
            ICogImage cogImage = setting.GetReferencedData(setting.Image);
            if (cogImage == null)
            {
                // Error_0x0046000B	The image is null
                SetErrorInfo("0x0046000B");
                return AtomStatus.Failed;
            }

            // Only 8-bit greyscale images are accepted; any other image type stops the run with
            // its own error code.
            if (!(cogImage is CogImage8Grey))
            {
                SetErrorInfo("0x00460008");
                return AtomStatus.Failed;
            }

            // RunCalibration and the later steps receive the clone, not the image object returned
            // by the reference.
            cogImage = CogImageHelper.CloneImage(cogImage);
            RunCalibration(cogImage);

            // A false result from the package ends the run as failed before any output is written.
            if (!setting.FeatureGrabbingPackge.RunPackge())
            {                        
                SetErrorInfo("0x00410600");
                return AtomStatus.Failed;
            }

            // Takes the first inner atom of the result step, reads its Result value and copies it
            // under the same name into the output declared in SetDefaultOutputItems.
            var resultAtom = setting.ResultStep.InnerAtomsList.FirstOrDefault() as InnerAtom_SetFixtureResult;

            ChangeOutputValueByName(SegResult, resultAtom.OutputItems.GetValueByName(SegResult));

            // done
            return AtomStatus.Successful;
        }

        public override IAtom Clone()
        {
            AtomSetFixture clone = new AtomSetFixture();
            DoClone(clone);

            return clone;
        }

        public override bool Validate()
        {
            bool result = base.Validate();

            // Adds a build message when no image reference is configured, while keeping any
            // failure already reported by the base validation.
            if (!_setting.ContainsReference(_setting.Image))
            {
                Translate("ImageNotConfig");
                AppendBuildMessage("0x00460009");

                result = false;
            }

            return result;
        }
        #endregion

    }
    
}
