/*
 * After a step updates its common result status, this sends the step's elapsed time to a
 * timing-analysis service under its display name. The service is fetched from the service manager
 * on first use and cached, so later submissions from the same instance reuse it.
 */
using System;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base;
using DALMELIO.Core;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    /// <summary>
    /// 耗时计算的基类的
    /// </summary>
    public abstract class AtomTimeConsumingBase : AtomBase, ITimeConsuming
    {
        protected override void UpdateCommonResultStatus(bool runResult, DateTime startTime, DateTime endTime)
        {
            base.UpdateCommonResultStatus(runResult, startTime, endTime);
            // The base update runs first; the time is then read from the common result items by
            // name.
            if (CTAnalysisService.Valid)
            {
                var value = CommonResultItems.GetValueByName(SegTimeUsed);
                // Only a double is submitted; a missing or differently typed value is skipped.
                if (value is double)
                {
                    SubmitTimeUsed(DisplayName, (double)value);
                }
            }
        }

        /// <summary>
        /// 计量当前的CT分析的服务
        /// </summary>
        private ICTAnalysisService _analysisService;

        /// <summary>
        ///  CT分析的服务
        /// </summary>
        private ICTAnalysisService CTAnalysisService
        {
            get
            {
                if (_analysisService == null)
                {
                    _analysisService = ServiceManager.Instance.GetService<ICTAnalysisService>();
                }
                return _analysisService;
            }
        }

        /// <summary>
        /// 提交分析的时间
        /// </summary>
        public void SubmitTimeUsed(string name, double timeUsed)
        {
            CTAnalysisService.Add(name, timeUsed);
        }

    }
}
