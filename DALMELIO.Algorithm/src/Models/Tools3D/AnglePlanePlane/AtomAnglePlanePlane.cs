/*
 * Measures the angle between two referenced 3D planes on a range image and publishes it in degrees
 * and in radians. CreateSetting builds the typed setting that holds the image and the two plane
 * references. DoRun reads those references and rejects a missing or non-range image or a missing
 * plane. It then times one call to the angle tool and either records the tool's error or writes
 * both outputs. The setting serializes the two plane references as child elements, and
 * DoDeserialize reads them back under the same names.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.AnglePlanePlane;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models.Tools3D.AnglePlanePlane
{
    /// <summary>
    /// Inspection step reporting the angle between two referenced planes, in degrees and in
    /// radians.
    /// </summary>
    public class AtomAnglePlanePlane : AtomAlgoTool3DWithSpecBase
    {
        // 输出名字
        const string SegOutputAngleDegree = "AngleDegree";
        const string SegOutputAngleRadian = "AngleRadian";

        // 配置
        private AtomSettingAnglePlanePlane _setting;

        // 算法
        AnglePlanePlaneTool ppAngleTool;

        // 获取最后的结果
        public PellaZa.PlanePlaneIntersection_Result LastResult { get; private set; }

        /// <summary>
        /// Names must match the outputs added in SetDefaultOutputItems.
        /// </summary>
        public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } = new List<OperatorRunResultItemInput>()
        {
            new OperatorRunResultItemInput(SegOutputAngleDegree, 0, 999, false, true),
            new OperatorRunResultItemInput(SegOutputAngleRadian, 0, 999, false, true),
        };

        public AtomAnglePlanePlane()
        {
            // A single tool instance is created here and reused by every run. Clone builds its
            // copy through this constructor, so each copy gets its own tool.
            ppAngleTool = new AnglePlanePlaneTool();
        }

        public override IAtom Clone()
        {
            var dst = new AtomAnglePlanePlane();
            // The copy starts from the constructor and then goes through DoClone.
            DoClone(dst);
            return dst;
        }

        /// <summary>
        /// No plane checks are made here, so an unset plane reference only shows up as a run-time
        /// error in DoRun.
        /// </summary>
        public override bool Validate()
        {
            // 先进行通用检查

            return base.Validate();
        }

        protected override void CreateSetting()
        {
            // Setting and _setting point to the same object; _setting gives typed access to the
            // plane references DoRun needs.
            Setting = _setting = new AtomSettingAnglePlanePlane(this);
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();

            // 添加默认的输出项目
            this.AddOutputItem(SegOutputAngleDegree, false, typeof(double));
            this.AddOutputItem(SegOutputAngleRadian, false, typeof(double));

            //2024/7/11 新增绿灯判定初始化
            InitOperatorRunResultConfigItems();
        }

        /// <summary>
        /// Requires a VPImage16Range input and both plane references; the image is handed to the
        /// tool alongside the planes.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            base.DoRun();
            // 1. 取输入图像
            var inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            // This is assigned before the null check, so a run with no image also clears the
            // previous input image.
            LastInputImage = inputImage;
            if (inputImage == null)
            {
                // The same code is used below for a non-range image, so the code alone does not
                // tell these two failures apart.
                SetErrorInfo("0x00430080", "");
                return AtomStatus.Error;
            }

            // 2. 取配置输入 --> VPPlane3D
            if (inputImage is VPImage16Range)
            {
                // 获取平面
                VPPlane3D plane1 = _setting.GetReferencedData(_setting.InputPlaneA) as VPPlane3D;
                VPPlane3D plane2 = _setting.GetReferencedData(_setting.InputPlaneB) as VPPlane3D;
                // Plane A is checked first, so when both are missing only Plane1 is reported.
                if (plane1 == null)
                {
                    SetErrorInfo("0x004300F1", " : Plane1");
                    return AtomStatus.Error;
                }
                else if (plane2 == null)
                {
                    SetErrorInfo("0x004300F1", " : Plane2");
                    return AtomStatus.Error;
                }

                // 3. 调用算法工具处理
                var t1 = DateTime.Now;
                // This initial value is always replaced, because the tool returns res through an
                // out parameter.
                PellaZa.PlanePlaneIntersection_Result res = new PellaZa.PlanePlaneIntersection_Result();
                string errorInfo = null;
                ppAngleTool.DoAnglePlanePlane(inputImage as VPImage, plane1, plane2, out res, out errorInfo);
                // The time is stored before the error check, so a failed tool call still reports
                // its duration.
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - t1).TotalMilliseconds);

                // A tool error is recorded and the run stops with Error.
                if (!string.IsNullOrWhiteSpace(errorInfo))
                {
                    // Null, empty or whitespace-only text counts as success, so only real error
                    // text stops the run.
                    SetErrorInfo(errorInfo);
                    return AtomStatus.Error;
                }

                // 4. 更新输出结果
                LastResult = res;
                // LastResult and both outputs change only on success; this method leaves them as
                // they were on any error path.
                ChangeOutputValueByName(SegOutputAngleDegree, LastResult.angle);
                // The tool reports degrees; radians are derived, e.g. 90° gives π/2 ≈ 1.5708.
                ChangeOutputValueByName(SegOutputAngleRadian, LastResult.angle * Math.PI / 180);

                return AtomStatus.Success;
            }
            else
            {
                SetErrorInfo("0x00430080", "");
                return AtomStatus.Error;
            }
        }

        public override VPRecord CreateCurrentRecord()
        {
            // No type check is made here, unlike CreateResultRecord, so any IVPImage, or null, is
            // passed to SetImage.
            var inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            var currRecord = new VPRecord()
            {
                Name = CURRENT_RECORD_NAME
            };

            currRecord.SetImage(inputImage);

            return currRecord;
        }

        public override VPRecord CreateResultRecord()
        {
            var result_record = new VPRecord()
            {
                Name = RESULT_RECORD_NAME,
            };

            // Only a concrete VPImage is attached; otherwise the result record has a name and no
            // image.
            var inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage) as VPImage;
            if (inputImage != null)
            {
                result_record.SetImage(inputImage);
            }

            return result_record;
        }

        protected override IALTool CreateTool()
        {
            // Returns null because the angle is computed through ppAngleTool, not through a
            // generic tool.
            return null;
        }
    }

    /// <summary>
    /// AnglePlanePlane模块配置
    /// </summary>
    public class AtomSettingAnglePlanePlane : AtomAlgoSettingSpecBase
    {
        public AtomSettingAnglePlanePlane(IAtom atom) : base(atom)
        {
            // Both references exist from construction, so DoSerialize can call Serialize on them
            // before any XML has been read.
            InputPlaneA = CreateRefItem(typeof(VPPlane3D));
            InputPlaneB = CreateRefItem(typeof(VPPlane3D));
        }

        /// <summary>
        /// 输入的平面3D
        /// </summary>
        public RefItemBase InputPlaneA { get; set; }
        public RefItemBase InputPlaneB { get; set; }

        /// <summary>
        /// Element names InpPlaneA and InpPlaneB differ from the property names and must stay in
        /// step with DoSerialize.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);

            // 解析输入的平面3D
            InputPlaneA = CreateRefItem(ele.Element("InpPlaneA").Element("RefItem"));
            // Both elements and their RefItem children must be present, because a missing one
            // makes the chained Element call throw.
            InputPlaneB = CreateRefItem(ele.Element("InpPlaneB").Element("RefItem"));
        }

        protected override XElement DoSerialize()
        {
            var eleRoot = base.DoSerialize();

            // 输入的平面3D
            eleRoot.Add(new XElement("InpPlaneA", this.InputPlaneA.Serialize()));
            // These element names must stay the same as the ones DoDeserialize reads, or saved
            // settings will not load back.
            eleRoot.Add(new XElement("InpPlaneB", this.InputPlaneB.Serialize()));

            return eleRoot;
        }
    }
}
