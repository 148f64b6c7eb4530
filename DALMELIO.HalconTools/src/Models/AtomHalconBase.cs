using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Services.Zalnovio.Procedure;
using HalconDotNet;
namespace DALMELIO.HalconTools.Models
{
    // ✅ Halcon原子抽象基类
    public abstract class AtomHalconBase : AtomBase
    {
        // 必须实现：输出输入处理部分的结果记录
        public abstract IHalconRecord CreateCurrentRecord();

        // 必须实现：输出程序执行后的结果记录
        public abstract IHalconRecord CreateResultRecord();
    }
}
