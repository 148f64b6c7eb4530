/*
 * Shows an object as a flat list of ObjectNode entries decoded by ObjectNode.DecodeObject. On
 * construction it takes its target from the real-time interop service, if one is set. Assigning
 * Target decodes it into Nodes, and Referesh decodes the current Target again. CopyValueCommand
 * copies the selected node's value to the clipboard as text.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Core;

namespace DALMELIO.TelerikExt.ViewModels.ObjectViewer
{
    public class ObjectViewerControlViewModel : ViewModel
    {
        public ObjectViewerControlViewModel()
        {
            IRealTimeInteropService realTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            if (realTimeInteropService.ObjectViewerTarget == null)
                return;
            // The constructor sets Target, which loads nodes, so Referesh rebuilds them later.
            Target = realTimeInteropService.ObjectViewerTarget;
        }

        private List<ObjectNode> _nodes;
        public List<ObjectNode> Nodes
        {
            get { return _nodes; }
            set
            {
                if (_nodes != value)
                {
                    _nodes = value;
                    RaisePropertyChanged("Nodes");
                }
            }
        }

        private object _target;
        public object Target
        {
            get { return _target; }
            set
            {
                // Decoding runs before the field is stored. A null target stores null but keeps
                // the previous Nodes, so a later Referesh does nothing and the old nodes stay
                // shown. The setter raises no PropertyChanged for Target itself.
                LoadTarget(value);
                _target = value;
            }
        }

        private ObjectNode _selectedNode;
        public ObjectNode SelectedNode
        {
            get { return _selectedNode; }
            set
            {
                if (_selectedNode != value)
                {
                    _selectedNode = value;
                    RaisePropertyChanged("SelectedNode");
                }
            }
        }

        /// <summary>Copies the value of the selected node as text.</summary>
        public ICommand CopyValueCommand => new Command("CopyValue", obj =>
        {
            // Nothing is copied when no node is selected or its value is null.
            if (SelectedNode?.BindingValue != null)
            {
                Clipboard.SetText(SelectedNode.BindingValue.ToString());
            }
        });

        public void Referesh()
        {
            LoadTarget(Target);
        }

        private void LoadTarget(object target)
        {            
            if (target == null)
                return;
            // Each load assigns a new list, so Nodes raises PropertyChanged and bound views
            // rebuild.
            Nodes = ObjectNode.DecodeObject(target);           
        }        
    }
}
