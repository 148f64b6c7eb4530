/*
 * Code-behind for the database manager view. When a tree node with a non-empty TableId is
 * selected, it runs the view model's LoadItemsCommand and then rebuilds dgTable's columns from the
 * view model's ColumnNames. Each column gets a template built in code whose TextBlock binds to
 * ColNamePrefix plus the column index, so row items must expose properties with those names.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DALMELIO.Models.Base.Specific.DBManager;
using DALMELIO.Presentation.ViewModels.DBManager;

namespace DALMELIO.Presentation.Shell.UserControls.DBManager
{
    /// <summary>
    /// DBManagerView.xaml 的交互逻辑
    /// </summary>
    public partial class DBManagerView : UserControl
    {
        public DBManagerView()
        {
            InitializeComponent();
        }

        private void TreeNodes_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.NewValue != null)
            {
                var item = e.NewValue as TableNodeViewModel;
                if(item != null && !string.IsNullOrEmpty(item.TableId))
                {
                    var vm = this.DataContext as DBManagerViewModel;
                    if(vm != null)
                    {
                        vm.LoadItemsCommand.Execute(item);

                        UpateGrid(vm,item.TableType);
                    }
                }
            }
        }

        private void UpateGrid(DBManagerViewModel vm, TableType tableType)
        {
            // Old columns are dropped first, so selecting another table replaces the layout rather
            // than appending to it.
            dgTable.Columns.Clear();
            // Example: with ColumnNames "Id", "Name", "Value" and a prefix of "C", the columns
            // bind to C0, C1 and C2. The first is 1* wide with a minimum of 40, the others are 3*
            // with a minimum of 80, and for a Result table the last one has a minimum of 180.
            var colCount = vm.ColumnNames.Count;
            for(int i=0;i<colCount;i++)
            {
                var col = new DataGridTemplateColumn();

                col.Header = vm.ColumnNames[i];
                col.CellTemplate = CreateCellTemplate($"{vm.ColNamePrefix}{i}");

                if (i == 0)
                {
                    col.MinWidth = 40;
                    col.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                }
                else
                {
                    col.MinWidth = 80;
                    col.Width = new DataGridLength(3, DataGridLengthUnitType.Star);
                    if (tableType == TableType.Result && i == colCount - 1)
                    {
                        col.MinWidth = 180;
                    }
                }

                dgTable.Columns.Add(col);
            }
        }

        private DataTemplate CreateCellTemplate(string bindingPath)
        {
            var factory = new FrameworkElementFactory(typeof(Grid));

            var textBlock = new FrameworkElementFactory(typeof(TextBlock));
            textBlock.SetValue(TextBlock.MarginProperty, new Thickness(10,0,10, 0));
            textBlock.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
            var binding = new Binding { Path = new PropertyPath(bindingPath) };
            textBlock.SetBinding(TextBlock.TextProperty, binding);

            factory.AppendChild(textBlock);

            var cellTemplate = new DataTemplate { VisualTree = factory };
            // Sealing makes the template immutable so every cell in the column can share it.
            cellTemplate.Seal();
            return cellTemplate;
        }
        
    }
}
