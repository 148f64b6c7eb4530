/*
 * Holds the PixelMap settings: the ROI, the benchmark points that define the grey-level mapping
 * curve, the number of points to generate, and a 16-bit range flag. All of these are saved to XML
 * attributes and elements. A new object starts with the two-point curve 0→0 and 255→255. Changing
 * Enable16RangeMode through its setter replaces the benchmarks with a default two-point curve.
 * Deserialization writes the backing field directly, so benchmarks that were just loaded are kept.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.PixelMap;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.PixelMap {
    public class AtomSettingPixelMap : AtomAlgoSettingBase {
        public AtomSettingPixelMap(IAtom atom) :
            base(atom) {
            ROISetting = new AlgoROISetting(atom);
            // The default curve has two points, 0→0 and 255→255, with Index 0 and 1.
            Benchmarks = new List<PixelMapData>() {
                new PixelMapData(){SourceGreyValue=0,TargetGreyValue=0,Index=0},
                new PixelMapData(){SourceGreyValue=255,TargetGreyValue=255,Index=1}
            };
        }

        public AlgoROISetting ROISetting { get; private set; }

        public List<PixelMapData> Benchmarks { get; set; } //执行映射的定标曲线点

        /// <summary>
        /// AtomPixelMap passes this value as the point count when it regenerates the benchmarks.
        /// </summary>
        public int LinearPointNumber { get; set; } = 2;

        private bool _enable16RangeMode = false;//表示是否启用16范围转换，原先的映射不设置这个值

        public bool Enable16RangeMode {
            get => _enable16RangeMode;
            set {
                // Setting the same value returns early and keeps the current benchmarks. Any real
                // change discards custom points.
                if (_enable16RangeMode == value) {
                    return;
                }
                _enable16RangeMode = value;
                if (value) {
                    // In 16-bit mode the end points become 0→0 and 65535→255, so the full 16-bit
                    // source range covers the 8-bit target range.
                    Benchmarks = new List<PixelMapData>() {
                        new PixelMapData(){SourceGreyValue=0,TargetGreyValue=0,Index=0},
                        new PixelMapData(){SourceGreyValue=65535,TargetGreyValue=255,Index=1}
                    };
                } else {
                    Benchmarks = new List<PixelMapData>() {
                        new PixelMapData(){SourceGreyValue=0,TargetGreyValue=0,Index=0},
                        new PixelMapData(){SourceGreyValue=255,TargetGreyValue=255,Index=1}
                    };
                }
            }
        }

        protected override void DoDeserialize(XElement ele) {
            base.DoDeserialize(ele);
            var roiElement = ele.Element("ROISetting");
            // ROISetting.Deserialize is called even when no "ROISetting" element exists, in which
            // case it receives null.
            ROISetting.Deserialize(roiElement);
            var benchmarksElement = ele.Element("Benchmarks");
            // When "Benchmarks" is missing, the current list is kept, which is the constructor
            // default on a fresh object. An element that is present but empty produces an empty
            // list.
            if (benchmarksElement != null) {
                Benchmarks.Clear();
                foreach (var item in benchmarksElement.Elements("PixelMapData")) {
                    PixelMapData point = new PixelMapData();
                    // Missing attributes read as 0, and the grey values are read as ushort.
                    point.Index = XmlHelper.GetAttributeValue(item, "Index", 0);
                    point.SourceGreyValue = XmlHelper.GetAttributeValue(item, "SourceGreyValue", (ushort)0);
                    point.TargetGreyValue = XmlHelper.GetAttributeValue(item, "TargetGreyValue", (ushort)0);
                    Benchmarks.Add(point);
                }
            }
            // The field is set directly, after the benchmarks are loaded, because the property
            // setter would overwrite them. A missing attribute reads as false.
            _enable16RangeMode = XmlHelper.GetAttributeValue<bool>(ele, nameof(Enable16RangeMode), false);
        }

        protected override XElement DoSerialize() {
            var ele = base.DoSerialize();
            ele.Add(ROISetting.Serialize());

            XElement eleBenchmrks = new XElement("Benchmarks");
            foreach (var point in Benchmarks) {
                XElement pointEle = new XElement("PixelMapData");
                pointEle.SetAttributeValue(nameof(point.Index), point.Index);
                pointEle.SetAttributeValue(nameof(point.SourceGreyValue), point.SourceGreyValue);
                pointEle.SetAttributeValue(nameof(point.TargetGreyValue), point.TargetGreyValue);
                eleBenchmrks.Add(pointEle);
            }
            ele.Add(eleBenchmrks);
            // The flag is stored as an attribute on the root element, which is where DoDeserialize
            // reads it back.
            ele.SetAttributeValue(nameof(Enable16RangeMode), _enable16RangeMode);
            return ele;
        }

        public void CreateROI() {
            ROISetting.ChangeMatchRegion(MatchRegion.All, false);
        }
    }
}
