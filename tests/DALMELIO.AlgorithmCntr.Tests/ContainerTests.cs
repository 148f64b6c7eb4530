using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.AlgorithmCntr.Models.Atoms;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting;
using Xunit;

namespace DALMELIO.AlgorithmCntr.Tests
{
    /// <summary>
    /// An algorithm container made by the engine's atom factory, its main flow filled as the
    /// container's editor fills it, run as the engine runs an atom.
    /// </summary>
    public class ContainerTests
    {
        private static readonly Engine E = Engine.Instance;

        /// <summary>A new expression atom at the end of the container's children.</summary>
        internal static AtomNumericExpression AddExpression(IContainerAtom container, IAlgoFlow flow, string expression)
        {
            var atom = E.Create<AtomNumericExpression>("Setting.NumericExpression", flow);
            atom.CalculatorSetting.CalcExpression = expression;
            container.InsertAtoms(container.Childs.Count, new List<IAtom> { atom });
            return atom;
        }

        /// <summary>Makes the expression read "@arg1" from an output of another atom.</summary>
        internal static void ReadValueOf(AtomNumericExpression atom, IAtom source, string output = "Value")
        {
            atom.CalculatorSetting.AddRefParameter();
            var arg = atom.CalculatorSetting.RefParameters[0].RefSource;
            atom.Setting.SetReference(arg, source.OutputItems.GetItemByName(output).Id, output);
            arg.IsReferenceMode = true;
        }

        /// <summary>Publishes the output "Value" of an atom of the main flow as a container output, as the flow's output list does.</summary>
        internal static void AddFlowOutput(AtomAlgoCntr cntr, string name, IAtom source)
        {
            var flow = cntr.MainFlowTree;
            var item = cntr.MySetting.CreateRefInputItem(name, typeof(double));
            cntr.MySetting.SetReference(item.Item, source.OutputItems.GetItemByName("Value").Id, "Value");
            item.Item.IsReferenceMode = true;
            flow.FlowTreeRefOutputItems.Add(item);
            flow.RaiseOutputChanged(new FlowTreeOutputChangedArgs(DataItemChangeMode.Added, name, name, item.Type, item.Type) { RefItemData = item });
        }

        internal static AtomAlgoFlowRoot Root(AtomAlgoCntr cntr)
        {
            return cntr.MainFlowTree.Childs.OfType<AtomAlgoFlowRoot>().Single();
        }

        [Fact]
        public void Container_RunsItsChildAtomsInFlowOrder_AndExposesTheirOutputs()
        {
            var cntr = E.Create<AtomAlgoCntr>("Algorithm.AlgorithmGroup");
            var root = Root(cntr);
            var four = AddExpression(root, cntr.MainFlowTree, "3+1");
            var twice = AddExpression(root, cntr.MainFlowTree, "@arg1*2");
            ReadValueOf(twice, four);
            AddFlowOutput(cntr, "Twice", twice);

            Assert.True(cntr.Run(false));

            Assert.Equal(AtomStatus.Successful, cntr.Status);
            Assert.Equal(8.0, cntr.OutputItems.GetValueByName("Twice"));
        }
    
        [Fact]
        public void Container_SavedAndLoadedBack_KeepsItsChildAtomsAndOutputs()
        {
            var cntr = E.Create<AtomAlgoCntr>("Algorithm.AlgorithmGroup");
            var root = Root(cntr);
            var four = AddExpression(root, cntr.MainFlowTree, "3+1");
            var logicIf = E.Create<AtomAlgoLogicIF>("Logic.AlgoIF", cntr.MainFlowTree);
            root.InsertAtoms(root.Childs.Count, new List<IAtom> { logicIf });
            var twice = AddExpression(logicIf, cntr.MainFlowTree, "@arg1*2");
            ReadValueOf(twice, four);
            AddFlowOutput(cntr, "Twice", twice);

            var element = cntr.Serialize();
            cntr.Dispose();
            var loaded = (AtomAlgoCntr)E.Atoms.Create(cntr.Tool, 0, 0, cntr.Id);
            loaded.Deserialize(element);

            var loadedRoot = Root(loaded);
            Assert.Equal(new[] { four.Id, logicIf.Id }, loadedRoot.Childs.Select(a => a.Id));
            Assert.Equal(twice.Id, ((IContainerAtom)loadedRoot.Childs[1]).Childs.Single().Id);
            Assert.True(loaded.Run(false));
            Assert.Equal(8.0, loaded.OutputItems.GetValueByName("Twice"));
        }
    
        [Fact]
        public void ChildFlowRunner_RunsItsChildFlowWithItsOwnInputValues_AndTakesTheFlowsOutputs()
        {
            var cntr = E.Create<AtomAlgoCntr>("Algorithm.AlgorithmGroup");
            var child = cntr.MySetting.AddFlowTree("Child");
            var input = cntr.MySetting.CreateRefInputItem("X", typeof(double));
            child.FlowTreeRefInputItems.Add(input);
            var twice = AddExpression(child.Childs.OfType<AtomAlgoFlowRoot>().Single(), child, "@arg1*2");
            twice.CalculatorSetting.AddRefParameter();
            var arg = twice.CalculatorSetting.RefParameters[0].RefSource;
            twice.Setting.SetReference(arg, AlgoFlowTree.GetDataItemID(cntr.Id, input.Id), "X");
            arg.IsReferenceMode = true;
            var output = cntr.MySetting.CreateRefInputItem("Y", typeof(double));
            cntr.MySetting.SetReference(output.Item, twice.OutputItems.GetItemByName("Value").Id, "Value");
            output.Item.IsReferenceMode = true;
            child.FlowTreeRefOutputItems.Add(output);

            // Placed as the container's view places a runner: pointed at its flow, with the
            // flow's inputs and outputs, then inserted.
            var runner = E.Create<AtomChildFlowRunner>("Auto.ChildFlowRunner", cntr.MainFlowTree);
            runner.MySetting.FlowId = child.Id;
            runner.InitInputAndOutput();
            var root = Root(cntr);
            root.InsertAtoms(root.Childs.Count, new List<IAtom> { runner });
            runner.MySetting.InputRefItems.Single().Item.CustomValue = 21.0;

            Assert.True(cntr.Run(false));

            Assert.Equal(42.0, runner.OutputItems.GetValueByName("Y"));
        }

