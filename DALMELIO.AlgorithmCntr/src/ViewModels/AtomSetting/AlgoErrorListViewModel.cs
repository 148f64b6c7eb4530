/*
 * Mirrors build-result changes into an error list limited to atoms the algorithm-container flow
 * service can resolve. A double-click on an entry is forwarded as that entry's atom. Changes from
 * the build service are not applied inline: they are queued on the main dispatcher at background
 * priority. Removals are applied before additions, and OnInfoChanged is raised afterwards.
 */
using System;
using System.Linq;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.View;
using DALMELIO.Core;
using System.Windows.Threading;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.AlgorithmCntr.ViewModels.AtomSetting
{
    public class AlgoErrorListViewModel : ErrorListViewModel
    {
        /// <summary>
        /// 事件
        /// </summary>
        public event EventHandler OnInfoChanged;

        /// <summary>
        /// Raised with the atom of the double-clicked error entry, so a host can navigate to that
        /// atom.
        /// </summary>
        public event EventHandler<IAtom> MouseDoubleClicked;
        public AlgoErrorListViewModel(string name) : base(name)
        {
        }

        public override void BringIntoView(object obj)
        {
            MouseDoubleClicked?.Invoke(this, (obj as ErrorListItemViewModel).Atom);
        }

        /// <summary>
        /// 构建结果改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void BuildResultService_OnInfosChanged(object sender, CollectionChangedArgs<BuildInfo<IAtom>> e)
        {
            // Queuing the work on the main dispatcher means Items is only changed on that thread,
            // and only after the caller has returned.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() =>
            {
                if (e.RemovedItems != null)
                {
                    foreach (var item in e.RemovedItems)
                    {
                        // Entries are matched through their Info's Equals; a removed info with no
                        // matching entry is ignored.
                        ErrorListItemViewModel existed = Items.FirstOrDefault(i => i.Info.Equals(item));
                        if (existed != null)
                        {
                            Remove(existed);
                        }
                    }
                }

                if (e.AddedItems != null)
                {
                    IAlgoCntrFlowService cntrFlowService = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
                    foreach (var newItem in e.AddedItems)
                    {
                        // An added info is shown only when the flow service resolves its source
                        // atom's Id; all other infos are dropped.
                        if (cntrFlowService.GetAtom(newItem.Source.Id) != null)
                        {
                            this.Add(new ErrorListItemViewModel(newItem));
                        }
                    }
                }

                // Raised once per change batch with null event args, even when nothing was added
                // or removed.
                OnInfoChanged?.Invoke(this, null);
            }));
        }
    }

}
