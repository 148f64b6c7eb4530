using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.Geometry
{
	/// <summary>
	/// Base for 2D shapes. Clone, Serialize and Deserialize handle the shared properties and pass
	/// the shape-specific fields to the Do* overrides.
	/// </summary>
	public abstract class VPGeometry
	{
		public const string SegVPGeometry = "VPGeometry";
		private const string SegID = "ID";
		private const string SegIsSelected = "IsSelected";
		private const string SegColor = "Color";
		private const string SegSelectedColor = "SelectedColor";
		private const string SegFillColor = "FillColor";
		private const string SegSpaceName = "SpaceName";
		private const string SegTypeName = "TypeName";
		private const string SegAssemblyName = "AssemblyName";
		private const string SegThickness = "Thickness";
		private const string SegEnableEditROI = "EnableEditROI";

		protected VPGeometry()
		{
		}

		/// <summary>
		/// Define a clone method that child class need to override.
		/// VPGeometry.Clone will call this method.
		/// </summary>
		/// <returns></returns>
		protected abstract VPGeometry DoClone();

		/// <summary>
		/// Define a serialize method that child class need to override.
		/// VPGeometry.Serialize will call this method.
		/// </summary>
		/// <param name="xml"></param>
		protected abstract void DoSerialize(ref XElement xml);

		/// <summary>
		/// Define a deserialize method that child class need to override.
		/// VPGeometry.Deserialize will call this method.
		/// </summary>
		/// <param name="xml"></param>
		protected abstract void DoDeserialize(XElement xml);

		public abstract void FitToRect(VPRect rect, VPTransform transformFormPixel);

		public abstract VPRect GetBoundingBox();

		public abstract VPGeometry TransformAffine(VPTransform transform);

		public abstract bool CheckIsValid();

		/// <summary>
		/// A new Guid is assigned on construction; Clone does not copy ID, so a clone gets a fresh
		/// identity.
		/// </summary>
		public Guid ID { get; set; } = Guid.NewGuid();

		public event EventHandler<EventArgs> GeometryChanged;

		public bool IsSelected { get; set; } 
		public string Color { get; set; } = "#ff00ff00";
		public string SelectedColor { get; set; } = "#ff0073FF";
		public string FillColor { get; set; } = "#00ffffff";

		/// <summary>
		/// Each instance of Geometry will have its specified coordinate space,
		/// and each space mined by this name would maintain a transform to Pixel,
		/// so that we can transform between spaces.
		/// By default, each geometry belongs to the Root space.
		/// </summary>
		public string SpaceName { get; set; } = "Root";

		public bool EnableEditROI { get; set; } = true;

		public double Thickness { get; set; } = 1.0;

		private string _tip = string.Empty;
		public virtual string Tip
		{
			get
			{
				return _tip;
			}
			set
			{
				_tip = value;
			}
		}

		/// <summary>
		/// Base class will serialize its dirived type name and assembly.
		/// It is the child class responsible to implement its specific serialize,
		/// base class will call <see cref="DoSerialize(ref XElement)"/> in this method.
		/// </summary>
		/// <returns></returns>
		public XElement Serialize()
		{
			XElement xml = new XElement(SegVPGeometry);
			xml.SetAttributeValue(SegID, ID);
			xml.SetAttributeValue(SegIsSelected, IsSelected);
			xml.SetAttributeValue(SegColor, Color);
			xml.SetAttributeValue(SegSelectedColor, SelectedColor);
			xml.SetAttributeValue(SegFillColor, FillColor);
			xml.SetAttributeValue(SegSpaceName, SpaceName);
			xml.SetAttributeValue(SegThickness, Thickness);
			xml.SetAttributeValue(SegEnableEditROI, EnableEditROI);
			// Type and assembly names are stored so that CreateInstance can rebuild the concrete
			// subclass.
			xml.SetAttributeValue(SegTypeName, this.GetType().FullName);
			xml.SetAttributeValue(SegAssemblyName, this.GetType().Assembly.GetName().Name);
			DoSerialize(ref xml);

			return xml;
		}

		/// <summary>
		/// Base class will deserialize its basic property, and call DoDeserialize to handle child class specific deserialize.
		/// </summary>
		/// <param name="xml"></param>
		public void Deserialize(XElement xml)
		{
			// ID and IsSelected are required; if either attribute is missing, Attribute returns
			// null and reading Value throws. The other attributes fall back to defaults.
			this.ID = new Guid(xml.Attribute(SegID).Value);
			this.IsSelected = Convert.ToBoolean(xml.Attribute(SegIsSelected).Value);
			this.Color = XmlHelper.GetAttributeValue(xml, SegColor, "#ff00ff00");
			// These fallbacks do not match the property initialisers: SelectedColor's colour
			// string differs and SpaceName becomes "Pixel" rather than "Root".
			this.SelectedColor = XmlHelper.GetAttributeValue(xml, SegSelectedColor, "#ff0000ff");
			this.FillColor = XmlHelper.GetAttributeValue(xml, SegFillColor, "#00ffffff");
			this.SpaceName = XmlHelper.GetAttributeValue(xml, SegSpaceName, "Pixel");
			this.Thickness = XmlHelper.GetAttributeValue(xml, SegThickness, 1.0);
			this.EnableEditROI = XmlHelper.GetAttributeValue(xml, SegEnableEditROI, true);
			DoDeserialize(xml);
		}

		/// <summary>
		/// Base class Clone Basic Parameter, and call DoClone to handle child class.
		/// </summary>
		/// <returns></returns>
		public VPGeometry Clone()
		{
			// DoClone runs first so that the shared properties are copied onto the new instance
			// afterwards.
			var cloneGeometry = this.DoClone();
			CloneBasicProperties(cloneGeometry);
			return cloneGeometry;
		}

		/// <summary>
		/// Copy all basic properties to target object.
		/// </summary>
		/// <param name="geometry"></param>
		protected void CloneBasicProperties(VPGeometry geometry)
		{
			geometry.IsSelected = this.IsSelected;
			geometry.EnableEditROI = this.EnableEditROI;

			geometry.Color = this.Color;
			geometry.FillColor = this.FillColor;
			geometry.SelectedColor = this.SelectedColor;
			geometry.SpaceName = this.SpaceName;
			geometry.Thickness = this.Thickness;
			geometry.Tip = this._tip;
		}

		public void NotifyGeometryChanged()
		{
			GeometryChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Create VPGeometry Instance by xml content.
		/// </summary>
		/// <param name="xml"></param>
		/// <returns></returns>
		public static VPGeometry CreateInstance(XElement xml)
		{
			string typeName = XmlHelper.GetAttributeValue<string>(xml, SegTypeName, null);
			string assemblyName = XmlHelper.GetAttributeValue<string>(xml, SegAssemblyName, null);

			// Only assemblies already loaded in the AppDomain are searched; nothing is loaded
			// here. If none matches, the result is null.
			var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName);

			if (assembly == null)
				return null;

			// Get the VPGeometry type from the assembly
			var type = assembly.GetType(typeName);

			if (type != null)
			{
				// The type needs a public parameterless constructor. It is cast to VPGeometry, so
				// a type of any other kind throws.
				VPGeometry geometry = (VPGeometry)Activator.CreateInstance(type);
				geometry.Deserialize(xml);
				return geometry;
			}

			return null;
		}
	}
}
