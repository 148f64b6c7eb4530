/*
 * Owns a space hierarchy under a node named "Root" and addresses spaces by slash-separated paths
 * such as "Root/A/B". AppendSpace resolves a parent path and upserts a child while holding the
 * write lock, then notifies listeners after releasing it. GetTransform resolves two paths under
 * the read lock and returns the transform between them. The name queries list every node's full
 * path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.SpaceTree
{
    public class VPSpaceTree
    {
        public const string SegVPSpaceTree = "VPSpaceTree";
        public const string SegID = "ID";
        public const string SegPixel = "Pixel";
        public const string SegRoot = "Root";
        public const string SegCurrent = "Current";
        public const string SegSensor2D = "Sensor2D";

        public Guid ID { get; private set; } = Guid.NewGuid();

        /// <summary>
        /// The root has an empty atom ID and no parent. Path lookups skip the first segment instead
        /// of matching it against this node's name.
        /// </summary>
        internal VPSpace RootSpace { get; private set; } = new VPSpace(string.Empty, "Root", VPTransform.Identity, null);

        /// <summary>
        /// AppendSpace takes the write lock and GetTransform the read lock. The lock is released
        /// before listeners run: under the default no-recursion policy, a listener calling
        /// GetTransform while the write lock is held would throw.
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
            // Replaces the ID and loads into the existing root, so the root's own atom ID and name
            // are taken from the Space element.
            this.ID = Guid.Parse(xml.Attribute(SegID).Value);
            RootSpace.Deserialize(xml.Element(VPSpace.SegSpace));
        }

        /// <summary>
        /// An empty or whitespace parent path means the root, and a path not starting with "Root"
        /// throws. If the path resolves to no space, nothing is added and no notification is
        /// raised.
        /// </summary>
        internal void AppendSpace(string parentFullPath,string atomID,string name,VPTransform transform) 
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

                VPSpace parant = this.RootSpace;
                if (parentFullPath != SegRoot)
                {
                    // "Root/A/B" splits into ["Root", "A", "B"]. Skipping the first segment leaves
                    // ["A", "B"] for FindSpace to walk from the root's children.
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

            // Raised outside the lock so a listener can read the tree again.
            if (notify)
            {
                NotifySpaceTreeChanged();
            }
        }
        /// <summary>
        /// Any path with one segment or none, such as "Root" or "", resolves to the root; the first
        /// segment is never compared.
        /// </summary>
        internal VPTransform GetTransform(string from, string to)
        {
            _lock.EnterReadLock();
            try
            {
                string[] fromPath = from.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                VPSpace fromSpace = this.RootSpace;
                if (fromPath.Length > 1)
                {
                    fromSpace = FindSpace(RootSpace, fromPath.Skip(1).ToArray());
                    if (fromSpace == null)
                    {
                        throw new Exception($"Cannot find the from space: {from}");
                    }
                }

                VPSpace toSpace = this.RootSpace;
                string[] toPath = to.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (toPath.Length > 1)
                {
                    toSpace = FindSpace(RootSpace, toPath.Skip(1).ToArray());
                    if (toSpace == null)
                    {
                        throw new Exception($"Cannot find the to space: {to}");
                    }
                }

                // Left-multiplying each ancestor gives the root-relative transform: for Root/A/B
                // it is T_Root * T_A * T_B. The chain starts from a clone, so when the space has
                // no parent, Invert acts on the copy rather than the stored transform.
                VPTransform fromParent = fromSpace.Transform.Clone();
                VPSpace fromParentSpace = fromSpace.Parent;
                while (fromParentSpace != null)
                {
                    fromParent = fromParentSpace.Transform.Clone() * fromParent;
                    fromParentSpace = fromParentSpace.Parent;
                }


                VPTransform toParent = toSpace.Transform.Clone();
                VPSpace toParentSpace = toSpace.Parent;

                while (toParentSpace != null)
                {
                    toParent = toParentSpace.Transform.Clone() * toParent;
                    toParentSpace = toParentSpace.Parent;
                }

                // The result is inverse(fromWorld) * toWorld. Identical paths give the identity,
                // and a from path of "Root" with an identity root gives toWorld.
                fromParent.Invert();
                return fromParent * toParent;
            }
            finally 
            { 
                _lock.ExitReadLock();
            }
            

        }
        /// <summary>
        /// Expects at least one name. It takes the first child whose name matches, then recurses on
        /// the remaining names, and returns null at the first miss.
        /// </summary>
        VPSpace FindSpace(VPSpace parent, string[] parentNames)
        {
            string name = parentNames[0];

            VPSpace child = parent.Children.FirstOrDefault(x => x.Name == name);
            if (child == null) { return null; }

            string[] childName = parentNames.Skip(1).ToArray();
            if (childName.Length == 0)
            {
                return child;
            }

            return FindSpace(child, childName);
        }
        /// <summary>
        /// The two Inserts at index 0 produce ["Current", "Pixel", "Root", "Root/A", ...], followed
        /// by the rest of the depth-first paths.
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
        /// Builds the full path by prepending each ancestor's name, so child B of A under the root
        /// yields "Root/A/B". It then recurses into the children in list order.
        /// </summary>
        void GetAllSpaceNames(VPSpace space, ref List<string> spaceNames)
        {
            VPSpace iter = space;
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

            foreach (VPSpace child in space.Children)
            {
                GetAllSpaceNames(child, ref spaceNames);
            }
        }

        /// <summary>
        /// Each delegate lives as long as its target, so the tree does not keep listeners alive.
        /// Collected entries are pruned in RaiseChanged.
        /// </summary>
        List<WeakReference<SpaceTreeChangedDelegate>> _weakListeners = new List<WeakReference<SpaceTreeChangedDelegate>>();
        /// <summary>
        /// Holds a delegate that has a target for as long as that target lives, since the table
        /// keeps a value only while its key is alive.
        /// </summary>
        System.Runtime.CompilerServices.ConditionalWeakTable<object, List<SpaceTreeChangedDelegate>> _listenerOwners = new System.Runtime.CompilerServices.ConditionalWeakTable<object, List<SpaceTreeChangedDelegate>>();
        /// <summary>
        /// Delegates without a target, which come from static methods, have no owner to tie to, so
        /// they are held strongly here.
        /// </summary>
        List<SpaceTreeChangedDelegate> _staticListeners = new List<SpaceTreeChangedDelegate>();
        /// <summary>
        /// A null listener still adds a weak reference; it never resolves and is dropped on the
        /// next raise.
        /// </summary>
        public void AddListener(SpaceTreeChangedDelegate listener)
        {
            _weakListeners.Add(new WeakReference<SpaceTreeChangedDelegate>(listener));
            if (listener != null)
            {
                if (listener.Target == null) { _staticListeners.Add(listener); }
                else { _listenerOwners.GetOrCreateValue(listener.Target).Add(listener); }
            }
        }
        /// <summary>
        /// Drops the strong holder entry and every weak entry whose delegate equals this one by
        /// target and method. Any exception is caught and discarded.
        /// </summary>
        public void RemoveListener(SpaceTreeChangedDelegate listener)
        {
            try
            {
                if (listener != null)
                {
                    List<SpaceTreeChangedDelegate> owned;
                    if (listener.Target == null) { _staticListeners.Remove(listener); }
                    else if (_listenerOwners.TryGetValue(listener.Target, out owned)) { owned.Remove(listener); }
                }
                if (_weakListeners != null)
                {
                    _weakListeners.RemoveAll((WeakReference<SpaceTreeChangedDelegate> wr) =>
                    {
                        SpaceTreeChangedDelegate _del = null;
                        wr?.TryGetTarget(out _del);
                        return _del != null && _del == listener;
                    });
                }
            }
            catch { }
        }

        private void RaiseChanged()
        {
            // Iterates a copy so that entries can be pruned during the loop, and listeners can add
            // or remove others, without breaking enumeration.
            foreach (var wr in _weakListeners.ToList())
            {
                SpaceTreeChangedDelegate _del = null;
                if (wr.TryGetTarget(out _del))
                {
                    _del(this);
                }
                else
                {
                    _weakListeners.Remove(wr);
                }
            }
        }
        void NotifySpaceTreeChanged()
        {
            this.RaiseChanged();
        }
    }
}
