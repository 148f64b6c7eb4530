/*
 * Holds the inputs of the Z-map to image step as reference items: the 3D data, the output width
 * and height, the X, Y and Z scales, and the Z offset, plus the converter type. The constructor
 * builds every item and sets defaults. DoDeserialize rebuilds all of them from saved XML, and
 * DoSerialize writes them back under matching child names. OnGetValidateRefItems adds all seven
 * items to the base validation list, each paired with a key string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    public class AtomZmapToImageSetting : AtomInputSettingBase
	{
		private const string SegData = "Data";
		private const string SegWidth = "Width";
		private const string SegHeight = "Height";
		private const string SegXScale = "XScale";
		private const string SegYScale = "YScale";
        private const string SegZScale = "ZScale";
        private const string SegOffset = "Offset";

		private const string SegConvertType = "ConvertType";

		/// <summary>
		/// The float and double types passed when building the scale and offset items; each item
		/// gets its own copy through ToList.
		/// </summary>
		private static List<System.Type> _types=new List<System.Type>() { typeof(float), typeof(double) };

		/// <summary>
		///  输入Data
		/// </summary>
		public RefItem<IImage3DData> Data { get; private set; }
        /// <summary>
		/// 输出图像宽度
		/// </summary>
		public RefItem<int> Width { get; private set; }
		/// <summary>
		/// 输出图像高度
		/// </summary>
		public RefItem<int> Height { get; private set; }

		/// <summary>
		/// 输出图像X轴比例。可以是负，此时镜像翻转
		/// </summary>
		public RefItem<double> XScale { get; private set; }
		
		/// <summary>
		/// 输出图像Y轴比例。可以是负，此时镜像翻转
		/// </summary>
		public RefItem<double> YScale { get; private set; }

		/// <summary>
		/// 输出图像Z轴比例。可以是负，此时镜像翻转
		/// </summary>
		public RefItem<double> ZScale { get; private set; }


		/// <summary>
		/// Z值的偏移量。比如有时候server返回的z值，0x8000代表0才会用到这个参数。
		/// </summary>
		public RefItem<double> Offset { get; private set; }

		/// <summary>
		/// Internal setter; AtomZmapToImage.SetConvertType changes it, but only to a registered
		/// type, and updates the output item's type at the same time.
		/// </summary>
		public ZmapToImageConvertType ConvertType { get; internal set; }

		public AtomZmapToImageSetting()
		{
			
			Data = CreateRefItem<IImage3DData>();

			Width = CreateRefItem<int>();
			Height = CreateRefItem<int>();

			XScale = CreateRefItem<double>(_types.ToList());
			YScale = CreateRefItem<double>(_types.ToList());
			ZScale = CreateRefItem<double>(_types.ToList());
			Offset = CreateRefItem<double>(_types.ToList());

			// Only Data starts in reference mode; the numeric items start with the custom values
			// set in ResetDefault.
			Data.IsReferenceMode = true;

			ResetDefault();

		}

		private void ResetDefault()
		{
			Width.CustomValue = 0;
			Height.CustomValue = 0;
			XScale.CustomValue = 1.0;
			YScale.CustomValue = 1.0;
            ZScale.CustomValue = 1.0;
            Offset.CustomValue = 0.0;
		}


		protected override void DoDeserialize(XElement ele)
        {
			// A missing ConvertType attribute loads as Bitmap, the type whose converter the static
			// constructor of AtomZmapToImage registers.
			ConvertType = XmlHelper.GetAttributeValue(ele, SegConvertType, ZmapToImageConvertType.Bitmap);

			// Each item is replaced by one built from its saved child element, so the constructor
			// defaults do not survive loading; a missing child element makes the chained Element
			// call throw.
			Data = CreateRefItem(ele.Element(SegData).Element("RefItem")) as RefItem<IImage3DData>;

			Width = CreateRefItem(ele.Element(SegWidth).Element("RefItem")) as RefItem<int>;
			Height = CreateRefItem(ele.Element(SegHeight).Element("RefItem")) as RefItem<int>;

			XScale = CreateRefItem(ele.Element(SegXScale).Element("RefItem"), _types.ToList()) as RefItem<double>;
			YScale = CreateRefItem(ele.Element(SegYScale).Element("RefItem"), _types.ToList()) as RefItem<double>;
            ZScale = CreateRefItem(ele.Element(SegZScale).Element("RefItem"), _types.ToList()) as RefItem<double>;
            Offset = CreateRefItem(ele.Element(SegOffset).Element("RefItem"), _types.ToList()) as RefItem<double>;
        }

        protected override XElement DoSerialize()
        {
            XElement ele = new XElement(SegSetting);
			// ConvertType is stored as an attribute and the items as child elements, named by the
			// same constants that DoDeserialize reads.
			ele.SetAttributeValue(SegConvertType, ConvertType);

			ele.Add(new XElement(SegData, Data.Serialize()));

			ele.Add(new XElement(SegWidth, Width.Serialize()));
			ele.Add(new XElement(SegHeight, Height.Serialize()));
			
			ele.Add(new XElement(SegXScale, XScale.Serialize()));
			ele.Add(new XElement(SegYScale, YScale.Serialize()));
            ele.Add(new XElement(SegZScale, ZScale.Serialize()));
            ele.Add(new XElement(SegOffset, Offset.Serialize()));
            return ele;
        }

        protected override List<KeyValuePair<RefItemBase, string>> OnGetValidateRefItems()
        {
			// Appends to the list built by the base class and returns that same list.
			var list=base.OnGetValidateRefItems();

			list.Add(new KeyValuePair<RefItemBase, string>(Data, "Atom.ZmapToImage.Data"));
			list.Add(new KeyValuePair<RefItemBase, string>(Width, "Atom.ZmapToImage.Width"));
			list.Add(new KeyValuePair<RefItemBase, string>(Height, "Atom.ZmapToImage.Height"));

            list.Add(new KeyValuePair<RefItemBase, string>(XScale, "Atom.ZmapToImage.XScale"));
			list.Add(new KeyValuePair<RefItemBase, string>(YScale, "Atom.ZmapToImage.YScale"));
			list.Add(new KeyValuePair<RefItemBase, string>(ZScale, "Atom.ZmapToImage.ZScale"));
			list.Add(new KeyValuePair<RefItemBase, string>(Offset, "Atom.ZmapToImage.Offset"));


			return list;
		}

    }
}
