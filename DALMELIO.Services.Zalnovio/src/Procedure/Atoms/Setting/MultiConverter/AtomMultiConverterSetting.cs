/*
 * Keeps the ordered list of converters for AtomMultiConverter and keeps the atom's output items in
 * step with it. Adding, cloning, removing, renaming and loading a converter each update the
 * matching output, and add, clone and remove also raise ConvertesChanged. Callers see the list
 * only through Converters, a read-only view over the same list, so changes show there at once. New
 * names are made unique by numbering, and a rename is refused when another converter already uses
 * the name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting.MultiConverter
{
    public class AtomMultiConverterSetting : AtomInputSettingBase
    {
        private const string SegConverters = "Converters";
        private List<ConverterItem> _converters = new List<ConverterItem>();
        public IReadOnlyList<ConverterItem> Converters { get; }

        public CollectionChangedEventHandler<ConverterItem> ConvertesChanged;

        private AtomMultiConverter _atom;

        private string _namePrefix = "Cnv";


        public AtomMultiConverterSetting(IAtom atom)
        {
            _atom = atom as AtomMultiConverter;

            Converters = _converters.AsReadOnly();
        }

        public void AddConverter()
        {
            ConverterItem item = new ConverterItem(_atom) { Name = GetConverterName(_namePrefix) };
            _converters.Add(item);
            _atom.UpdateOutput(item);
            ConvertesChanged?.Invoke(this, new CollectionChangedArgs<ConverterItem>([], [item]));
        }

        public void RemoveConverter(ConverterItem converter)
        {
            // Only a converter that was actually in the list has its source reference released,
            // its output removed and the event raised; an unknown converter is ignored.
            if (_converters.Remove(converter))
            {
                converter.Setting.RemoveReference(converter.Source as RefItemBase);
                _atom.RemoveOutput(converter);
                ConvertesChanged?.Invoke(this, new CollectionChangedArgs<ConverterItem>([converter], []));
            }
        }

        public void CloneConverter(ConverterItem converter)
        {
            ConverterItem newConverter = converter.Clone();
            newConverter.Name = GetCloneConverterName(converter.Name);
            _converters.Add(newConverter);
            _atom.UpdateOutput(newConverter);
            ConvertesChanged?.Invoke(this, new CollectionChangedArgs<ConverterItem>([], [newConverter]));
        }

        public bool UpdateConverterName(ConverterItem converter, string newName)
        {
            // Excluding the converter itself lets a rename to its own current name succeed. The
            // output is renamed before the converter so that the lookup by the old name still
            // finds it.
            if (!_converters.Any(c => c != converter && c.Name == newName))
            {
                var outputItem = _atom.OutputItems.Items.FirstOrDefault(i => i.Name.Equals(converter.Name));
                if (outputItem != null)
                {
                    _atom.RenameOutputItem(outputItem.Id, newName);
                }
                converter.Name = newName;
                return true;
            }
            return false;
        }

        private string GetConverterName(string prefix)
        {
            // Picks the lowest free number from 1: with Cnv1 and Cnv3 present, it returns Cnv2.
            // The loop never needs to pass Count, because n names cannot fill n+1 numbers, so if
            // all are taken it returns the number Count+1.
            int index = 1;
            while (index <= _converters.Count)
            {
                if (_converters.All(c => c.Name != $"{prefix}{index}"))
                {
                    break;
                }
                index++;
            }
            return $"{prefix}{index}";
        }

        private string GetCloneConverterName(string prefix)
        {
            // Uses the same scheme with an underscore after the source name: cloning Cnv1 gives
            // Cnv1_1, or Cnv1_2 if Cnv1_1 already exists.
            int index = 1;
            while (index <= _converters.Count)
            {
                if (_converters.All(c => c.Name != $"{prefix}_{index}"))
                {
                    break;
                }
                index++;
            }
            return $"{prefix}_{index}";
        }

        protected override void DoDeserialize(XElement ele)
        {
            // Needs a Converters child. Loaded items are appended to whatever the list already
            // holds, each gets its output before being added, and no change event is raised.
            foreach (var child in ele.Element(SegConverters).Elements())
            {
                ConverterItem converter = new ConverterItem(_atom);
                converter.Deserialize(child);
                _atom.UpdateOutput(converter);
                _converters.Add(converter);
            }
        }

        protected override XElement DoSerialize()
        {
            XElement ele = new(SegSetting);

            XElement children = new XElement(SegConverters);
            ele.Add(children);
            foreach (var converter in _converters)
            {
                children.Add(converter.Serialize());
            }
            return ele;
        }
    }
}
