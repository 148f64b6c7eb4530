/*
 * Picks the editing template for a recipe item from the item's value Type. It tests arrays,
 * numbers, bool, other primitives and strings, connector data, module paths and image-adjust data,
 * in that order. Any other type, any item that is not a RecipeItemViewModel, and any exception
 * during the checks give the None template.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.Recipe;
using DALMELIO.Services.Zalnovio.MPA;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.Shell.UserControls.Recipe
{
    class RecipeItemValueEditingTemplateSelector : DataTemplateSelector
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

                    // Only arrays of primitives or strings get the Array template; other arrays
                    // fall through to the later checks.
                    if (type.IsArray)
                    {
                        if (type.GetElementType().IsPrimitive || type.GetElementType() == typeof(string))
                            return Array;
                    }

                    //  basic data type
                    if (IsNumericType(type))
                        return Numeric;

                    // Order matters here: bool and most numeric types are primitive too, so
                    // testing them after IsPrimitive would send them to String. Remaining
                    // primitives, such as char, reach String.
                    if (type == typeof(bool))
                        return Bool;

                    if (type.IsPrimitive || type == typeof(string))
                        return String;

                    // IsAssignableFrom matches the interface itself and every implementing type,
                    // so any connector data class selects Connector.
                    if (typeof(IConnectorData).IsAssignableFrom(type))
                        return Connector;

                    if (typeof(ModulePath).IsAssignableFrom(type))
                        return ModulePath;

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
                // A failure, such as a null Type, ends in the None template instead of letting an
                // exception escape template selection.
                return None;
            }
        }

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
