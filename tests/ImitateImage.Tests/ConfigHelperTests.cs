using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using ImitateImage;
using Xunit;

// ConfigHelper keeps Config.xml in the current directory, so each test runs in its own folder.
public class ConfigHelperTests : IDisposable
{
    private readonly string _oldDir = Environment.CurrentDirectory;
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "ImitateImage.Tests." + Guid.NewGuid().ToString("N"));

    public ConfigHelperTests()
    {
        Directory.CreateDirectory(_dir);
        Environment.CurrentDirectory = _dir;
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = _oldDir;
        Directory.Delete(_dir, true);
    }

    [Fact]
    public void SavedFolderSettingsLoadBack()
    {
        var saved = new SettingViewModel
        {
            ImitateImageDirectoryPath = @"D:\images", Filter = "T1_1;T1_2",
            IP = "10.1.2.3", Port = 9000, GroupInterval = 500, ItemInterval = 100,
            SingleImageCheck = false, GroupImageCheck = true, ConfigValid = true, CurrentType = ImitateType.Folder,
            CustomParameters = new ObservableCollection<CommandViewModel> { new CommandViewModel { Header = "T1_1", Parameter = "p1" } },
        };
        var group = new FilterImageViewModel { IsFile = false, FileName = "seat1", FilePath = @"D:\images\seat1", DirectoryPath = @"D:\images\seat1" };
        group.Children.Add(new FilterImageViewModel { FileName = "T1_1-1.png", FilePath = @"D:\images\seat1\T1_1-1.png", Sequence = 1, ChildSequence = 1, Parameter = "S1_1,p1,a" });
        saved.Items.Add(group);

        ConfigHelper.Save(saved);
        var loaded = new SettingViewModel();
        ConfigHelper.Load(loaded);

        Assert.Equal(("10.1.2.3", 9000, 500, 100), (loaded.IP, loaded.Port, loaded.GroupInterval, loaded.ItemInterval));
        Assert.Equal((@"D:\images", "T1_1;T1_2", true, ImitateType.Folder), (loaded.ImitateImageDirectoryPath, loaded.Filter, loaded.ConfigValid, loaded.CurrentType));
        Assert.Equal((false, true), (loaded.SingleImageCheck, loaded.GroupImageCheck));
        Assert.Equal(("T1_1", "p1"), (loaded.CustomParameters[0].Header, loaded.CustomParameters[0].Parameter));
        var item = Assert.Single(loaded.Items);
        Assert.False(item.IsFile);
        var child = Assert.Single(item.Children);
        Assert.Equal(("T1_1-1.png", 1, 1, "S1_1,p1,a"), (child.FileName, child.Sequence, child.ChildSequence, child.Parameter));
    }

    [Fact]
    public void FileItemsKeepAMissingSequenceAsNull()
    {
        var saved = new SettingViewModel { CurrentType = ImitateType.File, CustomParameters = new ObservableCollection<CommandViewModel>() };
        saved.Items.Add(new FilterImageViewModel { FileName = "T1_2.bmp", Sequence = 2 });
        saved.Items.Add(new FilterImageViewModel { FileName = "x.bmp" });

        ConfigHelper.Save(saved);
        var loaded = new SettingViewModel();
        ConfigHelper.Load(loaded);

        Assert.Equal(2, loaded.Items.Count);
        Assert.True(loaded.Items[0].IsFile);
        Assert.Equal((2, (int?)null), (loaded.Items[0].Sequence, loaded.Items[0].ChildSequence));
        Assert.Null(loaded.Items[1].Sequence);
    }

    [Fact]
    public void LoadWithoutConfigKeepsDefaults()
    {
        var vm = new SettingViewModel();
        ConfigHelper.Load(vm);
        Assert.Equal(("127.0.0.1", 8011, ImitateType.None), (vm.IP, vm.Port, vm.CurrentType));
    }

    [Fact]
    public void AFirstStartSavesItsSettings()
    {
        // What the settings window's Save writes; its closing message box is WPF's, which does not run here.
        ConfigHelper.Save(new SettingViewModel());
        Assert.True(File.Exists("Config.xml"));
    }

    [Fact]
    public void SingleImages_InASubfolder_AreListedOnceEach()
    {
        Directory.CreateDirectory(Path.Combine(_dir, "seat1"));
        foreach (var name in new[] { "T1_1.png", "T1_2.png", "T1_3.png" })
            File.WriteAllBytes(Path.Combine(_dir, "seat1", name), new byte[0]);
        // The single-image listing of the screen command, whose own body holds WPF's message box.
        var list = typeof(SettingViewModel).GetMethod("CreateFilterImageViewModel", BindingFlags.NonPublic | BindingFlags.Instance, null,
            new[] { typeof(DirectoryInfo), typeof(IList<string>), typeof(List<FilterImageViewModel>).MakeByRefType() }, null);
        var args = new object[] { new DirectoryInfo(_dir), new List<string> { "T1_1", "T1_2", "T1_3" }, new List<FilterImageViewModel>() };

        list.Invoke(new SettingViewModel(), args);

        Assert.Equal(new[] { ("T1_1.png", 1), ("T1_2.png", 2), ("T1_3.png", 3) },
            ((List<FilterImageViewModel>)args[2]).Select(i => (i.FileName, i.Sequence.Value)).OrderBy(i => i.Item2));
    }

    [Fact]
    public void AttributeValuesConvertFromText()
    {
        var e = XElement.Parse("<Item On=\"1\" Off=\"0\" Empty=\"\" Bad=\"x\" Type=\"folder\" />");
        Assert.True(ConfigHelper.GetAttributeValue<bool>(e, "On"));
        Assert.False(ConfigHelper.GetAttributeValue<bool>(e, "Off", true));
        Assert.Equal(7, ConfigHelper.GetAttributeValue(e, "Empty", 7));
        Assert.Equal(0, ConfigHelper.GetAttributeValue(e, "Bad", 7));
        Assert.Equal(ImitateType.Folder, ConfigHelper.GetAttributeValue<ImitateType>(e, "Type"));
    }
}
