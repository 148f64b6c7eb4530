using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.Geometry
{
	/// <summary>
	/// The 3D counterpart of VPGeometry, with the same shared properties, XML layout and clone
	/// flow, but no transform, fit or bounds members. Its root element is named "VPGeometry3D".
	/// </summary>
	public abstract class VPGeometry3D
	{
		public const string SegVPGeometry = "VPGeometry3D";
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

		protected VPGeometry3D()
		{
		}

		/// <summary>
		/// Define a clone method that child class need to override.
		/// VPGeometry.Clone will call this method.
		/// </summary>
		/// <returns></returns>
		protected abstract VPGeometry3D DoClone();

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

		/// <summary>
		/// Each instance gets a new Guid, which Clone does not copy.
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
			// The full type name and the short assembly name are written so that CreateInstance
			// can find the subclass again.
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
			// ID and IsSelected must be present or deserialisation throws; the remaining
			// attributes use defaults.
			this.ID = new Guid(xml.Attribute(SegID).Value);
			this.IsSelected = Convert.ToBoolean(xml.Attribute(SegIsSelected).Value);
			this.Color = XmlHelper.GetAttributeValue(xml, SegColor, "#ff00ff00");
			// The default SelectedColor and SpaceName used on load differ from the property
			// initialisers.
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
		public VPGeometry3D Clone()
		{
			// Shared properties are copied after DoClone, overriding anything the subclass set.
			var cloneGeometry = this.DoClone();
			CloneBasicProperties(cloneGeometry);
			return cloneGeometry;
		}

		/// <summary>
		/// Copy all basic properties to target object.
		/// </summary>
		/// <param name="geometry"></param>
		protected void CloneBasicProperties(VPGeometry3D geometry)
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
		public static VPGeometry3D CreateInstance(XElement xml)
		{
			string typeName = XmlHelper.GetAttributeValue<string>(xml, SegTypeName, null);
			string assemblyName = XmlHelper.GetAttributeValue<string>(xml, SegAssemblyName, null);

			// The assembly is matched by short name among those already loaded; an unknown
			// assembly or type returns null.
			var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName);

			if (assembly == null)
				return null;

			// Get the VPGeometry type from the assembly
			var type = assembly.GetType(typeName);

			if (type != null)
			{
				// Activator needs a public parameterless constructor on the stored type.
				VPGeometry3D geometry = (VPGeometry3D)Activator.CreateInstance(type);
				geometry.Deserialize(xml);
				return geometry;
			}

			return null;
		}
	}
}