        [Fact]
        public void InsertAtoms_PutsABatchInAtTheIndexInItsOwnOrder()
        {
            var cntr = E.Create<AtomAlgoCntr>("Algorithm.AlgorithmGroup");
            var root = Root(cntr);
            var first = E.Create<AtomNumericExpression>("Setting.NumericExpression", cntr.MainFlowTree);
            var second = E.Create<AtomNumericExpression>("Setting.NumericExpression", cntr.MainFlowTree);

            root.InsertAtoms(0, new List<IAtom> { first, second });

            Assert.Equal(new[] { first.Id, second.Id }, root.Childs.Select(a => a.Id));
        }

        [Fact]
        public void FlowRoot_ClonesAsAFlowRoot()
        {
            var cntr = E.Create<AtomAlgoCntr>("Algorithm.AlgorithmGroup");

            Assert.IsType<AtomAlgoFlowRoot>(Root(cntr).Clone());
        }

        [Fact]
        public void GetRefIDMax_IsTheLargestOverAllFlows()
        {
            var cntr = E.Create<AtomAlgoCntr>("Algorithm.AlgorithmGroup");
            cntr.MainFlowTree.FlowTreeRefInputItems.Add(cntr.MySetting.CreateRefInputItem("REF_7", "A", typeof(double)));
            var child = cntr.MySetting.AddFlowTree("Child");
            child.FlowTreeRefInputItems.Add(cntr.MySetting.CreateRefInputItem("REF_2", "B", typeof(double)));

            Assert.Equal(7, cntr.GetRefIDMax());
        }

        /// <summary>A pasted flow with ten inputs: REF_1 is a prefix of REF_10, whose use must still follow it to its new id.</summary>
        [Fact]
        public void PastedFlowWithTenInputs_KeepsTheUseOfTheTenthInput()
        {
            var cntr = E.Create<AtomAlgoCntr>("Algorithm.AlgorithmGroup");
            cntr.MainFlowTree.FlowTreeRefInputItems.Add(cntr.MySetting.CreateRefInputItem("REF_20", "A", typeof(double)));
            var flow = new XElement("AlgoFlowTree",
                new XElement(AlgoFlowTree.SegAlgoFlowTreeRefInput, Enumerable.Range(1, 10).Select(i =>
                    new XElement("Item", new XAttribute("Id", "REF_" + i), new XElement("RefItem", new XAttribute("Id", "REF_" + i))))),
                new XElement(AlgoFlowTree.SegAlgoFlowTreeRefOutput),
                new XElement("RefSources"),
                new XElement("Use", new XAttribute("Source", AlgoFlowTree.GetDataItemID(cntr.Id, "REF_10"))));

            var pasted = AlgoFlowTree.ReplaceInputOutputRefId(cntr.MainFlowTree, flow);

            Assert.Equal(AlgoFlowTree.GetDataItemID(cntr.Id, "REF_30"), pasted.Element("Use").Attribute("Source").Value);
        }

        [Fact]
        public void WriteVariable_InAFlowRunByAChildFlowRunner_WritesThatFlowsVariable()
        {
            var cntr = E.Create<AtomAlgoCntr>("Algorithm.AlgorithmGroup");
            var child = cntr.MySetting.AddFlowTree("Child");
            var input = cntr.MySetting.CreateRefInputItem("X", typeof(double));
            child.FlowTreeRefInputItems.Add(input);
            var variables = child.FlowTreeLocalVariableItems.First();
            var variable = variables.Add(child.GenerateVariableID(out _), "V", false, typeof(double), 0.0);
            var write = E.Create<AtomAlgoWriteVariable>("Utility.AlgoWriteVariable", child);
            var item = write.setting.Add();
            write.setting.SetReference(item.Var, variable.Id, "");
            write.setting.SetReference(item.Source, AlgoFlowTree.GetDataItemID(cntr.Id, input.Id), "X");
            item.Source.IsReferenceMode = true;
            var childRoot = child.Childs.OfType<AtomAlgoFlowRoot>().Single();
            childRoot.InsertAtoms(childRoot.Childs.Count, new List<IAtom> { write });

            var runner = E.Create<AtomChildFlowRunner>("Auto.ChildFlowRunner", cntr.MainFlowTree);
            runner.MySetting.FlowId = child.Id;
            runner.InitInputAndOutput();
            var root = Root(cntr);
            root.InsertAtoms(root.Childs.Count, new List<IAtom> { runner });
            runner.MySetting.InputRefItems.Single().Item.CustomValue = 21.0;

            Assert.True(cntr.Run(false));

            Assert.Equal(21.0, variables.GetValueById(variable.Id));
        }
    }
}
