/*
 * Describes VisionPro tools as a serializable tree of CogToolInfo nodes and, for tools that yield
 * result graphics, records which graphic options are switched on. Each node writes its concrete
 * type name, name, type and children to XML. CreateCogToolInfo rebuilds the matching subclass from
 * that type name and then recurses into the children. Result-graphic subclasses keep a dictionary
 * of EnumItem options: UpdateFromTool sets them from bits of a tool's record-enable mask,
 * TotalFlag ORs the enabled ones into one flag, and GetGraphics turns that flag into graphics for
 * the tool's last run.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.CalibFix;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.PMAlign;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.CognexExt
{
    /// <summary>
    /// Non-generic base, so options of different enum types can be handled in one list, as
    /// GetIncludeItems returns them.
    /// </summary>
    public abstract class EnumItemBase
    {
        public string DisplayName { get; set; }

        public bool Enabled { get; set; } = true;
    }

    /// <summary>
    /// One switchable enum option. Its display name is looked up from the key
    /// EnumTypeName.ValueName; for example, FeatureBounds of CogPMAlignResultGraphicConstants gives
    /// the key CogPMAlignResultGraphicConstants.FeatureBounds.
    /// </summary>
    public class EnumItem<T> : EnumItemBase, ISerialize where T : Enum
    {
        public EnumItem(T value, bool enabled)
        {
            Value = value;
            DisplayName = Translate(value);
            Enabled = enabled;
        }

        public T Value { get; set; }

        /// <summary>
        /// The enum value as an int, which TotalFlag ORs together with the other enabled options.
        /// </summary>
        public int IntValue => Convert.ToInt32(Value);

        public void Deserialize(XElement ele)
        {
            // Serialize writes Value by its enum name, so Enum.Parse reads it back by name.
            // Enum.Parse and bool.Parse throw if the attribute text is not a valid name or
            // boolean.
            Value = (T)Enum.Parse(typeof(T), XmlHelper.GetAttributeValue(ele, SegValue, string.Empty));
            Enabled = bool.Parse(XmlHelper.GetAttributeValue(ele, SegEnabled, string.Empty));
            // The display name is never stored in XML; it is recomputed from the restored value.
            DisplayName = Translate(Value);
        }

        public XElement Serialize()
        {
            var item = new XElement(SegEnumItem);
            item.SetAttributeValue(SegValue, Value);
            item.SetAttributeValue(SegEnabled, Enabled);
            return item;
        }

        private string Translate(T value)
        {
            return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate($"{typeof(T).Name}.{value.ToString()}", true, false);
        }

        public const string SegEnumItem = "EnumItem";
        public const string SegValue = "Value";
        public const string SegEnabled = "Enabled";
    }

    public abstract class CogToolInfo : ISerialize
    {
        /// <summary>
        /// CogToolNoneGraphic overrides this to read false, marking a tool whose graphics can't be
        /// configured.
        /// </summary>
        public virtual bool CanConfigGraphic { get; } = true;

        public List<CogToolInfo> Children { get; set; } = new List<CogToolInfo>();

        public CogToolInfo() { }

        /// <summary>
        /// Deserialize sets this for each rebuilt child. Serialize doesn't write it, so back links
        /// come only from the nesting of the XML.
        /// </summary>
        public CogToolInfo Parent { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public virtual void Deserialize(XElement ele)
        {
            Name = XmlHelper.GetAttributeValue(ele, SegName, string.Empty);
            Type = XmlHelper.GetAttributeValue(ele, SegType, string.Empty);
            // The Children element must be present. Each child element becomes the subclass named
            // in its ToolInfoType attribute and is linked back to this node, and the new list
            // replaces any existing children.
            Children = ele.Element(SegChildren).Elements().Select(x =>
            {
                var item = CreateCogToolInfo(x);
                item.Parent = this;
                return item;
            }).ToList();
        }

        public virtual XElement Serialize()
        {
            var seg = new XElement(SegCogToolInfo);
            // The full type name is what lets CreateCogToolInfo recreate the same subclass on
            // reading.
            seg.SetAttributeValue(SegToolInfoType, GetType().FullName);
            seg.SetAttributeValue(SegName, Name);
            seg.SetAttributeValue(SegType, Type);

            var children = new XElement(SegChildren);
            // Children are written recursively, so the XML nests exactly as the tree does.
            foreach (var child in Children)
            {
                children.Add(child.Serialize());
            }
            seg.Add(children);

            return seg;
        }

        public override string ToString()
        {
            return "Name=" + Name + "; Type=" + Type;
        }

        internal static CogToolInfo CreateCogToolInfo(XElement xml)
        {
            // The type is looked up in this class's own assembly only and needs a parameterless
            // constructor. For example, a ToolInfoType of DALMELIO.CognexExt.BlobGraphic creates a
            // BlobGraphic, which Deserialize then fills, including its own children.
            var item = Activator.CreateInstance(typeof(CogToolInfo).Assembly.GetType(XmlHelper.GetAttributeValue(xml, SegToolInfoType, string.Empty))) as CogToolInfo;
            item.Deserialize(xml);
            return item;
        }

        public const string SegCogToolInfo = "CogToolInfo";
        public const string SegName = "Name";
        public const string SegType = "Type";
        public const string SegChildren = "Children";

        public const string SegToolInfoType = "ToolInfoType";

        /// <summary>
        /// Maps each of ten tool types to the CogToolInfo subclass that describes its graphics.
        /// </summary>
        public static Dictionary<Type, Type> CogToolToCogToolInfo = new Dictionary<Type, Type>
        {
            { typeof(CogBlobTool), typeof(BlobGraphic) },
            { typeof(CogCaliperTool), typeof(CaliperGraphic) },
            { typeof(CogPMAlignTool), typeof(PMAlignGraphic) },
            { typeof(CogFixtureTool), typeof(FixtureGraphic) },
            { typeof(CogCalibCheckerboardTool), typeof(CalibCheckerboardGraphic) },
            { typeof(CogFindCircleTool), typeof(FindCircleGraphic) },
            { typeof(CogFindLineTool), typeof(FindLineGraphic) },
            { typeof(CogFitCircleTool), typeof(FitCircleGraphic) },
            { typeof(CogFitLineTool), typeof(FitLineGraphic) },
            { typeof(CogFindCornerTool), typeof(FindCornerGraphic) },
        };
    }

    public class CogToolNoneGraphic : CogToolInfo
    {
        /// <summary>
        /// A get-only auto-property with no initializer, so it always reads false.
        /// </summary>
        public override bool CanConfigGraphic { get; }

        public CogToolNoneGraphic() { }
    }

    /// <summary>
    /// Lets callers fetch graphics, refresh options from a tool and list options without knowing
    /// the enum type.
    /// </summary>
    public abstract class CogToolResultGraphicNonGeneric : CogToolInfo
    {
        public abstract List<ICogGraphic> GetGraphics(CogToolBase tool);

        public abstract void UpdateFromTool(CogToolBase tool);

        public abstract List<EnumItemBase> GetIncludeItems();
    }

    public abstract class CogToolResultGraphic<T> : CogToolResultGraphicNonGeneric where T : Enum
    {
        public const string SegIncludedItems = "IncludedItems";

        /// <summary>
        /// Each subclass supplies a prefilled dictionary keyed by the same value its EnumItem
        /// holds. Deserialize reads back only these keys.
        /// </summary>
        public abstract Dictionary<T, EnumItem<T>> IncludedItems { get; set; }

        /// <summary>
        /// ORs the IntValue of every enabled option; for example, enabled options valued 2 and 64
        /// give 66. With none enabled the result is 0, and the shown GetGraphics overrides then
        /// return no graphics.
        /// </summary>
        public int TotalFlag
        {
            get
            {
                int flag = 0;
                foreach (var item in IncludedItems)
                {
                    if (item.Value.Enabled)
                    {
                        flag |= item.Value.IntValue;
                    }
                }
                return flag;
            }
        }

        public override List<EnumItemBase> GetIncludeItems()
        {
            return IncludedItems.Values.Cast<EnumItemBase>().ToList();
        }

        public override XElement Serialize()
        {
            // The options follow the base element's attributes and Children, inside their own
            // IncludedItems element.
            var ele = base.Serialize();
            var items = new XElement(SegIncludedItems);
            foreach (var item in IncludedItems)
            {
                items.Add(item.Value.Serialize());
            }
            ele.Add(items);
            return ele;
        }

        public override void Deserialize(XElement ele)
        {
            base.Deserialize(ele);
            // The IncludedItems element must exist. Only options already in the dictionary are
            // restored, and XML elements for other values are ignored.
            var items = ele.Element(SegIncludedItems).Elements();
            foreach (var item in IncludedItems)
            {
                // Matches on the enum name in the Value attribute. If an option has no matching
                // element, First throws InvalidOperationException. The dictionary keys stay
                // unchanged, and each item's fields are overwritten in place.
                item.Value.Deserialize(items.First(x => XmlHelper.GetAttributeValue(x, "Value", string.Empty) == item.Value.Value.ToString()));
            }
        }
    }

    public class BlobGraphic : CogToolResultGraphic<CogBlobResultGraphicConstants>
    {
        public override List<ICogGraphic> GetGraphics(CogToolBase tool)
        {
            var blobTool = tool as CogBlobTool;
            List<ICogGraphic> graphics = new List<ICogGraphic>();
            // Any of these missing (not a blob tool, no input image, no results) gives an empty
            // list, not null.
            if (blobTool == null || blobTool.InputImage == null || blobTool.Results == null)
            {
                return graphics;
            }
            int flag = TotalFlag;
            if (flag != 0)
            {
                // Each blob gets one graphic, built with the same combined flag cast back to the
                // enum.
                foreach (CogBlobResult result in blobTool.Results.GetBlobs())
                {
                    graphics.Add(result.CreateResultGraphics((CogBlobResultGraphicConstants)flag));
                }
            }
            return graphics;
        }

        public override void UpdateFromTool(CogToolBase tool)
        {
            var blobTool = tool as CogBlobTool;
            // Each option's Enabled mirrors whether its own bit of the tool's LastRunRecordEnable
            // mask is set. The tool must be a CogBlobTool, because the cast result is used without
            // a null check.
            IncludedItems[CogBlobResultGraphicConstants.BlobBoundingBoxAligned].Enabled = ((int)blobTool.LastRunRecordEnable & 0x1000) > 0;
            IncludedItems[CogBlobResultGraphicConstants.BlobBoundingBoxXYOriented].Enabled = ((int)blobTool.LastRunRecordEnable & 0x10) > 0;
            IncludedItems[CogBlobResultGraphicConstants.BlobBoundingBoxScaleDimension].Enabled = ((int)blobTool.LastRunRecordEnable & 64) > 0;
            IncludedItems[CogBlobResultGraphicConstants.BlobBoundingBoxScaleOrigin].Enabled = ((int)blobTool.LastRunRecordEnable & 32) > 0;
            IncludedItems[CogBlobResultGraphicConstants.Pixel].Enabled = ((int)blobTool.LastRunRecordEnable & 0x2000) > 0;
        }

        /// <summary>
        /// All five options start disabled until UpdateFromTool or Deserialize changes them.
        /// </summary>
        public override Dictionary<CogBlobResultGraphicConstants, EnumItem<CogBlobResultGraphicConstants>> IncludedItems { get; set; } = new Dictionary<CogBlobResultGraphicConstants, EnumItem<CogBlobResultGraphicConstants>>
        {
            { CogBlobResultGraphicConstants.BlobBoundingBoxAligned, new EnumItem<CogBlobResultGraphicConstants>(CogBlobResultGraphicConstants.BlobBoundingBoxAligned, false) },
            { CogBlobResultGraphicConstants.BlobBoundingBoxXYOriented, new EnumItem<CogBlobResultGraphicConstants>(CogBlobResultGraphicConstants.BlobBoundingBoxXYOriented, false) },
            { CogBlobResultGraphicConstants.BlobBoundingBoxScaleDimension, new EnumItem<CogBlobResultGraphicConstants>(CogBlobResultGraphicConstants.BlobBoundingBoxScaleDimension, false) },
            { CogBlobResultGraphicConstants.BlobBoundingBoxScaleOrigin, new EnumItem<CogBlobResultGraphicConstants>(CogBlobResultGraphicConstants.BlobBoundingBoxScaleOrigin, false) },
            { CogBlobResultGraphicConstants.Pixel, new EnumItem<CogBlobResultGraphicConstants>(CogBlobResultGraphicConstants.Pixel, false) },
        };
    }

    public class CaliperGraphic : CogToolResultGraphic<CogCaliperResultGraphicConstants>
    {
        public override List<ICogGraphic> GetGraphics(CogToolBase tool)
        {
            var caliperTool = tool as CogCaliperTool;
            List<ICogGraphic> graphics = new List<ICogGraphic>();
            // Same guard as the blob graphic: wrong tool type, no input image or no results gives
            // an empty list.
            if (caliperTool == null || caliperTool.InputImage == null || caliperTool.Results == null)
            {
                return graphics;
            }
            int flag = TotalFlag;
            if (flag != 0)
            {
                // The results collection is iterated directly, giving one graphic per caliper
                // result.
                foreach (CogCaliperResult result in caliperTool.Results)
                {
                    graphics.Add(result.CreateResultGraphics((CogCaliperResultGraphicConstants)flag));
                }
            }
            return graphics;
        }

        public override void UpdateFromTool(CogToolBase tool)
        {
            var caliper = tool as CogCaliperTool;
            // Only CaliperBox is tracked; it follows bit 2 of LastRunRecordEnable and requires a
            // CogCaliperTool.
            IncludedItems[CogCaliperResultGraphicConstants.CaliperBox].Enabled = ((int)caliper.LastRunRecordEnable & 2) > 0;
        }

        public override Dictionary<CogCaliperResultGraphicConstants, EnumItem<CogCaliperResultGraphicConstants>> IncludedItems { get; set; } = new Dictionary<CogCaliperResultGraphicConstants, EnumItem<CogCaliperResultGraphicConstants>>
        {
            { CogCaliperResultGraphicConstants.CaliperBox, new EnumItem<CogCaliperResultGraphicConstants>(CogCaliperResultGraphicConstants.CaliperBox, false) },
        };
    }

    public class PMAlignGraphic : CogToolResultGraphic<CogPMAlignResultGraphicConstants>
    {
        public override List<ICogGraphic> GetGraphics(CogToolBase tool)
        {
            var pmTool = tool as CogPMAlignTool;
            List<ICogGraphic> graphics = new List<ICogGraphic>();
            // An empty list is returned for a non-PMAlign tool or a tool with no input image or no
            // results.
            if (pmTool == null || pmTool.InputImage == null || pmTool.Results == null)
            {
                return graphics;
            }
            int flag = TotalFlag;
            if (TotalFlag != 0)
            {
                // One graphic is made per found pattern result, all drawn with the same combined
                // flag.
                foreach (CogPMAlignResult result in pmTool.Results)
                {
                    graphics.Add(result.CreateResultGraphics((CogPMAlignResultGraphicConstants)flag));
                }
            }
            return graphics;
        }

        public override void UpdateFromTool(CogToolBase tool)
        {
            var pmTool = tool as CogPMAlignTool;
            // Four options, each set from one bit of LastRunRecordEnable (2, 128, 64 and 256). The
            // tool must be a CogPMAlignTool.
            IncludedItems[CogPMAlignResultGraphicConstants.FeatureBounds].Enabled = ((int)pmTool.LastRunRecordEnable & 2) > 0;
            IncludedItems[CogPMAlignResultGraphicConstants.IntermediateFeatureOrigin].Enabled = ((int)pmTool.LastRunRecordEnable & 128) > 0;
            IncludedItems[CogPMAlignResultGraphicConstants.FeatureOriginAdorn].Enabled = ((int)pmTool.LastRunRecordEnable & 64) > 0;
            IncludedItems[CogPMAlignResultGraphicConstants.FeatureEdgelets].Enabled = ((int)pmTool.LastRunRecordEnable & 256) > 0;
        }

        public override Dictionary<CogPMAlignResultGraphicConstants, EnumItem<CogPMAlignResultGraphicConstants>> IncludedItems { get; set; } = new Dictionary<CogPMAlignResultGraphicConstants, EnumItem<CogPMAlignResultGraphicConstants>>
        {
            { CogPMAlignResultGraphicConstants.FeatureBounds, new EnumItem<CogPMAlignResultGraphicConstants>(CogPMAlignResultGraphicConstants.FeatureBounds, false) },
            { CogPMAlignResultGraphicConstants.IntermediateFeatureOrigin, new EnumItem<CogPMAlignResultGraphicConstants>(CogPMAlignResultGraphicConstants.IntermediateFeatureOrigin, false) },
            { CogPMAlignResultGraphicConstants.FeatureOriginAdorn, new EnumItem<CogPMAlignResultGraphicConstants>(CogPMAlignResultGraphicConstants.FeatureOriginAdorn, false) },
            { CogPMAlignResultGraphicConstants.FeatureEdgelets, new EnumItem<CogPMAlignResultGraphicConstants>(CogPMAlignResultGraphicConstants.FeatureEdgelets, false) },
        };
    }

    public class FixtureGraphic : CogToolResultGraphic<CogFixtureLastRunRecordDiagConstants>
    {
        /// <summary>
        /// Unlike the other graphics, this one draws coordinate axes itself rather than asking tool
        /// results for graphics.
        /// </summary>
        public override List<ICogGraphic> GetGraphics(CogToolBase tool)
        {
            var fixtureTool = tool as CogFixtureTool;
            List<ICogGraphic> graphics = new List<ICogGraphic>();
            // Only a non-fixture tool returns at once; each axis set below also needs its own
            // image to be present.
            if (fixtureTool == null)
            {
                return graphics;
            }
            int flag = TotalFlag;
            // Bit 0x10 of the flag adds magenta, square-ended axes 55 long in the input image's
            // selected space.
            if ((flag & 0x10) > 0 && fixtureTool.InputImage != null)
            {
                var iOCoord = new CogCoordinateAxes()
                {
                    SelectedSpaceName = fixtureTool.InputImage?.SelectedSpaceName,
                    Color = CogColorConstants.Magenta,
                    DisplayedXAxisLength = 55,
                    XAxisEndPointAdornment = CogCoordinateAxesEndPointAdornmentConstants.Square,
                    YAxisEndPointAdornment = CogCoordinateAxesEndPointAdornmentConstants.Square,
                };
                iOCoord.XAxisLabel.Color = CogColorConstants.Magenta;
                iOCoord.YAxisLabel.Color = CogColorConstants.Magenta;
                graphics.Add(iOCoord);
            }
            // Bit 0x20 adds green, triangle-ended axes 30 long in the output image's selected
            // space, so both sets can be drawn together.
            if ((flag & 0x20) > 0 && fixtureTool.OutputImage != null)
            {
                var oCoord = new CogCoordinateAxes()
                {
                    SelectedSpaceName = fixtureTool.OutputImage?.SelectedSpaceName,
                    Color = CogColorConstants.Green,
                    DisplayedXAxisLength = 30,
                    XAxisEndPointAdornment = CogCoordinateAxesEndPointAdornmentConstants.Triangle,
                    YAxisEndPointAdornment = CogCoordinateAxesEndPointAdornmentConstants.Triangle,
                };
                oCoord.XAxisLabel.Color = CogColorConstants.Green;
                oCoord.YAxisLabel.Color = CogColorConstants.Green;
                graphics.Add(oCoord);
            }
            return graphics;
        }

        public override void UpdateFromTool(CogToolBase tool)
        {
            var fixture = tool as CogFixtureTool;
            // Reads LastRunRecordDiagEnable rather than LastRunRecordEnable, testing bits 0x10 and
            // 32 for the two transform options. The tool must be a CogFixtureTool.
            IncludedItems[CogFixtureLastRunRecordDiagConstants.TransformIO].Enabled = ((int)fixture.LastRunRecordDiagEnable & 0x10) > 0;
            IncludedItems[CogFixtureLastRunRecordDiagConstants.TransformOO].Enabled = ((int)fixture.LastRunRecordDiagEnable & 32) > 0;
        }

        /// <summary>
        /// Both options start disabled, so this graphic draws nothing until one is enabled.
        /// </summary>
        public override Dictionary<CogFixtureLastRunRecordDiagConstants, EnumItem<CogFixtureLastRunRecordDiagConstants>> IncludedItems { get; set; } = new Dictionary<CogFixtureLastRunRecordDiagConstants, EnumItem<CogFixtureLastRunRecordDiagConstants>>
        {
            { CogFixtureLastRunRecordDiagConstants.TransformIO, new EnumItem<CogFixtureLastRunRecordDiagConstants>(CogFixtureLastRunRecordDiagConstants.TransformIO, false) },
            { CogFixtureLastRunRecordDiagConstants.TransformOO, new EnumItem<CogFixtureLastRunRecordDiagConstants>(CogFixtureLastRunRecordDiagConstants.TransformOO, false) },
        };
    }
}
