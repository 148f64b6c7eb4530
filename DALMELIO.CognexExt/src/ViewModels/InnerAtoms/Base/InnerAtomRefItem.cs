/*
 * A tree node with a title, optional referenced data and child nodes. Both Add overloads create a
 * child with its own empty child collection, attach it, and return it so the caller can keep
 * nesting under it.
 */
using System.Collections.ObjectModel;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms.Base
{
    public class InnerAtomRefItem
    {
        public string Title { get; set; }

        public InnerRefAtomData innerRefAtomData { get; set; }

        public ObservableCollection<InnerAtomRefItem> Items { get; set; }

        /// <summary>
        /// Empties descendants depth first, then this node's own list. This needs Items to be
        /// non-null, which holds for every node created by Add.
        /// </summary>
        public void Clear()
        {
            foreach (InnerAtomRefItem item in Items)
            {
                item.Clear();
            }

            Items.Clear();
        }

        public InnerAtomRefItem Add(InnerRefAtomData data)
        {
            var item = new InnerAtomRefItem
            {
                Title = data.Name,
                innerRefAtomData = data,
                Items = new ObservableCollection<InnerAtomRefItem>()
            };

            Items.Add(item);

            return item;
        }

        /// <summary>
        /// Nodes made from a title have null innerRefAtomData, which marks them as headers, such as
        /// the step nodes UpdateList builds.
        /// </summary>
        public InnerAtomRefItem Add(string title)
        {
            var item = new InnerAtomRefItem
            {
                Title = title,
                Items = new ObservableCollection<InnerAtomRefItem>()
            };

            Items.Add(item);

            return item;
        }
    }
}
