/*
 * Holds the settings for an ascending sort of a collection, which needs only the inherited input
 * reference. Cloning copies the settings through an XML round trip and then gives the copy its own
 * cloned input reference item.
 */
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

    /// <summary>
    /// 升序参数信息类
    /// </summary>
    public class AscendingOrderParameter : CollectiveOperationInputParameter
    {
        /// <summary>
        /// 升序参数信息构造函数
        /// </summary>
        /// <param name="atomSetting">原子设置</param>
        /// <param name="owner">操作项</param>
        public AscendingOrderParameter(AtomCollectionToolSetting atomSetting, ICollectiveOperationItem owner) : base(atomSetting, owner)
        {
        }

        public override ICollectiveOperationParameter CloneParammeter()
        {
            AscendingOrderParameter addToEndParameter = new AscendingOrderParameter(this.AtomSetting, this.Owner);
            var addToEndParameterXml = this.Serialize();
            // After the round trip the copy holds the same settings, but its Input still describes
            // the same reference item as this instance.
            addToEndParameter.Deserialize(addToEndParameterXml);
            RefItemBase refInput = AtomSetting.CloneRefItem(this.Input.RefItem, true);
            // Replacing Input with a wrapper around a cloned reference item keeps the two
            // instances from sharing one reference item.
            addToEndParameter.Input = new RefParameterItem<string>(AtomSetting, refInput);
            return addToEndParameter;
        }
    }
}
