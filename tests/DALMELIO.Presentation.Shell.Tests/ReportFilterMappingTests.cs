using System;
using System.Reflection;
using DALMELIO.Presentation.Shell.UserControls.HMI.Tables.CommonReport;
using Xunit;
using GridFilterOperator = Telerik.Windows.Data.FilterOperator;
using GridLogicalOperator = Telerik.Windows.Data.FilterCompositionLogicalOperator;
using SavedFilterOperator = DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport.FilterOperator;
using SavedLogicalOperator = DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport.FilterCompositionLogicalOperator;

namespace DALMELIO.Presentation.Shell.Tests
{
    /// <summary>
    /// The HMI report table saves its grid's column filters into the report setting and loads them
    /// back, mapping each operator by its name. The grid and the views are WPF types, which don't
    /// load under Mono; the helper's mapping does.
    /// </summary>
    public class ReportFilterMappingTests
    {
        private static object Map(string method, object value)
        {
            var mapping = typeof(RadGridViewHelper).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                return mapping.Invoke(null, new[] { value });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void EverySavedOperatorLoadsIntoTheGridAndIsSavedBackUnchanged()
        {
            foreach (SavedFilterOperator saved in Enum.GetValues(typeof(SavedFilterOperator)))
            {
                var grid = (GridFilterOperator)Map("ToTelerikFilterOperator", saved);
                Assert.Equal(saved.ToString(), grid.ToString());
                Assert.Equal(saved, (SavedFilterOperator)Map("ToVPFilterOperator", grid));
            }
            foreach (SavedLogicalOperator saved in Enum.GetValues(typeof(SavedLogicalOperator)))
            {
                var grid = (GridLogicalOperator)Map("ToTelerikFilterCompositionLogicalOperator", saved);
                Assert.Equal(saved, (SavedLogicalOperator)Map("ToVPFilterCompositionLogicalOperator", grid));
            }
        }
    }
}
