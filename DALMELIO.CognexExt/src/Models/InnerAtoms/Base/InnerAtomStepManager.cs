/*
 * Owns the ordered steps of one parent atom and runs them in sequence. It keeps a lock-guarded
 * list of data items that the steps publish, which later atoms pick their inputs from. The data
 * item registered at index "0_0" becomes the current input image. Graphics reported through
 * Atom_UpdateGraphic are collected per run, so that CreateRecord can combine them with that image.
 * Steps must be added with AddStep or InsertStep so their events are wired and their 1-based
 * indices are set before Deserialize, StartRun or the candidate-list queries are used.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.Models.InnerAtoms.Base
{
    /// <summary>
    /// Control the whole steps in one JobIDoc
    /// </summary>
    public class InnerAtomStepManager : IInnerAtomStepManager, ISerialize, IDisposable
    {
        /// <summary>
        /// Keyed by InnerAtomID + "_" + Output; a later update for the same atom and output
        /// replaces the earlier entry.
        /// </summary>
        Dictionary<string, GraphicInfo> RecordData { get; set; } = new Dictionary<string, GraphicInfo>();

        /// <summary>
        /// Matched as substrings of a data item ID, so any ID containing one of these words is
        /// never stored.
        /// </summary>
        List<string> IgnoreOutputs = new List<string>() { "RunResult", "ErrorCode", "ErrorMessage", "StartTime", "EndTime", "TimeUsed", "RunTimes" };

        /// <summary>
        /// Guards InnerAtomDataItems. Monitor locks are reentrant on the same thread, so the nested
        /// lock calls in UpdateAvaliableDataItemsTree do not deadlock.
        /// </summary>
        private object _lock = new object();

        public InnerAtomStepManager(IAtom parentAtom)
        {
            ParentAtom = parentAtom;
        }

        public IAtom ParentAtom { get; }

        private void Step_OnOutputChanged(object sender, InnerRefAtomData e)
        {
            if (IgnoreOutputs.Find(x => e.ID.Contains(x)) != null)
            {
                return;
            }
            // An existing entry with the same ID is removed and the new one appended, so updated
            // items move to the end of the list.
            lock (_lock)
            {
                var find = this.InnerAtomDataItems.Find(x => x.ID == e.ID);
                if (find != null)
                {
                    InnerAtomDataItems.Remove(find);
                }
                InnerAtomDataItems.Add(e);
            }
        }

        /// <summary>
        /// Register and update the reference data from inner atom.
        /// Automatic update when inner atom output changed.
        /// </summary>
        public void RegisterInnerAtomData(string id, InnerRefAtomData innerAtomData)
        {
            Step_OnOutputChanged(null, innerAtomData);
            // Index "0_0" marks the input image slot; registering it also replaces CogImage and
            // announces the new image.
            if (innerAtomData.Index == "0_0")
            {
                CogImage = innerAtomData.DataItem.Value as ICogImage;
                CurrentInputImageChanged?.Invoke(this, CogImage);
            }
        }
        public void DeRegisterInnerAtomData(string id)
        {
            lock (_lock)
            {
                // Substring match: passing an atom Id removes all of that atom's outputs, because
                // each ID is the atom Id plus "_" plus the output name.
                var list = InnerAtomDataItems.Where(x => x.ID.Contains(id)).ToList();
                foreach (var l in list)
                {
                    InnerAtomDataItems.Remove(l);
                }
            }
        }
        public bool ContainsInnerAtomData(string id)
        {
            bool b = true;
            lock (_lock)
            {
                b = (InnerAtomDataItems.Exists(x => x.ID == id));
            }
            return b;
        }


        public InnerRefAtomData GetInnerRefAtomData(string id)
        {
            InnerRefAtomData find = null;
            lock (_lock)
            {
                find = InnerAtomDataItems.Find(x => x.ID == id);
            }
            if (find != null)
            {
                return find;
            }
            return null;
        }

        public const string SegSInnerAtomStepManager = "InnerAtomStepManager";
        public const string SegInnerAtomSteps = "InnerAtomSteps";
        public const string SegInnerAtomStepsIndex = "StepIndex";

        /// <summary>
        /// Get manager state
        /// </summary>
        public InnerAtomManagerState ManagerState { get; set; } = InnerAtomManagerState.Ready;

        /// <summary>
        /// Get all inner atom steps
        /// </summary>
        public IEnumerable<IInnerAtomStep> InnerAtomStepsList { get; set; } = new List<IInnerAtomStep>();

        public void Deserialize(XElement ele)
        {
            var ParentElement = ele;
            var contents = InnerAtomStepsList as List<IInnerAtomStep>;
            foreach (var element in ParentElement.Elements())
            {
                // A child without a StepIndex attribute reads as 0. It matches no step, since
                // steps are numbered from 1, and is skipped; steps are never created here.
                int index = XmlHelper.GetAttributeValue<int>(element, SegInnerAtomStepsIndex, 0);
                var step = contents.Find(x => x.Index == index);
                if (step != null)
                {
                    step.Deserialize(element);
                }
            }
        }

        public XElement Serialize()
        {
            // Produces an InnerAtomStepManager element that holds each step's serialized content
            // in list order.
            XElement to = new XElement(SegSInnerAtomStepManager);
            foreach (var step in InnerAtomStepsList)
            {
                XElement toStep = new XElement(SegInnerAtomSteps);
                toStep.SetAttributeValue(SegInnerAtomStepsIndex, step.Index);
                var content = step.Serialize();
                toStep.Add(content);

                to.Add(content);
            }
            return to;
        }

        /// <summary>
        /// Control all inner atoms run one by one in list order
        /// </summary>
        public bool StartRun()
        {
            // Graphics left from a previous run are dropped, so CreateRecord reflects only this
            // run.
            this.RecordData.Clear();
            this.ManagerState = InnerAtomManagerState.Running;
            // The current image is announced before any step runs.
            this.CurrentInputImageChanged?.Invoke(this, this.CogImage);
            foreach (var inp in InnerAtomStepsList)
            {
                // StopRun sets the state to Ready, which stops the loop before the next step; that
                // case still returns true.
                if (this.ManagerState == InnerAtomManagerState.Ready)
                {
                    break;
                }
                // The first failing step ends the run with false, and later steps are not started.
                if (!inp.StartRun())
                {
                    return false;
                }
            }
            return true;
        }

        public bool StopRun()
        {
            // The state is set before the steps are stopped, so a StartRun loop in progress sees
            // Ready at its next check.
            this.ManagerState = InnerAtomManagerState.Ready;

            foreach (var inp in InnerAtomStepsList)
            {
                inp.StopRun();
            }
            return true;
        }

        /// <summary>
        /// Detaches this manager's handlers before each step cleans itself; the steps stay in the
        /// list.
        /// </summary>
        public void Clean()
        {
            foreach (var step in InnerAtomStepsList)
            {
                step.OnOutputChanged -= Step_OnOutputChanged;
                step.StepSettingStatusChanged -= Step_StepSettingStatusChanged;
                step.Clean();
            }
        }


        public Cognex.VisionPro.ICogImage CogImage { get; set; }

        public string ID { get; set; }

        /// <summary>
        /// Create a Cognex.VisionPro.ICogRecord that hold the last iamge & graphic
        /// </summary>
        public Cognex.VisionPro.ICogRecord CreateRecord()
        {
            // The image record is named "FeatureRecord" and carries the current CogImage;
            // RecordData supplies the graphics.
            CogRecord record = new CogRecord("FeatureRecord", typeof(Cognex.VisionPro.ICogImage), CogRecordUsageConstants.Configuration | CogRecordUsageConstants.Result, true, this.CogImage, "");

            Cognex.VisionPro.CogGraphicInteractiveCollection graphics = new Cognex.VisionPro.CogGraphicInteractiveCollection();

            foreach (var data in this.RecordData.Values)
            {
                foreach (var sub in data.Graphics)
                {
                    graphics.Add(sub as Cognex.VisionPro.ICogGraphicInteractive);
                }
            }

            // All collected graphics from every atom go into one unnamed sub-record.
            record.SubRecords.Add(new CogRecord("", graphics.GetType(), CogRecordUsageConstants.Configuration | CogRecordUsageConstants.Result, true, graphics, ""));

            return record;
        }

        /// <summary>
        /// Get available index combo box source list
        /// </summary>
        public IEnumerable<string> UpdateAvaliableDataItemsList(string index, Type type)
        {
            IEnumerable<string> result = null;
            lock (_lock)
            {
                // Keeps items whose index comes earlier than the given one and whose data type
                // equals the requested type exactly. The IDs are copied to a new list under the
                // lock.
                result = this.InnerAtomDataItems.Where(x => CompareInnerAtomIndex(index, x.Index) && x.DataItem.Type.Equals(type)).Select(x => x.ID).ToList();
            }
            return result;
        }

        public IEnumerable<InnerRefAtomData> UpdateAvaliableDataItems(string index, Type type)
        {
            IEnumerable<InnerRefAtomData> result = null;
            lock (_lock)
            {
                // Same filter as UpdateAvaliableDataItemsList, but returns the data items
                // themselves.
                result = this.InnerAtomDataItems.Where(x => CompareInnerAtomIndex(index, x.Index) && x.DataItem.Type.Equals(type)).ToList();
            }
            return result;
        }

        /// <summary>
        /// Builds one list per step. Each list holds the candidates whose index belongs to that
        /// step.
        /// </summary>
        public IEnumerable<IEnumerable<string>> UpdateAvaliableDataItemsTree(string index, Type type)
        {
            List<List<string>> result = new List<List<string>>();
            lock (_lock)
            {
                // The cast succeeds because the list method returns the result of ToList.
                List<string> list = UpdateAvaliableDataItemsList(index, type) as List<string>;

                foreach (var step in this.InnerAtomStepsList)
                {
                    // Each step gets a new filtered list, so the Clear below does not empty the
                    // results.
                    var s = list.Where(x => EqualAtomStepIndex(GetInnerRefAtomData(x).Index, step.Index.ToString())).ToList();
                    result.Add(s);
                }
                list.Clear();
            }
            return result;
        }


        /// <summary>
        /// True when index2 comes before index1, comparing the step part first and the atom part
        /// second. For example, "2_1" against "1_5" gives true, "2_3" against "2_1" gives true, and
        /// "2_1" against itself gives false. Both indices must have the form "number_number", or
        /// the parse throws.
        /// </summary>
        private bool CompareInnerAtomIndex(string index1, string index2)
        {
            string[] s1 = index1.Split('_');
            string[] s2 = index2.Split('_');

            var step_atom_index1 = int.Parse(s1[0]);
            var step_atom_index2 = int.Parse(s1[1]);

            var step_atom_index3 = int.Parse(s2[0]);
            var step_atom_index4 = int.Parse(s2[1]);

            if (step_atom_index1 > step_atom_index3)
            {
                return true;
            }
            else if (step_atom_index1 == step_atom_index3 && step_atom_index2 > step_atom_index4)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares the step part of an atom index with a step number; for example, "3_2" against
        /// "3" gives true.
        /// </summary>
        private bool EqualAtomStepIndex(string atomIndex, string stepIndex)
        {
            string[] s1 = atomIndex.Split('_');
            string[] s2 = stepIndex.Split('_');

            var step_atom_index1 = int.Parse(s2[0]);
            var step_atom_index2 = int.Parse(s1[0]);

            if (step_atom_index1 == step_atom_index2)
            {
                return true;
            }
            return false;
        }


        public event UpdateGraphicDelegate UpdateGraphic;
        public event RemoveGraphicDelegate RemoveGraphic;
        public event RemoveGraphicByIDDelegate RemoveGraphicByID;
        public event UpdateImageDelegate UpdateImage;
        public event CurrentInputImageChangedDelegate CurrentInputImageChanged;
        public event SelectedParameterChangedDelegate AtomSelectedParameterChanged;
        public event EventHandler<Boolean> ManagerSettingStatusChanged;

        public List<InnerRefAtomData> InnerAtomDataItems { get; set; } = new List<InnerRefAtomData>();
        public List<IAtom> Atoms { get; set; } = new List<IAtom>();
        /// <summary>
        /// The first entry is the space name that InnerAtomInputSettingBase.UsingSpaceName reports
        /// to every atom.
        /// </summary>
        public List<string> Fixtures { get; set; } = new List<string>();


        public bool AddStep(IInnerAtomStep step)
        {
            var steps = InnerAtomStepsList as List<IInnerAtomStep>;
            // The new step gets its 1-based position as its index: the third step added gets 3.
            steps.Add(step);
            // set default index
            (step as InnerAtomStep).Index = steps.IndexOf(step) + 1;
            step.OnOutputChanged += Step_OnOutputChanged;
            step.StepSettingStatusChanged += Step_StepSettingStatusChanged;
            return true;
        }
        public bool InsertStep(IInnerAtomStep step, int index)
        {
            var steps = InnerAtomStepsList as List<IInnerAtomStep>;
            steps.Insert(index, step);
            step.OnOutputChanged += Step_OnOutputChanged;
            step.StepSettingStatusChanged += Step_StepSettingStatusChanged;
            // Every step is renumbered after the insert. Inserting at 0 into steps numbered 1 and
            // 2 gives the new step 1 and shifts the others to 2 and 3.
            foreach (var item in InnerAtomStepsList)
            {
                (item as InnerAtomStep).Index = steps.IndexOf(item) + 1;
            }
            return true;
        }

        public bool RemoveStep(int index, bool disposeIt = false)
        {
            var steps = InnerAtomStepsList as List<IInnerAtomStep>;
            var step = steps.ElementAt(index);
            step.OnOutputChanged -= Step_OnOutputChanged;
            step.StepSettingStatusChanged -= Step_StepSettingStatusChanged;
            steps.RemoveAt(index);
            if (disposeIt)
            {
                ((IDisposable)step).Dispose();
            }
            // Remaining steps are renumbered so that their indices stay contiguous from 1.
            foreach (var item in InnerAtomStepsList)
            {
                (item as InnerAtomStep).Index = steps.IndexOf(item) + 1;
            }
            return true;
        }

        private void Step_StepSettingStatusChanged(object sender, bool e)
        {
            // The sender's own flag is ignored, and the combined status of all steps is recomputed
            // and raised.
            this.RaiseManagerSettingStatusChanged(GetSettingStatus());
        }

        public void RaiseManagerSettingStatusChanged(bool status)
        {
            this.ManagerSettingStatusChanged?.Invoke(this, status);
        }

        #region idoc event handle

        /// <summary>
        /// Call back when idoc remove it's graphic.
        /// </summary>
        public void Atom_RemoveGraphic(InnerAtomBase atom, bool isInteractiveGraphic)
        {
            this.RemoveGraphic?.Invoke(atom, isInteractiveGraphic);
            // All collected record graphics are cleared, not only those of the atom that raised
            // the event.
            this.RecordData.Clear();
        }

        /// <summary>
        /// Call back when idoc update it's display graphic
        /// </summary>
        public void Atom_UpdateGraphic(InnerAtomBase atom, List<GraphicInfo> graphics)
        {
            this.UpdateGraphic?.Invoke(atom, graphics);

            // Listeners are notified even when the list is null; only the storage step is skipped.
            if (graphics == null)
            {
                return;
            }

            foreach (var info in graphics)
            {
                this.RecordData[info.InnerAtomID + "_" + info.Output] = info;
            }
        }

        /// <summary>
        /// Call back when idoc update it's display image
        /// </summary>
        public void Atom_UpdateImage(InnerAtomBase atom, Cognex.VisionPro.ICogImage image)
        {
            this.UpdateImage?.Invoke(atom, image);
        }

        /// <summary>
        /// Call back when idoc selected graphic parameter changed
        /// </summary>
        /// <param name="targetAtomID">just for other idoc to judge whether this notify is for it</param>
        /// <param name="outputName">the selected output name of source idoc</param>
        /// <param name="status">the selected graphic status</param>
        public void Atom_SelectedParameterChanged(InnerAtomBase sourceAtom, Guid targetAtomID, string outputName, GraphicStatus status)
        {
            this.AtomSelectedParameterChanged?.Invoke(sourceAtom, targetAtomID, outputName, status);
        }

        /// <summary>
        /// Call back when idoc fixture space changed
        /// </summary>
        public void Atom_UpdateFixture(object atom, string fixtureName)
        {
            // Only a new fixture name triggers work: it is appended, and then every inner atom in
            // every step refreshes its space name.
            if (!Fixtures.Contains(fixtureName))
            {
                Fixtures.Add(fixtureName);
                foreach (var step in InnerAtomStepsList)
                {
                    foreach (var item in step.InnerAtomsList)
                    {
                        ((InnerAtomBase)item).UpdateSpaceNameToTool();
                    }
                }
            }
        }


        #endregion

        public bool GetSettingStatus()
        {
            bool status = true;
            foreach (var step in InnerAtomStepsList)
            {
                // Stops at the first invalid step; with no steps the result is true.
                status = step.GetSettingStatus() & status;
                if (!status)
                {
                    break;
                }
            }

            return status;
        }

        /// <summary>
        /// Each step is cast to IDisposable and disposed, and then all lists are emptied.
        /// </summary>
        public void Dispose()
        {
            foreach (var step in InnerAtomStepsList)
            {
                ((IDisposable)step).Dispose();
            }
            (InnerAtomStepsList as List<IInnerAtomStep>).Clear();
            InnerAtomDataItems.Clear();
            this.Atoms.Clear();
            Fixtures.Clear();
        }
    }
}
