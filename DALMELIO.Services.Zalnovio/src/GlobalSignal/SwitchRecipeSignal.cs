/*
 * Carries a recipe template id and instance, and on construction records the ids of the
 * group-module atoms whose selected recipe points into that template. Each FinishSwitch call
 * removes one id, and Triggered is raised once no ids are left. Errors met during the switch are
 * gathered with AddError and read with GetErrors.
 */
namespace DALMELIO.Services.Zalnovio.GlobalSignal
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DALMELIO.Core;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.GlobalSignal;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;

    public class SwitchRecipeSignal : IGlobalSignal
    {
        /// <summary>
        /// Raised by FinishSwitch with null event arguments.
        /// </summary>
        public event EventHandler Triggered;
        /// <summary>
        /// 获取配方模板ID
        /// </summary>
        public string TemplateID { get; }

        /// <summary>
        /// 获取当前配方实例ID
        /// </summary>
        public string InstanceID { get; }

        /// <summary>
        /// 获取当前配方实例索引
        /// </summary>
        public int InstanceIndex { get; }

        /// <summary>
        /// 错误列表
        /// </summary>
        private List<string> _errors = new List<string>();
        /// <summary>
        /// 动态基本模块原子模块IDlist
        /// </summary>
        private List<string> _groupModuleId = new List<string>();
        /// <summary>
        /// 多线程锁
        /// </summary>
        private object _locker = new object();
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="templateID"></param>
        /// <param name="instanceID"></param>
        /// <param name="instanceIndex"></param>
        public SwitchRecipeSignal(string templateID, string instanceID, int instanceIndex)
        {
            this.TemplateID = templateID;
            this.InstanceID = instanceID;
            this.InstanceIndex = instanceIndex;
            // This must run after TemplateID is set, because the lookup matches atoms against that
            // template.
            this.GetDynamicGroupModuleIds();
        }

        /// <summary>
        /// 完成配方切换
        /// </summary>
        /// <param name="atomId"></param>
        public void FinishSwitch(string atomId)
        {
            lock (_locker)
            {
                // Removing an id that is not in the list changes nothing, but the emptiness check
                // still runs.
                _groupModuleId.Remove(atomId);
                // Example: ids [A, B]; FinishSwitch("A") leaves [B] and raises nothing, and
                // FinishSwitch("B") empties the list and raises Triggered. Every later call also
                // raises it, as does the first call when no atom matched at construction.
                if (!_groupModuleId.Any())
                {
                    // Handlers run while _locker is held, so another FinishSwitch call waits until
                    // they return.
                    Triggered?.Invoke(this, null);
                }
            } 
        }

        /// <summary>
        /// 收集切换配方时产生的错误
        /// </summary>
        /// <param name="error"></param>
        public void AddError(string error)
        {
            // Adds without taking _locker.
            this._errors.Add(error);
        }

        /// <summary>
        /// 获取切换配方时产生的错误
        /// </summary>
        /// <returns></returns>
        public List<string> GetErrors()
        {
            // Returns the live list, so later AddError calls show up in it.
            return this._errors;
        }

        /// <summary>
        /// 触发信号
        /// </summary>
        /// <returns></returns>
        public bool Trigger()
        {
            // Always true; GlobalSignalService.Trigger treats this as success and then disposes
            // the objects stored for the template.
            return true;
        }

        /// <summary>
        /// 获取选用了当前配方模板的动态组模块ID
        /// </summary>
        private void GetDynamicGroupModuleIds()
        {
            var dyAtoms = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.MainPage.Atoms.Where(a => a is AtomGroupModule);
            if(dyAtoms != null)
            {
                var service = ServiceManager.Instance.GetService<IRecipeService>();
                foreach (IAtom currAtom in dyAtoms)
                {
                    AtomSettingGroupModule setting = currAtom.Setting as AtomSettingGroupModule;
                    // The template lookup does not depend on the atom, so every pass through the
                    // loop gets the same result.
                    var template = service.Templates.FirstOrDefault(t => t.Id == TemplateID);
                    var sourceId = setting.GetReference(setting.SelectedRecipe);
                    // An atom is recorded when the reference of its selected recipe equals the Id
                    // of an item in this template; with no matching template nothing is recorded.
                    if (template is not null && template.Items.Any(i => i.Id == sourceId))
                    {
                        lock (_locker)
                        {
                            // The Contains check keeps each atom id in the list once.
                            if (!this._groupModuleId.Contains(currAtom.Id))
                            {
                                this._groupModuleId.Add(currAtom.Id);
                            }
                        }
                    }
                }
            }
        }
    }
}
