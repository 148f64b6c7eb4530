/*
 * A button that opens a multiple-selection dialog over a tree of reference items and passes the
 * checked items to a bound command. Callers bind InputAtomsEX, InputTypeFilterEX and
 * DataContextAtomEX, which go into a SelectableReferenceTreeViewModel, and AddItemsCommandEX,
 * which receives the selection. The inner ShowWindowButton runs ShowWindowCommand, whose callback
 * AddMulitOutput does the work in order: it refreshes the InputAtomsEX binding, shows the dialog
 * through IWindowPopupService, and runs the command only when the dialog returns true.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Core;

namespace DALMELIO.Presentation.Shell.Common.Reference
{
    /// <summary>
    /// AddMultipleRefItemButtom.xaml 的交互逻辑
    /// </summary>
    public partial class AddMultipleRefItemButton : UserControl
    {
        /// <summary>
        /// Source atoms offered in the dialog; when the dialog opens, a null value is replaced by
        /// an empty list.
        /// </summary>
        public static readonly DependencyProperty InputAtomsEXProperty = DependencyProperty.Register(
    "InputAtomsEX",
    typeof(IEnumerable<IAtom>),
    typeof(AddMultipleRefItemButton),
    new PropertyMetadata(null));
        public IEnumerable<IAtom> InputAtomsEX
        {
            get => (IEnumerable<IAtom>)GetValue(InputAtomsEXProperty);
            set => SetValue(InputAtomsEXProperty, value);
        }

        /// <summary>
        /// Type filter handed unchanged to the tree view model, including when it is null.
        /// </summary>
        public static readonly DependencyProperty InputTypeFilterEXProperty = DependencyProperty.Register(
    "InputTypeFilterEX",
    typeof(IEnumerable<System.Type>),
    typeof(AddMultipleRefItemButton),
    new PropertyMetadata(null));
        public IEnumerable<System.Type> InputTypeFilterEX
        {
            get => (IEnumerable<System.Type>)GetValue(InputTypeFilterEXProperty);
            set => SetValue(InputTypeFilterEXProperty, value);
        }

        /// <summary>
        /// Executed with the IList&lt;SelectableReferenceTreeData&gt; of chosen items after the
        /// dialog is confirmed; when unset, confirming has no further effect.
        /// </summary>
        public static readonly DependencyProperty AddItemsCommandEXProperty = DependencyProperty.Register(
    "AddItemsCommandEX",
    typeof(ICommand),
    typeof(AddMultipleRefItemButton),
    new PropertyMetadata(null));
        public static readonly DependencyProperty DataContextAtomEXProperty = DependencyProperty.Register(
    "DataContextAtomEX",
    typeof(IAtom),
    typeof(AddMultipleRefItemButton),
    new PropertyMetadata(null));

        public ICommand AddItemsCommandEX
        {
            get { return (ICommand)GetValue(AddItemsCommandEXProperty); }
            set { SetValue(AddItemsCommandEXProperty, value); }
        }
        public IAtom DataContextAtomEX
        {
            get { return (IAtom)GetValue(DataContextAtomEXProperty); }
            set { SetValue(DataContextAtomEXProperty, value); }
        }

        /// <summary>
        /// A plain property rather than a dependency property: it is assigned once in the
        /// constructor and becomes the DataContext of ShowWindowButton.
        /// </summary>
        public ICommand ShowWindowCommand { get; set; }

        public AddMultipleRefItemButton()
        {
            ShowWindowCommand = new ButtonCommand("AlgoCntr.AddMulitOutput", AddMulitOutput)
            {
                Icon = IconEnum.Add,
                IsShowText = false
            };

            InitializeComponent();

            // ShowWindowButton only exists after InitializeComponent, so this assignment must come
            // after it. Giving the button its own DataContext binds it to the command instead of
            // the DataContext the control inherits.
            ShowWindowButton.DataContext = ShowWindowCommand;
        }
        public void ForceRefreshInputAtomsEXBinding()
        {
            // 确保如果混合绑定没有更新到这个 FW_UI 的 InputAtomsEX 属性（在本应继承下级父作用域的数据上下文但属性没更新到视图，原理具体忘了）
            var expression = GetBindingExpression(InputAtomsEXProperty);
            // GetBindingExpression returns null when InputAtomsEX is not bound, and then there is
            // nothing to refresh.
            if(expression != null)
                expression.UpdateTarget();
        }
        private void AddMulitOutput(object obj)
        {
            IList<SelectableReferenceTreeData> selection = new List<SelectableReferenceTreeData>();

            ForceRefreshInputAtomsEXBinding();

            if(InputAtomsEX == null)
                InputAtomsEX = new List<IAtom>();
            // The view model fills the selection list passed by reference. That list is what
            // gets passed to AddItemsCommandEX.
            var selectableReferenceTreeViewModel = new SelectableReferenceTreeViewModel(InputAtomsEX, ref selection, InputTypeFilterEX, DataContextAtomEX);
            var result = ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.MultipleSelectionWindow, selectableReferenceTreeViewModel);

            // The result is a nullable bool, so both false and null skip the command.
            if (result == true)
                AddItemsCommandEX?.Execute(selection);

            // Clean runs whether or not the dialog was confirmed, and only after the command has
            // used the selection.
            selectableReferenceTreeViewModel.Clean();
        }
    }
}
