using System.Collections.Generic;
using DALMELIO.Core.Collections;
using Xunit;

namespace DALMELIO.Core.Tests
{
    public class CollectionEventTests
    {
        private class Item : INamedObject<string>
        {
            public Item(string name) { Name = name; }
            public string Name { get; }
        }

        [Fact]
        public void ListReportsEachAddRemoveAndClear()
        {
            var events = new List<CollectionChangedArgs<string>>();
            var list = new NotificationList<string>((s, e) => events.Add(e));

            list.Add("a");
            list.Insert(0, "b");
            list.Remove("a");
            list.Clear();

            Assert.Equal(4, events.Count);
            Assert.Equal(new[] { "a" }, events[0].AddedItems);
            Assert.Empty(events[0].RemovedItems);
            Assert.Equal(0, events[1].Index);
            Assert.Equal(new[] { "a" }, events[2].RemovedItems);
            Assert.Equal(CollectionChangedMode.Reset, events[3].Mode);
            Assert.Equal(new[] { "b" }, events[3].RemovedItems);
        }

        [Fact]
        public void LockedListRaisesOneNetChangeWhenTheLastLockEnds()
        {
            var events = new List<CollectionChangedArgs<string>>();
            var list = new NotificationList<string>((s, e) => events.Add(e)) { "keep" };
            events.Clear();

            using (list.LockOnCollectionChanged())
            {
                using (list.LockOnCollectionChanged())
                {
                    list.Add("x");
                    list.Add("y");
                    list.Remove("x");
                }
                list.Remove("keep");
                Assert.Empty(events);
            }

            var e = Assert.Single(events);
            Assert.Equal(new[] { "y" }, e.AddedItems);
            Assert.Equal(new[] { "keep" }, e.RemovedItems);
        }

        [Fact]
        public void MoveReportsBothIndexes()
        {
            var events = new List<CollectionChangedArgs<string>>();
            var list = new NotificationList<string>(new[] { "a", "b", "c" }, (s, e) => events.Add(e));
            events.Clear();

            list.MoveIndex(0, 2);

            var e = Assert.Single(events);
            Assert.Equal(CollectionChangedMode.Move, e.Mode);
            Assert.Equal(0, e.OldIndex);
            Assert.Equal(2, e.Index);
            Assert.Equal(new[] { "b", "c", "a" }, list.ToArray());
        }

        [Fact]
        public void DictionaryReportsAddReplaceRemoveAndMergesWhileLocked()
        {
            var events = new List<DictionaryChangedArgs<string, Item>>();
            var dict = new NotifyDictionary<Item>((s, e) => events.Add(e));
            var a1 = new Item("a");
            var a2 = new Item("a");

            dict.Add(a1);
            dict.Add(a2);
            dict.Add(a2);
            Assert.True(dict.Remove("a"));

            Assert.Equal(3, events.Count);
            Assert.Equal(ValueChangedAction.Added, Assert.Single(events[0].ModifiedItems).Action);
            var replaced = Assert.Single(events[1].ModifiedItems);
            Assert.Equal(ValueChangedAction.Replaced, replaced.Action);
            Assert.Same(a1, replaced.OldValue);
            Assert.Same(a2, replaced.NewValue);
            Assert.Equal(ValueChangedAction.Removed, Assert.Single(events[2].ModifiedItems).Action);

            events.Clear();
            using (dict.LockOnDictionaryChanged())
            {
                dict.Add(new Item("b"));
                dict.Add(new Item("c"));
                dict.Remove("c");
            }
            var merged = Assert.Single(events);
            Assert.Equal(ValueChangedAction.Added, merged.ModifiedItems["b"].Action);
            Assert.False(merged.ModifiedItems.ContainsKey("c"));
        }

        [Fact]
        public void DictionaryKeyAddedRemovedAndAddedAgainWhileLockedIsOneAdd()
        {
            var events = new List<DictionaryChangedArgs<string, Item>>();
            var dict = new NotifyDictionary<Item>((s, e) => events.Add(e));
            var d = new Item("d");

            using (dict.LockOnDictionaryChanged())
            {
                dict.Add(new Item("d"));
                dict.Remove("d");
                dict.Add(d);
            }

            var added = Assert.Single(Assert.Single(events).ModifiedItems);
            Assert.Equal(ValueChangedAction.Added, added.Action);
            Assert.Null(added.OldValue);
            Assert.Same(d, added.NewValue);
        }
    }
}
