namespace DALMELIO.Models.Base.Specific.Device.Visitors
{
    /// <summary>
    ///     参数范围
    /// </summary>
    public class ParameterRange
    {
        /// <summary>
        ///     最小值
        /// </summary>
        public double Min { get; set; }

        /// <summary>
        ///     最大值
        /// </summary>
        public double Max { get; set; }

        /// <summary>
        ///     增量
        /// </summary>
        public double Inc { get; set; } = 1.0;

        public override string ToString()
        {
            return $"Range:[Min={Min},Max={Max},Inc={Inc}]";
        }
    }
}
