namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Sensor type of a camera: area or line scan.
    /// </summary>
    public enum CameraScanTypeEnum
    {
        Area = 0,
        Line,
        EVEN,
        AreaScan = Area,
        Areascan = Area,
        LineScan = Line,
        Linescan = Line,
    }
}
