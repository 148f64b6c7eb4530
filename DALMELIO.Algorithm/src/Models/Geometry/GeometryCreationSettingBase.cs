/*
 * Abstract base for geometry-creation settings that keeps typed links to its owning atom and atom
 * setting. It supplies a default result record that just carries the image, picks the coordinate
 * space for output, and writes an empty element. Activation, reference removal and result text are
 * left to subclasses.
 */
using OpenCvSharp;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models.Geometry
{
    public abstract class GeometryCreationSettingBase
    {
        public const string SegGeometrySetting = "GeometryCreationSetting";
        protected string CONST_OUTPUT_NAME_GEOMETRY = "Geometry";
        public readonly AtomSettingGeometryCreation _atomAlgoSetting;
        public readonly AtomGeometryCreation _atomAlgo;



        public GeometryCreationSettingBase(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting)
        {
            // Both links are cast with as, so they are null when the arguments are not
            // AtomSettingGeometryCreation and AtomGeometryCreation.
            _atomAlgoSetting = atomAlgoSetting as AtomSettingGeometryCreation;
            _atomAlgo = atomAlgo as AtomGeometryCreation;
        }


        public virtual void Create(VPImage image)
        {
        }

        public virtual VPRecord CreateResultRecord(VPImage image)
        {
            VPRecord record = new VPRecord() { Name = "Result" };
            record.SetImage(image);
            return record;
        }
        public abstract void Active();
        public abstract void RemoveReference();
        public abstract void GetResultInfo(out string GeometryResult, out string othersResult);

        /// <summary>
        /// Uses the atom setting's selected space. When none is chosen (null), it falls back to the
        /// image's current space.
        /// </summary>
        public string GetSpaceName(VPImage image)
        {
            if (_atomAlgoSetting.SelectedSpaceName==null)
            {
                return image.CurrentSpaceName;
            }
            else
            {
                return _atomAlgoSetting.SelectedSpaceName;
            }
        }

        public virtual void DoDeserialize(XElement ele)
        {

        }
        /// <summary>
        /// The base element carries no data, and the base DoDeserialize reads nothing back from it.
        /// </summary>
        public virtual XElement DoSerialize()
        {
            var atomEle = new XElement(SegGeometrySetting);
            return atomEle;
        }
    }
}
