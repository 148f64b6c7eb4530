/*
 * Day, Hour and Minute time units for the DB charts, each tagged with a translation key.
 */
namespace DALMELIO.TelerikExt.ViewModels.HMI
{
    public enum DateTimeType
    {
        [DALMELIO.Core.Utilities.TranslaterDescription("HMI.DBChart.Day")]
        Day,

        [DALMELIO.Core.Utilities.TranslaterDescription("HMI.DBChart.Hour")]
        Hour,

        [DALMELIO.Core.Utilities.TranslaterDescription("HMI.DBChart.Minute")]
        Minute,
    }
}
