/*
 * Picks the data template for a reference item editor from the kind of view model and the declared
 * type of its item. XAML supplies one DataTemplate per case through these properties.
 * SelectTemplate tests the view model's own type first, then its ManualContent, then RefItem.Type,
 * and returns the first match. Anything that is not a RefItemControlViewModel, or that makes the
 * checks throw, gets null.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool;
using DALMELIO.Presentation.ViewModels.Common.Reference;

namespace DALMELIO.Presentation.Shell.Common.Reference
{
    /// <summary>
    /// 用于在 string 类型支持浏览按钮时
    /// 用选择器选择到合适数据模版进行绑定
    /// </summary>
    class ManualControlTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// String-typed items use this template only when DirectoryMode is Unconfine; the other
        /// modes use SelectFolder, OpenFile or SaveFile.
        /// </summary>
        public DataTemplate String { get; set; }
        public DataTemplate TChar { get; set; }
        public DataTemplate Bool { get; set; }
        public DataTemplate Int { get; set; }
        public DataTemplate UInt { get; set; }
        public DataTemplate Int16 { get; set; }
        public DataTemplate UInt16 { get; set; }
        public DataTemplate Int64 { get; set; }
        public DataTemplate UInt64 { get; set; }
        public DataTemplate Double { get; set; }
        public DataTemplate Float { get; set; }
        public DataTemplate SelectFolder { get; set; }
        public DataTemplate OpenFile { get; set; }
        public DataTemplate SaveFile { get; set; }
        /// <summary>
        /// Used only when the item's type is exactly System.ValueType. Concrete value types that
        /// match none of the listed types, such as decimal, get NonManual.
        /// </summary>
        public DataTemplate ValueTypeTemplate { get; set; }
        public DataTemplate Byte { get; set; }
        /// <summary>
        /// Used for arrays whose element type is listed in RefItemBase.BaseTypes; other arrays fall
        /// back to NonManual.
        /// </summary>
        public DataTemplate Array { get; set; }
        /// <summary>
        /// Fallback for any type that matches no earlier case.
        /// </summary>
        public DataTemplate NonManual { get; set; }
        public DataTemplate ComboBox { get; set; }
        public DataTemplate EditComboBox { get; set; }
        public DataTemplate AdvancedComboBox { get; set; }
        public DataTemplate StringOperationParameterFilterDataTemplate { get; set; }
        public DataTemplate CollectiveOperationParameterFilterDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                if(item is RefItemControlViewModel viewModel)
                {
                    #region 用于巧克力算子的下拉框的可选数据模板选择逻辑
                    // These filter view models are tested before ManualContent and RefItem.Type,
                    // so they keep their own templates even when those members would match another
                    // case. They can only reach this point if they derive from
                    // RefItemControlViewModel. The CollectiveOperationTool and
                    // LogicalOperationTool variants share one template.
                    if (item is DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool.RefParameterFilterRefItemControlViewModel)
                    {
                        return this.StringOperationParameterFilterDataTemplate;
                    }
                    if (item is DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool.RefParameterFilterRefItemControlViewModel 
                        || item is DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool.RefParameterFilterRefItemControlViewModel)
                    {
                        return this.CollectiveOperationParameterFilterDataTemplate;
                    }
                    #endregion

                    // Choice-style manual content takes priority over the item's type:
                    // choice-with-input gets the editable combo box, while element or enum choice
                    // gets the plain one. Any other ManualContent falls through to the type
                    // checks.
                    if (viewModel.ManualContent != null)
                    {
                        if (viewModel.ManualContent is ChoiceWithInputRefItemManualContentViewModel)
                        {
                            return this.EditComboBox;
                        }
                        if (viewModel.ManualContent is ElementChoiceRefItemManualContentViewModel
                            || viewModel.ManualContent is EnumChoiceRefItemManualContentViewModel)
                        {
                            return this.ComboBox;
                        }
                    }

                    // Each test uses Equals on the exact Type, so a derived or nullable type such
                    // as int? matches none of them and ends at NonManual unless it is an array.
                    if (viewModel.RefItem.Type.Equals(typeof(String)))
                    {
                        if (viewModel.DirectoryMode == DirectoryMode.Unconfine)
                        {
                            return this.String;
                        }
                        else if (viewModel.DirectoryMode == DirectoryMode.SelectFolder)
                        {
                            return this.SelectFolder;
                        }
                        else if (viewModel.DirectoryMode == DirectoryMode.OpenFile)
                        {
                            return this.OpenFile;
                        }
                        else
                        {
                            // Any DirectoryMode value other than the three tested above gets the
                            // save-file template.
                            return this.SaveFile;
                        }
                    }
                    else if (viewModel.RefItem.Type.Equals(typeof(Boolean)))
                    {
                        return this.Bool;
                    }
                    else if (viewModel.RefItem.Type.Equals(typeof(int)))
                    {
                        return this.Int;
                    }
                    else if (viewModel.RefItem.Type.Equals(typeof(uint)))
                    {
                        return this.UInt;
                    }
                    else if (viewModel.RefItem.Type.Equals(typeof(short)))
                    {
                        return this.Int16;
                    }
                    else if (viewModel.RefItem.Type.Equals(typeof(ushort)))
                    {
                        return this.UInt16;
                    }
                    else if (viewModel.RefItem.Type.Equals(typeof(long)))
                    {
                        return this.Int64;
                    }
                    else if (viewModel.RefItem.Type.Equals(typeof(ulong)))
                    {
                        return this.UInt64;
                    }
                    else if (viewModel.RefItem.Type.Equals(typeof(double)))
                    {
                        return this.Double;
                    }
                    else if (viewModel.RefItem.Type.Equals(typeof(float)))
                    {
                        return this.Float;
                    }
                    else if (viewModel.RefItem.Type.Equals(typeof(ValueType)))
                    {
                        return this.ValueTypeTemplate;
                    }
                    else if (viewModel.RefItem.Type.Equals(typeof(byte)))
                    {
                        return this.Byte;
                    }
                    else if (viewModel.RefItem.Type.Equals(typeof(Char)))
                    {
                        return this.TChar;
                    }
                    else if (viewModel.RefItem.Type.IsArray && RefItemBase.BaseTypes.Contains(viewModel.RefItem.Type.GetElementType()))
                    {
                        return this.Array;
                    }
                    else
                    {
                        return this.NonManual;
                    }
                }
                else
                {
                    return null;
                }

            }
            catch
            {
                // Any exception, such as a null RefItem or RefItem.Type, is swallowed and results
                // in no template.
                return null;
            }
        }
    }
}
