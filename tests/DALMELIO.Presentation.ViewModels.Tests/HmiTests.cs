using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Presentation.ViewModels.DiagramDesigner;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis;
using Xunit;

namespace DALMELIO.Presentation.ViewModels.Tests
{
    /// <summary>
    /// Operator window report table and the flow diagram's node shapes.
    /// </summary>
    public class HmiTests
    {
        private static ObservableCollection<FAIData> Rows()
        {
            return new ObservableCollection<FAIData>
            {
                new FAIData { Name = "B", MeasuredValue_o = 2.0, DiffrenceValue = 0.5 },
                new FAIData { Name = "C", MeasuredValue_o = 1.0, DiffrenceValue = 0.1 },
                new FAIData { Name = "A", MeasuredValue_o = 3.0, DiffrenceValue = 0.9 },
            };
        }

        [Fact]
        public void ReportTable_SortsRowsByTheChosenOrder()
        {
            var setting = new HMISettingDataGridFilter { OrderByDifference_Descending = true };
            var vm = new DataGridFilterViewModel(setting);

            var sorted = vm.OrderCollection(Rows());

            Assert.Equal(new[] { "A", "B", "C" }, sorted.Select(r => r.Name));
        }

        [Fact]
        public void ReportTable_NameOrderWinsAndNoOrderGivesNothing()
        {
            var setting = new HMISettingDataGridFilter { OrderByName_Descending = true, OrderByMeasureValue_Ascending = true };
            var vm = new DataGridFilterViewModel(setting);

            Assert.Equal(new[] { "C", "B", "A" }, vm.OrderCollection(Rows()).Select(r => r.Name));
            Assert.Null(new DataGridFilterViewModel(new HMISettingDataGridFilter()).OrderCollection(Rows()));
        }

        [Fact]
        public void DiagramNodes_TakeTheirShapeFromTheAtomType()
        {
            // A signal is a 54 circle, a normal step a 72 by 36 box with corners of 5.
            Assert.Equal(54, AtomGeometryUtil.GetAtomCellWidth(AtomType.Signal));
            Assert.Equal(27, AtomGeometryUtil.GetAtomCellCornerRadius(AtomType.Signal)[0]);
            Assert.Equal(36, AtomGeometryUtil.GetAtomCellHeight(AtomType.Normal));
            Assert.Equal(5, AtomGeometryUtil.GetAtomCellCornerRadius(AtomType.Normal)[0]);
            Assert.True(double.IsNaN(AtomGeometryUtil.GetAtomCellWidth(AtomType.None)));
        }
    }
}
