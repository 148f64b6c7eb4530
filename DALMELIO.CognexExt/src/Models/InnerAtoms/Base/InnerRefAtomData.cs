using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.Models.InnerAtoms.Base
{
    /// <summary>
    /// Output of one atom, shared with later steps under the id "atomId_dataName".
    /// </summary>
    public class InnerRefAtomData
    {
        /// <summary>
        /// In case of just for temp usage, and we don't know the strict link to 
        /// a atom and a step
        /// </summary>
        /// <param name="index">A fixed index</param>
        public InnerRefAtomData(IAtom atom, InnerAtomStep step, DALMELIO.Models.Base.Specific.IDataItem data, string index = "")
        {
            this.currentAtom = atom;
            this.currentStep = step;
            // The id depends only on atom id and data name, so a step's output with the same name
            // replaces the older one in the manager.
            this.ID = atom.Id + "_" + data.Name;
            this.DataItem = data;
            fixedIndex = index;
        }

        /// <summary>
        /// Just for temp usage, in case we don't know the strict link to a atom and a step
        /// </summary>
        public string fixedIndex { get; private set; }

        /// <summary>
        /// This data item's owner
        /// </summary>
        public IAtom currentAtom { get; private set; }

        public InnerAtomStep currentStep { get; private set; }

        /// <summary>
        /// This data item unique ID
        /// </summary>
        public string ID { get; set; }


        /// <summary>
        /// Just for ui display
        /// </summary>
        public string Name
        {
            get
            {
                return currentAtom?.DisplayName + "." + this.DataItem?.Name;
            }
        }

        /// <summary>
        /// Just for ui display
        /// </summary>
        public string Index
        {
            get
            {
                return GetIndex();
            }
        }

        public IDataItem DataItem { get; set; }

        /// <summary>
        /// Without a step, the fixed index from the constructor is used. A step that cannot place
        /// the atom gives an empty string.
        /// </summary>
        public string GetIndex()
        {
            if (currentStep == null)
            {
                return fixedIndex;
            }
            return currentStep.GetAtomIndex(currentAtom) ?? "";
        }

    }
}
