/*
 * Keeps a list of build messages, each tied to an atom, and passes on every change the list
 * reports. The NotificationList is built with OnInfosChanged as its callback, and that callback
 * raises InfosChanged with this service as the sender. Add wraps an atom, a message type and text
 * into one entry. Remove drops every entry whose source atom has a matching Id. Reset empties the
 * whole list.
 */
using System.Linq;

using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Interfaces;

namespace DALMELIO.Services.Zalnovio
{
    /// <summary>
    /// 构建结果管理的服务
    /// </summary>
    public class BuildResultService : IBuildResultService, IResetService
    {
        #region 字段

        /// <summary>
        /// 已构建信息列表
        /// </summary>
        private NotificationList<BuildInfo<IAtom>> _infos;

        #endregion

        #region 构造方法

        /// <summary>
        /// 构造方法
        /// 
        /// </summary>
        public BuildResultService()
        {
            // Passing OnInfosChanged here is the only link between list changes and the public
            // InfosChanged event.
            this._infos = new NotificationList<BuildInfo<IAtom>>(OnInfosChanged);
        }

        #endregion

        #region 事件

        /// <summary>
        /// 构建信息列表发送变化
        /// </summary>
        public event CollectionChangedEventHandler<BuildInfo<IAtom>> InfosChanged;

        #endregion

        #region 属性

        /// <summary>
        /// 已构建信息列表
        /// </summary>
        public IReadableList<BuildInfo<IAtom>> Infos => _infos;

        #endregion

        #region 方法

        /// <summary>
        /// 构建信息列表发送了变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnInfosChanged(object sender, CollectionChangedArgs<BuildInfo<IAtom>> e)
        {
            // The sender is swapped for this service, so subscribers see the service as the source
            // rather than the internal list.
            InfosChanged?.Invoke(this, e);
        }

        /// <summary>
        /// 添加新的构建信息
        /// </summary>
        /// <param name="atom"></param>
        /// <param name="infoType"></param>
        /// <param name="info"></param>
        public void Add(IAtom atom, InfoType infoType, string info)
        {
            var buildInfo = new BuildInfo<IAtom>(atom, infoType, info);
            _infos.Add(buildInfo);
        }

        /// <summary>
        /// 移除指定算子的构建信息
        /// </summary>
        /// <param name="atom"></param>
        public void Remove(IAtom atom)
        {
            // Matching is by Id, not by reference, so entries from a different IAtom instance with
            // the same Id are removed too. ToList takes a snapshot first, because Infos is the
            // same list that is then changed inside the loop.
            var removedBuildInfos = Infos.Where(x => x.Source.Id == atom.Id).ToList();
            foreach (var removedBuildInfo in removedBuildInfos)
            {
                _infos.Remove(removedBuildInfo);
            }
        }

        /// <summary>
        /// 清楚构建信息
        /// </summary>
        public void Reset()
        {
            _infos.Clear();
        }

        #endregion
    }
}
