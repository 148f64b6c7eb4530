/*
 * Kinds of report data; Null is 0 and therefore the default value.
 */
namespace DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport
{
    public enum CommonReportDataType
    {
        Null,
        FAI,
        Connector
    }
}
