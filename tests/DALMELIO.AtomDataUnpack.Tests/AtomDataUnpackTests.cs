using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Windows.Infrastructure;
using Moq;
using Xunit;

namespace DALMELIO.AtomDataUnpack.Tests
{
    /// <summary>
    /// The data-unpack atom: each item of a referenced data set becomes an output of the atom.
    /// </summary>
    public class AtomDataUnpackTests
    {
        private static readonly IReferencedDataService RefData;

        static AtomDataUnpackTests()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            if (ServiceManager.Instance.GetService<ITypeService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ITypeService), new TypeService());
            if (ServiceManager.Instance.GetService<IReferencedDataService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IReferencedDataService), new ReferencedDataService());
            RefData = ServiceManager.Instance.GetService<IReferencedDataService>();
            // Output items are rebuilt on the main dispatcher (WPF's, which Mono lacks); here it
            // runs them at once.
            var dispatcher = new Mock<IDispatcher>();
            dispatcher.Setup(d => d.Invoke(It.IsAny<Action>())).Callback<Action>(a => a());
            var provider = new Mock<IDispatcherProvider>();
            provider.Setup(p => p.Main).Returns(dispatcher.Object);
            ServiceManager.AssignDispatcherProvider(provider.Object);
        }

        private static OutputItem Item(string name, Type type, object value) =>
            new OutputItem($"ATOM_{Guid.NewGuid():N}_Output_1", name, false, type, value);

        /// <summary>
        /// An unpack atom whose DataSet references the output "Data" of another atom holding data.
        /// </summary>
        private static AtomDataUnpack NewAtom(List<object> data)
        {
            var source = Item("Data", typeof(List<object>), data);
            RefData.AddItem(source);
            var atom = new AtomDataUnpack();
            atom.InitAtom(null, 0);
            atom.AtomSetting.SetReference(atom.AtomSetting.DataSet, source.Id, "Data");
            atom.AtomSetting.DataSet.IsReferenceMode = true;
            return atom;
        }

        [Fact]
        public void Run_TurnsEachDataSetItemIntoAnOutput()
        {
            var atom = NewAtom(new List<object> { Item("Width", typeof(double), 2.5), Item("Code", typeof(string), "A7") });

            Assert.True(atom.Run(false));
            Assert.Equal(2, atom.OutputItems.Items.Count);
            Assert.Equal(typeof(double), atom.OutputItems.GetItemByName("Width").Type);
            Assert.Equal(2.5, atom.OutputItems.GetValueByName("Width"));
            Assert.Equal("A7", atom.OutputItems.GetValueByName("Code"));
        }

        [Fact]
        public void SaveLoad_KeepsTheDataSetReference()
        {
            var atom = NewAtom(new List<object> { Item("N", typeof(int), 3) });
            var loaded = new AtomDataUnpack();
            loaded.InitAtom(null, 0);
            loaded.Deserialize(XElement.Parse(atom.Serialize().ToString()));

            Assert.True(loaded.Validate());
            Assert.True(loaded.Run(false));
            Assert.Equal(3, loaded.OutputItems.GetValueByName("N"));
        }

        [Fact]
        public void SameNames_KeepOutputs_ChangedTypeOrNameRebuildsThem()
        {
            var data = new List<object> { Item("A", typeof(int), 1) };
            var atom = NewAtom(data);
            Assert.True(atom.Run(false));
            var firstId = atom.OutputItems.GetItemByName("A").Id;

            data[0] = Item("A", typeof(int), 2);
            Assert.True(atom.Run(false));
            Assert.Equal(firstId, atom.OutputItems.GetItemByName("A").Id);
            Assert.Equal(2, atom.OutputItems.GetValueByName("A"));

            data[0] = Item("A", typeof(string), "x");
            Assert.True(atom.Run(false));
            Assert.Equal(typeof(string), atom.OutputItems.GetItemByName("A").Type);
            Assert.Equal("x", atom.OutputItems.GetValueByName("A"));

            data[0] = Item("B", typeof(string), "y");
            Assert.True(atom.Run(false));
            Assert.Null(atom.OutputItems.GetItemByName("A"));
            Assert.Equal("y", atom.OutputItems.GetValueByName("B"));
        }

        [Fact]
        public void NullDataSet_FailsWithError0001_AndUnsetReferenceFailsValidation()
        {
            var atom = NewAtom(null);
            Assert.False(atom.Run(false));
            Assert.Equal(AtomStatus.Failed, atom.Status);
            Assert.Equal(1, atom.CommonResultItems.GetValueByName(AtomBase.SegErrorCode));

            var unset = new AtomDataUnpack();
            unset.InitAtom(null, 0);
            Assert.False(unset.Validate());
        }

        [Fact]
        public void Plugin_RegistersItsAtom_WhichTheAtomFactoryCreatesFromItsToolInfo()
        {
            var factory = new AtomFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IAtomFactoryManager), factory);
            ServiceManager.Instance.RegisterService(typeof(IThemeManager), new Mock<IThemeManager>().Object);
            // The WPF application registers the pack: scheme that the plugin's resource URIs use.
            _ = System.IO.Packaging.PackUriHelper.UriSchemePack;
            var plugin = new AtomDataUnpackPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            var tool = new ToolInfo { GroupName = "ExternalPlugin", Name = "AtomDataUnpack" };
            var atom = factory.Create(tool, 10, 20, "ATOM_77", 77);
            Assert.IsType<AtomDataUnpack>(atom);
            Assert.Equal("ATOM_77", atom.Id);
            Assert.Same(tool, atom.Tool);
            Assert.Equal(20, atom.DisplayCell.Left.Value);
            Assert.NotNull(atom.OutputItems);
            Assert.Equal("Atom.Setting.DataUnpackView.DataTemplate", factory.AtomSettingVMCreatorFactory.SelectTemplate(atom));
            Assert.Null(factory.Create(new ToolInfo { GroupName = "ExternalPlugin", Name = "Missing" }));
        }
    }
}
