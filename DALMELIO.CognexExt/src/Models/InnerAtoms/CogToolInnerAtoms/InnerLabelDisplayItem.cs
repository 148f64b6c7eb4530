/*
 * Keeps one text label for an image display: its position, style and the source of its text. It
 * serializes these to XML and keeps a Cognex label graphic in step with them. Text and Color are
 * computed anew on each read: depending on Mode, they come from the first atom of the result step,
 * from an inspect-step atom matched by SourceId, or from the referenced Content.
 * UpdateCogInteractiveGraphic copies the current values onto the interactive label. Dragging that
 * label writes X and Y back, and selecting it raises Selected. Dispose detaches that handler.
 */
using Cognex.VisionPro;
using System;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    /// <summary>
    /// Serialize and Deserialize are symmetric except for the Text attribute, which is written out
    /// but never read back because it is always recomputed.
    /// </summary>
    public class InnerLabelDisplayItem : ISerialize, IDisposable
    {
        public const string SegLabelDisplayItem = "LabelDisplayItem";
        public const string SegDefaultTitle = "Label";

        private const string SegX = "X";
        private const string SegY = "Y";
        private const string SegSourceId = "SourceId";
        private const string SegForceRedWhenNG = "ForceRedWhenNG";
        private const string SegMode = "Mode";
        private const string SegVisible = "Visible";
        private const string SegIsBold = "IsBold";
        private const string SegFontSize = "FontSize";
        private const string SegCustomColor = "CustomColor";
        private const string SegText = "Text";
        private const string SegTitle = "Title";
        private const string SegContent = "Content";
        private const string SegAlignment = "Alignment";
        private const string SegId = "Id";

        /// <summary>
        /// These are single-bit masks (2^33, 2^34 and 2^7) tested against the label's changed-event
        /// StateFlags.
        /// </summary>
        private const long SfXModified = 8589934592L;
        private const long SfYModified = 17179869184L;
        private const long SfSelected = 128L;

        IAtom _parentAtom;
        IInnerAtomStep _inspectStep;
        IInnerAtomStep _resultStep;
        public InnerLabelDisplayItem(IAtom parentAtom, IInnerAtomStep inspectStep, IInnerAtomStep resultStep)
        {
            _parentAtom = parentAtom;
            _inspectStep = inspectStep;
            _resultStep = resultStep;
            // Content is created through the parent atom's setting, so its reference is resolved
            // by that setting in the Custom branch of Text.
            Content = parentAtom.Setting.CreateRefItem(typeof(string)) as RefItem<string>;
            CogInteractiveLabel = new CogGraphicLabel()
            {
                Alignment = Cognex.VisionPro.CogGraphicLabelAlignmentConstants.TopLeft,
                SelectedSpaceName = "#",
                Interactive = true,
                SelectedColor = Cognex.VisionPro.CogColorConstants.Blue,
                GraphicDOFEnable = Cognex.VisionPro.CogGraphicLabelDOFConstants.All
            };
            // This subscription keeps X and Y in step with drags of the label; Dispose removes it.
            CogInteractiveLabel.Changed += CogInteractiveLabel_Changed;
        }

        /// <summary>
        /// 唯一标识 用于删除时使用
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 标签坐标X
        /// </summary>
        public double X { get; set; } = 20;
        /// <summary>
        /// 标签坐标Y
        /// </summary>
        public double Y { get; set; }
        /// <summary>
        /// 来源于AtomId 展示流程中的Atom
        /// </summary>
        public string SourceId { get; set; }
        /// <summary>
        /// NG时强制红色展示
        /// </summary>
        public bool ForceRedWhenNG { get; set; }

        /// <summary>
        /// 标签展示类型
        /// </summary>
        public LabelDisplayMode Mode { get; set; } = LabelDisplayMode.Custom;
        /// <summary>
        /// 是否可见
        /// </summary>
        public bool Visible { get; set; } = true;
        /// <summary>
        /// 是否加粗
        /// </summary>
        public bool IsBold { get; set; }
        /// <summary>
        /// 字号大小
        /// </summary>
        public double FontSize { get; set; } = 12;
        /// <summary>
        /// 自定义颜色
        /// </summary>
        public string CustomColor { get; set; } = "#ff00ff00";

        /// <summary>
        /// 展示颜色
        /// </summary>
        public CogColorConstants Color                 //Color 枚举类型 文本颜色
        {
            get
            {
                // In the OKNG modes, red is used only when ForceRedWhenNG is set and the first
                // atom of the result step is a glue result whose OKNG output is false. A missing
                // atom or a null output falls back to CustomColor.
                if (Mode == LabelDisplayMode.OKNG || Mode == LabelDisplayMode.OKNGString)
                {
                    if (ForceRedWhenNG)
                    {
                        var innerAtomGlueResult = _resultStep?.InnerAtomsList.FirstOrDefault() as InnerAtom_GlueResultBase;
                        if (innerAtomGlueResult != null)
                        {
                            var okng = innerAtomGlueResult.OutputItems.GetValueByName("OKNG");
                            if (okng != null)
                            {
                                if (!(bool)okng)
                                {
                                    // Red is given as ARGB text and goes through the same
                                    // conversion as CustomColor: "#ffff0000" becomes "0000ff",
                                    // which is 255.
                                    return (CogColorConstants)ARGBToBGR("#ffff0000");
                                }
                            }
                            else
                            {
                                return (CogColorConstants)ARGBToBGR(CustomColor);
                            }
                        }
                        else
                        {
                            return (CogColorConstants)ARGBToBGR(CustomColor);
                        }
                    }
                }
                else
                {
                    if (ForceRedWhenNG)
                    {
                        // In the other modes the atom is found in the inspect step by SourceId,
                        // and its Result output decides red. If no atom matches, result is null
                        // and CustomColor is used.
                        var innerAtom = _inspectStep?.InnerAtomsList.FirstOrDefault(x => x.Id == SourceId);
                        var innerAtomGlueResult = innerAtom as InnerAtomGlueBase;
                        var result = innerAtomGlueResult?.OutputItems.GetValueByName("Result");
                        if (result != null)
                        {
                            if (!(bool)result)
                            {
                                return (CogColorConstants)ARGBToBGR("#ffff0000");
                            }
                        }
                        else
                        {
                            return (CogColorConstants)ARGBToBGR(CustomColor);
                        }
                    }
                }
                // This is reached for true results and for every case where ForceRedWhenNG is off.
                return (CogColorConstants)ARGBToBGR(CustomColor);
            }
        }


        /// <summary>
        /// 展示文本
        /// </summary>
        public string Text
        {
            get
            {
                var innerAtomGlueResult = _resultStep?.InnerAtomsList.FirstOrDefault() as InnerAtom_GlueResultBase;
                // The XY, R, OKNG and OKNGString modes read outputs of the result step's first
                // atom, so without a glue result there is nothing to show.
                if (innerAtomGlueResult == null && (Mode == LabelDisplayMode.XY || Mode == LabelDisplayMode.R || Mode == LabelDisplayMode.OKNG || Mode == LabelDisplayMode.OKNGString))
                {
                    // With no result atom, the result-based modes show only the title and an
                    // empty value.
                    return $"{Title}: {""}";
                }
                if (Mode == LabelDisplayMode.XY)
                {
                    var result = innerAtomGlueResult.OutputItems.GetValueByName("XY");
                    if (result == null)
                    {
                        return $"{Title}: {""}";
                    }
                    // XY and R are unboxed directly, so the outputs must hold a Point and a
                    // double. Example: the point (1.5, 2) shows as "Label: 1.500,2.000".
                    var point = (Point)result;
                    return $"{Title}: {point.X:F3},{point.Y:F3}";
                }
                else if (Mode == LabelDisplayMode.R)
                {
                    var result = innerAtomGlueResult.OutputItems.GetValueByName("R");
                    if (result == null)
                    {
                        return $"{Title}: {""}";
                    }
                    return $"{Title}: {(double)result:F3}";
                }
                else if (Mode == LabelDisplayMode.OKNG)
                {
                    var result = innerAtomGlueResult.OutputItems.GetValueByName("OKNG");
                    if (result == null)
                    {
                        return $"{Title}: {""}";
                    }
                    var okngStr = (bool)result ? "OK" : "NG";
                    return $"{Title}: {okngStr}";
                }
                else if (Mode == LabelDisplayMode.OKNGString)
                {
                    var result = innerAtomGlueResult.OutputItems.GetValueByName("OKNGString") as string;
                    if (string.IsNullOrWhiteSpace(result))
                    {
                        // A blank or non-string OKNGString output shows as "NULL" rather than as
                        // an empty value.
                        return $"{Title}: NULL";
                    }
                    return $"{Title}: {result}";
                }
                else if (Mode == LabelDisplayMode.Inspect)
                {
                    var innerAtom = _inspectStep?.InnerAtomsList.FirstOrDefault(x => x.Id == SourceId);
                    var innerAtomGlueResult1 = innerAtom as InnerAtomGlueBase;
                    var result = innerAtomGlueResult1?.OutputItems.GetValueByName("Result");
                    if (result != null)
                    {
                        var okngStr = (bool)result ? "OK" : "NG";
                    }
                    // In Inspect mode the label shows the source atom's OKNGString output. If no
                    // atom matches SourceId, the text after the title is empty.
                    var okngStr2 = innerAtomGlueResult1?.OutputItems.GetValueByName("OKNGString");
                    return $"{Title}: {okngStr2}";
                }
                else
                {
                    // Custom, the default mode, shows the string resolved from the Content
                    // reference.
                    var result = _parentAtom.Setting.GetReferencedData<string>(Content)?.ToString();
                    return $"{Title}: {result}";
                }
            }
        }


        /// <summary>
        /// 当展示类型为自定义时 引用内容
        /// </summary>
        public RefItem<string> Content { get; set; }
        /// <summary>
        /// x，y中心点坐标为【0，0】，元素摆放方式
        /// </summary>
        public Cognex.VisionPro.CogGraphicLabelAlignmentConstants Alignment { get; set; }

        /// <summary>
        /// 是否可以由展示页面删除
        /// </summary>
        public bool AllowRemove    // 定义一个布尔类型的属性，表示是否允许删除
        {
            get
            {
                // Only Custom labels may be removed; the result-based labels are not removable.
                return Mode == LabelDisplayMode.Custom;
            }
        }

        public CogGraphicLabel CogInteractiveLabel { get; }

        /// <summary>
        /// 展示标注的说明
        /// </summary>
        public string Tip
        {
            get
            {
                if (Mode == LabelDisplayMode.XY || Mode == LabelDisplayMode.OKNG || Mode == LabelDisplayMode.OKNGString)
                {
                    // This branch gives the enum name for XY, OKNG and OKNGString. R falls to
                    // "Custom".
                    return Mode.ToString();
                }
                else if (Mode == LabelDisplayMode.Inspect)
                {
                    // Unlike Text and Color, this uses _inspectStep without a null check.
                    var innerAtom = _inspectStep.InnerAtomsList.FirstOrDefault(x => x.Id == SourceId);
                    return innerAtom?.DisplayName;
                }
                else
                {
                    return "Custom";
                }
            }
        }


        /// <summary>
        /// 标签标题
        /// </summary>
        public string Title { get; set; } = SegDefaultTitle;


        /// <summary>
        /// 事件选中事件
        /// </summary>
        public event EventHandler Selected;

        public XElement Serialize()
        {
            XElement eleItem = new XElement(SegLabelDisplayItem);
            eleItem.SetAttributeValue(SegId, Id);
            eleItem.SetAttributeValue(SegX, X);
            eleItem.SetAttributeValue(SegY, Y);
            eleItem.SetAttributeValue(SegSourceId, SourceId);
            eleItem.SetAttributeValue(SegForceRedWhenNG, ForceRedWhenNG);
            eleItem.SetAttributeValue(SegMode, Mode);
            eleItem.SetAttributeValue(SegVisible, Visible);
            eleItem.SetAttributeValue(SegIsBold, IsBold);
            eleItem.SetAttributeValue(SegFontSize, FontSize);
            eleItem.SetAttributeValue(SegCustomColor, CustomColor);
            eleItem.SetAttributeValue(SegText, Text);
            eleItem.SetAttributeValue(SegTitle, Title);
            // Content is nested as a child element rather than an attribute. Deserialize reads it
            // back from its RefItem child.
            eleItem.Add(new XElement(SegContent, Content.Serialize()));
            eleItem.SetAttributeValue(SegAlignment, Alignment);
            return eleItem;
        }

        public void Deserialize(XElement ele)
        {
            // Missing attributes fall back to values that differ from the property initializers:
            // Visible false, FontSize 0, Mode XY, and CustomColor and Title null.
            Id = XmlHelper.GetAttributeValue(ele, SegId, 0);
            SourceId = XmlHelper.GetAttributeValue(ele, SegSourceId, null as string);
            X = XmlHelper.GetAttributeValue(ele, SegX, 0.0);
            Y = XmlHelper.GetAttributeValue(ele, SegY, 0.0);
            ForceRedWhenNG = XmlHelper.GetAttributeValue(ele, SegForceRedWhenNG, false);
            Mode = XmlHelper.GetAttributeValue(ele, SegMode, LabelDisplayMode.XY);
            Visible = XmlHelper.GetAttributeValue(ele, SegVisible, false);
            IsBold = XmlHelper.GetAttributeValue(ele, SegIsBold, false);
            FontSize = XmlHelper.GetAttributeValue(ele, SegFontSize, 0.0);
            CustomColor = XmlHelper.GetAttributeValue(ele, SegCustomColor, null as string);
            Title = XmlHelper.GetAttributeValue(ele, SegTitle, null as string);
            // This expects a Content child that holds a RefItem element. Content is recreated
            // through the parent atom's setting, as in the constructor.
            Content = _parentAtom.Setting.CreateRefItem(ele.Element(SegContent).Element("RefItem")) as RefItem<string>;
            Alignment = XmlHelper.GetAttributeValue(ele, SegAlignment, Cognex.VisionPro.CogGraphicLabelAlignmentConstants.TopLeft);
            // The label graphic is refreshed at once, so it matches the loaded values before it is
            // first shown.
            UpdateCogInteractiveGraphic();
        }

        public void UpdateCogInteractiveGraphic()
        {
            // Text and Color are evaluated here, so the label shows the outputs as they are at the
            // moment of the call.
            CogInteractiveLabel.SetXYText(X, Y, Text);
            CogInteractiveLabel.Color = Color;
            CogInteractiveLabel.Alignment = Alignment;
            CogInteractiveLabel.Visible = Visible;
            var fontStyle = IsBold ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular;
            // A new Arial font is built on every refresh at FontSize points. FontSize 0, the
            // deserialize default, is not a valid size for System.Drawing.Font.
            CogInteractiveLabel.Font = new System.Drawing.Font(new System.Drawing.FontFamily("Arial"), (float)FontSize, fontStyle);
        }


        /// <summary>
        /// Refreshes the shared interactive label and returns it. Every caller gets the same
        /// instance, which is wired to the Changed handler.
        /// </summary>
        public CogGraphicLabel GetInteractiveGraphic()
        {
            UpdateCogInteractiveGraphic();
            return CogInteractiveLabel;
        }

        /// <summary>
        /// Builds a new non-interactive label on each call, with the current values. Dragging it
        /// does not change X or Y.
        /// </summary>
        public CogGraphicLabel GetStaticGraphic()
        {
            var cogLabel = new CogGraphicLabel()
            {
                SelectedSpaceName = "#",
                Interactive = false,
                Color = Color,
                Alignment = Alignment,
                Visible = Visible
            };
            var fontStyle = IsBold ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular;
            cogLabel.Font = new System.Drawing.Font(new System.Drawing.FontFamily("Arial"), (float)FontSize, fontStyle);
            cogLabel.SetXYText(X, Y, Text);
            return cogLabel;
        }

        #region help methods
        private ulong ARGBToBGR(string argb)
        {
            // Expects "#AARRGGBB" and swaps the bytes into BGR order, dropping alpha. Example: the
            // default "#ff00ff00" becomes "00ff00", which is 65280. A shorter string throws in
            // Substring, and a null one throws when Substring is called on it.
            return Convert.ToUInt64(argb.Substring(7, 2) + argb.Substring(5, 2) + argb.Substring(3, 2), 16);
        }

        #endregion

        #region interactive graphic even method
        private void CogInteractiveLabel_Changed(object sender, Cognex.VisionPro.CogChangedEventArgs e)
        {
            // After a drag, both coordinates are copied back from the label, even if only one of
            // them changed.
            if ((e.StateFlags & SfXModified) > 0 ||
                (e.StateFlags & SfYModified) > 0)
            {
                X = CogInteractiveLabel.X;
                Y = CogInteractiveLabel.Y;
            }
            if ((e.StateFlags & SfSelected) > 0)
            {
                // Selected is raised only when the label becomes selected, not when it is
                // deselected.
                if (CogInteractiveLabel.Selected)
                {
                    Selected?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        #endregion

        #region IDisposable Support
        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <param name="disposing">whether if run dispose</param>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaching the handler stops the label from updating this item once it is
                // disposed.
                CogInteractiveLabel.Changed -= CogInteractiveLabel_Changed;
            }
        }
        #endregion
    }
}
