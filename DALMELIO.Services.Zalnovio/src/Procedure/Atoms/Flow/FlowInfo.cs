/*
 * Describes one flow branch: its signal, its connected atom and a notifying list of data items
 * whose changes are raised again as DatasChanged with this FlowInfo as sender. Name is copied from
 * the signal and is kept current only while Register's subscription is active. UpdateBranchNode
 * moves that subscription to a new signal.
 */
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow
{
    public class FlowInfo : IFlowInfo
    {
        #region Properties

        public string Id { get; set; }

        public string Name { get; set; }

        public IAtomSignal Signal { get; private set; }

        public IAtom Atom { get; set; }

        public NotificationList<DataItemInfo> Datas { get; set; }

        public event CollectionChangedEventHandler<DataItemInfo> DatasChanged;

        #endregion


        #region Constructor

        public FlowInfo()
        {
            Datas = new NotificationList<DataItemInfo>(OnDatasChanged, 4);
        }

        /// <summary>
        /// Id and Name are copied from the signal, and no subscription is made until Register is
        /// called.
        /// </summary>
        public FlowInfo(IAtomSignal signal, IAtom atom) : this()
        {
            Signal = signal;
            Atom = atom;
            Id = signal.Id;
            Name = signal.DisplayName;
        }
        #endregion

        #region Functions

        private void Signal_DisplayNameChanged(object sender, ValueChangedEventArgs<string> e)
        {
            Name = Signal.DisplayName;
        }

        /// <summary>
        /// Each call adds another handler; pair it with UnRegister to avoid duplicate updates.
        /// </summary>
        public void Register()
        {
            if (Signal != null)
            {
                Signal.DisplayNameChanged += Signal_DisplayNameChanged;
            }
        }

        public void UnRegister()
        {
            if (Signal != null)
            {
                Signal.DisplayNameChanged -= Signal_DisplayNameChanged;
            }
        }

        public void UpdateBranchNode(IAtomSignal signal, IAtom connectAtom)
        {
            // The old signal is unsubscribed first so it no longer changes Name. The new one is
            // subscribed even if the old one never was. A null signal gives a null Name.
            UnRegister();
            Signal = signal;
            Register();
            Name = signal?.DisplayName;
            Atom = connectAtom;
        }

        private void OnDatasChanged(object sender, CollectionChangedArgs<DataItemInfo> e)
        {
            DatasChanged?.Invoke(this, e);
        }

        #endregion
    }
}
