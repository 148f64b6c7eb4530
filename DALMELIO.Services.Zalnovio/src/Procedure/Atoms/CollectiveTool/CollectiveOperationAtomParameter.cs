/*
 * Defines the parameter sets for collection operations: insert at an index, remove by index and
 * count, remove by value, remove the end, and take a start-to-end range. The abstract base adds a
 * string Input reference stored under its own Input element, apart from the Parameters list. Each
 * subclass adds typed reference items to Parameters in its constructor and reads them back by
 * position from the Parameter elements under SegParameters. Cloning copies values through a
 * serialize and deserialize round trip. It then replaces Input and every typed item with a new
 * item built from AtomSetting.CloneRefItem, so the clone does not share reference items with the
 * source.
 */
using System.Collections.Generic;
using System.Linq;

using System.Xml.Linq;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    public abstract class CollectiveOperationInputParameter : CollectiveOperationParameterBase, ICollectiveOperationInputParameter
    {
        public CollectiveOperationInputParameter(AtomCollectionToolSetting atomSetting, ICollectiveOperationItem owner) : base(atomSetting, owner)
        {
            // Every operation gets an Input item. It is not added to Parameters, which is why it
            // is serialized and cloned separately.
            Input = new RefParameterItem<string>(atomSetting);
        }

        public const string SegInputName = "Input";

        public RefParameterItem<string> Input
        {
            get; protected set;
        }
        #region METHOD


        /// <summary>
        /// Only Input is checked, so the other reference items never make this return anything but
        /// OK.
        /// </summary>
        public override StringOperationResultEnum CheckParametersValid()
        {
            if (GetParameterValue(Input) == null)
                return StringOperationResultEnum.InputInValid;
            return StringOperationResultEnum.OK;
        }



        /// <summary>
        /// The base content is written first, and then an Input element wrapping the serialized
        /// Input item is appended.
        /// </summary>
        protected override void OnSerialize(XElement ele)
        {

            base.OnSerialize(ele);

            #region input parameter

            XElement xelePs_Input = new XElement(SegInputName);
            ele.Add(xelePs_Input);

            xelePs_Input.Add(Input.Serialize());

            #endregion
        }

        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);

            #region  input 
            XElement xelePs_Input = ele.Element(SegInputName);

            // The Input element must exist and hold a Parameter child; otherwise Element returns
            // null before Deserialize is reached.
            Input.Deserialize(xelePs_Input.Element("Parameter"));
            #endregion
        }
        #endregion
    }

    /// <summary>
    /// Insert operation parameters: an index reference and the value to insert, both added to
    /// Parameters.
    /// </summary>
    public class InsertItemParameter : CollectiveOperationInputParameter
    {
        public RefParameterItem<string> RefEndValue
        {
            get;
            private set;
        }
        public RefParameterItem<int> RefIndex
        {
            get; private set;
        }

        public InsertItemParameter(AtomCollectionToolSetting atomSetting, ICollectiveOperationItem owner) : base(atomSetting, owner)
        {
            RefEndValue = new RefParameterItem<string>(atomSetting) {  PropertyName = "RefEndValue" };
            RefIndex = new RefParameterItem<int>(atomSetting) { PropertyName = "RefIndex" };
            // The order of these adds matters here: OnDeserialize reads the first Parameter
            // element into RefIndex and the second into RefEndValue.
            Parameters.Add(RefIndex);
            Parameters.Add(RefEndValue);
        }

        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);

            // Elements are matched by position, not by name. Fewer than two Parameter elements
            // makes the indexing throw ArgumentOutOfRangeException.
            var parameterEles = ele.Element(SegParameters).Elements("Parameter").ToList();
            RefIndex.Deserialize(parameterEles[0]);
            RefEndValue.Deserialize(parameterEles[1]);
        }

        /// <summary>
        /// The round trip copies the plain values, and the items are then swapped for cloned ones.
        /// Each remove and re-add keeps the original order: [RefIndex, RefEndValue] becomes
        /// [RefEndValue, RefIndex'] and then [RefIndex', RefEndValue'].
        /// </summary>
        public override ICollectiveOperationParameter CloneParammeter()
        {
            var clone = new InsertItemParameter(this.AtomSetting, this.Owner);
            var ele = this.Serialize();
            clone.Deserialize(ele);

            var refItem = this.AtomSetting.CloneRefItem(Input.RefItem, true);
            // Input is replaced directly because it is not held in Parameters.
            clone.Input = new RefParameterItem<string>(this.AtomSetting, refItem);

            var refIndex_refItem = this.AtomSetting.CloneRefItem(this.RefIndex.RefItem, true);
            clone.Parameters.Remove(clone.RefIndex);
            clone.RefIndex = new RefParameterItem<int>(this.AtomSetting, refIndex_refItem);
            clone.Parameters.Add(clone.RefIndex);

            var refEnd_refItem = this.AtomSetting.CloneRefItem(this.RefEndValue.RefItem, true);
            clone.Parameters.Remove(clone.RefEndValue);
            clone.RefEndValue = new RefParameterItem<string>(this.AtomSetting, refEnd_refItem);
            clone.Parameters.Add(clone.RefEndValue);
            return clone;
        }
    }

    /// <summary>
    /// Remove-by-index parameters: a start index and a count, added in that order and read back in
    /// the same positional order.
    /// </summary>
    public class RemoveByIndexParameter : CollectiveOperationInputParameter
    {
        public RefParameterItem<int> RefStartIndex
        {
            get;
            private set;
        }
        public RefParameterItem<int> RefCount
        {
            get; private set;
        }

        public RemoveByIndexParameter(AtomCollectionToolSetting atomSetting, ICollectiveOperationItem owner) : base(atomSetting, owner)
        {
            RefStartIndex = new RefParameterItem<int>(atomSetting) { PropertyName = "RefStartIndex" };
            RefCount = new RefParameterItem<int>(atomSetting) { PropertyName = "RefCount" };
            Parameters.Add(RefStartIndex);
            Parameters.Add(RefCount);
        }

        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);

            var parameterEles = ele.Element(SegParameters).Elements("Parameter").ToList();
            RefStartIndex.Deserialize(parameterEles[0]);
            RefCount.Deserialize(parameterEles[1]);
        }

        /// <summary>
        /// Same swap as the insert clone: [RefStartIndex, RefCount] goes through [RefCount,
        /// RefStartIndex'] to [RefStartIndex', RefCount'].
        /// </summary>
        public override ICollectiveOperationParameter CloneParammeter()
        {
            var clone = new RemoveByIndexParameter(this.AtomSetting, this.Owner);
            var ele = this.Serialize();
            clone.Deserialize(ele);

            var refItem = this.AtomSetting.CloneRefItem(Input.RefItem, true);
            clone.Input = new RefParameterItem<string>(this.AtomSetting, refItem);

            var refStart_refItem = this.AtomSetting.CloneRefItem(this.RefStartIndex.RefItem, true);
            clone.Parameters.Remove(clone.RefStartIndex);
            clone.RefStartIndex = new RefParameterItem<int>(this.AtomSetting, refStart_refItem);
            clone.Parameters.Add(clone.RefStartIndex);

            var refCount_refItem = this.AtomSetting.CloneRefItem(this.RefCount.RefItem, true);
            clone.Parameters.Remove(clone.RefCount);
            clone.RefCount = new RefParameterItem<int>(this.AtomSetting, refCount_refItem);
            clone.Parameters.Add(clone.RefCount);
            return clone;
        }
    }

    /// <summary>
    /// Remove-by-value parameters: one string reference holding the value to remove.
    /// </summary>
    public class RemoveByValueParameter : CollectiveOperationInputParameter
    {
        public RefParameterItem<string> RefRemoveByValue
        {
            get;
            private set;
        }

        public RemoveByValueParameter(AtomCollectionToolSetting atomSetting, ICollectiveOperationItem owner) : base(atomSetting, owner)
        {
            RefRemoveByValue = new RefParameterItem<string>(atomSetting) {  PropertyName = "RefRemoveByValue" };
            Parameters.Add(RefRemoveByValue);
        }

        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);

            var parameterEles = ele.Element(SegParameters).Elements("Parameter").ToList();
            // Only the first Parameter element is read, and at least one must exist.
            RefRemoveByValue.Deserialize(parameterEles[0]);
           
        }

        public override ICollectiveOperationParameter CloneParammeter()
        {
            var clone = new RemoveByValueParameter(this.AtomSetting, this.Owner);
            var ele = this.Serialize();
            clone.Deserialize(ele);

            var refItem = this.AtomSetting.CloneRefItem(Input.RefItem, true);
            clone.Input = new RefParameterItem<string>(this.AtomSetting, refItem);

            var refRemoveValue_refItem = this.AtomSetting.CloneRefItem(this.RefRemoveByValue.RefItem, true);
            clone.Parameters.Remove(clone.RefRemoveByValue);
            clone.RefRemoveByValue = new RefParameterItem<string>(this.AtomSetting, refRemoveValue_refItem);
            clone.Parameters.Add(clone.RefRemoveByValue);
            return clone;
        }
    }

    /// <summary>
    /// Has only the Input item, so it needs no OnDeserialize override and its clone replaces only
    /// Input.
    /// </summary>
    public class RemoveEndParameter : CollectiveOperationInputParameter
    {
        public RemoveEndParameter(AtomCollectionToolSetting atomSetting, ICollectiveOperationItem owner) : base(atomSetting, owner)
        {
        }

        public override ICollectiveOperationParameter CloneParammeter()
        {
            var clone = new RemoveEndParameter(this.AtomSetting, this.Owner);
            var ele = this.Serialize();
            clone.Deserialize(ele);

            var refItem = this.AtomSetting.CloneRefItem(Input.RefItem, true);
            clone.Input = new RefParameterItem<string>(this.AtomSetting, refItem);
            return clone;
        }
    }

    /// <summary>
    /// Take-range parameters: start and end index references, read back from positions 0 and 1.
    /// </summary>
    public class TakeCollectionParameter : CollectiveOperationInputParameter
    {
        public RefParameterItem<int> RefStartIndex
        {
            get;
            private set;
        }

        public RefParameterItem<int> RefEndIndex
        {
            get;
            private set;
        }
        

        public TakeCollectionParameter(AtomCollectionToolSetting atomSetting, ICollectiveOperationItem owner):base(atomSetting, owner)
        {
            RefStartIndex = new RefParameterItem<int>(atomSetting) {  PropertyName = "RefStartIndex" };
            RefEndIndex = new RefParameterItem<int>(atomSetting) {  PropertyName = "RefEndIndex" };
            Parameters.Add(RefStartIndex);
            Parameters.Add(RefEndIndex);
        }

        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);

            var parameterEles = ele.Element(SegParameters).Elements("Parameter").ToList();
            RefStartIndex.Deserialize(parameterEles[0]);
            RefEndIndex.Deserialize(parameterEles[1]);
        }

        /// <summary>
        /// The start item is removed and re-added before the end item, which restores the original
        /// start, end order.
        /// </summary>
        public override ICollectiveOperationParameter CloneParammeter()
        {
            var clone = new TakeCollectionParameter(this.AtomSetting, this.Owner);
            var ele = this.Serialize();
            clone.Deserialize(ele);

            var refItem = this.AtomSetting.CloneRefItem(Input.RefItem, true);
            clone.Input = new RefParameterItem<string>(this.AtomSetting, refItem);

            var refStart_reftem = this.AtomSetting.CloneRefItem(this.RefStartIndex.RefItem, true);
            clone.Parameters.Remove(clone.RefStartIndex);
            clone.RefStartIndex = new RefParameterItem<int>(this.AtomSetting, refStart_reftem);
            clone.Parameters.Add(clone.RefStartIndex);

            var refEnd_refitem = this.AtomSetting.CloneRefItem(this.RefEndIndex.RefItem, true);
            clone.Parameters.Remove(clone.RefEndIndex);
            clone.RefEndIndex = new RefParameterItem<int>(this.AtomSetting, refEnd_refitem);
            clone.Parameters.Add(clone.RefEndIndex);
            return clone;
        }

    }

}
