/*
 * Keeps one flow of an algorithm container atom as a tree of child atoms, plus its referenced
 * inputs and outputs, local variable groups and per-atom comments, and validates, runs and saves
 * it. Flow ids are the container id, '#' and a flow index, and atom ids add '#' and a running
 * Sequence, so several methods parse ids by these separators. Before validation or a run, the
 * inputs become data items in the shared referenced-data service, where atoms look them up.
 * Serialize, Deserialize, Export and Import share one XML layout, which the static helpers rewrite
 * as text to fit ids to another container or flow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.UndoManager;
using System.Windows;
using DALMELIO.AlgorithmCntr.Models.Atoms.Supports;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms
{
    /// <summary>
    /// Atom operations go through AtomContainerObjectExtern. The connector, branch, while and
    /// signal members of the page interfaces return null or (null, null) here.
    /// </summary>
    public class AlgoFlowTree : IAtomContainerObject, ISerialize, IAlgoFlow, IFlowPage, IUndoRedo, IFlowPageRetrival
    {
        /// <summary>
        /// Raised by RaiseAtomsChanged on the main dispatcher, with every container expanded into
        /// its nested atoms.
        /// </summary>
        public event CollectionChangedEventHandler<IAtom> AtomsChanged;
        public event CollectionChangedEventHandler<IConnector> ConnectorsChanged;
        public event CollectionChangedEventHandler<INote> NotesChanged;

        #region  xml seg
        /// <summary>
        /// Element and attribute names of the XML layout written by Serialize and Export and read
        /// by Deserialize, Import and the static rewrite helpers; a renamed constant no longer
        /// matches XML written with the old name.
        /// </summary>
        public const string SegAlgoFlowTree = "AlgoFlowTree";
        public const string SegAlgoFlowTreeRefInput = "AlgoFlowTreeRefInput";
        public const string SegAlgoFlowTreeRefOutput = "AlgoFlowTreeRefOutput";
        public const string SegId = "Id";
        public const string SegName = "Name";
        public const string SegSquence = "Sequence";
        public const string SegAlgoFlowTreeLocalVariable = "AlgoFlowTreeLocalVariable";
        
        private const string SegOutputItem = "OUTPUT";
        #endregion

        /// <summary>
        /// Backing field for FlowStatus; it is only assigned through the property, so every change
        /// raises FlowStatusChanged.
        /// </summary>
        private AtomStatus _flowStatus;
        /// <summary>
        /// Flow service fetched in both constructors; this flow registers with it on creation and
        /// unregisters in OnDelete.
        /// </summary>
        private IAlgoCntrFlowService _algoService;
        /// <summary>
        /// Flow id of the form container id, '#', flow index (for example ATOM_7#2);
        /// PraseIDToSequece and GenerateIDAndSequence depend on this shape.
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// Next sequence number handed out by GenerateIDAndSequence; after loading it is recomputed
        /// as the highest atom sequence plus one.
        /// </summary>
        public int Sequence { get; set; }
        /// <summary>
        /// Wall time of the last RunChildAtoms call in milliseconds.
        /// </summary>
        public double TimeUsed { get; set; }
        /// <summary>
        /// Index of this flow inside its container, parsed from Id. Value 0 marks the main flow:
        /// its outputs are copied onto the container's outputs and Import renames it to
        /// AlgoMainFlowTree.
        /// </summary>
        public int SequenceOfCntr { get; set; }
        public string CustomName { get; set; }
        /// <summary>
        /// Top-level atoms. This must stay a NotificationList, because ChildChanged and
        /// LockOnAtomsCollectionChanged cast it to that type.
        /// </summary>
        public IList<IAtom> Childs { get; set; }
        /// <summary>
        /// The setter raises FlowStatusChanged on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public AtomStatus FlowStatus
        {
            get { return _flowStatus; }
            set
            {
                _flowStatus = value;
                FlowStatusChanged?.Invoke(this, value);
            }
        }
        /// <summary>
        /// Flow inputs. Each item's reference lives in AlgoCntr.Setting, keyed by the item id. Both
        /// constructors replace this initial list with a NotificationList.
        /// </summary>
        public IList<RefInputItem> FlowTreeRefInputItems { get; set; } = new List<RefInputItem>();
        /// <summary>
        /// Flow outputs. Unlike the inputs, this stays a plain List. On the main flow they become
        /// the container's outputs in ReBuildChildFlowRunningInputOutput.
        /// </summary>
        public IList<RefInputItem> FlowTreeRefOutputItems { get; set; } = new List<RefInputItem>();
        /// <summary>
        /// Local variable groups. Construction and loading always leave at least one group, and
        /// GenerateVariableID reads only the first.
        /// </summary>
        public IList<AlgoFlowVariableGroup> FlowTreeLocalVariableItems { get; set; } = new List<AlgoFlowVariableGroup>();
        public AtomAlgoCntr AlgoCntr { get; set; }
        /// <summary>
        /// Comment text per atom id, saved as AtomComments/Comment elements with Key and Value
        /// attributes.
        /// </summary>
        public IDictionary<string, string> AtomComments { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// Collected during a run. PreStart clears the list, and RunChildAtoms joins the messages
        /// into errormsg, one per line, after ExternRunAtoms returns.
        /// </summary>
        public List<string> RunningErrorMessages { get; set; } = new List<string>();
        /// <summary>
        /// Text of the last run's errors; while it is empty, GetLastErrorMessage returns an empty
        /// string.
        /// </summary>
        private string errormsg = "";
        /// <summary>
        /// Data items built from FlowTreeRefInputItems by GetInputList. They stay registered in the
        /// referenced-data service until ClearCurrentServiceDataItem removes them.
        /// </summary>
        public List<IDataItem> InputDataItems { get; set; } = new List<IDataItem>();
        public OutputItems OutputDataItems { get; set; } = new OutputItems();
        public IFlowPageUndoRedoManager UndoRedoManager { get; set; } = new FlowPageUndoRedoManager();

        public event EventHandler<FlowTreeOutputChangedArgs> DataItemChanged;
        public event EventHandler<AtomStatus> FlowStatusChanged;

        /// <summary>
        /// Creates a new empty flow. Sequence starts at 1, the flow registers with the flow service
        /// and gets one default variable group. InitRoot then adds the FlowRoot atom, which takes
        /// sequence 1 and leaves Sequence at 2.
        /// </summary>
        public AlgoFlowTree(string id, int sequenceOfCntr, AtomAlgoCntr atomAlgo)
        {
            Id = id;
            Sequence = 1;
            SequenceOfCntr = sequenceOfCntr;
            Childs = new NotificationList<IAtom>(null, 4);
            FlowTreeRefInputItems = new NotificationList<RefInputItem>(null, 4);
            AlgoCntr = atomAlgo;
            
            _algoService = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
            _algoService.RegisterFlow(this);
            AlgoFlowVariableGroup _varGroup = new AlgoFlowVariableGroup($"FlowVarGroup_0", $"FlowVarGroup_0");
            FlowTreeLocalVariableItems.Add(_varGroup);

            InitRoot();
        }


        /// <summary>
        /// Loads a flow from XML. The lists must exist before Import or Deserialize fills them, and
        /// SequenceOfCntr can only be parsed after those have set Id from the XML. With isImport
        /// the import runs as a container import, so Import skips its main-flow rename, RefSources
        /// restore and runner rebuild. UpdateSequence then recomputes Sequence from the loaded
        /// atoms.
        /// </summary>
        public AlgoFlowTree(XElement flowNode, AtomAlgoCntr atomAlgo, bool isImport = false)
        {
            AlgoCntr = atomAlgo;
            Childs = new NotificationList<IAtom>(null, 4);
            FlowTreeRefInputItems = new NotificationList<RefInputItem>(null, 4);
            if (isImport)
            {
                Import(flowNode, true);
            }
            else
            {
                Deserialize(flowNode);
            }
            SequenceOfCntr = PraseIDToSequece();
            
            _algoService = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
            _algoService.RegisterFlow(this);
            UpdateSequence();
        }

        
         /// <summary>
         /// Strips the container id and '#' from Id and parses what is left: container ATOM_7 and
         /// Id ATOM_7#3 give 3. If the rest is not an integer, it throws with both ids in the
         /// message.
         /// </summary>
         public int PraseIDToSequece()
         {
             if ( int.TryParse( Id.Replace(AlgoCntr.Id+"#","") , out int num) )
             {
                 return num;
             }
             else
             {
                 throw new Exception( TranslateHelper.Translate("Algo.AlgoFlowTree.PraseIDToSequeceError") + "  , flow ID  : " + this.Id +  ", toolbox ID : " + AlgoCntr.Id);
             }
         }

        /// <summary>
        /// Creates the FlowRoot atom from the Auto tool group at position 0,0 and inserts it first.
        /// If the group has no FlowRoot item, nothing is added. The id comes from
        /// GenerateIDAndSequence, so in a new flow the root gets sequence 1.
        /// </summary>
        private void InitRoot()
        {
            var toolItem = ServiceManager.Instance.GetService<IToolBoxService>().AtomAlgorithmTools.FirstOrDefault(x => x.Name == "Auto").Items.FirstOrDefault(x => x.Name == "FlowRoot");
            if(toolItem != null)
            {
                var atomFactoryMana = ServiceManager.Instance.GetService<IAtomFactoryManager>();

                GenerateIDAndSequence(out string id, out int seq);
                IAtom atom = null;
                atom = atomFactoryMana.Create(toolItem, 0, 0, id, seq);
                InsertAtoms(0, new List<IAtom>(1) { atom });
            }
        }

        void AlgoFlowTree_StatusChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Forwards subscriptions to the callback of the Childs NotificationList, so handlers see
        /// changes to the top-level list.
        /// </summary>
        public event CollectionChangedEventHandler<IAtom> ChildChanged
        {
            add
            {
                NotificationList<IAtom> nl = (NotificationList<IAtom>)Childs;
                nl.CollectionChangedCallback += value;
            }

            remove
            {
                NotificationList<IAtom> nl = (NotificationList<IAtom>)Childs;
                nl.CollectionChangedCallback -= value;
            }
        }

        /// <summary>
        /// Hands out the next atom id and sequence and advances the counter. Id ATOM_7#2 with
        /// Sequence 5 gives ATOM_7#2#5 and 5, leaving Sequence at 6. The three '#'-separated parts
        /// are what _checkRefsource and Import rely on.
        /// </summary>
        public void GenerateIDAndSequence(out string id, out int seq)
        {
            id = $"{Id}{'#'}{Sequence}";
            seq = Sequence;

            Sequence++;
        }

        /// <summary>
        /// Picks one past the highest numeric suffix among the first variable group's ids; ids
        /// whose last '_' part is not a number are ignored. With ALGOVAR_ATOM_7#2_1 and
        /// ALGOVAR_ATOM_7#2_3 present, the number is 4 and the id ALGOVAR_ATOM_7#2_4. With no
        /// variables it is 1.
        /// </summary>
        public string GenerateVariableID(out int NameNumberOfVar)
        {
            NameNumberOfVar = 1;
            foreach (var item in FlowTreeLocalVariableItems.FirstOrDefault().Items)
            {
                var lis = item.Id.Split('_').Last();
                if (int.TryParse(lis, out int num))
                {
                    if (num >= NameNumberOfVar)
                    {
                        NameNumberOfVar = num + 1;
                    }
                }
               
            }
            return $"{"ALGOVAR"}_{Id}_{NameNumberOfVar}";
        }

        public void DoContainerAtomClone(IContainerAtom newCntrAtom, IAlgoFlow targetFlow)
        {
        }

        /// <summary>
        /// Insertion is left to the extern helper; unlike RemoveAtoms, this method raises no
        /// AtomsChanged itself.
        /// </summary>
        public void InsertAtoms(int index, IList<IAtom> atoms)
        {
            AtomContainerObjectExtern.ExternInsertAtoms(this, index, atoms);
        }

        /// <summary>
        /// Removes through the extern helper, then raises AtomsChanged with the removed atoms and
        /// all their nested children.
        /// </summary>
        public void RemoveAtoms(IList<IAtom> atoms)
        {
            AtomContainerObjectExtern.ExternRemoveAtoms(this, atoms);

            RaiseAtomsChanged(new List<IAtom>(), atoms);
        }

        /// <summary>
        /// Sets Sequence to one past the highest sequence of any atom at any depth, or to 1 when
        /// the flow is empty. Sequences 1, 2 and 5 give 6.
        /// </summary>
        public void UpdateSequence()
        {
            List<int> sequences = this.Atoms.Select(x => x.Sequence).ToList();
            if (sequences.Count == 0)
            {
                Sequence = 1;
                return;
            }
            Sequence = sequences.Max() + 1;
        }

        /// <summary>
        /// The temporary remove and insert only delegate to the extern helpers and raise nothing
        /// here.
        /// </summary>
        public void TempRemove(IAtom sourceAtom)
        {
            AtomContainerObjectExtern.ExternTempRemoveAtom(this, sourceAtom);
        }
        public void TempInsert(int targetIndex, IAtom sourceAtom)
        {
            AtomContainerObjectExtern.ExternTempInsertAtom(this, targetIndex, sourceAtom);
        }

        public void AddAtom(ToolInfo tool, double top, double left)
        {
        }

        public void AddConnector(IAtom src, IAtom target, SignalTypeEnum signalType, bool needValid = true)
        {
        }

        public void AddNote(double top, double left)
        {

        }

        /// <summary>
        /// Checks the flow's input and output references against the container's settings and stops
        /// at the first problem, returning false with a translated message in errorMessage. An
        /// input in reference mode needs a source. A source id containing ATOM must name an atom in
        /// preAtoms that exposes that id as an output or common result. An output's source must
        /// belong to an atom inside this flow unless it is a flow input or local variable.
        /// </summary>
        public bool ReferenceDataValidata(IList<IAtom> preAtoms, out string errorMessage)
        {
            IBuildResultService errorServise = ServiceManager.Instance.GetService<IBuildResultService>();
            errorMessage = "";

            foreach (var item in FlowTreeRefInputItems)
            {
                if (item.Item.IsReferenceMode)
                {
                    string sourceId = AlgoCntr.Setting.GetReference(item.Item);
                    if (sourceId == null && item.Item.IsReferenceMode == true)
                    {

                        errorMessage = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), CustomName, "Input : " + item.Name + " ") + string.Format(TranslateHelper.Translate("Atom.Module.Validate.SourceIDIsNull"), item.Name, "");
                        return false;
                    }
                    else if (sourceId != null || item.Item.IsReferenceMode == true)
                    {
                        // Input sources whose id has no ATOM part are accepted here without
                        // further checks.
                        if (sourceId.Contains("ATOM"))
                        {
                            string atomId = null;
                            // The producing atom's id is the owner part of the output id, as
                            // IDHelper.ExtractParentId returns it.
                            IDHelper.ExtractParentId(sourceId, out atomId);

                            var atom = preAtoms.FirstOrDefault(x => x.Id == atomId);
                            if (atom != null)
                            {
                                if (atom.OutputItems.ContainsById(sourceId) || atom.CommonResultItems.ContainsById(sourceId))
                                {

                                }
                                else
                                {
                                    errorMessage = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), CustomName, "Input : " + item.Name + " ") + string.Format(TranslateHelper.Translate("Atom.Module.Validate.ErrorOutputNotExists"), item.Name, atom.DisplayName);
                                    return false;
                                }
                            }
                            else
                            {
                                errorMessage = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), CustomName, "Input : " + item.Name + " ") + string.Format(TranslateHelper.Translate("Atom.AlgoCntr.Validate.PerAtomNotExists"), atomId, CustomName);
                                return false;
                            }
                        }
                    }
                }
            }

            foreach (var item in FlowTreeRefOutputItems)
            {
                string sourceId = AlgoCntr.Setting.GetReference(item.Item);

                if (sourceId == null && item.Item.IsReferenceMode == true)
                {
                    errorMessage = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), CustomName, "Input : " + item.Name + " ") + string.Format(TranslateHelper.Translate("Atom.Module.Validate.SourceIDIsNull"), item.Name, "");
                    return false;
                }
                else if (sourceId != null || item.Item.IsReferenceMode == true)
                {
                    // Output sources that are flow inputs (AlgoFlowInput prefix) or local
                    // variables (ALGOVAR prefix) need no producing atom.
                    if (!sourceId.Contains("AlgoFlowInput") && !sourceId.Contains("ALGOVAR"))
                    {
                        string atomId = null;
                        IDHelper.ExtractParentId(sourceId, out atomId);
                        // Unlike inputs, output sources are looked up among all atoms of this
                        // flow, not only the predecessors passed in.
                        var atom = Atoms.FirstOrDefault(x => x.Id == atomId);
                        if (atom != null)
                        {
                            if (atom.OutputItems.ContainsById(sourceId) || atom.CommonResultItems.ContainsById(sourceId))
                            {

                            }
                            else
                            {
                                errorMessage = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), CustomName, "output : " + item.Name + " ") + string.Format(TranslateHelper.Translate("Atom.Module.Validate.ErrorOutputNotExists"), item.Name, atom.DisplayName);
                                return false;
                            }
                        }
                        else
                        {
                            errorMessage = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), CustomName, "output : " + item.Name + " ") + string.Format(TranslateHelper.Translate("Atom.AlgoCntr.Validate.InnerAtomNotExists"), atomId, CustomName);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Prefixes the run errors with "%[ ", the flow's display name from the flow service and "
        /// ]", followed by a newline.
        /// </summary>
        public string GetLastErrorMessage()
        {
            if (errormsg == string.Empty)
            {
                return String.Empty;
            }
            return "%[ " + ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetFlowDisplayName(this) + " ]" + "\n" + errormsg;

        }

        /// <summary>
        /// Resets status, run results and outputs of every atom at any depth, then removes each
        /// atom's entries from the build-result service.
        /// </summary>
        public void ClearBuildMessage()
        {
            this.Atoms.Foreach(c => ResetAtom(c));
            this.Atoms.Foreach(c => ServiceManager.Instance.GetService<IBuildResultService>().Remove(c));
        }
        // run atoms
        public bool FlowAtomsRefsourceValiddate()
        {
            // Only atoms reachable from the FlowRoot atom through container children are checked.
            var root = Atoms.FirstOrDefault(x => x is AtomAlgoFlowRoot);
            return _refsourceValidate(root);
        }
        /// <summary>
        /// Checks one atom and, if it is a container, each child recursively. A disabled atom
        /// returns true without checking its children. The &amp;= keeps evaluating after a failure,
        /// so every atom gets its errors recorded in one pass.
        /// </summary>
        private bool _refsourceValidate(IAtom atom)
        {
            if (atom.IsEnabled == false )
            {
                return true;
            }
            bool valid = true;
            IList<IAtom> preAtoms = GetPreAtoms(atom);
            valid &= _checkRefsource(atom, preAtoms);
            if (atom is ContainerAtomBase containerAtomBase)
            {
                foreach (var item in containerAtomBase.Childs)
                {
                    valid &= _refsourceValidate(item);
                }
            }
            return valid;
        }
        /// <summary>
        /// Pushes current input values into the referenced-data service first, so the root's
        /// validation sees this flow's inputs.
        /// </summary>
        public bool Validate()
        {
            UpdateInputValue();
            var root = Atoms.FirstOrDefault(x => x is AtomAlgoFlowRoot);
            return root.Validate();
        }

        /// <summary>
        /// Checks every reference source of one atom and returns false if any fails. Each failure
        /// adds a build error, logs it and sets the atom to Err, and checking continues with the
        /// next source. An atom with no Setting passes, and a Setting that returns no source map
        /// fails. A non-null Setting must be an InputSettingBase, or the cast throws.
        /// </summary>
        private bool _checkRefsource(IAtom atom, IList<IAtom> preAtoms)
        {
            IBuildResultService errorServise = ServiceManager.Instance.GetService<IBuildResultService>();
            var findRef = ServiceManager.Instance.GetService<IReferencedDataService>();
            bool r = true;

            if (atom.Setting == null)
            {
                return true;
            }
            var sources = ((InputSettingBase)atom.Setting)?.GetRefSources();
            if (sources == null)
            {
                return false;
            }
            foreach (var info in sources.Values)
            {
                // Atom sources must be outputs or common results of an atom in preAtoms. Recipe,
                // variable and flow-input sources must be registered in the referenced-data
                // service.
                IdType type = IDHelper.GetIdType(info.SourceId);
                switch (type)
                {
                    case IdType.Atom:
                        string atomId = null;
                        IDHelper.ExtractParentId(info.SourceId, out atomId);

                        IAtom atomFind = preAtoms.FirstOrDefault(x => x.Id == atomId);
                        if (atomFind != null)
                        {
                            if (atomFind.OutputItems.ContainsById(info.SourceId) || atomFind.CommonResultItems.ContainsById(info.SourceId))
                            {

                            }
                            else
                            {
                                string e = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), atom.DisplayName, string.IsNullOrEmpty(info.Info) ? "null" : TranslateHelper.Translate(info.Info));
                                errorServise.Add(atom, InfoType.Error, e);
                                Logger.WriteLineError(e);
                                r = false;
                                atom.Status = AtomStatus.Err;
                            }
                        }
                        else
                        {
                            string e = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), atom.DisplayName, string.IsNullOrEmpty(info.Info) ? "null" : TranslateHelper.Translate(info.Info));
                            errorServise.Add(atom, InfoType.Error, e);
                            Logger.WriteLineError(e);
                            r = false;
                            atom.Status = AtomStatus.Err;
                        }
                        break;
                    case IdType.Recipe:
                    case IdType.Variable:
                        if (findRef.Contains(info.SourceId) == false)
                        {
                            string e = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), atom.DisplayName, string.IsNullOrEmpty(info.Info) ? "null" : TranslateHelper.Translate(info.Info));
                            errorServise.Add(atom, InfoType.Error, e);
                            Logger.WriteLineError(e);
                            r = false;
                            atom.Status = AtomStatus.Err;
                        }
                        break;
                    // A flow-input source is checked twice: first that it is registered, then its
                    // id shape. The atom id must have three '#' parts, and the source id five '_'
                    // parts whose third equals the container number. For atom ATOM_7#2#4 and
                    // source AlgoFlowInput_ATOM_7_REF_3, part 2 is 7, and ATOM_7 without ATOM_ is
                    // 7, so they match. The source must then contain the id of one of this flow's
                    // inputs.
                    case IdType.AlgoFlow:
                        if (findRef.Contains(info.SourceId) == false)
                        {
                            string e1 = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), atom.DisplayName, TranslateHelper.Translate("ErrorList.Build.ToolBoxInputLose") + " ID : " + info.SourceId + " ; Info : " + info.Info);
                            ServiceManager.Instance.GetService<IBuildResultService>().Add(atom, InfoType.Error, e1);
                            Logger.WriteLineError(e1);
                            r = false;
                            atom.Status = AtomStatus.Err;
                        }

                        string id = atom.Id;
                        var dotstrs = id.Split('#');
                        if (dotstrs.Length == 3)
                        {
                            var inputIdSeg = info.SourceId.Split('_');
                            if (inputIdSeg.Length == 5)
                            {
                                string refAtomId = inputIdSeg[2];
                                string currentAtomId = dotstrs[0].Replace("ATOM_", "");
                                if (refAtomId != currentAtomId)
                                {
                                    string e1 = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), atom.DisplayName, TranslateHelper.Translate("ErrorList.Build.ToolBoxIdNotMatch") + " ToolBox input : " + info.SourceId + " ; Current ToolBox : " + dotstrs[0] + " ");
                                    ServiceManager.Instance.GetService<IBuildResultService>().Add(atom, InfoType.Error, e1);
                                    Logger.WriteLineError(e1);
                                    r = false;
                                    atom.Status = AtomStatus.Err;
                                }
                                else if (!FlowTreeRefInputItems.Any(x => info.SourceId.Contains(x.Id)))
                                {

                                    string e1 = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), atom.DisplayName, TranslateHelper.Translate("ErrorList.Build.UnknowToolBoxInputID") + " ToolBox input : " + info.SourceId);
                                    ServiceManager.Instance.GetService<IBuildResultService>().Add(atom, InfoType.Error, e1);
                                    Logger.WriteLineError(e1);
                                    r = false;
                                    atom.Status = AtomStatus.Err;
                                }

                            }
                            else
                            {

                                string e1 = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), atom.DisplayName, TranslateHelper.Translate("ErrorList.Build.UnknowToolBoxInputID") + " ToolBox input : " + info.SourceId);
                                ServiceManager.Instance.GetService<IBuildResultService>().Add(atom, InfoType.Error, e1);
                                Logger.WriteLineError(e1);
                                r = false;
                                atom.Status = AtomStatus.Err;
                            }
                        }
                        else
                        {
                            // An atom id without three '#' parts does not have the
                            // container#flow#sequence form that GenerateIDAndSequence produces, so
                            // such an atom may not read a flow input.
                            string e1 = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), atom.DisplayName, TranslateHelper.Translate("ErrorList.Build.AtomNotToolBoxAtom") + " Atom ID : " + id + " ; ID : " + info.SourceId + " ; Info : " + info.Info);
                            ServiceManager.Instance.GetService<IBuildResultService>().Add(atom, InfoType.Error, e1);
                            Logger.WriteLineError(e1);
                            r = false;
                            atom.Status = AtomStatus.Err;
                            break;
                        }
                        break;
                }

            }
            return r;
        }


        /// <summary>
        /// Returns an atom to its pre-run state: Ready status, RunResult false, start and end times
        /// at DateTime.MinValue, TimeUsed 0 and every output value reset.
        /// </summary>
        private void ResetAtom(IAtom atom)
        {

            atom.ResetStatus();
            atom.CommonResultItems.SetValueByName("RunResult", false);
            atom.CommonResultItems.SetValueByName("StartTime", DateTime.MinValue);
            atom.CommonResultItems.SetValueByName("EndTime", DateTime.MinValue);
            atom.CommonResultItems.SetValueByName("TimeUsed", 0.0);
            atom.Status = AtomStatus.Ready;
            if (atom.OutputItems != null)
            {
                foreach (var outItem in atom.OutputItems.Items)
                {
                    outItem.ResetValue();
                }
            }
        }

        /// <summary>
        /// Resets each atom's run status and starts the atoms that are IAtomDelay. Every atom must
        /// be an IRunAtom, and every IAtomDelay an IAtomStartStop, or the casts throw. It also
        /// clears the previous run's error text.
        /// </summary>
        private void PreStart()
        {
            foreach (var atom in Atoms)
            {
                var runAtom = (IRunAtom)atom;
                runAtom.ResetStatus();

                if (runAtom is IAtomDelay)
                {
                    ((IAtomStartStop)runAtom).Start();
                }
            }
            RunningErrorMessages.Clear();
            errormsg = String.Empty;
        }
        /// <summary>
        /// Runs the whole flow once. It resets the atoms, marks the flow Running, refreshes the
        /// inputs in the referenced-data service and lets the extern helper execute the atoms. It
        /// then stores the elapsed milliseconds and sets FlowStatus to the returned status. Any
        /// exception sets FlowStatus to Invalid and is rethrown.
        /// </summary>
        public AtomStatus RunChildAtoms()
        {
            try
            {
                PreStart();

                FlowStatus = AtomStatus.Running;
                Atoms.Foreach(x => x.Status = AtomStatus.Ready);
                Atoms.Foreach(X => X.CommonResultItems.SetValueByName("TimeUsed", 0.0));

          
                System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
                watch.Start();
                UpdateInputValue();
                var status = AtomContainerObjectExtern.ExternRunAtoms(this, false, out IAtom er, out _);
                // Joins the messages, adding a newline only where one is missing: "a" and "b" plus
                // a newline become "a", newline, "b", newline.
                if (RunningErrorMessages.Count > 0)
                {
                    RunningErrorMessages.ForEach(x =>
                    {
                        errormsg += x;
                        if (!x.EndsWith(Environment.NewLine))
                        {
                            errormsg += Environment.NewLine;
                        }
                    });
                }
                watch.Stop();
                TimeUsed = watch.ElapsedMilliseconds;
                FlowStatus = status;
                return status;
            }
            catch (Exception e)
            {

                FlowStatus = AtomStatus.Invalid;
                throw e;
            }

        }
        public void StopRun()
        {
            AtomContainerObjectExtern.ExternStopRun(this);
        }

        /// <summary>
        /// Tears down in three steps: the extern deletion runs first, then this flow's input data
        /// items leave the referenced-data service, and last the flow is unregistered.
        /// </summary>
        public void OnDelete()
        {
            AtomContainerObjectExtern.ExternOnDeleted(this);
            ClearCurrentServiceDataItem();
            _algoService.UnregisterFlow(this);
        }

        /// <summary>
        /// Wraps each item's own XML in one element named by seg; used for both inputs and outputs.
        /// </summary>
        private XElement SerializeRefInputs(IList<RefInputItem> refItems, string seg)
        {
            var m = new XElement(seg);
            foreach (RefInputItem refitem in refItems)
            {
                m.Add(refitem.Serialize());
            }
            return m;
        }

        private XElement SerializeVariableGroups(string seg)
        {
            var m = new XElement(seg);
            foreach (AlgoFlowVariableGroup group in FlowTreeLocalVariableItems)
            {
                m.Add(group.Serialize());
            }
            return m;
        }

        /// <summary>
        /// Writes the save layout: atoms, local variable groups, ref inputs, ref outputs, Id and
        /// Name attributes, and an AtomComments element with one Comment per Key/Value pair.
        /// Deserialize reads the same sections, and Export adds a RefSources section.
        /// </summary>
        public XElement Serialize()
        {
            XElement flowtree = new XElement(SegAlgoFlowTree);
            var atoms = AtomContainerObjectExtern.ExternSerializeAtoms(this, Childs);
            flowtree.Add(atoms);

            var vars = SerializeVariableGroups(SegAlgoFlowTreeLocalVariable);
            flowtree.Add(vars);

            var inputs = SerializeRefInputs(FlowTreeRefInputItems, SegAlgoFlowTreeRefInput);
            flowtree.Add(inputs);

            var outputs = SerializeRefInputs(FlowTreeRefOutputItems, SegAlgoFlowTreeRefOutput);
            flowtree.Add(outputs);
            flowtree.SetAttributeValue(SegId, Id);
            flowtree.SetAttributeValue(SegName, CustomName);

            var commentEle = new XElement("AtomComments");
            foreach (var pair in AtomComments)
            {
                var commentEle1 = new XElement("Comment");
                commentEle1.SetAttributeValue("Key", pair.Key);
                commentEle1.SetAttributeValue("Value", pair.Value);
                commentEle.Add(commentEle1);
            }
            flowtree.Add(commentEle);

            return flowtree;
        }

        /// <summary>
        /// Removes from the container's settings the reference of every current output item that
        /// has one, before Import replaces the items.
        /// </summary>
        private void ClearOutputsRefSources()
        {
            foreach (RefInputItem refitem in FlowTreeRefOutputItems)
            {
                if (AlgoCntr.Setting.RefSources.ContainsKey(refitem.Id))
                {
                    AlgoCntr.Setting.RemoveReference(refitem.Item);
                }
            }
        }

        /// <summary>
        /// Replaces the variable groups only when the section is present. Each old variable is
        /// first removed from the referenced-data service, then the groups are rebuilt from the
        /// child elements. In every case at least one group, FlowVarGroup_0, remains, which
        /// GenerateVariableID needs.
        /// </summary>
        private void DeSerializeVariableGroups(XElement ele, string seg)
        {
            IReferencedDataService _sevice = ServiceManager.Instance.GetService<IReferencedDataService>();
            var vars = ele.Element(seg);
            if (vars != null)
            {
                foreach (AlgoFlowVariableGroup group in FlowTreeLocalVariableItems)
                {
                    foreach (var item in group.Items)
                    {
                        _sevice.RemoveItem(item.Id);
                    }
                    group.Clear();
                }
                FlowTreeLocalVariableItems.Clear();
                foreach (var v in vars.Elements())
                {
                    AlgoFlowVariableGroup _group = new AlgoFlowVariableGroup(v);
                    FlowTreeLocalVariableItems.Add(_group);
                }
            }

            if (FlowTreeLocalVariableItems.Count == 0)
            {
                AlgoFlowVariableGroup _varGroup = new AlgoFlowVariableGroup($"FlowVarGroup_0", $"FlowVarGroup_0");
                FlowTreeLocalVariableItems.Add(_varGroup);
            }
        }
        
        /// <summary>
        /// Removes the container references of the current items, clears the list and rebuilds it
        /// through the container's setting; the section must be present. An entry that fails to
        /// build is logged and skipped, so one bad item does not stop the rest.
        /// </summary>
        private void DeSerializeRefItems(IList<RefInputItem> refItems, XElement ele, string seg)
        {
            foreach (RefInputItem refitem in refItems)
            {
                AlgoCntr.Setting.RemoveReference(refitem.Item);
            }
            refItems.Clear();
            var refs = ele.Element(seg).Elements();

            foreach (var refItem in refs)
            {
                try
                {
                    var it = AlgoCntr.Setting.CreateRefInputItem(refItem);
                    refItems.Add(it);
                }
                catch (Exception e)
                {
                    string c = $"{e} ||| {refItem.ToString()}";
                    RunningLog.WriteError(VPModule.App, SegAlgoFlowTree, AlgoCntr.DisplayName, "0x00D00001", e?.ToString() + c);
                }
            }
        }


        /// <summary>
        /// Loads a saved flow in place. When the file version is below 120, the XML is first
        /// rewritten by ParseOldFlowXElementToNew. Atoms, variables and ref items are read before
        /// Id and Name are set. A repeated comment Key makes Dictionary.Add throw. Sequence ends
        /// one past the highest atom sequence.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            if (FileVersions.Instance.ZalnovioFileVersion < 120)
            {
                ele = ParseOldFlowXElementToNew(ele);
            }

            AtomContainerObjectExtern.ExternDeserializeAtoms(this, ele, Childs);
            DeSerializeVariableGroups(ele, SegAlgoFlowTreeLocalVariable);
            DeSerializeRefItems(this.FlowTreeRefInputItems, ele, SegAlgoFlowTreeRefInput);
            DeSerializeRefItems(this.FlowTreeRefOutputItems, ele, SegAlgoFlowTreeRefOutput);

            Id = ele.GetAttributeValue<string>(SegId);
            CustomName = ele.GetAttributeValue<string>(SegName);

            AtomComments.Clear();
            var commentEle = ele.Element("AtomComments");
            if (commentEle != null)
            {
                foreach (var ele1 in commentEle.Elements())
                {
                    string key = ele1.GetAttributeValue("Key", "");
                    string value = ele1.GetAttributeValue("Value", "");
                    AtomComments.Add(key, value);
                }
            }
            Sequence = GetAllAtoms().Select(x => x.Sequence).Max() + 1;
        }

        /// <summary>
        /// Like Serialize, except that atoms go through ExternExportAtoms. Unless ignoreRefsorce is
        /// set, a RefSources element also holds the container reference of each input and output
        /// item that has one. ReplaceInputOutputRefId expects that section.
        /// </summary>
        public XElement Export(bool ignoreRefsorce = false)
        {
            XElement flowtree = new XElement(SegAlgoFlowTree);
            var atoms = AtomContainerObjectExtern.ExternExportAtoms(this, Childs);
            flowtree.Add(atoms);

            var vars = SerializeVariableGroups(SegAlgoFlowTreeLocalVariable);
            flowtree.Add(vars);

            var inputs = SerializeRefInputs(FlowTreeRefInputItems, SegAlgoFlowTreeRefInput);
            flowtree.Add(inputs);

            var outputs = SerializeRefInputs(FlowTreeRefOutputItems, SegAlgoFlowTreeRefOutput);
            flowtree.Add(outputs);
            flowtree.SetAttributeValue(SegId, Id);
            flowtree.SetAttributeValue(SegName, CustomName);

            var commentEle = new XElement("AtomComments");
            foreach (var pair in AtomComments)
            {
                var commentEle1 = new XElement("Comment");
                commentEle1.SetAttributeValue("Key", pair.Key);
                commentEle1.SetAttributeValue("Value", pair.Value);
                commentEle.Add(commentEle1);
            }
            flowtree.Add(commentEle);

            if (ignoreRefsorce == false)
            {
                var refsource = new XElement("RefSources");
                foreach (var refitem in FlowTreeRefInputItems)
                {
                    if (this.AlgoCntr.Setting.RefSources.ContainsKey(refitem.Id))
                    {
                        refsource.Add(this.AlgoCntr.Setting.RefSources[refitem.Id].Serialize());
                    }
                }
                foreach (var refitem in FlowTreeRefOutputItems)
                {
                    if (this.AlgoCntr.Setting.RefSources.ContainsKey(refitem.Id))
                    {
                        refsource.Add(this.AlgoCntr.Setting.RefSources[refitem.Id].Serialize());
                    }
                }
                flowtree.Add(refsource);
            }
            return flowtree;
        }

        /// <summary>
        /// Loads an exported flow into this one. Output references are cleared first, then
        /// variables, inputs and atoms are read and Id is set. A container import takes the
        /// element's name as is. Otherwise the name changes only when neither the current nor the
        /// new name is AlgoMainFlowTree, the main flow gets that name, and the saved RefSources and
        /// every runner of this flow are rebuilt.
        /// </summary>
        public void Import(XElement ele, bool isCntrImporting = false)
        {
            ClearOutputsRefSources();
            DeSerializeVariableGroups(ele, SegAlgoFlowTreeLocalVariable);
            DeSerializeRefItems(this.FlowTreeRefInputItems, ele, SegAlgoFlowTreeRefInput);

            AtomContainerObjectExtern.ExternImportAtoms(this, ele, Childs);

            Id = ele.GetAttributeValue<string>(SegId);
            string eleName = ele.GetAttributeValue<string>(SegName);

            if (isCntrImporting == false && CustomName != "AlgoMainFlowTree")
            {
                if (eleName != "AlgoMainFlowTree")
                {
                    CustomName = eleName;
                }
            }
            else
            {
                CustomName = eleName;
            }
            
            AtomComments.Clear();
            var commentEle = ele.Element("AtomComments");
            if (commentEle != null)
            {
                foreach (var ele1 in commentEle.Elements())
                {
                    string key = ele1.GetAttributeValue("Key", "");
                    string value = ele1.GetAttributeValue("Value", "");
                    this.AtomComments.Add(key, value);
                }
            }
            DeSerializeRefItems(this.FlowTreeRefOutputItems, ele, SegAlgoFlowTreeRefOutput);
            if (!isCntrImporting)
            {
                if (this.SequenceOfCntr == 0)
                {
                    this.CustomName = "AlgoMainFlowTree";
                }
                RevertRefInfo(ele);
                ReBuildChildFlowRunningInputOutput();
            }

            // Atom sequences are taken from the last '#' part of their ids, so ATOM_7#2#12 gives
            // 12, and Sequence is set one past the highest. A last part that is not an integer
            // makes int.Parse throw.
            var atoms = GetAllAtoms();
            foreach (var atom in atoms)
            {
                atom.Sequence = int.Parse(atom.Id.Split('#').Last());
            }
            Sequence = atoms.Select(x => x.Sequence).Max() + 1;
        }

        /// <summary>
        /// Adds each saved RefInfo to the container's reference map under its ItemId. The map must
        /// be a Dictionary&lt;string, RefInfo&gt;, and an ItemId already present makes Add throw.
        /// </summary>
        private void RevertRefInfo(XElement ele)
        {
            var refSourceEle = ele.Element("RefSources");
            if (refSourceEle != null)
            {
                foreach (var refSourceItemEle in refSourceEle.Elements())
                {
                    var refInfo = new RefInfo();
                    refInfo.Deserialize(refSourceItemEle);
                    (this.AlgoCntr.Setting.RefSources as Dictionary<string, RefInfo>).Add(refInfo.ItemId, refInfo);
                }
            }
        }
        /// <summary>
        /// Runs synchronously on the main dispatcher. Each runner of this flow first loses its
        /// inputs and outputs, then gets one input per ref input and one output per ref output, in
        /// list order. For the main flow, the container's own outputs are rebuilt from the ref
        /// outputs as well. Each runner must be an AtomBase for the output calls.
        /// </summary>
        private void ReBuildChildFlowRunningInputOutput()
        {
            var service = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
            var flowRunners = service.GetFlowRunners(Id);
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                flowRunners?.Foreach(x =>
                {
                    x.ClearInputItems();
                    (x as AtomBase).ClearOutputItems();
                    (x as AtomBase).ResetOutputItems();
                });

                flowRunners?.Foreach(x =>
                {
                    foreach (RefInputItem item in FlowTreeRefInputItems)
                    {
                        x.AddInput(item);
                    }
                    foreach (RefInputItem item in FlowTreeRefOutputItems)
                    {
                        x.AddOutput(item);
                    }
                });

                if (SequenceOfCntr == 0)
                {
                    AlgoCntr.ClearOutputItems();
                    foreach (RefInputItem item in FlowTreeRefOutputItems)
                    {
                        AlgoCntr.AddOutputItem(item.Name, false, item.Type);
                    }
                }

            });

        }

        /// <summary>
        /// Gives every ref input and output in pasted flow XML a new id and rewrites the places
        /// that name the old one. Ids with a numeric suffix are renumbered from the container's
        /// GetRefIDMax() plus one, inputs before outputs; other ids get REF_ plus a new Guid. With
        /// a maximum of 4, inputs REF_1 and REF_2 and output REF_3 become REF_5, REF_6 and REF_7.
        /// The XML must contain the input, output and RefSources sections.
        /// </summary>
        public static XElement ReplaceInputOutputRefId(AlgoFlowTree currentFlow, XElement flowTree)
        {
            var algoCntr = currentFlow.AlgoCntr;
            var newId = algoCntr.GetRefIDMax() + 1;

            var inreplaceMap = new Dictionary<string, string>();

            var inputrefMap = new Dictionary<string, string>();

            //for input item

            foreach (var arg in flowTree.Element(SegAlgoFlowTreeRefInput).Elements())
            {
                var originId =DALMELIO.Core.Serialization.XmlHelper.GetAttributeValue<string>(arg, SegId, "");
                var newRef = string.Empty;
                if (int.TryParse(originId.Split('_').Last(), out var refId))
                {
                    newRef = $"REF_{newId}";
                    newId++;
                }
                else
                {
                    newRef = $"REF_{Guid.NewGuid()}";
                }
                // Both the item's Id attribute and its inner RefItem Id are changed, so the two
                // stay equal.
                arg.SetAttributeValue(SegId, newRef);//change fiowtree refitem ,id
                arg.Element("RefItem").SetAttributeValue(SegId, newRef);

                inputrefMap[originId] = newRef;

                // Atoms refer to inputs by data-item id, so for container ATOM_7 the old
                // AlgoFlowInput_ATOM_7_REF_1 is mapped to AlgoFlowInput_ATOM_7_REF_5.
                var oldDataItemId = GetDataItemID(algoCntr.Id, originId);

                var newDataItemId = GetDataItemID(algoCntr.Id, newRef);
                inreplaceMap[oldDataItemId] = newDataItemId;
            }

            var outputreplaceMap = new Dictionary<string, string>();
            var outputrefmap = new Dictionary<string, string>();
            foreach (var arg in flowTree.Element(SegAlgoFlowTreeRefOutput).Elements())
            {
                var originId = DALMELIO.Core.Serialization.XmlHelper.GetAttributeValue<string>(arg, SegId, "");
                var newRef = string.Empty;
                if (int.TryParse(originId.Split('_').Last(), out var refId))
                {
                    newRef = $"REF_{newId}";
                    newId++;
                }
                else
                {
                    newRef = $"REF_{Guid.NewGuid()}";
                }
                arg.SetAttributeValue(SegId, newRef);//change fiowtree refitem ,id
                arg.Element("RefItem").SetAttributeValue(SegId, newRef);

                outputrefmap[originId] = newRef;

                var oldDataItemId = GetDataItemID(algoCntr.Id, originId);

                var newDataItemId = GetDataItemID(algoCntr.Id, newRef);
                outputreplaceMap[oldDataItemId] = newDataItemId;
            }

            //modify refsourec
            foreach (var arg in flowTree.Element("RefSources").Elements())
            {
                // A RefSources entry without RefItemId reads as ERROR and is left untouched; an
                // entry whose id is in neither map also stays as it is.
                var itemid = DALMELIO.Core.Serialization.XmlHelper.GetAttributeValue<string>(arg, "RefItemId", "ERROR");
                if (itemid != "ERROR")
                {
                    if (inputrefMap.ContainsKey(itemid))
                    {
                        arg.SetAttributeValue("RefItemId", inputrefMap[itemid]);
                    }
                    else if (outputrefmap.ContainsKey(itemid))
                    {
                        arg.SetAttributeValue("RefItemId", outputrefmap[itemid]);
                    }
                }
            }

            // Only the input data-item ids are rewritten in the text. outputreplaceMap is filled
            // but never applied here. The replacement is a single pass over the serialized XML
            // that prefers the longest matching id, so an old id that is a prefix of another id
            // does not rewrite part of the longer one.
            var flowStr = flowTree.ToString();
            if (inreplaceMap.Count > 0)
            {
                // With keys ending in REF_1 and REF_12, the longer key is tried first, so REF_12
                // in the text is matched whole instead of becoming the new REF_1 id followed by 2.
                var pattern = string.Join("|", inreplaceMap.Keys.OrderByDescending(k => k.Length).Select(k => Regex.Escape(k)));
                flowStr = Regex.Replace(flowStr, pattern, m => inreplaceMap[m.Value]);
            }
            inreplaceMap.Clear();
            outputreplaceMap.Clear();
            inputrefMap.Clear();
            outputrefmap.Clear();
            // The element passed in keeps the attribute changes made above; the text replacements
            // appear only in the returned element.
            return XDocument.Parse(flowStr).Root;
        }

        /// <summary>
        /// Rewrites pasted flow XML so that it belongs to currentFlow. Every occurrence of the
        /// source flow id becomes this flow's id, then the source container's data-item prefix
        /// becomes this container's. Copying flow ATOM_3#1 into ATOM_7#2 turns ATOM_3#1#5 into
        /// ATOM_7#2#5 and AlgoFlowInput_ATOM_3 into AlgoFlowInput_ATOM_7. Both steps use plain
        /// substring replacement on the whole text.
        /// </summary>
        public static XElement ReplaceChildAtomsId(AlgoFlowTree currentFlow, XElement flowTree)
        {
            var algoCntr = currentFlow.AlgoCntr;
            var algoflowId = currentFlow.Id;

            var cntrStrPrefixOnOutput = GetDataItemIdPrefix(algoCntr.Id);

            var flowTreeId = DALMELIO.Core.Serialization.XmlHelper.GetAttributeValue<string>(flowTree, SegId, "");
            var clipFlowtreeId = flowTreeId.Split('#')[0];
            var clipDataItemPrifixByOwnerFlow = GetDataItemIdPrefix(clipFlowtreeId);

            var str = flowTree.ToString().Replace(flowTreeId, algoflowId).Replace(clipDataItemPrifixByOwnerFlow, cntrStrPrefixOnOutput);
            return XDocument.Parse(str).Root;
        }

        /// <summary>
        /// Rewrites flow-input data-item ids of the form AlgoFlowInput_number_item into the form
        /// GetDataItemID builds. The container id is the first '#' part of the flow Id; its number
        /// is what follows ATOM_, taken after the last '-' if one is present. For flow ATOM_7#1 and
        /// input REF_2, the value "AlgoFlowInput_7_REF_2" becomes "AlgoFlowInput_ATOM_7_REF_2". The
        /// quotes limit replacement to whole attribute values.
        /// </summary>
        public static XElement ParseOldFlowXElementToNew(XElement flowTreeEle)
        {
            var atoms = DALMELIO.Core.Serialization.XmlHelper.GetAttributeValue<string>(flowTreeEle, SegId, "").Split('#');
            var atom = atoms.First();
            var atomId = string.Empty;
            if(atom.Contains("-"))
            {
                atomId = atom.Replace("ATOM_", "").Split('-').Last(); 
            }
            else
            {
                atomId = atom.Replace("ATOM_", "");
            }
   

            var inreplaceMap = new Dictionary<string, string>();

            //for input item
            foreach (var arg in flowTreeEle.Element(SegAlgoFlowTreeRefInput).Elements())
            {
                var itemId = DALMELIO.Core.Serialization.XmlHelper.GetAttributeValue<string>(arg, SegId, "");

                var refoldId = $"\"AlgoFlowInput_{atomId}_{itemId}\"";

                var newDataItemId = $"\"{GetDataItemID(atom, itemId)}\"";
                inreplaceMap[refoldId] = newDataItemId;
            }
            //replace 
            var flowStr = flowTreeEle.ToString();
            foreach (var pair in inreplaceMap)
            {
                if (flowStr.Contains(pair.Key))
                {
                    flowStr = flowStr.Replace(pair.Key, pair.Value);
                }
            }

            return XDocument.Parse(flowStr).Root;

        }

        #region  handle ref info

        /// <summary>
        /// Returns an empty string for an atom without a comment; SetComment adds a comment or
        /// overwrites the existing one.
        /// </summary>
        public string GetComment(string atomId)
        {
            if (this.AtomComments.TryGetValue(atomId, out string cmm))
            {
                return cmm;
            }
            return string.Empty;
        }

        public void SetComment(string atomId, string comment)
        {
            this.AtomComments[atomId] = comment;
        }
        #endregion

        #region Atom operation

        /// <summary>
        /// Expands each added and removed atom into itself and all its nested children, then raises
        /// AtomsChanged synchronously on the main dispatcher with index -1. A null list counts as
        /// empty. With no main dispatcher, no event is raised.
        /// </summary>
        public void RaiseAtomsChanged(IList<IAtom> adds, IList<IAtom> removes)
        {
            List<IAtom> realAdds = new List<IAtom>();
            List<IAtom> realRemoves = new List<IAtom>();

            if (adds != null)
            {
                foreach (IAtom atom in adds)
                {
                    GetContainerAllAtoms(atom, ref realAdds);
                }
            }
            if (removes != null)
            {
                foreach (IAtom atom in removes)
                {
                    GetContainerAllAtoms(atom, ref realRemoves);
                }
            }


            ServiceManager.MainDispatcher?.Invoke(new Action(() =>
            {
                AtomsChanged?.Invoke(this, new CollectionChangedArgs<IAtom>(realRemoves, realAdds, -1));
            })); 
        }

        /// <summary>
        /// Pre-order walk: an atom comes before its children, so container C holding A gives C, A.
        /// </summary>
        private void GetContainerAllAtoms(IAtom atom, ref List<IAtom> atoms)
        {
            atoms.Add(atom);
            if (atom is IContainerAtom cntr)
            {
                foreach (IAtom child in cntr.Childs)
                {
                    GetContainerAllAtoms(child, ref atoms);
                }
            }
        }

        /// <summary>
        /// Returns the atoms a given atom may read from. For a logic case these are the atoms of
        /// its current case. Otherwise the extern helper collects the preceding atoms, and any
        /// logic-case atoms among them are dropped. The ToList copy lets the loop remove items from
        /// the list it filters.
        /// </summary>
        public IList<IAtom> GetPreAtoms(IAtom atom)
        {
            List<IAtom> atoms = new List<IAtom>();
            if (atom is AtomAlgoLogicCase)
            {
                atoms.AddRange(((AtomAlgoLogicCase)atom).GetCurrentCaseAtom());
            }
            else
            {
                AtomContainerObjectExtern.ExternFindPreviewAtoms(this, atom, ref atoms);
                foreach (IAtom item in atoms.Where(x => x is AtomAlgoLogicCase).ToList())
                {
                    atoms.Remove(item);
                }
            }

            return atoms;
        }


        /// <summary>
        /// Depth-first search through containers; returns false for an unknown id.
        /// </summary>
        public bool ContainsAtom(string id)
        {
            return FindAtom(id, this.Childs) != null;
        }

        public IAtom GetAtom(string id)
        {
            return FindAtom(id, this.Childs);
        }

        /// <summary>
        /// Builds a new snapshot on each call. Atoms calls this method, so every access to Atoms
        /// walks the whole tree.
        /// </summary>
        public IReadableList<IAtom> GetAllAtoms()
        {
            List<IAtom> atoms = new List<IAtom>();
            GetAllAlgoFlowAtoms(this.Childs, atoms);
            return new VPList<IAtom>(atoms);
        }

        /// <summary>
        /// Post-order walk: a container's children are added before the container. Top-level R and
        /// C, with C holding A, give R, A, C.
        /// </summary>
        private void GetAllAlgoFlowAtoms(IList<IAtom> collection, List<IAtom> atoms)
        {
            foreach (IAtom child in collection)
            {
                if (child is IContainerAtom cntr)
                {
                    GetAllAlgoFlowAtoms(cntr.Childs, atoms);
                }
                atoms.Add(child);
            }
        }

        /// <summary>
        /// Depth-first search that checks each atom before its children and returns the first atom
        /// with the id, or null.
        /// </summary>
        private IAtom FindAtom(string atomId, IList<IAtom> collection)
        {
            foreach (IAtom child in collection)
            {
                if (child.Id == atomId)
                {
                    return child;
                }

                if (child is IContainerAtom cntr)
                {
                    IAtom atom = FindAtom(atomId, cntr.Childs);
                    if (atom != null)
                    {
                        return atom;
                    }
                }
            }
            return null;
        }
        public IAtom GetAlgoCntr()
        {
            return AlgoCntr;
        }

        #endregion

        #region IAlgoFlow

        /// <summary>
        /// Removes every current input data item from the referenced-data service and empties
        /// InputDataItems.
        /// </summary>
        public void ClearCurrentServiceDataItem()
        {
            var _service = ServiceManager.Instance.GetService<IReferencedDataService>();
            foreach (var item in InputDataItems)
            {
                _service.RemoveItem(item);
            }
            InputDataItems.Clear();
        }

        /// <summary>
        /// Builds AlgoFlowInput_container_refitem, for example AlgoFlowInput_ATOM_7_REF_2; the
        /// static rewrite helpers and _checkRefsource rely on this format.
        /// </summary>
        public static string GetDataItemID(string cntrAtomId, string refItemId) 
        {
            return GetDataItemIdPrefix(cntrAtomId) + '_' + refItemId;
        }

        public static string GetDataItemIdPrefix(string cntrAtomId) 
        {
            return $"AlgoFlowInput_{cntrAtomId}";
        }

        /// <summary>
        /// Rebuilds InputDataItems from the ref inputs. An input in reference mode takes the value
        /// the container's setting resolves for it; any other input takes its custom value. Each
        /// item gets the data-item id from GetDataItemID and the input's name and type.
        /// </summary>
        public List<IDataItem> GetInputList()
        {
            this.InputDataItems.Clear();

            foreach (RefInputItem item in FlowTreeRefInputItems)
            {
                object value = item.Item.CustomValue;
                if (item.Item.IsReferenceMode)
                {
                    value = AlgoCntr.Setting.GetReferencedData(item);
                }
                OutputItem input = new OutputItem(GetDataItemID(this.AlgoCntr.Id, item.Id), item.Name, false, item.Type, value);
                this.InputDataItems.Add(input);
            }
            return InputDataItems;
        }

        /// <summary>
        /// Replaces the service's copies of this flow's inputs with freshly computed ones; the old
        /// items are removed before the new ones are added.
        /// </summary>
        public void UpdateInputValue()
        {
            ClearCurrentServiceDataItem();
            var service = ServiceManager.Instance.GetService<IReferencedDataService>();

            foreach (var item in GetInputList())
            {
                service.AddItem(item);
            }
        }

        /// <summary>
        /// Refreshes only when the item count differs from the ref input count; with equal counts
        /// the stored items are returned even if values have changed.
        /// </summary>
        public IList<IDataItem> GetAlgoInputItems()
        {
            if (this.InputDataItems.Count != FlowTreeRefInputItems.Count)
            {
                this.UpdateInputValue();
            }
            return this.InputDataItems;
        }

        /// <summary>
        /// Flattens all variable groups into one new list, in group order.
        /// </summary>
        public IList<IDataItem> GetAlgoLocalVariables()
        {
            IList<IDataItem> vars = new List<IDataItem>();
            foreach (AlgoFlowVariableGroup group in FlowTreeLocalVariableItems)
            {
                foreach (IVariableItem itemGroup in group.Items)
                {
                    vars.Add(itemGroup);
                }
            }
            return vars;
        }

        /// <summary>
        /// Passes args on to DataItemChanged subscribers.
        /// </summary>
        public void RaiseOutputChanged(FlowTreeOutputChangedArgs args)
        {
            DataItemChanged?.Invoke(this, args);
        }
        #endregion
        /// <summary>
        /// CustomName, which Import sets to AlgoMainFlowTree for the main flow.
        /// </summary>
        public string Name => this.CustomName;

        public IList<IAtomSignal> Signals { get; set; }
        public IReadableList<IAtom> Atoms => GetAllAtoms();

        public IReadableList<IConnector> Connectors { get; set; }
        public IReadableList<INote> Notes { get; set; }

        public bool RunChildsContinueFlag { get; set; }

        public double ContainerTimeUsed { get; set; }

        public IDisplayElementPositionController DisplayElementMoveController { get; set; }
        public bool IsBreakTriggered { get; set; }

        /// <summary>
        /// A flow tree's atoms are its children; it has no connectors or notes, so there is
        /// nothing of theirs to hold back.
        /// </summary>
        public IDisposable LockOnAtomsCollectionChanged()
        {
            return ((NotificationList<IAtom>)Childs).LockOnCollectionChanged();
        }

        public IDisposable LockOnConnectorsCollectionChanged()
        {
            return new NoChangeLock();
        }

        public IDisposable LockOnNotesCollectionChanged()
        {
            return new NoChangeLock();
        }

        /// <summary>
        /// Lock whose Dispose does nothing; it is returned for the connector and note collections.
        /// </summary>
        private sealed class NoChangeLock : IDisposable
        {
            public void Dispose()
            {
            }
        }

        public void PasteDesignItems(IList<IDiagramDesignItem> items, DPoint anchor)
        {
        }

        public void RemoveDesignItems(IList<IDiagramDesignItem> items)
        {
        }

        /// <summary>
        /// Connector, branch, while and signal queries give null or (null, null) for this flow.
        /// </summary>
        public IList<IConnector> GetPostConnectors(IAtom atom)
        {
            return null;
        }

        public IList<IConnector> GetPreConnectors(IAtom atom, bool needSkip = true)
        {
            return null;
        }

        public IList<IConnector> GetRelevantConnectors(IAtom atom)
        {
            return null;
        }

        public IList<IAtomBranchNode> GetBranchNodes(IAtomBranchEnd atom)
        {
            return null;
        }

        public IList<IAtom> GetBranchAtoms(IAtomBranchNode atom, bool needBranchHierarchicalAtoms, bool needWhileHierarchicalAtoms)
        {
            return null;
        }

        public IList<IAtomFlowPairInfo> GetFlowNodes(IAtomFlow atom)
        {
            return null;
        }

        public IList<IAtom> GetWhileAtoms(IAtomWhileStart start, IAtomWhileEnd end, bool needBranchHierarchicalAtoms, bool needWhileHierarchicalAtoms)
        {
            return null;
        }

        /// <summary>
        /// Available atoms are the predecessors that GetPreAtoms finds.
        /// </summary>
        public IList<IAtom> GetFlowpageAvailableAtoms(IAtom targetAtom)
        {
            return GetPreAtoms(targetAtom);
        }

        public IAtom GetStartAtom(IAtom atom)
        {
            return null;
        }

        public void UndoRedoClear()
        {
        }

        public void ClearAction()
        {
        }

        public XElement CrossProcessExport(IList<IDiagramDesignItem> items)
        {
            return null;
        }

        public void CrossProcessImport(XElement xml, DPoint startPoint)
        {
        }

        public IConnector AddConnector(IAtom src, IAtom target, SignalTypeEnum signalType, bool needValid= true, bool isUndoRedo = true)
        {
            return null;
        }

        public (IAtomBranchNode, IConnector) GetBranchNode(IAtom atom)
        {
            return (null, null);
        }

        public (IAtomWhileStart, IConnector) GetWhileStart(IAtom atom, bool isSkipCurrentWhileStart = false)
        {
            return (null, null);
        }

        public (IAtomWhileEnd, IConnector) GetWhileEnd(IAtom atom, bool isSkipCurrentWhileEnd = false)
        {
            return (null, null);
        }

        public (IAtom, IConnector) GetBranchNodeOrWhileStart(IAtom atom, bool isSkipCurrentBranchNodeOrWhileStart = false)
        {
            return (null, null);
        }

        public IAtomSignal GetPreSignal(IAtom atom)
        {
            return null;
        }

        public (IAtomWhileStart, IConnector) GetWhileStart(IAtomWhileEnd atom)
        {
            return (null, null);
        }

        public IList<IAtom> GetBranchAtoms(IAtomBranchStart branchStart, bool needBranchHierarchicalAtoms, bool needWhileHierarchicalAtoms)
        {
            return null;
        }

        public IList<IAtom> GetRelevantAtomsInSameLayer(IAtom atom, bool needWhileHierarchicalAtoms)
        {
            return null;
        }

        public (IAtom, IConnector) GetSignalOrBranchNodeOrWhileStart(IAtom atom, bool isSkipCurrentSignalOrBranchEndOrWhileEnd = false)
        {
            return (null, null);
        }
    }
}
