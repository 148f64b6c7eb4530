using System;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Models.Base.UndoMananger;
using Moq;
using Xunit;

namespace DALMELIO.Models.Base.Tests
{
    public class UndoRedoTests
    {
        static UndoRedoTests()
        {
            // The manager reports its state changes on the main dispatcher; here it runs them at once.
            var dispatcher = new Mock<IDispatcher>();
            dispatcher.Setup(d => d.Invoke(It.IsAny<Action>())).Callback<Action>(a => a());
            var provider = new Mock<IDispatcherProvider>();
            provider.Setup(p => p.Main).Returns(dispatcher.Object);
            ServiceManager.AssignDispatcherProvider(provider.Object);
        }

        private static void Change(UndoRedoManager manager, PropertyData<int> data, int value)
        {
            manager.Record<int>(data, value);
            data.Value = value;
        }

        [Fact]
        public void PropertyChangesAreUndoneAndRedone()
        {
            var manager = new UndoRedoManager();
            var data = new PropertyData<int>("Exposure");
            Change(manager, data, 5);
            Change(manager, data, 9);

            manager.Undo();
            Assert.Equal(5, data.Value);
            manager.Undo();
            Assert.Equal(0, data.Value);
            Assert.False(manager.CanUndo);

            manager.Redo();
            Assert.Equal(5, data.Value);
            Assert.Equal("Exposure Change", ((UndoRedoActionBase)Assert.Single(manager.UndoActions)).Name);
        }

        [Fact]
        public void NewChangeDropsTheRedoHistory()
        {
            var manager = new UndoRedoManager();
            var data = new PropertyData<int>("Gain");
            Change(manager, data, 1);
            manager.Undo();

            Change(manager, data, 2);

            Assert.False(manager.CanRedo);
            manager.Redo();
            Assert.Equal(2, data.Value);
        }

        [Fact]
        public void HistoryKeepsOnlyTheNewestRecords()
        {
            var manager = new UndoRedoManager(2);
            var data = new PropertyData<int>("Gain");
            Change(manager, data, 1);
            Change(manager, data, 2);
            Change(manager, data, 3);

            manager.Undo();
            manager.Undo();
            manager.Undo();

            Assert.Equal(1, data.Value);
            Assert.Throws<ArgumentOutOfRangeException>(() => new UndoRedoManager(0));
        }

        [Fact]
        public void ChangesInsideATransactionAreNotRecorded()
        {
            var manager = new UndoRedoManager();
            var data = new PropertyData<int>("Gain");
            using (manager.CreateTransation())
            {
                Change(manager, data, 4);
            }

            Assert.False(manager.CanUndo);
        }

        private class Light { public int Intensity { get; set; } public int Channel { get; } }

        [Fact]
        public void ReflectionActionSetsThePropertyBackAndForth()
        {
            var light = new Light { Intensity = 10 };
            var action = new SetPropertyReflectionAction<Light, int>("Intensity", light, 10, 80);

            light.Intensity = 80;
            action.ExecuteUndo();
            Assert.Equal(10, light.Intensity);
            Assert.False(action.CanExecuteUndo());
            action.ExecuteRedo();
            Assert.Equal(80, light.Intensity);
            Assert.Throws<ArgumentException>(() => new SetPropertyReflectionAction<Light, int>("Channel", light, 0, 1));
        }
    }
}
