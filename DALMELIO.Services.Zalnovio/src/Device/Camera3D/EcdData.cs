/*
 * Reads and writes a binary height-map file. The file holds a header of version, width, height,
 * two sample intervals and a reserved block, followed by Width×Height 32-bit integers. Loading
 * accepts two header layouts chosen by the version number; saving always writes the version-2
 * layout. ZMapData is an empty concrete subclass of ZMapDataBase.
 */
using System;
using System.IO;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D
{
    public class EcdData
    {
        public const int LatestVersion = 2;

        /// <summary>
        /// 数据高度。
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// 数据的宽度。
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// X采样间隔(单位：Um)。
        /// </summary>
        public double XInterval { get; set; }

        /// <summary>
        /// Y采样间隔(单位：Um)。
        /// </summary>
        public double YInterval { get; set; }

        /// <summary>
        /// 数据列表。百纳米级(单位:百nm)
        /// </summary>
        public int[] Data { get; set; }

        /// <summary>
        /// 数据版本，默认为EcdData.LatestVersion.
        /// </summary>
        public uint Version { get; set; } = LatestVersion;

        public EcdData()
        {
            // Starting with an empty array rather than null means Save on a new instance writes
            // only the header.
            this.Data = Array.Empty<int>();
        }

        /// <summary>
        /// 从文件中读取ECD数据。
        /// </summary>
        /// <param name="filePath"></param>
        /// <exception cref="Exception">文件路径不存在或版本已更改。</exception>
        public void LoadFromFile(string filePath)
        {
            using (Stream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                using (var reader = new BinaryReader(stream))
                {
                    // Version 2 stores the intervals right after the height, followed by a 4-byte
                    // field; other versions put that field before the intervals. In version 2,
                    // that field plus the next 10208 bytes make up the 10212-byte block Save
                    // writes.
                    this.Version = reader.ReadUInt32();
                    this.Width = reader.ReadInt32();
                    this.Height = reader.ReadInt32();
                    if (this.Version == 2)
                    {
                        // Intervals are rounded to three decimals on load.
                        this.XInterval = Math.Round(reader.ReadDouble(), 3);
                        this.YInterval = Math.Round(reader.ReadDouble(), 3);
                        reader.ReadInt32();
                    }
                    else
                    {
                        reader.ReadInt32();
                        this.XInterval = Math.Round(reader.ReadDouble(), 3);
                        this.YInterval = Math.Round(reader.ReadDouble(), 3);
                    }
                    reader.ReadBytes(10208);//备用数据 10208
                    // The product is computed as long so a large header cannot overflow int. For
                    // example, 50000×50000 gives 2,500,000,000, beyond int.MaxValue, and is
                    // rejected, as is any size needing more 4-byte values than remain in the file.
                    long count = (long)this.Width * this.Height;
                    long available = (stream.Length - stream.Position) / sizeof(int);
                    if (this.Width < 0 || this.Height < 0 || count > available || count > int.MaxValue)
                    {
                        throw new InvalidDataException($"Invalid ECD size {this.Width}x{this.Height}.");
                    }
                    int[] data = new int[count];
                    for (int i = 0; i < data.Length; i++)
                    {
                        data[i] = reader.ReadInt32();
                    }
                    this.Data = data;
                }
            }
        }

        /// <summary>
        /// 保存ecd文件。
        /// </summary>
        /// <param name="filePath"></param>
        public void Save(string filePath)
        {
            using (Stream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                using (var writer = new BinaryWriter(stream))
                {

                    // This writes LatestVersion, not the Version property, so the layout below
                    // matches the version-2 branch of LoadFromFile.
                    writer.Write(EcdData.LatestVersion);
                    writer.Write(this.Width);
                    writer.Write(this.Height);

                    writer.Write(this.XInterval);
                    writer.Write(this.YInterval);
                    // The reserved block is zero-filled. No Width×Height check is made on save, so
                    // the length of Data alone decides how many values follow.
                    byte[] backupData = new byte[10212];

                    var data = this.Data;
                    writer.Write(backupData, 0, backupData.Length);
                    for (int i = 0; i < data.Length; i++)
                    {
                        writer.Write(data[i]);
                    }
                    stream.Flush();
                    stream.Close();
                    writer.Close();
                }
            }
        }
    }


    /// <summary>
    /// Adds no members to ZMapDataBase and only calls its parameterless constructor.
    /// </summary>
    public class ZMapData : ZMapDataBase
    {
        public ZMapData() : base()
        {
        }
    }
}
