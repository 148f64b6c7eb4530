/*
 * Represents one named calculator parameter backed by a reference item created from the owning
 * atom's setting, limited to numeric source types. It is stored as a Parameter element with a Name
 * attribute and a RefSource child, and its value and type are read back through the atom setting.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Calculator
{
    public class RefParameter : ISerialize
    {
        #region 
        private const string SegParameter = "Parameter";
        private const string SegName = "Name";
        private const string SegRefSource = "RefSource";

        #endregion

        private string _name;
        private RefItem<double> _refSourcce;
        private IAtom _atom;


        #region PROP
        public string Name { get => _name; set => _name = value; }
        public RefItem<double> RefSource { get => _refSourcce; set => _refSourcce = value; }
        #endregion

        /// <summary>
        /// The atom's setting must be an InputSettingBase; otherwise the as cast yields null and
        /// creating the reference item throws.
        /// </summary>
        public RefParameter(IAtom atom)
        {
            _atom = atom;
            _refSourcce = (atom.Setting as InputSettingBase).CreateRefItem<double>();
            _refSourcce.CompatibleTypes = new List<Type> { typeof(double),
                typeof(float),typeof(Int64),
                typeof(UInt64), typeof(Int32),
                typeof(UInt32), typeof(Int16),
                typeof(UInt16)};
        }

       

        public void Deserialize(XElement ele)
        {
            _name = XmlHelper.GetAttributeValue(ele, SegName, (string)null);

            
            // Expects a RefSource child that holds a RefItem element.
            _refSourcce.Deserialize(ele.Element(SegRefSource).Element("RefItem"));
        }

        public XElement Serialize()
        {
            XElement ele = new XElement(SegParameter);
            ele.Add(new XElement(SegRefSource, _refSourcce.Serialize()));
            ele.SetAttributeValue(SegName, _name);
            return ele;
        }

        /// <summary>
        /// Returns NaN when the reference is empty or when reading or parsing throws. Otherwise the
        /// referenced data is turned into text and parsed with double.Parse.
        /// </summary>
        public double GetParamerterValue()
        {
            try
            {
                if (string.IsNullOrEmpty(_atom.Setting.GetReference(_refSourcce)))
                {
                    return double.NaN;
                }
                else
                {
                    return double.Parse(_atom.Setting.GetReferencedData(_refSourcce).ToString());
                }
            }
            catch (Exception)
            {

                return double.NaN;
            }
        }

        public string GetParameterTypeName()
        {
            // Gives null when the atom setting cannot resolve a type for the reference.
            return _atom.Setting.GetReferencedType(_refSourcce)?.Name;
        }
    }
}
