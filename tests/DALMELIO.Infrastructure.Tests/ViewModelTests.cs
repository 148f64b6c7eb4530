using System.Collections.Generic;
using System.Windows.Input;
using DALMELIO.Infrastructure.ViewModelAdapters;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Infrastructure.ViewModels.RedefineViewModels;
using Xunit;

namespace DALMELIO.Infrastructure.Tests
{
    public class ViewModelTests
    {
        private static List<string> Record(System.ComponentModel.INotifyPropertyChanged source)
        {
            var names = new List<string>();
            source.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            return names;
        }

        [Fact]
        public void ViewModelNotifiesOnlyRealChanges()
        {
            var item = new ChoiceItemViewModel("A");
            var names = Record(item);

            item.Description = "Alpha";
            item.Description = "Alpha";
            item.IsVisible = false;
            item.IsEnabled = false;

            Assert.Equal(new[] { "Description", "Display", "IsVisible", "IsEnabled" }, names);
            Assert.Equal("Alpha", item.Display);
        }

        [Fact]
        public void CollectionCountsChangesAndCleanEmptiesIt()
        {
            var list = new CollectionViewModel<int>("Numbers");
            int countChanges = 0;
            list.CountChanged += (s, e) => countChanges++;

            list.AddRange(new[] { 1, 2, 3 });
            list.Insert(0, 9);
            list.Move(0, 3);
            list.Remove(42);

            Assert.Equal(new[] { 1, 2, 3, 9 }, list.Items);
            Assert.Equal(3, countChanges);
            Assert.Equal("Numbers", list.Description);

            list.Clean();
            Assert.Equal(0, list.Count);
        }

        [Fact]
        public void ChoicesKeepTheSelectionWithinTheItems()
        {
            var choices = new ChoicesViewModel<string>("Mode", 1, new[] { "Fast", "Exact" });
            int selections = 0;
            choices.SelectItemChanged += (s, e) => selections++;

            choices.SelectedIndex = 5;
            choices.SelectedItem = "Missing";
            choices.ExecuteApiInfo("0");
            Assert.Equal("Exact", choices.SelectedValue);
            Assert.Equal(0, selections);

            choices.ExecuteApiInfo(0);
            Assert.Equal("Fast", choices.Display);

            choices.UpdateItems("X", "Y");
            Assert.Equal(-1, choices.SelectedIndex);
            Assert.Null(choices.SelectedItem);
            Assert.Equal(string.Empty, choices.Display);
            Assert.Equal(1, selections);
        }

        [Fact]
        public void IndexWritesGoLocallyOrToTheAdapter()
        {
            var updown = new UpDownViewModel("Gain");
            updown.Index = 1;
            Assert.Equal(0, updown.Index);

            updown.UpdateValues("low", "mid", "high");
            updown.Index = 2;
            updown.Index = 7;
            Assert.Equal(2, updown.Index);
            Assert.Equal("high", updown.DisplayValue);
            Assert.Equal(3, updown.ParamDisplayTheme.Steps);
            Assert.Equal(2, updown.ParamDisplayTheme.Index);

            updown.CanChangeIndex = false;
            updown.Index = 0;
            Assert.Equal(2, updown.Index);

            var adapter = new Adapter();
            updown.CanChangeIndex = true;
            updown.Adapter = adapter;
            updown.Index = 0;
            Assert.Same(updown, adapter.TargetViewModel);
            Assert.Equal(0, adapter.Index);
            Assert.Equal(2, updown.Index);

            updown.UpdateValue("low", 0);
            Assert.Equal(0, updown.Index);
            Assert.Equal("low", updown.Display);
        }

        [Fact]
        public void BoolToggleFollowsIndex()
        {
            var flag = new BoolViewModel("Enable");
            ICommand command = flag;

            command.Execute(null);
            Assert.True(flag.IsChecked);
            command.Execute(null);
            Assert.False(flag.IsChecked);

            flag.Index = 5;
            Assert.Equal(1, flag.Index);
            Assert.True(flag.IsChecked);
        }

        [Fact]
        public void SelectionHelpHoldsOneSelectionAndLocalizationUnsubscribesItems()
        {
            var first = new SelectableViewModel();
            var second = new SelectableViewModel();
            int changes = 0;
            SelectionHelp.Instance.SelectionChanged += (s, e) => changes++;

            SelectionHelp.Instance.SetCurrentSelection(first);
            SelectionHelp.Instance.SetCurrentSelection(second);
            SelectionHelp.Instance.Add(second);

            Assert.False(first.IsSelected);
            Assert.True(second.IsSelected);
            Assert.Equal(new ISelectable[] { second }, SelectionHelp.Instance.CurrentSelection);
            Assert.Equal(2, changes);

            var localized = new Localized();
            localized.Subscribe();
            localized.Subscribe();
            LocalizationExtensions.RefreshAll();
            new[] { localized }.CleanItemsSubscribeLocalization();
            LocalizationExtensions.RefreshAll();
            Assert.Equal(1, localized.Refreshed);
        }

        private class Adapter : IViewModelAdapter
        {
            public NamedViewModelBase TargetViewModel { get; set; }
            public int Index { get; set; } = -1;
        }

        private class Localized : ILocalization
        {
            public int Refreshed;
            public void RefreshLocalization() => Refreshed++;
            public void SubscribeLocalization() { }
            public void UnsubscribeLocalization() { }
        }
    }
}
