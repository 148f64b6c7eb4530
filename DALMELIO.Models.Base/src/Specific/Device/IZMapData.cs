namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// A height map from a 3D camera: Z values, intensity and laser-line thickness per point, the
    /// encoder values per line, and the scale of each axis.
    /// </summary>
    public interface IZMapData
    {
        /// <summary>高度数据，DataWidth * DataHeight 个点</summary>
        ushort[] Data { get; set; }

        int DataWidth { get; set; }

        /// <summary>The number of lines.</summary>
        int DataHeight { get; set; }

        float XResolution { get; set; }

        float YResolution { get; set; }

        float ZResolution { get; set; }

        /// <summary>强度值，与 Data 同样大小；may be empty.</summary>
        ushort[] Intensity { get; set; }

        ushort[] LaserLineThickness { get; set; }

        uint[] Encoder1 { get; set; }

        uint[] Encoder2 { get; set; }

        uint[] Encoder3 { get; set; }

        /// <summary>
        /// Writes the parts that mode selects to the file.
        /// </summary>
        void Save(string filePath, ZMapDataSaveMode mode);

        /// <summary>
        /// Reads a file written by Save.
        /// </summary>
        void LoadFromFile(string filePath);
    }
}
