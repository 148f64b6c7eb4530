using System.IO;
using DALMELIO.PlatformSDK;
using Xunit;

namespace DALMELIO.PlatformSDK.Tests
{
    public interface IModule { }

    public class Module : IModule { }

    public class ReflectionHelperTests
    {
        [Fact]
        public void CreatesTheClassThatImplementsTheInterfaceFromTheModuleFile()
        {
            var module = ReflectionHelper<IModule>.CreateObjectImplementedInterface(typeof(Module).Assembly.Location);

            Assert.IsType<Module>(module);
        }

        [Fact]
        public void MissingModuleFileOrNoImplementingClassGivesNull()
        {
            Assert.Null(ReflectionHelper<IModule>.CreateObjectImplementedInterface(Path.Combine(Path.GetTempPath(), "NoSuchModule.dll")));
            Assert.Null(ReflectionHelper<IModule>.CreateObjectImplementedInterface(typeof(ReflectionHelper<>).Assembly.Location));
        }
    }
}
