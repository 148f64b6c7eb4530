using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Algorithm.Models.Blob;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;

namespace DALMELIO.Algorithm.Models.BlobEx
{
    /// <summary>
    /// Blob atom whose setting also holds mask regions; the masks are left out of the detection.
    /// The masks are edited on a record of their own and can be exported to and imported from a
    /// mask file.
    /// </summary>
    public class AtomBlobEx : AtomBlob
    {
        private const string SegMasks = "Masks";

        private AtomBlobExSetting ExSetting => _setting as AtomBlobExSetting;

        protected override void CreateSetting()
        {
            _setting = new AtomBlobExSetting(this);
            Setting = _setting;
            _setting.CreateSearchROI();
        }

        protected override List<VPGeometry> GetMasks(IVPImage image)
        {
            return ExSetting.MaskROISettings.Where(x => x.ROI != null).Select(x => x.ROI.ToGeometry()).ToList();
        }

        public override IAtom Clone()
        {
            Serialize();
            var clone = new AtomBlobEx();
            DoClone(clone);
            return clone;
        }

        /// <summary>
        /// The input image with every mask region as an ROI.
        /// </summary>
        public VPRecord CreateMaskRecord()
        {
            var record = new VPRecord { Name = CURRENT_RECORD_NAME };
            record.SetImage(Setting.GetReferencedData(_setting.InputImage));
            record.AddROI(ExSetting.MaskROISettings.Select(x => x.ROI).ToList());
            return record;
        }

        public XDocument ExportMask()
        {
            return new XDocument(new XElement(SegMasks, ExSetting.MaskROISettings.Select(x => x.Serialize())));
        }

        /// <summary>
        /// Replaces the masks with those of an exported mask file's root element.
        /// </summary>
        public void ImportMask(XElement root)
        {
            ExSetting.MaskROISettings.Clear();
            foreach (var ele in root.Elements(AlgoROISetting.SegROISetting))
            {
                var mask = new AlgoROISetting(this);
                mask.Deserialize(ele);
                ExSetting.MaskROISettings.Add(mask);
            }
        }
    }

    public class AtomBlobExSetting : AtomBlobSetting
    {
        private const string SegMaskROISettings = nameof(MaskROISettings);

        public AtomBlobExSetting(AtomBlobEx atom) : base(atom)
        {
        }

        public List<AlgoROISetting> MaskROISettings { get; } = new List<AlgoROISetting>();

        /// <summary>
        /// A new mask of the region kind, with its default geometry.
        /// </summary>
        public AlgoROISetting AddMask(MatchRegion region)
        {
            var mask = new AlgoROISetting(Atom);
            mask.ChangeMatchRegion(region);
            MaskROISettings.Add(mask);
            return mask;
        }

        protected override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            ele.Add(new XElement(SegMaskROISettings, MaskROISettings.Select(x => x.Serialize())));
            return ele;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            MaskROISettings.Clear();
            foreach (var maskEle in ele.Element(SegMaskROISettings)?.Elements(AlgoROISetting.SegROISetting) ?? Enumerable.Empty<XElement>())
            {
                var mask = new AlgoROISetting(Atom);
                mask.Deserialize(maskEle);
                MaskROISettings.Add(mask);
            }
        }
    }
}
