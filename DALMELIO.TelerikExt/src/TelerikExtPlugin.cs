/*
 * Registers this plugin's XAML resources with the theme manager, then registers HMI chart and
 * overview-map tools with the HMI factory manager. Each tool gets two registrations. The first
 * maps a string key to a creator of the model. The second maps the model type to three delegates:
 * one builds the view model, one gives the display template key and one gives the settings
 * template key. IsInitialized becomes true only after every registration has returned, so an
 * exception from any service call leaves it false.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.TelerikExt.Models.HMI;
using DALMELIO.TelerikExt.ViewModels.HMI;
using DALMELIO.TelerikExt.UserControls.HMI;

namespace DALMELIO.TelerikExt
{
    public class TelerikExtPlugin : IPlugin
    {
        /// <summary>
        /// Key under which the resource dictionary is added to the theme manager.
        /// </summary>
        private const string Name = "TelerikExt";
        private const int Version = 1;

        public bool IsInitialized { get; private set; }

        public int GetVersion()
        {
            return Version;
        }

        public void Initialize()
        {
            // The pack URI resolves to Specific.xaml inside this plugin's own assembly.
            ServiceManager.Instance.GetService<IThemeManager>().AddPluginResources(Name,
                new List<Uri>
                {
                    new Uri("pack://application:,,,/DALMELIO.TelerikExt;component/Resources/Specific.xaml", UriKind.RelativeOrAbsolute),
                });

            //注册HMI Tool
            var hmiFactory = ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.Factory.IHMIFactoryManager>();

            // Each creator ignores its string argument and returns a fresh model instance on every
            // call.
            hmiFactory.RegisterCreator("Chart.BarChart", (s) => { return new HMIDBBarChart(); });
            hmiFactory.RegisterCreator("Chart.LineChart", (s) => { return new HMIDBLineChart(); });
            hmiFactory.RegisterCreator("Chart.AnalysisLineChart", (s) => { return new HMIDBAnalysisLineChart(); });

            hmiFactory.RegisterCreator("Result.Overviewmap", (s) => { return new Models.HMI.HMIOverviewmap(); });

            var vmFactory = hmiFactory.HMIVMCreatorFactory;
            // The bar chart's display key is written as a literal, while the other keys are built
            // with nameof. It shares DBChartSettingUI with the line chart as its settings
            // template.
            vmFactory.RegisterViewModelCreator(typeof(Models.HMI.HMIDBBarChart),
              (hMITool) => { return new HMIDBBarChartViewModel(hMITool); },
              (hMITool) => { return "DALMELIO.TelerikExt.DBBarChartDisplayUI.DataTemplate"; },
              (hMITool) => { return $"DALMELIO.TelerikExt.{nameof(DBChartSettingUI)}.DataTemplate"; });

            vmFactory.RegisterViewModelCreator(typeof(Models.HMI.HMIDBLineChart),
                (hMITool) => { return new HMIDBLineChartViewModel(hMITool); },
                (hMITool) => { return $"DALMELIO.TelerikExt.{nameof(DBLineChartDisplayUI)}.DataTemplate"; },
                (hMITool) => { return $"DALMELIO.TelerikExt.{nameof(DBChartSettingUI)}.DataTemplate"; });

            // The analysis line chart has its own settings template, unlike the bar and line
            // charts.
            vmFactory.RegisterViewModelCreator(typeof(Models.HMI.HMIDBAnalysisLineChart),
               (hMITool) => { return new ViewModels.HMI.HMIDBAnalysisLineChartViewModel(hMITool); },
               (hMITool) => { return $"DALMELIO.TelerikExt.{nameof(DBAnalysisLineChartDisplayUI)}.DataTemplate"; },
               (hMITool) => { return $"DALMELIO.TelerikExt.{nameof(DBAnalysisLineChartSettingUI)}.DataTemplate"; });

            vmFactory.RegisterViewModelCreator(typeof(Models.HMI.HMIOverviewmap),
                (hMITool) => { return new ViewModels.HMI.HMIOverviewmapViewModel(hMITool); },
                (hMITool) => { return $"DALMELIO.TelerikExt.{nameof(OverviewmapDisplayUI)}.DataTemplate"; },
                (hMITool) => { return $"DALMELIO.TelerikExt.{nameof(OverviewmapSettingUI)}.DataTemplate"; });

            IsInitialized = true;
        }

        /// <summary>
        /// Empty: resources and creators registered in Initialize stay registered, and
        /// IsInitialized stays true.
        /// </summary>
        public void Uinitialize()
        {
        }
    }
}
