using System.Xml.Linq;

using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio
{
    /// <summary>
    /// 人机界面工具基类
    /// </summary>
    public class HMIToolBase : IHMITool
    {
        #region Properties

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 标识
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 显示单元
        /// </summary>
        public virtual IDisplayCell DisplayCell { get; protected set; }

        /// <summary>
        /// 输入设置
        /// </summary>
        public virtual IHMIInputSetting InputSetting { get; protected set; }

        /// <summary>
        /// 键值
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 设计窗口工具类型信息
        /// </summary>
        public ToolInfo ToolInfo { get; set; }
        #endregion
        #region Constructors

        /// <summary>
        /// 构造方法
        /// </summary>
        public HMIToolBase()
        {
            // This constructor assigns the Id; the positional one chains to it.
            Id = IDGenerator.Instance.Generator(IdType.HMI);
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public HMIToolBase(double left, double top) : this()
        {
            // This constructor does not create DisplayCell, so a subclass must override the
            // property and supply a value, or this line throws.
            DisplayCell.Left.Value = left;
            DisplayCell.Top.Value = top;
        }

        #endregion
        #region method



        /// <summary>
        /// 释放资源
        /// </summary>
        public virtual void Dispose()
        {

        }


        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public virtual XElement Save()
        {
            var ele = new XElement("Tool");
            ele.SetAttributeValue("Key", Key);
            //加入位置以及尺寸
            ele.Add(DisplayCell.Serialize());
            // Input settings are optional and left out of the element when absent, while
            // DisplayCell must always be set for Save to work.
            if (InputSetting != null)
            {
                ele.Add(InputSetting.Serialize());
            }

            return ele;
        }
        #endregion
    }
}
