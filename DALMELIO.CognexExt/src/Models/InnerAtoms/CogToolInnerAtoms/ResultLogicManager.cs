/*
 * Evaluates a chain of boolean gates that combine pass/fail results of atoms in the previous step
 * into one OK/NG verdict. Each ResultLogicItem has an id of the form "#n" and reads inputs either
 * from another gate (ids starting with "#") or from an atom's referenced data. Run evaluates gates
 * in list order, so a gate can only rely on results computed above it; the move and remove methods
 * clear links that would point at a gate below. OKNG reports the gate named by ResultId, and
 * OKNGString gathers atom names with their OKNGString outputs. Both classes save to and load from
 * XML attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    /// <summary>
    /// NOT reads only input B.
    /// </summary>
    public enum ResultLogicMode
    {
        AND,
        OR,
        NOT
    }

    public class ResultLogicItem:ISerialize
    {
        public const string SegResultLogicItem = "ResultLogicItem";
        private const string SegId = "Id";
        private const string SegInputAId = "InputAId";
        private const string SegInputBId = "InputBId";
        private const string SegMode = "Mode";

        public ResultLogicItem(ResultLogicManager manager)
        {
            Manager = manager;
        }
        public InnerAtomBase Atom
        {
            get
            {
                return Manager.Atom;
            }
        }

        public ResultLogicManager Manager { get; }

        public string Id { get; set; }

        /// <summary>
        /// The input and mode setters clear IsExecuted only when the value actually changes,
        /// marking the gate as needing a rerun.
        /// </summary>
        private string _inputAId = string.Empty;

        public string InputAId
        {
            get
            {
                return _inputAId;
            }
            set
            {
                if (_inputAId != value)
                {
                    _inputAId = value;
                    IsExecuted = false;
                }
            }
        }

        private string _inputBId = string.Empty;

        public string InputBId
        {
            get
            {
                return _inputBId;
            }
            set
            {
                if (_inputBId != value)
                {
                    _inputBId = value;
                    IsExecuted = false;
                }
            }
        }

        private ResultLogicMode _mode;

        public ResultLogicMode Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                if (_mode != value)
                {
                    _mode = value;
                    IsExecuted = false;
                }
            }
        }

        /// <summary>
        /// Keeps the last computed value; it is not reset when Run returns early.
        /// </summary>
        public bool Result { get; private set; }

        public bool IsExecuted { get; set; } = false;

        /// <summary>
        /// NOT needs only InputBId, while AND and OR need both inputs; an empty string means the
        /// input is not set.
        /// </summary>
        public bool IsConfiged
        {
            get
            {
                return (Mode == ResultLogicMode.NOT && !string.IsNullOrEmpty(InputBId)) || (Mode != ResultLogicMode.NOT && !string.IsNullOrEmpty(InputAId) && !string.IsNullOrEmpty(InputBId));
            }
        }

        /// <summary>
        /// Missing attributes fall back to a null Id, empty inputs and AND; going through the
        /// setters leaves IsExecuted false.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            Id = ele.GetAttributeValue<string>(SegId, null);
            InputAId = ele.GetAttributeValue(SegInputAId, string.Empty);
            InputBId = ele.GetAttributeValue(SegInputBId, string.Empty);
            Mode = ele.GetAttributeValue(SegMode, ResultLogicMode.AND);
        }

        public XElement Serialize()
        {
            XElement ele = new XElement(SegResultLogicItem);
            ele.SetAttributeValue(SegId, Id);
            ele.SetAttributeValue(SegInputAId, InputAId);
            ele.SetAttributeValue(SegInputBId, InputBId);
            ele.SetAttributeValue(SegMode, Mode);
            return ele;
        }

        /// <summary>
        /// An unconfigured gate returns without touching Result or IsExecuted.
        /// </summary>
        public void Run()
        {
            if (!IsConfiged)
            {
                return;
            }
            bool inputB = GetInput(InputBId);
            switch (Mode)
            {
                case ResultLogicMode.AND:
                    bool inputA = GetInput(InputAId);
                    Result = inputA & inputB;
                    break;
                case ResultLogicMode.OR:
                    inputA = GetInput(InputAId);
                    Result = inputA | inputB;
                    break;
                case ResultLogicMode.NOT:
                    Result = !inputB;
                    break;
            }
            IsExecuted = true;
        }

        /// <summary>
        /// Gate inputs ("#" ids) are skipped so only atom sources are named, and B is skipped when
        /// it equals A so the same atom is not listed twice.
        /// </summary>
        public string GetOKNGString()
        {
            string resultString = string.Empty;
            if (!string.IsNullOrWhiteSpace(InputAId) && !InputAId.StartsWith("#"))
            {
                resultString += GetInputOKNGString(InputAId);
            }
            if (InputAId != InputBId && !string.IsNullOrWhiteSpace(InputBId) && !InputBId.StartsWith("#"))
            {
                resultString += " " + GetInputOKNGString(InputBId);
            }
            return resultString;
        }

        private string GetInputOKNGString(string inputId)
        {
            // Input ids are built as atomId_outputName and this keeps the first two '_' parts, so
            // "Tool_3_Result" gives "Tool_3"; atom ids must therefore hold exactly one underscore.
            string atomId = string.Join("_", inputId.Split('_').Take(2).ToArray());
            // The atom must exist in the previous step's inner atoms, or the next line
            // dereferences null.
            InnerAtomGlueBase atom = Atom.StepBlongTo.PreStep.InnerAtomsList.FirstOrDefault(x => x.Id == atomId) as InnerAtomGlueBase;
            return atom.DisplayName + ", " + (atom.OutputItems.GetValueByName("OKNGString") as string);
        }

        /// <summary>
        /// A "#" id reads that gate's current Result, which is false if the gate is missing or not
        /// yet run this pass; otherwise the referenced data value is used, null counts as false and
        /// a non-bool value throws InvalidCastException.
        /// </summary>
        private bool GetInput(string id)
        {
            if (id.StartsWith("#"))
            {
                ResultLogicItem item = Manager.Items.FirstOrDefault(x => x.Id == id);
                return item != null && item.Result;
            }
            IDataItem input = Atom.ManagerBlongTo.GetInnerRefAtomData(id).DataItem;
            return input.Value != null && (bool)input.Value;
        }
    }

    public class ResultLogicManager : ISerialize
    {
        public const string SegResultLogicManager = "ResultLogicManager";
        private const string SegItems = "Items";
        private const string SegResultId = "ResultId";

        /// <summary>
        /// Highest numeric suffix used so far; AddItem increments before use, so the first id is
        /// "#1".
        /// </summary>
        private int _resultLogicItemIndex = 0;

        public List<ResultLogicItem> Items { get; set; } = new List<ResultLogicItem>();

        public ResultLogicManager(InnerAtomBase atom)
        {
            Atom = atom;
        }

        public InnerAtomBase Atom { get; }

        public string ResultId { get; set; }

        /// <summary>
        /// False when ResultId is unset or matches no gate.
        /// </summary>
        public bool OKNG
        {
            get
            {
                ResultLogicItem item = Items.FirstOrDefault(x => x.Id == ResultId);
                return item != null && item.Result;
            }
        }

        /// <summary>
        /// Each non-empty piece is prefixed with a space, so a non-empty result starts with a
        /// space.
        /// </summary>
        public string OKNGString
        {
            get
            {
                string result = string.Empty;
                foreach (ResultLogicItem item in Items)
                {
                    string okngString = item.GetOKNGString();
                    if (!string.IsNullOrWhiteSpace(okngString))
                    {
                        result += " " + okngString;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Requires an Items child; the counter is raised to the largest loaded suffix, so after
        /// loading "#2" and "#5" the next AddItem gives "#6".
        /// </summary>
        public void Deserialize(XElement ele)
        {
            ResultId = ele.GetAttributeValue<string>(SegResultId, null);
            Items.Clear();
            foreach (XElement itemNode in ele.Element(SegItems).Elements())
            {
                ResultLogicItem item = new ResultLogicItem(this);
                item.Deserialize(itemNode);
                Items.Add(item);
                UpdateResultLogicItemIdIndex(item.Id);
            }
        }

        public XElement Serialize()
        {
            XElement ele = new XElement(SegResultLogicManager);
            ele.SetAttributeValue(SegResultId, ResultId);
            XElement items = new XElement(SegItems);
            ele.Add(items);
            foreach (ResultLogicItem item in Items)
            {
                items.Add(item.Serialize());
            }
            return ele;
        }

        /// <summary>
        /// List order is evaluation order, which lets each gate read results of gates above it from
        /// this same pass.
        /// </summary>
        public void Run()
        {
            foreach (ResultLogicItem item in Items)
            {
                item.Run();
            }
        }

        /// <summary>
        /// Ids are not reused after removal: removing "#3" when it is the highest and then adding
        /// gives "#4".
        /// </summary>
        public ResultLogicItem AddItem()
        {
            _resultLogicItemIndex++;
            ResultLogicItem item = new ResultLogicItem(this);
            item.Id = $"#{_resultLogicItemIndex}";
            Items.Add(item);
            return item;
        }
        /// <summary>
        /// Only gates below can reference this one, so only those are scanned and unlinked;
        /// ResultId is left as is, so OKNG becomes false if it named the removed gate.
        /// </summary>
        public void RemoveItem(ResultLogicItem item)
        {
            if (Items.Contains(item))
            {
                int index = Items.IndexOf(item);
                for (int i = index+1; i < Items.Count; i++)
                {
                    if (Items[i].InputAId == item.Id)
                    {
                        Items[i].InputAId = string.Empty;
                    }
                    if (Items[i].InputBId == item.Id)
                    {
                        Items[i].InputBId = string.Empty;
                    }
                }
                Items.Remove(item);
            }
        }

        /// <summary>
        /// After the swap the moved gate sits above its former predecessor, so any input pointing
        /// at that predecessor would read a gate evaluated later and is cleared.
        /// </summary>
        public void Foreward(ResultLogicItem item)
        {
            int index = Items.IndexOf(item);
            if (index > 0)
            {
                ResultLogicItem lastItem = Items[index - 1];
                if (item.InputAId == lastItem.Id)
                {
                    item.InputAId = string.Empty;
                }
                if (item.InputBId == lastItem.Id)
                {
                    item.InputBId = string.Empty;
                }
                Items.Remove(item);
                Items.Insert(index - 1, item);
            }
        }

        /// <summary>
        /// After the swap the following gate sits above this one, so its inputs pointing here are
        /// cleared.
        /// </summary>
        public void Backward(ResultLogicItem item)
        {
            int index = Items.IndexOf(item);
            if (index < Items.Count - 1)
            {
                ResultLogicItem nextItem = Items[index + 1];
                if (nextItem.InputAId == item.Id)
                {
                    nextItem.InputAId = string.Empty;
                }
                if (nextItem.InputBId == item.Id)
                {
                    nextItem.InputBId = string.Empty;
                }
                Items.Remove(item);
                Items.Insert(index + 1, item);
            }
        }

        /// <summary>
        /// Checks only that a gate exists and ResultId is non-blank, not that ResultId matches a
        /// gate.
        /// </summary>
        public bool Validate()
        {
            return Items.Count > 0 && !string.IsNullOrWhiteSpace(ResultId);
        }

        /// <summary>
        /// Lists the ids of the gates above the given one, each used as both name and value. It
        /// then adds every previous-step atom with Min or Max enabled, offering its Result output
        /// as atomId_Result. For a gate not in the list only atom sources are returned.
        /// </summary>
        public List<NameIdPair> GetAvailableDataSource(ResultLogicItem item)
        {
            List<NameIdPair> items = new List<NameIdPair>();
            int index = Items.IndexOf(item);
            if (index >= 0)
            {
                for (int i = 0; i < index; i++)
                {
                    items.Add(new NameIdPair(Items[i].Id, Items[i].Id));
                }
            }
            foreach (var atom in Atom.StepBlongTo.PreStep.InnerAtomsList)
            {
                var atomSetting = atom.Setting as InnerAtomGlueSettingBase;
                if (atomSetting.MaxEnabled || atomSetting.MinEnabled)
                {
                    IOutputItem resultItem = atom.OutputItems.GetItemByName("Result");
                    items.Add(new NameIdPair(atom.DisplayName ?? "", atom.Id + "_" + resultItem.Name));
                }
            }
            return items;
        }
        private void UpdateResultLogicItemIdIndex(string id)
        {
            // The id must be "#" followed by an integer, or int.Parse throws.
            int index = int.Parse(id.Substring(1));
            if(index > _resultLogicItemIndex)
            {
                _resultLogicItemIndex = index;
            }
        }
    }
}
