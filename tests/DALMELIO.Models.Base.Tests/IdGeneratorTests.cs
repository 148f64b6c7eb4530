using System;
using Xunit;

namespace DALMELIO.Models.Base.Tests
{
    public class IdGeneratorTests
    {
        private readonly IDGenerator _generator = IDGenerator.Instance;

        public IdGeneratorTests()
        {
            _generator.Reset();
        }

        [Fact]
        public void EachKindCountsOnItsOwn()
        {
            Assert.Equal("ATOM_1", _generator.Generator(IdType.Atom));
            Assert.Equal("ATOM_2", _generator.Generator(IdType.Atom));
            Assert.Equal("VAR_1", _generator.Generator(IdType.Variable));
            Assert.Equal("HMIWindow_1", _generator.Generator(IdType.HMIWindow));
            Assert.Equal(string.Empty, _generator.Generator(IdType.SystemVariable));
            Assert.Equal(2, _generator.GetId(IdType.Atom));
        }

        [Fact]
        public void LoadedIdsMoveTheCounterOnlyForward()
        {
            _generator.SetId(IdType.Recipe, "REC_7");
            _generator.SetId(IdType.Recipe, "REC_3");
            _generator.SetId(IdType.Atom, "ATOM_1-2");

            Assert.Equal("REC_8", _generator.Generator(IdType.Recipe));
            Assert.Equal("ATOM_1", _generator.Generator(IdType.Atom));
            Assert.Throws<Exception>(() => _generator.SetId(IdType.Atom, "ATOM_x"));
        }

        [Fact]
        public void IdsAreSortedBackToTheirKind()
        {
            Assert.Equal(IdType.HMI, IDHelper.GetIdType("HMI_3"));
            Assert.Equal(IdType.HMIWindow, IDHelper.GetIdType("HMIWindow_1"));
            Assert.Equal(IdType.SystemVariable, IDHelper.GetIdType("SYSVAR_2"));
            Assert.Equal(IdType.InnerAtom, IDHelper.GetIdType("InnerAtom_5"));

            Assert.True(IDHelper.ExtractParentId("ATOM_1_2_3", out var parent));
            Assert.Equal("ATOM_1", parent);
            Assert.False(IDHelper.ExtractParentId("ATOM", out _));
        }
    }
}
