/*
 * Groups an ordered list of inner atoms into one step of an InnerAtomStepManager, and lets them be
 * created, copied, deleted, reordered, saved to XML, reloaded and run in order. The constructor
 * only records registered creator names. Atoms enter through AddInnerAtom or Deserialize, which
 * number each one, add it to the manager's Atoms list and route its graphic and image events to
 * the manager. StartRun runs the atoms one after another and stops at the first FAIL or once
 * StopRun resets ManagerState. Data changes and setting-status changes of the atoms are re-raised
 * as step-level events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cognex.VisionPro;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.Models.InnerAtoms
{
    public class InnerAtomStep : Base.IInnerAtomStep, ISerialize, IDisposable
    {
        /// <summary>
        /// Raised from Tool_DataItemChanged whenever any atom in this step reports a data item
        /// change; the sender stays the atom, not the step.
        /// </summary>
        public event EventHandler<Base.InnerRefAtomData> OnOutputChanged;

        /// <summary>
        /// Next Sequence number to hand out; starts at 1 and is pushed past the highest Sequence
        /// already in the list each time an atom is added.
        /// </summary>
        public int IndexOfInnerAtom = 1;

        /// <summary>
        /// Carries the combined result of GetSettingStatus each time any atom's setting status
        /// changes.
        /// </summary>
        public event EventHandler<bool> StepSettingStatusChanged;

        /// <summary>
        /// Raised by add, copy, delete and both move methods with the affected atom as sender.
        /// </summary>
        public event EventHandler<StepInnerAtomChangeMode> StepInnerAtomChanged;

        #region 属性

        /// <summary>
        /// Set by StartRun before the atoms run; holds "000000" when no image could be read.
        /// </summary>
        public string LastRunImageHashCode { get; set; } = string.Empty;

        /// <summary>
        /// Declared as IEnumerable, but the methods cast it to IList&lt;IAtom&gt; or
        /// List&lt;IAtom&gt;, so assigning anything other than a List&lt;IAtom&gt; makes those
        /// casts throw InvalidCastException.
        /// </summary>
        public IEnumerable<IAtom> InnerAtomsList { get; set; } = new List<IAtom>();
        /// <summary>
        /// Only names known to InnerAtomRegister are kept; the count of names decides StepMode.
        /// </summary>
        public IEnumerable<string> InnerAtomsCreatorNamesList { get; set; } = new List<string>();

        public InnerAtomManagerState ManagerState { get; set; } = InnerAtomManagerState.Ready;

        #endregion

        #region 构造
        /// <summary>
        /// Unregistered names in args are dropped without error, and no atom is created here; atoms
        /// come later from AddInnerAtom or Deserialize.
        /// </summary>
        public InnerAtomStep(IAtom parentAtom, string name, InnerAtomStepManager managerBloneTo, params string[] args)
        {
            Name = name;
            ManagerBlongTo = managerBloneTo;
            ParentAtom = parentAtom;
            foreach (var item in args)
            {
                if (InnerAtomRegister.ContainsCreator(item))
                    ((IList<string>)InnerAtomsCreatorNamesList).Add(item);
            }
        }
        #endregion

        #region Method

        public InnerAtomStepManager ManagerBlongTo { get; set; } = null;
        public Base.IInnerAtomStep PreStep { get; set; }

        /// <summary>
        /// Two or more creator names give MuiltAtom, zero or one give SingleAtom; e.g. args "A","B"
        /// with only "A" registered leaves one name and so SingleAtom, which changes how
        /// Deserialize loads atoms.
        /// </summary>
        public InnerAtomStepMode StepMode
        {
            get
            {
                if (InnerAtomsCreatorNamesList.Count() > 1)
                {
                    return InnerAtomStepMode.MuiltAtom;
                }
                else
                {
                    return InnerAtomStepMode.SingleAtom;
                }
            }
        }

        public IAtom ParentAtom { get; set; } = null;


        public string Name { get; set; }

        public string Description { get; set; }

        public int Index { get; set; } = 0;

        /// <summary>
        /// The registry creates the atom already bound to this manager and step; only the parent
        /// atom is set here before the shared add path.
        /// </summary>
        public IAtom AddInnerAtom(string toolName)
        {
            var target = InnerAtomRegister.CreateInnerAtom(toolName, ManagerBlongTo, this);
            (target as InnerAtomBase).ParentAtom = ParentAtom;
            AddInnerAtom(target);
            StepInnerAtomChanged?.Invoke(target, Base.StepInnerAtomChangeMode.Add);
            return target;

        }

        /// <summary>
        /// The clone is rebound to this manager, step and parent so it is wired like a new atom,
        /// and it gets a fresh Sequence in AddInnerAtom.
        /// </summary>
        public IAtom CopyInnerAtom(IAtom tool)
        {
            var newTool = tool.Clone() as InnerAtomBase;
            newTool.ManagerBlongTo = ManagerBlongTo;
            newTool.StepBlongTo = this;
            newTool.ParentAtom = ParentAtom;
            AddInnerAtom(newTool);
            // The event carries the new copy.
            StepInnerAtomChanged?.Invoke(newTool, Base.StepInnerAtomChangeMode.Add);
            return newTool;
        }

        /// <summary>
        /// Sequence numbering counts the new atom's own Sequence: with existing 1 and 2 and
        /// IndexOfInnerAtom 3, a new atom with Sequence 0 gets 3 and the counter becomes 4; an atom
        /// arriving with Sequence 7 pushes the counter to 8, so it is numbered 8.
        /// </summary>
        private void AddInnerAtom(IAtom tool)
        {
            ((IList<IAtom>)InnerAtomsList).Add(tool);

            // The atom was just added, so the list is never empty here and Max cannot throw.
            var indexArr = InnerAtomsList.Select(x => x.Sequence).ToList();
            if (indexArr.Max() >= IndexOfInnerAtom)
            {
                IndexOfInnerAtom = indexArr.Max() + 1;
            }
            tool.Sequence = IndexOfInnerAtom;
            IndexOfInnerAtom++;
            // Wiring done here must mirror DeleteInnerAtom and the clearing loop in Deserialize,
            // or handlers stay attached to removed atoms.
            tool.DataItemChanged += Tool_DataItemChanged;
            RegisterAtomEvents(tool as InnerAtomBase);
            ManagerBlongTo.Atoms.Add(tool);
            (tool as InnerAtomBase).SettingStatusChanged += InnerAtomStep_SettingStatusChanged;
            (tool as InnerAtomBase).UpdateSettingStatus();
        }

        /// <summary>
        /// Any one atom's change re-checks all atoms, so the step event always reports the whole
        /// step's state.
        /// </summary>
        public void InnerAtomStep_SettingStatusChanged(object sender, bool e)
        {
            RaiseStepSettingStatusChanged(GetSettingStatus());
        }

        public void RaiseStepSettingStatusChanged(bool status)
        {
            StepSettingStatusChanged?.Invoke(this, status);
        }

        /// <summary>
        /// Returns true even when the atom was not in the list; the manager's Atoms entry and the
        /// handlers are removed as well.
        /// </summary>
        public bool DeleteInnerAtom(IAtom tool)
        {
            ((IList<IAtom>)InnerAtomsList).Remove(tool);
            tool.DataItemChanged -= Tool_DataItemChanged;
            UnregisterAtomEvents(tool as InnerAtomBase);
            ManagerBlongTo.Atoms.Remove(tool);
            (tool as InnerAtomBase).SettingStatusChanged -= InnerAtomStep_SettingStatusChanged;
            StepInnerAtomChanged?.Invoke(tool, Base.StepInnerAtomChangeMode.Delete);
            return true;
        }

        public string GetGlobalIndex(InnerAtomBase atom)
        {
            return GetAtomIndex(atom);
        }

        private void Tool_DataItemChanged(object sender, DataItemEventArgs e)
        {
            // Wraps the atom and this step so listeners know which step produced the output; the
            // last argument is always an empty string.
            OnOutputChanged?.Invoke(sender, new InnerRefAtomData(sender as InnerAtomBase, this, e.Source, ""));
        }

        /// <summary>
        /// Position is zero-based and follows the current list order, not Sequence: step Index 2,
        /// third atom gives "2_2", an atom not in the list gives "2_-1".
        /// </summary>
        public string GetAtomIndex(IAtom atom)
        {
            return $"{Index}_{((List<IAtom>)InnerAtomsList).IndexOf(atom)}";
        }

        /// <summary>
        /// Swaps with the following atom unless it is already last; the event fires and true is
        /// returned even when nothing moved.
        /// </summary>
        public bool MoveDownInnerAtom(IAtom itemToMove)
        {
            List<IAtom> tmpInnerAtomsList = (List<IAtom>)InnerAtomsList;
            int index = tmpInnerAtomsList.IndexOf(itemToMove);
            if (itemToMove != null && index < tmpInnerAtomsList.Count - 1)
            {
                IAtom item = tmpInnerAtomsList[index + 1];
                tmpInnerAtomsList[index] = item;
                tmpInnerAtomsList[index + 1] = itemToMove;
            }

            StepInnerAtomChanged?.Invoke(itemToMove, Base.StepInnerAtomChangeMode.MoveDown);
            return true;
        }

        /// <summary>
        /// index &gt; 0 skips both the first atom and one that is not in the list (index -1),
        /// leaving the list unchanged.
        /// </summary>
        public bool MoveUpInnerAtom(IAtom itemToMove)
        {
            List<IAtom> tmpInnerAtomsList = (List<IAtom>)InnerAtomsList;
            int index = tmpInnerAtomsList.IndexOf(itemToMove);
            if (itemToMove != null && index > 0)
            {
                IAtom item = tmpInnerAtomsList[index - 1];
                tmpInnerAtomsList[index] = item;
                tmpInnerAtomsList[index - 1] = itemToMove;
            }

            StepInnerAtomChanged?.Invoke(itemToMove, Base.StepInnerAtomChangeMode.MoveUp);
            return true;
        }

        /// <summary>
        /// Element and attribute names shared by Serialize and Deserialize; renaming one breaks
        /// loading of files written with the old name.
        /// </summary>
        public const string SegInnerAtomStep = "InnerAtomStep";
        public const string SegInnerAtoms = "InnerAtoms";
        public const string SegInnerAtomName = "InnerAtomName";
        public const string SegInnerAtom = "InnerAtom";
        public const string SegInnerAtomCreatorNames = "InnerAtomCreatorNames";
        public const string SegStepName = "StepName";
        public const string SegStepDescription = "StepDescription";
        public const string SegStepIndex = "StepIndex";
        public const string SegAtom = "Atom";

        /// <summary>
        /// Produces InnerAtomStep with name, description and index attributes and an InnerAtoms
        /// child holding one InnerAtom element per atom, in list order, each tagged with the atom's
        /// Name and wrapping that atom's own serialized element.
        /// </summary>
        public System.Xml.Linq.XElement Serialize()
        {
            var node = new System.Xml.Linq.XElement(SegInnerAtomStep);
            node.SetAttributeValue(SegStepName, Name);
            node.SetAttributeValue(SegStepDescription, Description);
            node.SetAttributeValue(SegStepIndex, Index);
            var innerNode = new System.Xml.Linq.XElement(SegInnerAtoms);
            foreach (var item in InnerAtomsList)
            {
                var innerSegment = new System.Xml.Linq.XElement(SegInnerAtom);
                innerSegment.SetAttributeValue(SegInnerAtomName, item.Name);
                innerSegment.Add(item.Serialize());
                innerNode.Add(innerSegment);
            }
            node.Add(innerNode);
            return node;
        }

        /// <summary>
        /// StepName is written but not read back, so Name stays as given to the constructor;
        /// Deserialize expects each atom's own element to be named Atom.
        /// </summary>
        public void Deserialize(System.Xml.Linq.XElement ele)
        {
            var node = ele;
            Description = node.GetAttributeValue(SegStepDescription, default(string));
            Index = node.GetAttributeValue(SegStepIndex, default(int));
            // In multi-atom mode the existing atoms are fully unwired and removed, including from
            // the manager, before being rebuilt from the file.
            if (StepMode != InnerAtomStepMode.SingleAtom)
            {
                foreach (var item in InnerAtomsList)
                {
                    item.DataItemChanged -= Tool_DataItemChanged;
                    UnregisterAtomEvents(item as InnerAtomBase);
                    ManagerBlongTo.Atoms.Remove(item);
                    (item as InnerAtomBase).SettingStatusChanged -= InnerAtomStep_SettingStatusChanged;
                }
                ((IList<IAtom>)InnerAtomsList).Clear();
            }
            var innerNodeEle = node.Element(SegInnerAtoms);
            foreach (var innerEle in innerNodeEle.Elements())
            {
                var name = innerEle.GetAttributeValue(SegInnerAtomName, default(string));
                // Single-atom mode loads into the existing atom with the same Name and creates
                // nothing; if none matches, FirstOrDefault yields null and the call throws
                // NullReferenceException.
                if (StepMode == InnerAtomStepMode.SingleAtom)
                {
                    InnerAtomsList.Where(x => x.Name == name).FirstOrDefault().
                        Deserialize(innerEle.Element(SegAtom));
                }
                else
                {
                    // In multi-atom mode the saved InnerAtomName is passed to the registry as the
                    // creator name, so it must match a registered creator.
                    var tool = AddInnerAtom(name);
                    tool.
                        Deserialize(innerEle.Element(SegAtom));
                }
            }
            foreach (var item in InnerAtomsList)
            {
                (item as InnerAtomBase).UpdateSettingStatus();
            }
        }

        /// <summary>
        /// Identifies the current input image by the hash code of the first atom's image; no atom,
        /// no image or any exception all give "000000".
        /// </summary>
        public string GetCurrentImageHashCode()
        {
            try
            {
                var targetTool = InnerAtomsList.FirstOrDefault() as InnerAtomBase;
                if (targetTool == null)
                {
                    return "000000";
                }
                var img = targetTool.GetToolImage();
                if (img == null)
                {
                    return "000000";
                }
                return img.GetHashCode().ToString();
            }
            catch
            {
                return "000000";
            }
        }

        public bool StartRun()
        {
            ManagerState = InnerAtomManagerState.Running;
            LastRunImageHashCode = GetCurrentImageHashCode();

            string Step = "";
            try
            {
                // Each atom's Owner becomes a dotted path: parent owner "Cam1", manager ID "M",
                // step Index 3 and DisplayName "Blob" give "Cam1.M.3.Blob"; a failure here is
                // logged and the run continues.
                Step = $"{ParentAtom.Owner}.{ManagerBlongTo.ID}.{Index}";
                InnerAtomsList.Foreach(x => x.Owner = Step + "." + x.DisplayName);
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.SolutionGUI, this.GetType().Name, Step, "0x004F0001", $" {ex}");
            }

            foreach (IAtom tool in InnerAtomsList)
            {
                // Checked before each atom, so a StopRun between atoms ends the run early and
                // StartRun still returns true.
                if (ManagerState == InnerAtomManagerState.Ready)
                {
                    break;
                }
                tool.Run(false, false);
                if (tool is InnerAtomBase innerTool)
                {
                    try
                    {
                        List<GraphicInfo> o = null;
                        // Glue display atoms show their interactive graphics; the others show
                        // result graphics built from their Cognex tool.
                        if (!(innerTool is InnerAtom_GlueDisplayBase))
                        {
                            o = innerTool.GetResultGraphics((innerTool.Setting as InnerAtomInputSettingBase).CogTool);
                        }
                        else
                        {
                            o = innerTool.GetInteractiveGraphics();
                        }
                        innerTool.TriggerToUpdateGraphic(innerTool, o);
                    }
                    catch (Exception x) {if (Core.Log.InstanceLogBase.IsErrorEnable) RunningLog.WriteError(VPModule.SolutionGUI, this.GetType().Name, tool.Owner, "0x004F0002", $" {x}"); if (tool.Status == AtomStatus.FAIL) { return false; } continue; }
                }
                // The first atom with FAIL status ends the run with false and the atoms after it
                // are not run; a graphics error only skips to the next atom unless that atom
                // failed.
                if (tool.Status == AtomStatus.FAIL)
                {
                    return false;
                }

            }

            return true;
        }

        /// <summary>
        /// Removes result graphics of every atom except glue display ones; an error on one atom is
        /// logged and the loop goes on.
        /// </summary>
        public void ClearAllResultGrapic()
        {
            foreach (IAtom tool in InnerAtomsList)
            {
                if (tool is InnerAtomBase innerTool)
                {
                    try
                    {
                        if (!(innerTool is InnerAtom_GlueDisplayBase))
                        {
                            innerTool.TriggerToRemoveGraphic(innerTool, false);
                        }
                    }
                    catch (Exception x) { if (Core.Log.InstanceLogBase.IsErrorEnable) RunningLog.WriteError(VPModule.SolutionGUI, this.GetType().Name, tool.Owner, "0x004F0003", $" {x}"); continue; }
                }
            }
        }

        /// <summary>
        /// Redraws result graphics from each non-glue atom's tool; errors per atom are logged and
        /// skipped.
        /// </summary>
        public void DispAllResultGrapic()
        {
            foreach (IAtom tool in InnerAtomsList)
            {
                if (tool is InnerAtomBase innerTool)
                {
                    try
                    {
                        if (!(innerTool is InnerAtom_GlueDisplayBase))
                        {
                            List<GraphicInfo> ios = innerTool.GetResultGraphics((innerTool.Setting as InnerAtomInputSettingBase).CogTool);
                            innerTool.TriggerToUpdateGraphic(innerTool, ios);
                        }
                    }
                    catch (Exception x) { if (Core.Log.InstanceLogBase.IsErrorEnable) RunningLog.WriteError(VPModule.SolutionGUI, this.GetType().Name, tool.Owner, "0x004F0004", $" {x}"); continue; }
                }
            }
        }

        /// <summary>
        /// Only resets ManagerState; a StartRun in progress notices it before its next atom.
        /// </summary>
        public bool StopRun()
        {
            ManagerState = InnerAtomManagerState.Ready;
            return true;
        }

        /// <summary>
        /// Unhooks only the data and setting-status handlers; the list, the manager's Atoms and the
        /// graphic routing stay as they are.
        /// </summary>
        public void Clean()
        {
            foreach (IAtom tool in (List<IAtom>)InnerAtomsList)
            {
                IRunAtom innerTool = tool;
                innerTool.DataItemChanged -= Tool_DataItemChanged;
                (innerTool as InnerAtomBase).SettingStatusChanged -= InnerAtomStep_SettingStatusChanged;
            }
        }

        /// <summary>
        /// Routes graphic, image, parameter and fixture events to the manager; UnregisterAtomEvents
        /// must detach the same five handlers.
        /// </summary>
        private void RegisterAtomEvents(InnerAtomBase atom)
        {
            atom.UpdateGraphic += ManagerBlongTo.Atom_UpdateGraphic;
            atom.RemoveGraphic += ManagerBlongTo.Atom_RemoveGraphic;
            atom.UpdateImage += ManagerBlongTo.Atom_UpdateImage;
            atom.SelectedParameterChanged += ManagerBlongTo.Atom_SelectedParameterChanged;
            atom.FixtureUpdate += ManagerBlongTo.Atom_UpdateFixture;
        }

        private void UnregisterAtomEvents(InnerAtomBase atom)
        {
            atom.UpdateGraphic -= ManagerBlongTo.Atom_UpdateGraphic;
            atom.RemoveGraphic -= ManagerBlongTo.Atom_RemoveGraphic;
            atom.UpdateImage -= ManagerBlongTo.Atom_UpdateImage;
            atom.SelectedParameterChanged -= ManagerBlongTo.Atom_SelectedParameterChanged;
            atom.FixtureUpdate -= ManagerBlongTo.Atom_UpdateFixture;
        }



        /// <summary>
        /// An empty step counts as not set up; otherwise every atom must be valid, and the loop
        /// stops at the first invalid one.
        /// </summary>
        public bool GetSettingStatus()
        {
            var status = true;
            if (InnerAtomsList.Count() == 0)
            {
                return false;
            }
            foreach (var item in InnerAtomsList)
            {
                status &= (item as InnerAtomBase).GetSettingValidState();
                if (!status)
                {
                    break;
                }
            }
            return status;
        }

        /// <summary>
        /// 直接释放该流程的所有工具资源
        /// </summary>
        public void Dispose()
        {
            // After clearing both lists StepMode reads SingleAtom; event handlers and the
            // manager's Atoms entries are not removed here.
            foreach (var item in InnerAtomsList)
            {
                if (item is IDisposable res)
                {
                    res.Dispose();
                }
            }
            // 清除工具列表
            ((List<IAtom>)InnerAtomsList).Clear();

            ((List<string>)InnerAtomsCreatorNamesList).Clear();
        }
        #endregion
    }
}
