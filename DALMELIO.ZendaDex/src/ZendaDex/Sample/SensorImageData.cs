namespace Zendadex.Sample
{
    /// <summary>
    /// One acquisition: the Z-map and intensity packages that arrive for a requested number of
    /// profiles (rows), joined in arrival order.
    /// </summary>
    class SensorImageData
    {
        public SensorImageData(int requestedHeight)
        {
            RequestedHeight = requestedHeight;
        }

        public int RequestedHeight { get; }

        public int Width { get; private set; }

        /// <summary>
        /// Rows received so far.
        /// </summary>
        public int CurrentHeight { get; private set; }

        public PackagedImage<ushort> ZMapImage { get; } = new PackagedImage<ushort>();

        public PackagedImage<ushort> ZMapIntensityImage { get; } = new PackagedImage<ushort>();

        /// <summary>
        /// Adds one package of height rows; a null array (type not acquired) is skipped.
        /// </summary>
        public void AddPackage(int width, int height, ushort[] zMap, ushort[] intensity)
        {
            Width = width;
            CurrentHeight += height;
            if (zMap != null)
                ZMapImage.AddPackageData(zMap, width * height);
            if (intensity != null)
                ZMapIntensityImage.AddPackageData(intensity, width * height);
        }

        public bool ContainsFullImages()
        {
            return RequestedHeight > 0 && CurrentHeight >= RequestedHeight;
        }
    }
}
