/*
 * Splits the MathFunction enum into two freshly built lists of button view models by numeric
 * value: members below 25 go to the board and members from 25 up go to the popup. Each button gets
 * the description "Atom.Calculator.{name}.Tip" built from the member name.
 */
namespace DALMELIO.Presentation.ViewModels.AtomSetting.Calculator
{
    using System;
    using System.Collections.ObjectModel;

    public class FunctionFactory
    {
        public static ObservableCollection<FunctionViewModel> InitBoardFunctions()
        {
            ObservableCollection<FunctionViewModel> rst = new ObservableCollection<FunctionViewModel>();
            // Enum.GetValues returns the members sorted by value, so buttons appear in numeric
            // order.
            var values = Enum.GetValues(typeof(MathFunction));
            foreach (MathFunction value in values)
            {
                // The threshold 25 must match the one in InitPopupFunctions, so that every member
                // lands in exactly one list.
                if ((int)value < 25)
                {
                    var vm = new FunctionViewModel(value)
                    {
                        Description = $"Atom.Calculator.{value}.Tip"
                    };
                    rst.Add(vm);
                }
            }
            return rst;
        }

        public static ObservableCollection<FunctionViewModel> InitPopupFunctions()
        {
            ObservableCollection<FunctionViewModel> rst = new ObservableCollection<FunctionViewModel>();
            var values = Enum.GetValues(typeof(MathFunction));
            foreach (MathFunction value in values)
            {
                if ((int)value >= 25)
                {
                    var vm = new FunctionViewModel(value)
                    {
                        Description = $"Atom.Calculator.{value}.Tip"
                    };
                    rst.Add(vm);
                }
            }
            return rst;
        }
    }
}
