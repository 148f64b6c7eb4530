/*
 * Keeps a VPSpace3D hierarchy under a "Root" node and resolves slash-separated paths against it.
 * AppendSpace upserts a child under a resolved parent while holding the write lock, and raises
 * SpaceTreeChanged only after releasing it. GetTransform composes the ancestor transforms of two
 * spaces under the read lock. The name queries list full paths depth first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.SpaceTree
{
    public class VPSpaceTree3D
    {
        public const string SegVPSpaceTree = "VPSpaceTree3D";
        public const string SegID = "ID";
        public const string SegPixel = "Pixel";
        public const string SegRoot = "Root";
        public const string SegCurrent = "Current";
        public const string SegSensor3D = "Sensor3D";

        public Guid ID { get; private set; } = Guid.NewGuid();

        /// <summary>
        /// Created with an empty atom ID and an identity transform. Paths skip their first segment
        /// instead of matching this node's name.
        /// </summary>
        internal VPSpace3D RootSpace { get; private set; } = new VPSpace3D(string.Empty, "Root", VPTransform3D.Identity, null);

        /// <summary>
        /// AppendSpace writes and GetTransform reads. Handlers run after the lock is released,
        /// because re-entering this non-recursive lock from a handler on the same thread would
        /// throw.
        /// </summary>
        System.Threading.ReaderWriterLockSlim _lock = new System.Threading.ReaderWriterLockSlim();

        public XElement Serialize()
        {
            XElement el = new XElement(SegVPSpaceTree);
            el.SetAttributeValue(SegID,this.ID);

            el.Add(this.RootSpace.Serialize());

            return el;
        }

        public void Deserialize(XElement xml)
        {
            this.ID = Guid.Parse(xml.Attribute(SegID).Value);
            // Loads into the existing root node, whose atom ID and name are then taken from the
            // XML.
            RootSpace.Deserialize(xml.Element(VPSpace3D.SegSpace));
        }

        /// <summary>
        /// Blank parent paths mean the root, and paths not beginning with "Root" throw. An
        /// unresolved path adds nothing and raises no event.
        /// </summary>
        internal void AppendSpace(string parentFullPath,string atomID,string name,VPTransform3D transform) 
        {
            bool notify = false;
            _lock.EnterWriteLock();
            try
            {
                if (string.IsNullOrWhiteSpace(parentFullPath))
                {
                    parentFullPath = SegRoot;
                }


                if (!parentFullPath.StartsWith(SegRoot)) 
                { 
                    throw new  Exception($"Cannot find the parent space: {parentFullPath}");
                }

                VPSpace3D parant = this.RootSpace;
                if (parentFullPath != SegRoot)
                {
                    // "Root/Cam/Lens" becomes ["Cam", "Lens"]; empty entries from doubled slashes
                    // are dropped as well.
                    string[] pathes = parentFullPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray();
                    parant = FindSpace(RootSpace, pathes);
                }

                if (parant != null)
                {
                    parant.AddChild(atomID,name, transform);
                    notify = true;
                }
            }
            finally
            {
                _lock.ExitWriteLock();
            }

            if (notify)
            {
                // The null-conditional call skips raising when no handler is subscribed.
                SpaceTreeChanged?.Invoke(this);
            }
        }
        /// <summary>
        /// Zero or one path segment means the root. Each side becomes a root-relative transform,
        /// T_Root * ... * T_parent * T_space. The answer is the inverse of the from side times the
        /// to side, so from equal to to gives the identity.
        /// </summary>
        internal VPTransform3D GetTransform(string from, string to)
        {
            _lock.EnterReadLock();
            try
            {
                string[] fromPath = from.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                VPSpace3D fromSpace = this.RootSpace;
                if (fromPath.Length > 1)
                {
                    fromSpace = FindSpace(RootSpace, fromPath.Skip(1).ToArray());
                    if (fromSpace == null)
                    {
                        throw new Exception($"Cannot find the from space: {from}");
                    }
                }

                VPSpace3D toSpace = this.RootSpace;
                string[] toPath = to.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (toPath.Length > 1)
                {
                    toSpace = FindSpace(RootSpace, toPath.Skip(1).ToArray());
                    if (toSpace == null)
                    {
                        throw new Exception($"Cannot find the to space: {to}");
                    }
                }

                VPTransform3D fromParent = fromSpace.Transform.Clone();
                VPSpace3D fromParentSpace = fromSpace.Parent;
                while (fromParentSpace != null)
                {
                    fromParent = fromParentSpace.Transform.Clone() * fromParent;
                    fromParentSpace = fromParentSpace.Parent;
                }


                VPTransform3D toParent = toSpace.Transform.Clone();
                VPSpace3D toParentSpace = toSpace.Parent;

                while (toParentSpace != null)
                {
                    toParent = toParentSpace.Transform.Clone() * toParent;
                    toParentSpace = toParentSpace.Parent;
                }

                // The from chain starts from a clone, so when the from space has no parent, Invert
                // works on that copy and not on the stored transform.
                fromParent.Invert();
                VPTransform3D result = fromParent * toParent;
                return result;
            }
            finally 
            { 
                _lock.ExitReadLock();
            }
            

        }
        /// <summary>
        /// Needs at least one name. The first child with a matching name wins, and the remaining
        /// names are followed recursively; it returns null at the first miss.
        /// </summary>
        VPSpace3D FindSpace(VPSpace3D parent, string[] parentNames)
        {
            string name = parentNames[0];

            VPSpace3D child = parent.Children.FirstOrDefault(x => x.Name == name);
            if (child == null) { return null; }

            string[] childName = parentNames.Skip(1).ToArray();
            if (childName.Length == 0)
            {
                return child;
            }

            return FindSpace(child, childName);
        }
        /// <summary>
        /// Result order is "Current", "Pixel", then every full path depth first, because each
        /// Insert at 0 pushes the earlier entry down.
        /// </summary>
        public List<string> GetAllSpaceNames()
        {
            List<string> spaceNames = new List<string>();
            GetAllSpaceNames(this.RootSpace,ref spaceNames);

            spaceNames.Insert(0, SegPixel);
            spaceNames.Insert(0, SegCurrent);

            return spaceNames;
        }

        public List<string> GetCustomSpaceNames()
        {
            List<string> spaceNames = new List<string>();
            GetAllSpaceNames(this.RootSpace, ref spaceNames);
            return spaceNames;
        }
        /// <summary>
        /// Prepends each ancestor's name, giving for example "Root/Cam/Lens" for Lens under Cam
        /// under the root.
        /// </summary>
        void GetAllSpaceNames(VPSpace3D space, ref List<string> spaceNames)
        {
            VPSpace3D iter = space;
            string fullPath = iter.Name;
            while (iter != null)
            {
                if (iter.Parent != null)
                {
                    fullPath = iter.Parent.Name + "/" + fullPath;
                }
                iter = iter.Parent;
            }

            spaceNames.Add(fullPath);

            foreach (VPSpace3D child in space.Children)
            {
                GetAllSpaceNames(child, ref spaceNames);
            }
        }

        /// <summary>
        /// Raised with this tree as its argument after every AppendSpace that finds its parent and
        /// does not throw, whether it inserted or updated a child.
        /// </summary>
        public event SpaceTree3DChangedDelegate SpaceTreeChanged;
    }
}
