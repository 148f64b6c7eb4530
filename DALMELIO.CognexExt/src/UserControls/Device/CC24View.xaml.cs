/*
 * Picks the WPF data template for each bit-status item or group shown in the CC24 device view. The
 * selector is reached from XAML through a markup extension. The extension hands out one shared
 * selector instance. The selector maps the item's view-model type to a resource key and looks that
 * key up from the container element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.CognexExt.ViewModels.DeviceSetting;

namespace DALMELIO.CognexExt.UserControls.Device {
  /// <summary>
  /// CC24View.xaml 的互動邏輯
  /// </summary>
  public partial class CC24View : UserControl {
    public CC24View() {
      InitializeComponent();
    }
  }

  /// <summary>
  /// Lets XAML use the selector as a markup expression instead of declaring it as a resource.
  /// </summary>
  public class Cc24BitDataDataTemplateSelectorExtension : MarkupExtension {
    private static Cc24BitDataDataTemplateSelector _instance; // 單例模式

    public override object ProvideValue(System.IServiceProvider serviceProvider) {
      // The selector is created on the first ProvideValue call and then returned to every later
      // XAML use.
      return _instance ?? (_instance = new Cc24BitDataDataTemplateSelector());
    }

    private class Cc24BitDataDataTemplateSelector : DataTemplateSelector {
      public override DataTemplate SelectTemplate(object item, DependencyObject container) {
        var fe = container as FrameworkElement;
        // A container that is not a FrameworkElement, or an item that is not a ViewModel, falls
        // through to the base selector. A key that TryFindResource cannot find yields null, so the
        // item gets no template.
        if (fe != null && item is ViewModel model) {
          // Cases are tested top to bottom, so an item matching more than one listed type takes
          // the first matching template.
          switch (model) {
          case PlcBitDataStatusItemViewModel _:
            return fe.TryFindResource("CognexCC24.PLCBitDataStatus.DataTemplate") as DataTemplate;
          case PcBitDataStatusItemViewModel _:
            return fe.TryFindResource("CognexCC24.PCBitDataStatus.DataTemplate") as DataTemplate;
          case PlcBitDataStatusGroupViewModel _:
            return fe.TryFindResource("CognexCC24.PlcBitDataStatusGroup.DataTemplate") as DataTemplate;
          // Three group types share the PcBitDataStatusGroup template: system status, current job
          // ID and the generic PC bit group.
          case PCSystemStatusGroupViewModel _:
            return fe.TryFindResource("CognexCC24.PcBitDataStatusGroup.DataTemplate") as DataTemplate;
          case PCCurrentJobIDGroupViewModel _:
            return fe.TryFindResource("CognexCC24.PcBitDataStatusGroup.DataTemplate") as DataTemplate;
          case PCEngineGroupViewModel _:
            return fe.TryFindResource("CognexCC24.PCEngineGroup.DataTemplate") as DataTemplate;
          case PcBitDataStatusGroupViewModel _:
            return fe.TryFindResource("CognexCC24.PcBitDataStatusGroup.DataTemplate") as DataTemplate;
          }
        }

        return base.SelectTemplate(item, container);
      }
    }


  }
}
