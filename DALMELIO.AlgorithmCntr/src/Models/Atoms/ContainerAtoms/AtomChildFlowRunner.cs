using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms
{
    /// <summary>
    /// Runs a child flow of its algorithm container: its inputs are the flow's inputs, each given
    /// its value by the runner's reference, and its outputs are the flow's outputs after the run.
    /// The flow service keeps the runners of a flow in step with the flow's inputs and outputs.
    /// </summary>
    public class AtomChildFlowRunner : AtomBase, IAlgoFlowRunner
    {
        public AtomChildFlowRunnerSetting MySetting { get; private set; }

        public AlgoFlowTree FlowInstance => ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetFlowById(MySetting.FlowId) as AlgoFlowTree;

        public override IAtom Clone()
        {
            var atom = new AtomChildFlowRunner();
            DoClone(atom);
            return atom;
        }

        protected override void CreateSetting()
        {
            MySetting = new AtomChildFlowRunnerSetting();
            Setting = MySetting;
        }

        /// <summary>Takes the inputs and outputs of the flow it runs.</summary>
        public void InitInputAndOutput()
        {
            var flow = FlowInstance;
            foreach (RefInputItem item in flow.FlowTreeRefInputItems)
            {
                AddInput(item);
            }
            foreach (RefInputItem item in flow.FlowTreeRefOutputItems)
            {
                AddOutput(item);
            }
        }

        /// <summary>
        /// Puts the values of this runner's inputs into the flow's input items, where the atoms of
        /// the flow read them.
        /// </summary>
        public void RegisterInputValue()
        {
            var flow = FlowInstance;
            var dataService = ServiceManager.Instance.GetService<IReferencedDataService>();
            flow.ClearCurrentServiceDataItem();
            foreach (RefInputItem flowInput in flow.FlowTreeRefInputItems)
            {
                var input = MySetting.InputRefItems.FirstOrDefault(x => x.Name == flowInput.Name);
                var value = input == null ? null : MySetting.GetReferencedDataOrCustomValue(input);
                var dataItem = new OutputItem(AlgoFlowTree.GetDataItemID(flow.AlgoCntr.Id, flowInput.Id), flowInput.Name, false, flowInput.Type, value);
                flow.InputDataItems.Add(dataItem);
                dataService.AddItem(dataItem);
            }
        }

        protected override AtomStatus DoRun()
        {
            var flow = FlowInstance;
            RegisterInputValue();
            flow.RunningErrorMessages.Clear();
            var status = flow.ExternRunAtoms(IsInteruptIfFailed, out _, out _);
            foreach (RefInputItem output in flow.FlowTreeRefOutputItems)
            {
                ChangeOutputValueByName(output.Name, flow.AlgoCntr.Setting.GetReferencedData(output));
            }
            if (flow.RunningErrorMessages.Count > 0)
            {
                SetErrorInfo("0x00D00017", string.Concat(flow.RunningErrorMessages), null);
            }
            return status;
        }

        #region IAlgoFlowRunner
        public string GetConnectedFlowId()
        {
            return MySetting.FlowId;
        }

        public void ClearInputItems()
        {
            foreach (var item in MySetting.InputRefItems)
            {
                MySetting.RemoveReference(item.Item);
            }
            MySetting.InputRefItems.Clear();
        }

        public void AddInput(RefInputItem item)
        {
            MySetting.InputRefItems.Add(MySetting.CreateRefInputItem(item.Name, item.Type));
        }

        public void RemoveInput(RefInputItem item)
        {
            var input = MySetting.InputRefItems.FirstOrDefault(x => x.Name == item.Name);
            if (input != null)
            {
                MySetting.RemoveReference(input.Item);
                MySetting.InputRefItems.Remove(input);
            }
        }

        public void RenameInput(string oldName, string newName)
        {
            var input = MySetting.InputRefItems.FirstOrDefault(x => x.Name == oldName);
            if (input != null)
            {
                input.Name = newName;
            }
        }

        public void RetypeInput(string name, Type type)
        {
            var input = MySetting.InputRefItems.FirstOrDefault(x => x.Name == name);
            if (input != null && input.Type != type)
            {
                MySetting.RemoveReference(input.Item);
                input.SetRefItem(MySetting.CreateRefItem(input.Id, type));
            }
        }

        public void AddOutput(RefInputItem item)
        {
            AddOutputItem(item.Name, false, item.Type);
        }

        public void RemoveOutput(RefInputItem item)
        {
            RemoveOutputItemByName(item.Name);
        }

        public void RenameOutput(string oldName, string newName)
        {
            var output = OutputItems.GetItemByName(oldName);
            if (output != null)
            {
                RenameOutputItem(output.Id, newName);
            }
        }

        public void RetypeOutput(string name, Type type)
        {
            ChangeOutputItemTypeByName(name, type);
        }
        #endregion
    }

    /// <summary>The flow a runner runs and the references of its inputs.</summary>
    public class AtomChildFlowRunnerSetting : AtomInputSettingBase
    {
        private const string SegFlowId = "FlowId";
        private const string SegInputRefItems = "InputRefItems";

        public string FlowId { get; set; }

        public IList<RefInputItem> InputRefItems { get; } = new List<RefInputItem>();

        protected override void DoDeserialize(XElement ele)
        {
            FlowId = XmlHelper.GetAttributeValue<string>(ele, SegFlowId, null);
            InputRefItems.Clear();
            foreach (var itemEle in ele.Element(SegInputRefItems).Elements())
            {
                InputRefItems.Add(CreateRefInputItem(itemEle));
            }
        }

        protected override XElement DoSerialize()
        {
            var setting = new XElement(SegSetting);
            setting.SetAttributeValue(SegFlowId, FlowId);
            setting.Add(new XElement(SegInputRefItems, InputRefItems.Select(x => x.Serialize())));
            return setting;
        }
    }
}
