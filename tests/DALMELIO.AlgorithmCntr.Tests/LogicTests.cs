using System.Collections.Generic;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting;
using Xunit;
using static DALMELIO.AlgorithmCntr.Tests.ContainerTests;

namespace DALMELIO.AlgorithmCntr.Tests
{
    /// <summary>
    /// The logic atoms of a container's flow (if/else-if/else, switch and its cases, loop, break),
    /// placed as the container's editor places them and run with the container.
    /// </summary>
    public class LogicTests
    {
        private static readonly Engine E = Engine.Instance;

        private static T Add<T>(AtomAlgoCntr cntr, IContainerAtom parent, string key) where T : class, IContainerAtom
        {
            var atom = E.Create<T>(key, cntr.MainFlowTree);
            parent.InsertAtoms(parent.Childs.Count, new List<IAtom> { atom });
            return atom;
        }

        private static bool Ran(IAtom atom)
        {
            return ((IRunAtom)atom).Status == AtomStatus.Successful;
        }

        [Theory]
        [InlineData(true, false, 0)]
        [InlineData(false, true, 1)]
        [InlineData(false, false, 2)]
        public void IfElseIfElse_RunsTheFirstBranchWhoseConditionHolds_AndTheContainerPasses(bool ifCondition, bool elseIfCondition, int branch)
        {
            var cntr = E.Create<AtomAlgoCntr>("Algorithm.AlgorithmGroup");
            var root = Root(cntr);
            var logicIf = Add<AtomAlgoLogicIF>(cntr, root, "Logic.AlgoIF");
            var elseIf = Add<AtomAlgoLogicElseIf>(cntr, root, "Logic.AlgoELSEIF");
            var logicElse = Add<ContainerAtomBase>(cntr, root, "Logic.AlgoELSE");
            ((AtomAlgoLogicIFSetting)logicIf.Setting).ConditionRefItem.CustomValue = ifCondition;
            ((AtomAlgoLogicIFSetting)elseIf.Setting).ConditionRefItem.CustomValue = elseIfCondition;
            var atoms = new[]
            {
                AddExpression(logicIf, cntr.MainFlowTree, "1"),
                AddExpression(elseIf, cntr.MainFlowTree, "2"),
                AddExpression(logicElse, cntr.MainFlowTree, "3"),
            };

            Assert.True(cntr.Run(false));

            for (int i = 0; i < atoms.Length; i++)
            {
                Assert.Equal(i == branch, Ran(atoms[i]));
            }
        }

        [Fact]
        public void IfWithInvertedCondition_RunsWhenTheConditionIsFalse()
        {
            var cntr = E.Create<AtomAlgoCntr>("Algorithm.AlgorithmGroup");
            var logicIf = Add<AtomAlgoLogicIF>(cntr, Root(cntr), "Logic.AlgoIF");
            var setting = (AtomAlgoLogicIFSetting)logicIf.Setting;
            setting.ConditionRefItem.CustomValue = false;
            setting.InvertCondition = true;
            var inner = AddExpression(logicIf, cntr.MainFlowTree, "1");

            Assert.True(cntr.Run(false));

            Assert.True(Ran(inner));
            Assert.Equal(true, logicIf.OutputItems.GetValueByName("ConditionResult"));
        }

        [Fact]
        public void Else_WithoutAnIfBeforeIt_FailsValidation()
        {
            var cntr = E.Create<AtomAlgoCntr>("Algorithm.AlgorithmGroup");
            var logicElse = Add<ContainerAtomBase>(cntr, Root(cntr), "Logic.AlgoELSE");

            Assert.False(logicElse.Validate());
            Assert.False(cntr.Validate());
        }
    
        [Theory]
        [InlineData("B", 2)]
        [InlineData("Z", 0)]
        public void Switch_RunsTheCaseTheInputSelects_OrTheDefaultCase_AndTakesItsOutputs(string input, int selected)
        {
            var cntr = E.Create<AtomAlgoCntr>("Algorithm.AlgorithmGroup");
            var logicSwitch = Add<AtomAlgoLogicSwitch>(cntr, Root(cntr), "Logic.AlgoSwitch");
            logicSwitch.AddDefaultCase();
            var cases = new[] { ((AtomAlgoLogicSwitchSetting)logicSwitch.Setting).DefaultCaseItem, logicSwitch.AddCase("A"), logicSwitch.AddCase("B") };
            logicSwitch.AddOutputItem("Result", false, typeof(double));
            var atoms = new List<AtomNumericExpression>();
            for (int i = 0; i < cases.Length; i++)
            {
                var caseAtom = (IContainerAtom)cases[i].MyCaseAtom;
                var atom = AddExpression(caseAtom, cntr.MainFlowTree, (10 * i).ToString());
                var output = caseAtom.Setting.CreateRefInputItem("Result", typeof(double));
                caseAtom.Setting.SetReference(output.Item, atom.OutputItems.GetItemByName("Value").Id, "Value");
                output.Item.IsReferenceMode = true;
                cases[i].OutputItems.Add(output);
                atoms.Add(atom);
            }
            ((AtomAlgoLogicSwitchSetting)logicSwitch.Setting).SwitchInputValue.CustomValue = input;

            Assert.True(cntr.Run(false));

            for (int i = 0; i < atoms.Count; i++)
            {
                Assert.Equal(i == selected, Ran(atoms[i]));
            }
            Assert.Equal(10.0 * selected, logicSwitch.OutputItems.GetValueByName("Result"));
            Assert.Equal(input, logicSwitch.OutputItems.GetValueByName("InputValue"));
        }

        [Fact]
        public void Loop_RunsItsBodyTheSetNumberOfTimes_CountingThePasses()
        {
            var cntr = E.Create<AtomAlgoCntr>("Algorithm.AlgorithmGroup");
            var loop = Add<AtomAlgoLogicLoop>(cntr, Root(cntr), "Logic.AlgoLoop");
            ((AtomAlgoLogicLoopSetting)loop.Setting).LoopNumber.CustomValue = 3;
            var body = AddExpression(loop, cntr.MainFlowTree, "@arg1*10");
            ReadValueOf(body, loop, "CurrentTimes");

            Assert.True(cntr.Run(false));

            Assert.Equal(3, body.CommonResultItems.GetValueByName("RunTimes"));
            Assert.Equal(30.0, body.OutputItems.GetValueByName("Value"));
            Assert.Equal(3, loop.OutputItems.GetValueByName("TotalTimes"));
        }

        [Fact]
        public void Break_EndsTheLoopThatHoldsIt_AfterThePassItRunsIn()
        {
            var cntr = E.Create<AtomAlgoCntr>("Algorithm.AlgorithmGroup");
            var loop = Add<AtomAlgoLogicLoop>(cntr, Root(cntr), "Logic.AlgoLoop");
            ((AtomAlgoLogicLoopSetting)loop.Setting).LoopNumber.CustomValue = 3;
            var body = AddExpression(loop, cntr.MainFlowTree, "1");
            var logicBreak = E.Create<AtomAlgoLogicBreak>("Logic.AlgoBreak", cntr.MainFlowTree);
            loop.InsertAtoms(loop.Childs.Count, new List<IAtom> { logicBreak });
            var after = AddExpression(loop, cntr.MainFlowTree, "2");

            Assert.True(cntr.Validate());
            Assert.True(cntr.Run(false));

            Assert.Equal(1, body.CommonResultItems.GetValueByName("RunTimes"));
            Assert.False(Ran(after));
        }
    }
}
