/*
 * Holds the color region parameters of AtomColorExtract and writes them to and reads them from XML
 * under a Parameters element, next to the base setting's data. Adding or removing a region raises
 * RegionParameterItemsChanged with that item. Removal first deletes the region from the atom's
 * tool. After deserializing, the atom's Load is called so the tool gets the saved regions.
 */
using System.Collections.Generic;
using System.Linq;

using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using System.Xml.Linq;

namespace DALMELIO.Algorithm.Models.Color
{
    public class AtomColorExtractSetting : AtomColorSettingBase
    {
        private const string SegParameters = "Parameters";

        public List<ColorExtractParameter> Parameters { get; private set; } = new();

        public event CollectionChangedEventHandler<ColorExtractParameter> RegionParameterItemsChanged;

        public AtomColorExtractSetting(IAtom atom) : base(atom)
        {
        }

        public new AtomColorExtract Atom => base.Atom as AtomColorExtract;

        protected override XElement DoSerialize()
        {
            var ele = base.DoSerialize();

            XElement parasElement = new(SegParameters);
            for (int i = 0; i < Parameters.Count; i++)
            {
                parasElement.Add(Parameters[i].Serialize());
            }
            ele.Add(parasElement);

            return ele;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);

            var childElement = ele.Element(SegParameters);
            // An absent or empty Parameters element leaves the current list as it is instead of
            // clearing it.
            if (childElement != null && childElement.HasElements)
            {
                Parameters.Clear();
                foreach (var item in childElement.Elements())
                {
                    Parameters.Add(new ColorExtractParameter(item, Atom));
                }
            }

            // This runs even when no parameters were read, so the tool is loaded from whatever
            // list is current.
            Atom.Load();
        }

        public void AddRegionParameter()
        {
            var para = new ColorExtractParameter(GetRegionParameterName(), Atom);
            Parameters.Add(para);

            // The event args hold one empty list and one list with the new item, with index -1.
            RegionParameterItemsChanged?.Invoke(this, new CollectionChangedArgs<ColorExtractParameter>(new List<ColorExtractParameter>(), new List<ColorExtractParameter>() { para }, -1));
        }

        public void RemoveRegionParameter(string regionName)
        {
            // Only the first region with the given name is removed; an unknown name does nothing
            // and raises no event.
            var para = Parameters.FirstOrDefault(p => p.RegionParameter.Name == regionName);
            if (para != null)
            {
                Atom.RemoveRegionParameter(para.RegionParameter.Name);
                Parameters.Remove(para);

                RegionParameterItemsChanged?.Invoke(this, new CollectionChangedArgs<ColorExtractParameter>(new List<ColorExtractParameter>() { para }, new List<ColorExtractParameter>(), -1));
            }
        }

        /// <summary>
        /// Tries Color_1, Color_2 and so on, and returns the first name no region uses; with
        /// Color_1 and Color_3 taken, it returns Color_2.
        /// </summary>
        public string GetRegionParameterName()
        {
            int count = 1;
            string newName = string.Empty;
            do
            {
                newName = string.Format("Color_{0}", count);
                count++;
            }
            while (Parameters.Any(p => p.RegionParameter.Name == newName));

            return newName;
        }
    }
}
