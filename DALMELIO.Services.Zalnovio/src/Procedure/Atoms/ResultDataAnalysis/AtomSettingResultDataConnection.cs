/*
 * Keeps an ordered list of references to measurement-result lists and saves and loads it as XML.
 * DoDeserialize parses each child of the RefFAIList element into a reference and appends it.
 * DoSerialize writes the references back, in list order, under one RefFAIList element. AddRefItem
 * and RemoveRefItem edit the same list, which the constructor creates before any loading.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis
{
    /// <summary>
    /// Settings for the step that links lists of measurement results; each reference points to a
    /// List&lt;FAIData&gt;.
    /// </summary>
    public class AtomSettingResultDataConnection : AtomInputSettingBase
    {
        private const string SegRefFAIList = "RefFAIList";
        public List<RefItemBase> RefFAIList { get; set; }
        protected override void DoDeserialize(XElement ele)
        {
            try
            {
                // Loaded references are appended without clearing the list first, so loading twice
                // into the same instance leaves duplicates.
                foreach (var item in ele.Elements())
                {
                    if (item.Name == SegRefFAIList)
                    {
                        foreach (var propertyitem in item.Elements())
                        {
                            // Older files name the type ResultDataSystemBase. The text replacement
                            // maps it to FAIData so CreateRefItem builds a list reference; items
                            // of any other type are dropped.
                            XElement newPropertyEle = XElement.Parse(propertyitem.ToString().Replace("ResultDataSystemBase", "FAIData"));
                            var refinputproperty = this.CreateRefItem(newPropertyEle) as RefItem<List<FAIData>>;
                            if (refinputproperty != null)
                            {
                                RefFAIList.Add(refinputproperty);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so references read before a bad element stay in the
                // list.
                Logger.WriteLineError(ex.ToString());
            }
        }

        protected override XElement DoSerialize()
        {
            var ele = new XElement(SegSetting);
            try
            {
                var newItemListNode = new XElement(SegRefFAIList);
                foreach (var item in RefFAIList)
                {
                    // If any reference throws here, the RefFAIList node is never added, so the
                    // saved setting holds no references at all.
                    newItemListNode.Add(item.Serialize());
                }
                ele.Add(newItemListNode);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
            return ele;
        }
        public AtomSettingResultDataConnection()
        {
            RefFAIList = new List<RefItemBase>();
        }
        public RefItemBase AddRefItem()
        {
            var item = this.CreateRefItem<List<FAIData>>();
            RefFAIList.Add(item);
            return item;
        }
        public void RemoveRefItem(RefItemBase item)
        {

            // An item not in the list is ignored. Its reference is only taken out of the list and
            // is not otherwise released.
            if (RefFAIList.Contains(item))
            {
                RefFAIList.Remove(item);
            }
        }
    }
}
