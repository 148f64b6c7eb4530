/*
 * Converts between a SignalTypeEnum value and the checked state of radio buttons. Each button
 * passes the name of one enum member as its converter parameter. Convert checks only the button
 * whose name matches the current value. ConvertBack turns a checked button back into its enum
 * value.
 */
using System.Windows.Controls;
using System;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Models.Base.Specific.Procedure;
using System.Globalization;

namespace DALMELIO.Presentation.Shell.UserControls.DiagramDesigner
{
    /// <summary>
	/// ConnectorSignalChoice.xaml 的交互逻辑
	/// </summary>
	public partial class ConnectorSignalChoice : UserControl
	{
        /// <summary>
        /// 构造函数
        /// </summary>
		public ConnectorSignalChoice()
		{
			this.InitializeComponent();
		}
    }

    /// <summary>
    /// 信号类型与单选按钮选中状态之间的转换器，转换参数为信号类型名称
    /// </summary>
    public class ConnectorSignalTypeToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The match is an exact, case-sensitive comparison of the parameter text. For example,
            // the value LatestSignal with parameter "LatestSignal" gives true, and with
            // "AllSignal" gives false. A null value or null parameter gives false.
            if (value != null && parameter!=null)
            {
                switch ((SignalTypeEnum)value)
                {
                    case SignalTypeEnum.AllSignal:
                        return parameter.ToString().Equals("AllSignal");
                    case SignalTypeEnum.LatestSignal:
                        return parameter.ToString().Equals("LatestSignal");
                    case SignalTypeEnum.None:
                        return parameter.ToString().Equals("None");
                    default:
                        break;
                }
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a value of true produces an enum value, so the button that becomes unchecked
            // during a switch writes nothing back.
            if (value != null && parameter != null&&(bool)value)
            {
                switch (parameter.ToString())
                {
                    case "AllSignal":
                        return SignalTypeEnum.AllSignal;
                    case "LatestSignal":
                        return SignalTypeEnum.LatestSignal;
                    case "None":
                        return SignalTypeEnum.None;
                    default:
                        break;
                }
             }
            // An unchecked button or unknown parameter returns Binding.DoNothing, so the bound
            // SignalType is left as the newly chosen button set it.
            return Binding.DoNothing;
        }
    }
}
