/*
 * Models one node of a named space hierarchy: an atom ID, a name, a VPTransform relative to its
 * parent, and an ordered child list mirrored by lookup maps keyed by name and by atom ID. Children
 * arrive through the checked AddChild overload, which inserts or updates by atom ID, or through
 * the unchecked private overload used while loading and cloning. Serialize and Deserialize
 * round-trip a subtree as nested Space elements.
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
    class VPSpace
    {
        public const string SegSpace = "Space";
        public const string SegAtomID = "AtomID";
        public const string SegName = "Name";
        public const string SegTransform = "Transform";
        public const string SegChildren = "Children";

        /// <summary>
        /// These maps cover direct children only and must stay in step with _children on every
        /// insert and rename.
        /// </summary>
        Dictionary<string, VPSpace> _nameToSpace = new Dictionary<string, VPSpace>();
        Dictionary<string, VPSpace> _atomIDToSpace = new Dictionary<string, VPSpace>();

        List<VPSpace> _children = new List<VPSpace>();

        internal VPSpace(string atomID, string name,VPTransform transform, VPSpace parent)
        {
            this.AtomID = atomID;
            this.Name = name;
            this.Transform = transform;
            this.Parent = parent;
        }

        internal string AtomID { get; private set; }
        internal string Name { get; private set; }
        internal VPTransform Transform { get; private set; }
        internal VPSpace Parent { get; private set; }
        internal IReadOnlyList<VPSpace> Children { get { return _children; } }

        public XElement Serialize()
        {
            XElement el = new XElement(SegSpace);
            el.SetAttributeValue(SegAtomID, this.AtomID);
            el.SetAttributeValue(SegName, this.Name);
            // The invariant culture keeps the comma separator unambiguous: 0.5 is written "0.5",
            // not "0,5".
            el.Add(new XElement(SegTransform, string.Join(",",this.Transform.ToArray().Select(v => v.ToString(CultureInfo.InvariantCulture)))));
            
            XElement children = new XElement(SegChildren);
            el.Add(children);
            foreach (VPSpace child in Children)
            {
                children.Add(child.Serialize());
            }

            return el;
        }

        /// <summary>
        /// Requires Transform and Children elements, because their Value and Elements are read
        /// without a null check. Missing AtomID or Name attributes become empty strings.
        /// </summary>
        public void Deserialize(XElement xml)
        {
            this.AtomID = xml.GetAttributeValue<string>(SegAtomID, string.Empty);
            this.Name = xml.GetAttributeValue<string>(SegName, string.Empty);
            this.Transform = new VPTransform();
            this.Transform.Parse(xml.Element(SegTransform).Value.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray());

            foreach (XElement child in xml.Element(SegChildren).Elements())
            {
                // The child reads its own element before AddChild runs, so the maps are keyed by
                // the loaded name and atom ID rather than the empty placeholders.
                VPSpace loaded = new VPSpace(string.Empty, string.Empty,VPTransform.Identity, this);
                loaded.Deserialize(child);
                AddChild(loaded);
            }
        }

        public void SetTransform(VPTransform transform)
        {
            this.Transform = transform;
        }

        internal void Update(string atomID, string name, VPTransform transform)
        {
            this.AtomID = atomID;
            this.Name = name;
            this.Transform = transform;
        }

        /// <summary>
        /// The top copy keeps this space's Parent reference without being added to that parent's
        /// children. Descendants are cloned recursively and re-parented to the new copy.
        /// </summary>
        internal VPSpace Clone()
        {
            VPSpace result = new VPSpace(this.AtomID, this.Name, this.Transform,this.Parent);

            foreach (VPSpace child in Children)
            {
                VPSpace copy = child.Clone();
                copy.Parent = result;
                result.AddChild(copy);
            }

            return result;
        }
        /// <summary>
        /// There is no conflict check here: if two children share a name or atom ID, the later one
        /// owns the map entry while both stay in the list.
        /// </summary>
        void AddChild(VPSpace space)
        {
            _children.Add(space);

            _nameToSpace[space.Name] = space;
            _atomIDToSpace[space.AtomID] = space;
        }
        /// <summary>
        /// Upserts by atom ID. Starting from child {A1, "Cam"}: (A1, "Lens") renames it in place
        /// and moves its name key; (A2, "Cam") throws. After that rename, (A3, "Lens") throws too.
        /// </summary>
        internal void AddChild(string atomID, string name,VPTransform transform)
        {
            if (!CheckCanAdd(atomID, name))
            {
                throw new System.Exception("Space name conflict: " + name);
            }
            VPSpace replace;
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
                VPSpace newChild = new VPSpace(atomID, name,transform, this);
                this._children.Add(newChild);
                _atomIDToSpace[atomID] = newChild;
                _nameToSpace[name] = newChild;
            }
        }

        /// <summary>
        /// Returns false only when the name already belongs to a child with a different atom ID.
        /// </summary>
        private bool CheckCanAdd(string atomID, string name)
        {
            VPSpace existed = null;
            if (_nameToSpace.TryGetValue(name, out existed))
            {
                return existed.AtomID == atomID;
            }
            return true;            
        }
    }
}
