/*
 * Picks the display template for a recipe item's value, using the same ordered type checks as the
 * editing selector: primitive or string arrays, numbers, bool, remaining primitives and strings,
 * connector data, module paths, then image-adjust data. Unmatched types, non-recipe items and
 * exceptions all give None.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Recipe;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.MPA;

namespace DALMELIO.Presentation.Shell.UserControls.Recipe
{
    class RecipeItemValueTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Numeric { get; set; }
        public DataTemplate String { get; set; }
        public DataTemplate Bool { get; set; }
        public DataTemplate Array { get; set; }
        public DataTemplate Connector { get; set; }
        public DataTemplate ModulePath { get; set; }
        public DataTemplate ImageParameter { get; set; }
        public DataTemplate None { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                if (item is RecipeItemViewModel recipeItem)
                {
                    var type = recipeItem.Type;

                    // An int[] or string[] selects Array; an array of any other element type is
                    // left to the checks below.
                    if (type.IsArray)
                    {
                        if (type.GetElementType().IsPrimitive || type.GetElementType() == typeof(string))
                            return Array;
                    }

                    //  basic data type
                    if (IsNumericType(type))
                        return Numeric;

                    if (type == typeof(bool))
                        return Bool;

                    // By this point bool and the eleven numeric types have already returned, so
                    // only other primitives, such as char, plus string get String.
                    if (type.IsPrimitive || type == typeof(string))
                        return String;

                    if (typeof(IConnectorData).IsAssignableFrom(type))
                        return Connector;

                    if (typeof(ModulePath).IsAssignableFrom(type))
                        return ModulePath;

                    // This is an exact type match, so a class derived from MPAAdjustImageData does
                    // not get the ImageParameter template.
                    if (type == typeof(MPAAdjustImageData))
                        return ImageParameter;


                    return None;
                }
                else
                {
                    return None;
                }
            }
            catch(Exception)
            {
                return None;
            }
        }

        /// <summary>
        /// Numeric types are compared exactly, so nullable forms such as int? do not count as
        /// numeric here and fall through to the later checks.
        /// </summary>
        private bool IsNumericType(Type type)
        {
            if (type == typeof(byte) ||
                type == typeof(sbyte) ||
                type == typeof(short) ||
                type == typeof(ushort) ||
                type == typeof(int) ||
                type == typeof(uint) ||
                type == typeof(long) ||
                type == typeof(ulong) ||
                type == typeof(float) ||
                type == typeof(double) ||
                type == typeof(decimal))
            {
                return true;
            }

            return false;
        }
    }
}
