/*
 * Actions an HMI button can run, each tagged with a TranslaterDescription key. No member has an
 * explicit value, so the numbers follow declaration order from ShowWindow = 0 to OpenPCIEWindow =
 * 12. Inserting a member in the middle shifts every later value.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    public enum Handler
    {
        /// <summary>
        /// 窗体显示/关闭开关
        /// </summary>
        [TranslaterDescription("HMI.Button.Handler.ShowWindow")]
        ShowWindow,

        /// <summary>
        /// 信号触发
        /// </summary>
        [TranslaterDescription("HMI.Button.Handler.TriggerSignal")]
        TriggerSignal,

        /// <summary>
        /// 变量值更新
        /// </summary>
        [TranslaterDescription("HMI.Button.Handler.ShowVariable")]
        ShowVariable,

        /// <summary>
        /// 设备对话
        /// </summary>
        [TranslaterDescription("HMI.Button.Handler.ShowDevice")]
        ShowDevice,

        /// <summary>
        /// 配方切换
        /// </summary>
        [TranslaterDescription("HMI.Button.Handler.ShowRecipe")]
        ShowRecipe,

        /// <summary>
        /// 保存Vps项目文件
        /// </summary>
        [TranslaterDescription("HMI.Button.Handler.SaveZalnovio")]
        SaveZalnovio,

        /// <summary>
        /// 设计器
        /// </summary>
        [TranslaterDescription("HMI.Button.Handler.Designer")]
        Designer,

        /// <summary>
        /// MPA
        /// </summary>
        [TranslaterDescription("HMI.Button.Handler.ShowMPA")]
        ShowMPA,

        /// <summary>
        /// OpenMockDevice takes value 8; from here on the attribute key is each member's only
        /// description.
        /// </summary>
        [TranslaterDescription("HMI.Button.Handler.OpenMockDevice")]
        OpenMockDevice,

        [TranslaterDescription("HMI.Button.Handler.OpenIO")]
        OpenIO,

        [TranslaterDescription("HMI.Button.Handler.OpenPLC")]
        OpenPLC,

        [TranslaterDescription("HMI.Button.Handler.CloseSolution")]
        CloseSolution,

        /// <summary>
        /// This is the last member, with value 12. A member appended after it gets 13 and leaves
        /// every existing value unchanged.
        /// </summary>
        [TranslaterDescription("HMI.Button.Handler.OpenPCIEWindow")]
        OpenPCIEWindow
    }
}
