/*
 * Replaces part of the Telerik control localization. It intercepts a fixed set of Telerik string
 * keys and returns the application's own translation for each, and it passes every other key to
 * the base manager. The keys cover window caption buttons, data pager labels and grid view filter
 * labels. Each maps to an application key that starts with "Telerik." and is resolved through
 * TranslateHelper.Translate.
 */
namespace DALMELIO.Presentation.Shell.Common
{
    public class TelerikCustomLoalizationManager : Telerik.Windows.Controls.LocalizationManager
    {
        public TelerikCustomLoalizationManager() : base()
        {
        }

        /// <summary>
        /// The switch matches keys exactly and case-sensitively, so "close" falls through to the
        /// base lookup. Each matched case returns directly, so only unmatched keys reach the final
        /// line.
        /// </summary>
        public override string GetStringOverride(string key)
        {
            switch (key)
            {
                // The four window caption buttons map to keys that add only the "Telerik." prefix.
                // For example, "Close" becomes "Telerik.Close".
                case "Close":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.Close", true);
                case "Maximize":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.Maximize", true);
                case "Restore":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.Restore", true);
                case "Minimize":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.Minimize", true);

                // The data pager's page label and its "of" label keep their names under the same
                // prefix.
                case "RadDataPagerPage":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.RadDataPagerPage", true); 
                case "RadDataPagerOf":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.RadDataPagerOf", true); 

                // Grid view filter keys gain "GridView" after the prefix, so "ClearFilter" becomes
                // "Telerik.GridViewClearFilter" and "FilterAnd" becomes
                // "Telerik.GridViewFilterAnd". The application's translation keys must follow this
                // naming or these labels will not match.
                case "ClearFilter":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewClearFilter", true);
                case "Filter":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilter", true);
                case "FilterAnd":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterAnd", true);
                case "FilterContains":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterContains", true);
                case "FilterDoesNotContain":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterDoesNotContain", true);
                case "FilterEndsWith":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterEndsWith", true);
                case "FilterIsContainedIn":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterIsContainedIn", true);
                case "FilterIsEqualTo":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterIsEqualTo", true);
                case "FilterIsGreaterThan":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterIsGreaterThan", true);
                case "FilterIsGreaterThanOrEqualTo":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterIsGreaterThanOrEqualTo", true);
                case "FilterIsNotContainedIn":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterIsNotContainedIn", true);
                case "FilterIsLessThan":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterIsLessThan", true);
                case "FilterIsLessThanOrEqualTo":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterIsLessThanOrEqualTo", true);
                case "FilterIsNotEqualTo":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterIsNotEqualTo", true);
                case "FilterMatchCase":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterMatchCase", true);
                case "FilterOr":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterOr", true);
                case "FilterSelectAll":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterSelectAll", true);
                case "FilterShowRowsWithValueThat":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterShowRowsWithValueThat", true);
                case "FilterStartsWith":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterStartsWith", true);

                // Filter operators for null and empty values follow the same GridView naming, so
                // "FilterIsNull" becomes "Telerik.GridViewFilterIsNull".
                case "FilterIsNull":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterIsNull", true);
                case "FilterIsNotNull":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterIsNotNull", true); 
                case "FilterIsEmpty":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterIsEmpty", true); 
                case "FilterIsNotEmpty":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterIsNotEmpty", true);

                // These two keys are looked up as "Telerik.GridViewFilterDistinctValueNull" and
                // "Telerik.GridViewFilterDistinctValueStringEmpty".
                case "FilterDistinctValueNull":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterDistinctValueNull", true); 
                case "FilterDistinctValueStringEmpty":
                    return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Telerik.GridViewFilterDistinctValueStringEmpty", true);
                  
            }

            // Any key not listed above keeps the text the Telerik base manager provides.
            return base.GetStringOverride(key);
        }
    }
}
