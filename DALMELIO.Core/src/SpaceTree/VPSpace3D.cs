/*
 * Mirrors the space node model with VPTransform3D transforms. Each node holds an atom ID, a name,
 * a transform relative to its parent, and children tracked both in order and in maps keyed by name
 * and atom ID. The public AddChild overload inserts a new child or updates the one with the same
 * atom ID. The private overload indexes children built by Deserialize and Clone without checking
 * for conflicts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.SpaceTree
{
    class VPSpace3D
    {
        public const string SegSpace = "Space";
        public const string SegAtomID = "AtomID";
        public const string SegName = "Name";
        public const string SegTransform = "Transform";
        public const string SegChildren = "Children";

        /// <summary>
        /// These maps hold only direct children. AddChild keeps them aligned with _children,
        /// including moving the name key when a child is renamed.
        /// </summary>
        Dictionary<string, VPSpace3D> _nameToSpace = new Dictionary<string, VPSpace3D>();
        Dictionary<string, VPSpace3D> _atomIDToSpace = new Dictionary<string, VPSpace3D>();

        List<VPSpace3D> _children = new List<VPSpace3D>();

        internal VPSpace3D(string atomID, string name,VPTransform3D transform, VPSpace3D parent)
        {
            this.AtomID = atomID;
            this.Name = name;
            this.Transform = transform;
            this.Parent = parent;
        }

        internal string AtomID { get; private set; }
        internal string Name { get; private set; }
        internal VPTransform3D Transform { get; private set; }
        internal VPSpace3D Parent { get; private set; }
        internal IReadOnlyList<VPSpace3D> Children { get { return _children; } }

        public XElement Serialize()
        {
            XElement el = new XElement(SegSpace);
            el.SetAttributeValue(SegAtomID, this.AtomID);
            el.SetAttributeValue(SegName, this.Name);
            // Values use the invariant culture, so a 0.25 component is written "0.25" and cannot
            // clash with the comma that separates components.
            el.Add(new XElement(SegTransform, string.Join(",",this.Transform.ToArray().Select(v => v.ToString(CultureInfo.InvariantCulture)))));
            
            XElement children = new XElement(SegChildren);
            el.Add(children);
            foreach (VPSpace3D child in Children)
            {
                children.Add(child.Serialize());
            }

            return el;
        }

        /// <summary>
        /// Transform and Children elements must exist, since both are dereferenced directly. Absent
        /// attributes leave AtomID and Name empty. The transform text is split on commas and parsed
        /// with the invariant culture.
        /// </summary>
        public void Deserialize(XElement xml)
        {
            this.AtomID = xml.GetAttributeValue<string>(SegAtomID, string.Empty);
            this.Name = xml.GetAttributeValue<string>(SegName, string.Empty);
            this.Transform = new VPTransform3D();
            this.Transform.Parse(xml.Element(SegTransform).Value.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray());

            foreach (XElement child in xml.Element(SegChildren).Elements())
            {
                // The child must be loaded before it is indexed: AddChild keys the maps by the
                // child's name and atom ID, which are empty placeholders until Deserialize runs.
                VPSpace3D loaded = new VPSpace3D(string.Empty, string.Empty,VPTransform3D.Identity, this);
                loaded.Deserialize(child);
                AddChild(loaded);
            }
        }

        public void SetTransform(VPTransform3D transform)
        {
            this.Transform = transform;
        }

        internal void Update(string atomID, string name, VPTransform3D transform)
        {
            this.AtomID = atomID;
            this.Name = name;
            this.Transform = transform;
        }

        /// <summary>
        /// Recurses depth first. Every cloned child gets the new copy as its Parent before being
        /// indexed, while the top copy reuses this node's Parent without being listed under it.
        /// </summary>
        internal VPSpace3D Clone()
        {
            VPSpace3D result = new VPSpace3D(this.AtomID, this.Name, this.Transform,this.Parent);

            foreach (VPSpace3D child in Children)
            {
                VPSpace3D clonedChild = child.Clone();
                clonedChild.Parent = result;
                result.AddChild(clonedChild);
            }

            return result;
        }
        /// <summary>
        /// Appends and indexes without CheckCanAdd. A repeated name or atom ID leaves both nodes in
        /// the list and the later one in the maps.
        /// </summary>
        void AddChild(VPSpace3D space)
        {
            _children.Add(space);

            _nameToSpace[space.Name] = space;
            _atomIDToSpace[space.AtomID] = space;
        }
        /// <summary>
        /// A matching atom ID means update. Each case below starts from child {B1, "Left"}: (B1,
        /// "Right") renames it and rekeys the name map; (B2, "Left") throws because B1 owns that
        /// name; (B2, "Up") adds a new child.
        /// </summary>
        internal void AddChild(string atomID, string name,VPTransform3D transform)
        {
            if (!CheckCanAdd(atomID, name))
            {
                throw new System.Exception("Space name conflict: " + name);
            }
            VPSpace3D replace;
            if (_atomIDToSpace.TryGetValue(atomID, out replace))
            {
                string oldName = replace.Name;

                replace.Update(atomID, name,transform);

                if (oldName != name)
                {
                    _nameToSpace.Remove(oldName);
                    _nameToSpace[name] = replace;
                }
            }
            else
            {
                VPSpace3D newChild = new VPSpace3D(atomID, name,transform, this);
                this._children.Add(newChild);
                _atomIDToSpace[atomID] = newChild;
                _nameToSpace[name] = newChild;
            }
        }

        /// <summary>
        /// Rejects a name only when a different atom ID already owns it.
        /// </summary>
        private bool CheckCanAdd(string atomID, string name)
        {
            VPSpace3D existed = null;
            if (_nameToSpace.TryGetValue(name, out existed))
            {
                return existed.AtomID == atomID;
            }
            return true;            
        }
    }
}
