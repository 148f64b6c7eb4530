/*
 * Converts grid filter and sort state between Telerik descriptors and the serializable setting
 * types, and back again. The save methods read a column-based FilterSetting list and a sort
 * dictionary from the grid's descriptors, keyed by column UniqueName. The load methods look those
 * names up in grid.Columns and apply the values inside a suspend/resume notification pair.
 * Operator enums are mapped by member name through Enum.Parse, so each pair of enums must share
 * names. PinRow toggles a row's pinned state instead of setting it.
 */
using System;
using System.Collections.Generic;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

using filter_enum = Telerik.Windows.Data.FilterOperator;
using vpfilter_enum = DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport.FilterOperator;

using filter_logi_enum = Telerik.Windows.Data.FilterCompositionLogicalOperator;
using vpfilter_logi_enum = DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport.FilterCompositionLogicalOperator;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Tables.CommonReport
{
    public class RadGridViewHelper
    {
        //filter集合
        public static IEnumerable<DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport.FilterSetting> SaveColumnFilters(IList<IFilterDescriptor> filterDescriptors)
        {
            // Each column filter descriptor yields one FilterSetting; descriptors of other kinds
            // are skipped.
            List<DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport.FilterSetting> lstFilterSetting = new List<DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport.FilterSetting>();
            foreach (var filterDescriptor in filterDescriptors)
            {
                IColumnFilterDescriptor columnFilterDescriptor = filterDescriptor as IColumnFilterDescriptor;
                if (columnFilterDescriptor != null)
                {
                    DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport.FilterSetting filterSetting = new DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport.FilterSetting();
                    filterSetting.ColumnUniqueName = columnFilterDescriptor.Column.UniqueName;

                    // Distinct values are copied even when the list is empty, so a column with
                    // only field filters still gets a setting entry.
                    filterSetting.SelectedDistinctValues.AddRange(columnFilterDescriptor.DistinctFilter.DistinctValues);

                    // An inactive field filter leaves Filter1 null, and LoadColumnFilters then
                    // leaves the grid's Filter1 as it is.
                    if (columnFilterDescriptor.FieldFilter.Filter1.IsActive)
                    {
                        filterSetting.Filter1 = new DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport.FilterDescriptorProxy();
                        filterSetting.Filter1.Operator = ToVPFilterOperator(columnFilterDescriptor.FieldFilter.Filter1.Operator);
                        filterSetting.Filter1.Value = columnFilterDescriptor.FieldFilter.Filter1.Value;
                        filterSetting.Filter1.IsCaseSensitive = columnFilterDescriptor.FieldFilter.Filter1.IsCaseSensitive;
                    }

                    // The logical operator is saved even when neither field filter is active, so
                    // it round-trips unchanged.
                    filterSetting.FieldFilterLogicalOperator = ToVPFilterCompositionLogicalOperator(columnFilterDescriptor.FieldFilter.LogicalOperator);

                    if (columnFilterDescriptor.FieldFilter.Filter2.IsActive)
                    {
                        filterSetting.Filter2 = new DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport.FilterDescriptorProxy();
                        filterSetting.Filter2.Operator = ToVPFilterOperator(columnFilterDescriptor.FieldFilter.Filter2.Operator);
                        filterSetting.Filter2.Value = columnFilterDescriptor.FieldFilter.Filter2.Value;
                        filterSetting.Filter2.IsCaseSensitive = columnFilterDescriptor.FieldFilter.Filter2.IsCaseSensitive;
                    }
                    lstFilterSetting.Add(filterSetting);
                }
            }
            return lstFilterSetting;
        }

        /// <summary>
        /// Unlike LoadColumnSorts, this does not clear existing filters; saved distinct values and
        /// field filters are applied on top of whatever the columns already hold.
        /// </summary>
        public static void LoadColumnFilters(GridViewDataControl grid, IEnumerable<DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport.FilterSetting> savedSettings)
        {
            // Suspending notifications lets the grid re-filter once at ResumeNotifications instead
            // of after every individual change.
            grid.FilterDescriptors.SuspendNotifications();
            foreach (var filter in savedSettings)
            {
                // Every saved ColumnUniqueName must name a column in this grid.
                var desc = grid.Columns[filter.ColumnUniqueName].ColumnFilterDescriptor;

                foreach (var item in filter.SelectedDistinctValues)
                {
                    desc.DistinctFilter.AddDistinctValue(item);
                }

                if (filter.Filter1 != null)
                {
                    desc.FieldFilter.Filter1.Operator = ToTelerikFilterOperator(filter.Filter1.Operator);
                    desc.FieldFilter.Filter1.Value = filter.Filter1.Value;
                    desc.FieldFilter.Filter1.IsCaseSensitive = filter.Filter1.IsCaseSensitive;
                }
                desc.FieldFilter.LogicalOperator = ToTelerikFilterCompositionLogicalOperator(filter.FieldFilterLogicalOperator);

                if (filter.Filter2 != null)
                {
                    desc.FieldFilter.Filter2.Operator = ToTelerikFilterOperator(filter.Filter2.Operator);
                    desc.FieldFilter.Filter2.Value = filter.Filter2.Value;
                    desc.FieldFilter.Filter2.IsCaseSensitive = filter.Filter2.IsCaseSensitive;
                }
            }

            grid.FilterDescriptors.ResumeNotifications();
        }
        /// <summary>
        /// Maps by name, for example IsEqualTo to IsEqualTo; a name missing from the target enum
        /// makes Enum.Parse throw ArgumentException.
        /// </summary>
        private static filter_enum ToTelerikFilterOperator(vpfilter_enum enumObj)
        {
            return (filter_enum)Enum.Parse(typeof(filter_enum), enumObj.ToString());
        }
        private static vpfilter_enum ToVPFilterOperator(Telerik.Windows.Data.FilterOperator enumObj)
        {
            return (vpfilter_enum)Enum.Parse(typeof(vpfilter_enum), enumObj.ToString());
        }

        private static filter_logi_enum ToTelerikFilterCompositionLogicalOperator(vpfilter_logi_enum enumObj)
        {
            return (filter_logi_enum)Enum.Parse(typeof(filter_logi_enum), enumObj.ToString());
        }

        private static vpfilter_logi_enum ToVPFilterCompositionLogicalOperator(filter_logi_enum enumObj)
        {
            return (vpfilter_logi_enum)Enum.Parse(typeof(vpfilter_logi_enum), enumObj.ToString());
        }

        //Sort
        public static Dictionary<string, System.ComponentModel.ListSortDirection> SaveColumnSorts(IList<ISortDescriptor> sortDescriptors)
        {
            // Keyed by column UniqueName, so two sort descriptors for the same column make Add
            // throw ArgumentException.
            Dictionary<string, System.ComponentModel.ListSortDirection> dic = new Dictionary<string, System.ComponentModel.ListSortDirection>();
            foreach (var sortDescriptor in sortDescriptors)
            {
                if (sortDescriptor is ColumnSortDescriptor)
                {
                    ColumnSortDescriptor columnSortDescriptor = sortDescriptor as ColumnSortDescriptor;
                    dic.Add(columnSortDescriptor.Column.UniqueName, columnSortDescriptor.SortDirection);
                }
            }
            return dic;
        }
        public static void LoadColumnSorts(GridViewDataControl grid, Dictionary<string, System.ComponentModel.ListSortDirection> sorts)
        {
            grid.SortDescriptors.SuspendNotifications();
            // Existing sorts are cleared first, so the grid ends up sorted by exactly the saved
            // columns.
            grid.SortDescriptors.Clear();
            foreach (var sort in sorts)
            {
                Telerik.Windows.Controls.GridViewColumn column = grid.Columns[sort.Key];
                grid.SortDescriptors.Add(new ColumnSortDescriptor
                {
                    Column = column,
                    SortDirection = sort.Value
                });
            }
            grid.SortDescriptors.ResumeNotifications();
        }

        public static void PinRow(GridViewDataControl grid, object pinnedItem)
        {
            // This is a toggle, so calling it on a row that is already pinned unpins it; callers
            // check IsPinned first.
            Telerik.Windows.Controls.RadGridViewCommands.TogglePinnedRowState.Execute(pinnedItem, grid);
        }
    }
}
