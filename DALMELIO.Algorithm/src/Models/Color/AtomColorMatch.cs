/*
 * Runs colour matching on one image. It checks that the referenced input is a 24-bit colour image,
 * sends the channel weights from its settings to a ColorMatchTool and picks a circle,
 * rotated-rectangle or whole-image region. It then publishes the matched region name, the scores
 * and the RGB/HSI values as output items. The settings object owns the list of named colour
 * regions; this class mirrors each add, remove and rename into the tool, and Load rebuilds the
 * tool's regions from the settings. ExtractImage samples one region, re-adds it to the tool and
 * copies its result and a hex colour back into the caller's parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.Color.ColorMatch;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;

namespace DALMELIO.Algorithm.Models.Color
{
    /// <summary>
    /// 颜色匹配
    /// </summary>
    public class AtomColorMatch : AtomAlgoSpecBase
    {
        /// <summary>
        /// Same object as Setting, because CreateSetting assigns both, so reading through either
        /// gives the same values.
        /// </summary>
        private AtomColorMatchSetting _setting;

        /// <summary>
        /// 的结果
        /// </summary>
        private ColorMatchResult _result;

        /// <summary>
        /// Region list last read back from the tool by ExtractImage, with IDs already re-stamped
        /// from the settings by name.
        /// </summary>
        private IList<ColorMatchRegionParameter> _regionParasInALTool;

        /// <summary>
        /// 错误信息
        /// </summary>
        private string _errMsg;

        #region 输出项名称
        /// <summary>
        /// 区域名称
        /// </summary>
        private const string SegRegionName = "RegionName";

        /// <summary>
        /// 分数
        /// </summary>
        private const string SegScore = nameof(ColorMatchResult.Score);

        /// <summary>
        /// SEG置信度得分
        /// </summary>
        private const string SegConfidenceScore = nameof(ColorMatchResult.ConfidenceScore);

        private const string SegRGB = "RGB";

        private const string SegHSI = "HSI";

        #endregion

        #region 输出项显示名称
        /// <summary>
        /// 区域名称显示名称
        /// </summary>
        private const string SegRegionNameDisplayName = "Region Name";

        /// <summary>
        /// 分数显示名称
        /// </summary>
        private const string SegScoreDisplayName = "Score";

        /// <summary>
        /// SEG置信度分数显示名称
        /// </summary>
        private const string SegConfidenceScoreDisplayName = "Confidence Score";

        private const string SegRGBDisplayName = "RGB";

        private const string SegHSIDisplayName = "HSI";
        #endregion

        #region 属性  
        public AtomColorMatchSetting Setting
        {
            get => base.Setting as AtomColorMatchSetting;
            set => base.Setting = value;
        }

        protected ColorMatchTool ALTool => base.ALTool as ColorMatchTool;

        /// <summary>
        /// Assigning a value that is not a ColorMatchResult stores null, because of the as cast.
        /// </summary>
        public override VPToolResultBase Result { get => _result; protected set => _result = value as ColorMatchResult; }
        #endregion

        #region 操作符运行结果配置项
        /// <summary>
        /// Names reuse the output-item constants, so these entries line up with the Score and
        /// ConfidenceScore items written in DoRun.
        /// </summary>
        public override List<OperatorRunResultItemInput>? OperatorRunResuItConfigs { get; } = new List<OperatorRunResultItemInput>()
        {
            new OperatorRunResultItemInput (SegScore,0,999,false,true),
            new OperatorRunResultItemInput (SegConfidenceScore,0,999,false,true),

        };
        #endregion

        /// <summary>
        /// 设置默认输出项
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            // These names and types must match what DoRun writes: RegionName is a string, Score
            // and ConfidenceScore are floats, and RGB and HSI are three-element float lists.
            AddOutputItem(SegRegionName, true, typeof(string), SegRegionNameDisplayName);
            AddOutputItem(SegScore, true, typeof(float), SegScoreDisplayName);
            AddOutputItem(SegConfidenceScore, true, typeof(float), SegConfidenceScoreDisplayName, false);
            AddOutputItem(SegRGB, true, typeof(List<float>), SegRGBDisplayName, false);
            AddOutputItem(SegHSI, true, typeof(List<float>), SegHSIDisplayName, false);
            InitOperatorRunResultConfigItems();
        }

        /// <summary>
        /// 做运行
        /// </summary>
        /// <returns>AtomStatus</returns>
        protected override AtomStatus DoRun()
        {
            // The base result is kept and returned only if extraction succeeds; every error path
            // below returns Error instead.
            AtomStatus res = base.DoRun();
            var inputImg = _setting.GetReferencedData<IVPImage>(_setting.InputImage); //获取输入图像
            // Stored before the null and type checks, so CreateResultRecord shows whatever was
            // referenced on the last run, including an image that failed those checks.
            LastInputImage = inputImg;
            if (inputImg == null)
            {
                SetErrorInfo("0x00450003", string.Empty);
                return AtomStatus.Error;
            }
            // Only VPImage24Color input is accepted; any other image type fails with its own code,
            // separate from the null case.
            if (!(inputImg is VPImage24Color))
            {
                SetErrorInfo("0x00450103", string.Empty);
                return AtomStatus.Error;
            }
            ALTool.SetDistanceWeight(_setting.ColorMode, (Single)_setting.R, (Single)_setting.G, (Single)_setting.B, (Single)_setting.H, (Single)_setting.S, (Single)_setting.I, out _errMsg);
            // Circle uses the ROI as a VPCircle and All passes null for the whole image. Every
            // other MatchRegion value treats the ROI as a VPRectAffine, and if ToGeometry returns
            // another shape the as cast yields null.
            VPGeometry? roi;
            if (Setting.ROISetting.MatchRegion == MatchRegion.Circle)
            {
                roi = Setting.ROISetting.ROI.ToGeometry() as VPCircle;
            }
            else if (Setting.ROISetting.MatchRegion == MatchRegion.All)
            {
                roi = null;
            }
            else
            {
                roi = Setting.ROISetting.ROI.ToGeometry() as VPRectAffine;
            }

            // Elapsed milliseconds cover only the Extract call and are written to SegInnerTimeUsed
            // on both the failure and the success path.
            var time = DateTime.Now;//运算时间
            if (!ALTool.Extract(inputImg, roi, out ColorMatchResult resTmp, out string errCode))
            {
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - time).TotalMilliseconds);
                SetErrorInfo(errCode);
                return AtomStatus.Error;
            }
            CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - time).TotalMilliseconds);
            // The tool reports internal region names such as Color_2; these are replaced with
            // display names on the overall result and on each per-region result before anything is
            // published.
            resTmp.ColorName = Setting.GetRegionParamDisplayName(resTmp.ColorName);
            resTmp.RegionResults.ForEach(p => p.Name = Setting.GetRegionParamDisplayName(p.Name));
            _result = resTmp;
            OutputItems.SetValueByName(SegRegionName, _result.ColorName);
            OutputItems.SetValueByName(SegScore, _result.Score);
            OutputItems.SetValueByName(SegConfidenceScore, _result.ConfidenceScore);
            // Channels are listed as RGB2, RGB1, RGB0, the same order ExtractImage uses for the
            // hex colour; HSI keeps index order 0, 1, 2.
            OutputItems.SetValueByName(SegRGB, new List<float> { _result.RGB2, _result.RGB1, _result.RGB0 });
            OutputItems.SetValueByName(SegHSI, new List<float> { _result.HSI0, _result.HSI1, _result.HSI2 });
            return res;
        }

        /// <summary>
        /// 克隆并返回克隆对象
        /// </summary> 
        public override IAtom Clone()
        {
            // Serialize is called before DoClone fills the fresh instance.
            Serialize();
            AtomColorMatch atom = new AtomColorMatch();
            DoClone(atom);
            return atom;
        }

        /// <summary>
        /// 创建当前的记录
        /// </summary>
        public override VPRecord CreateCurrentRecord()
        {
            // Unlike CreateResultRecord, this re-reads the currently referenced image rather than
            // the one captured by the last run, and always adds the configured ROI.
            IVPImage inputImg = _setting.GetReferencedData<IVPImage>(Setting.InputImage);
            VPRecord record = new VPRecord { Name = CURRENT_RECORD_NAME };
            record.SetImage(inputImg);
            record.AddROI(new List<RefGeometryBase> { _setting.ROISetting.ROI });
            return record;
        }

        /// <summary>
        /// 创建结果记录
        /// </summary>
        public override VPRecord CreateResultRecord()
        {
            IVPImage? inputImg = LastInputImage;
            VPRecord record = new VPRecord { Name = RESULT_RECORD_NAME };
            record.SetImage(inputImg);
            //如果显示区域
            if (_setting.ShowSearchRegion && _setting.ROISetting.ROI != null)
            {//绘制ROI
                record.AddResultGraphic(new List<VPGeometry> { _setting.ROISetting.ROI.ToGeometry() });
            }
            return record;
        }

        /// <summary>
        /// 的区域参数
        /// </summary>
        internal VPRecord CreateRegionParaCurrentRecord(AtomColorMatchParameter regionPara)
        {
            // Same as CreateCurrentRecord, but it shows the given region parameter's own ROI
            // instead of the search ROI.
            IVPImage inputImg = _setting.GetReferencedData<IVPImage>(Setting.InputImage);
            VPRecord record = new VPRecord { Name = CURRENT_RECORD_NAME };
            record.SetImage(inputImg);
            record.AddROI(new List<RefGeometryBase> { regionPara.ROISetting.ROI });
            return record;
        }
        /// <summary>
        /// 创建设置
        /// </summary>
        protected override void CreateSetting()
        {
            _setting = new AtomColorMatchSetting(this);
            Setting = _setting;
        }

        /// <summary>
        /// 创建ALTool
        /// </summary>
        /// <returns>IALTool</returns>
        protected override IALTool CreateTool()
        {
            return new ColorMatchTool();
        }

        /// <summary>
        /// 更新输入图像
        /// </summary>
        /// <param name="errorMessage">错误消息</param>
        /// <returns>true if success</returns>
        public bool UpdateInputImage(out string errorMessage)
        {
            // Fails with the message InputImageIsNull when nothing is referenced; otherwise it
            // returns the tool's own result and message.
            IVPImage? localImg = _setting.GetReferencedData<IVPImage>(Setting.InputImage);
            if (localImg == null)
            {
                errorMessage = "InputImageIsNull";
                return false;
            }
            return ALTool.UpdateImage(localImg, out errorMessage);
        }
        /// <summary>
        /// 移除区域参数
        /// </summary>
        /// <param name="regionName">区域名称</param>
        /// <returns>bool</returns>
        public bool RemoveRegionParameter(string regionName)
        {
            // Removal is by index in the tool's list, so the name is looked up there first. Only
            // the first region with that name is removed, and false is returned without a log
            // entry when the name is not found.
            if (!ALTool.GetAllRegionParams(out IList<ColorMatchRegionParameter> allParams, out string err))
            {
                RunningLog.WriteError(VPModule.Algorithm, Name, DisplayName, "0x00450006", err);
                return false;
            }
            for (int i = 0; i < allParams.Count; i++)
            {
                if (allParams[i].Name == regionName)
                {
                    return ALTool.RemoveRegionParameter(i, out err);
                }
            }
            return false;
        }

        /// <summary>
        /// 添加区域参数
        /// </summary> 
        /// <param name="regionName">区域名称</param>
        /// <param name="param">参数</param>
        /// <returns>bool</returns>
        public bool AddRegionParameter(string regionName, ColorMatchRegionParameter param)
        {
            // Failures are logged with the tool's message and reported as false.
            if (!ALTool.AddRegionParameter(regionName, param, out string err))
            {
                RunningLog.WriteError(VPModule.Algorithm, Name, DisplayName, "0x00450007", err);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 装载
        /// </summary>
        public void Load()
        {
            // With no regions in the settings nothing is sent, so the tool keeps whatever regions
            // it had. Otherwise weights are set first and the tool's regions are rebuilt from
            // every RegionParameter in settings order.
            if (_setting.Parameters.Any())
            {
                ALTool.SetDistanceWeight(_setting.ColorMode, (Single)_setting.R, (Single)_setting.G, (Single)_setting.B, (Single)_setting.H, (Single)_setting.S, (Single)_setting.I, out _errMsg);
                if (!ALTool.InitializeExtractRegions(_setting.Parameters.Select(p => p.RegionParameter).ToList(), out _errMsg))
                {
                    RunningLog.WriteError(VPModule.Algorithm, Name, DisplayName, "0x00450008", _errMsg);
                }
            }
        }

        /// <summary>
        /// 的验证
        /// </summary>
        public override bool Validate()
        {
            var res = base.Validate();
            // Fails when there are no regions or when none is marked Used; the ROI check still
            // runs afterwards, so both build messages can be reported together.
            if (Setting.Parameters.Count < 1 || !Setting.Parameters.Any(p => p.RegionParameter.Used == true))
            {
                res = false;
                AppendBuildMessage("0x00450025", String.Empty, InfoType.ERROR);
            }
            if (!Setting.ROISetting.IsValid())
            {
                AppendBuildMessage("0x00450026", String.Empty, InfoType.ERROR);
                res = false;
            }
            return res;
        }

        /// <summary>
        /// 检查INPUT图像类型
        /// </summary>
        /// <param name="errorCode">错误代码</param>
        /// <returns>bool</returns>
        public bool CheckInputImageType(out string errorCode)
        {
            // Mirrors the checks at the start of DoRun with the same codes; on success errorCode
            // is empty.
            IVPImage? localImg = _setting.GetReferencedData<IVPImage>(Setting.InputImage);
            if (localImg == null)
            {
                errorCode = "0x00450003";
                return false;
            }
            else
            {
                if (!(localImg is VPImage24Color))
                {
                    errorCode = "0x00450103";
                    return false;
                }
                errorCode = String.Empty;
                return true;
            }
        }

        /// <summary>
        /// 更新区域名称
        /// </summary>
        /// <param name="oldName">老名字</param>
        /// <param name="param">参数</param>
        public void UpdateRegionName(string oldName, ColorMatchRegionParameter param)
        {
            // Only the tool is told about the rename; the settings list is not changed here.
            ALTool.UpdateRegionName(oldName, param);
        }

        /// <summary>
        /// 允许区域
        /// </summary>
        /// <param name="param">参数</param>
        internal void EnableRegion(ColorMatchRegionParameter param)
        {
            // Rebuilds all tool regions from the settings; the parameter itself is not read.
            Load();
        }

        /// <summary>
        /// 提取图像
        /// </summary>
        /// <param name="item">的项目</param>
        internal void ExtractImage(ref ColorMatchRegionParameter item)
        {
            // Returns silently when the tool cannot take the current input image, leaving item
            // untouched.
            if (!UpdateInputImage(out string errorMessage))
            {
                return;
            }
            if (!ALTool.SetDistanceWeight(_setting.ColorMode, (Single)_setting.R, (Single)_setting.G, (Single)_setting.B, (Single)_setting.H, (Single)_setting.S, (Single)_setting.I, out _errMsg))
            {
                RunningLog.WriteError(VPModule.Algorithm, Name, DisplayName, "0x00450009", errorMessage);
            }
            string paraName = item.Name;
            //确认结果中ID更改成原来的ID
            if (ALTool.GetAllRegionParams(out var regionParams, out errorMessage))
            {
                regionParams.Foreach(p =>
                {
                    // Looks up the parameter with the same name as each region returned from the
                    // tool, so every region keeps its own ID.
                    var para = Setting.Parameters.FirstOrDefault(x => x.RegionParameter.Name == p.Name);
                    if (para != null)
                    {
                        //确保区域信息里的ID一致，以防出现区域重复添加的问题出现
                        p.ChangeID(para.ID);
                    }
                });
                _regionParasInALTool = regionParams;
                int al_indx = _regionParasInALTool.FindIndex(predicate => predicate.Name == paraName);
                if (al_indx >= 0)
                {
                    ALTool.RemoveRegionParameter(al_indx, out errorMessage);
                }
            }
            //获取结果
            try
            {
                // After the re-add, the tool's list is read again and re-stamped the same way; the
                // entry named like item supplies the RegionResult copied back into it.
                if (ALTool.AddRegionParameter(item.Name, item, out errorMessage) && ALTool.GetAllRegionParams(out var paras, out errorMessage))
                {
                    paras.Foreach(p =>
                    {
                        var para = Setting.Parameters.FirstOrDefault(x => x.RegionParameter.Name == p.Name);
                        if (para != null)
                        {
                            //确保区域信息里的ID一致，以防出现区域重复添加的问题出现
                            p.ChangeID(para.ID);
                        }
                    });
                    _regionParasInALTool = paras;
                    var al_para = _regionParasInALTool.FirstOrDefault(predicate => predicate.Name == paraName);
                    if (al_para != null)
                    {
                        item.RegionResult = al_para.RegionResult;
                        // Alpha FF is followed by two-digit uppercase hex for each channel, each
                        // float truncated to int. For example, RGB2 255.7, RGB1 16 and RGB0 5
                        // become FF, 10 and 05, giving #FFFF1005.
                        item.Color = $"#FF{((int)al_para.RegionResult.RGB2).ToString("X").PadLeft(2, '0')}{((int)al_para.RegionResult.RGB1).ToString("X").PadLeft(2, '0')}{((int)al_para.RegionResult.RGB0).ToString("X").PadLeft(2, '0')}";

                    }
                }
                else
                {
                    RunningLog.WriteError(VPModule.Algorithm, Name, DisplayName, "0x0045000A", errorMessage);
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.Algorithm, Name, DisplayName, "0x0045000B", ex.ToString());
            }
        }
    }
}
