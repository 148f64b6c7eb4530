using System;

namespace DALMELIO.Core.DataTypes
{
    /// <summary>
    /// A width and height in whole pixels.
    /// </summary>
    [Serializable]
    public struct IntSize
    {
        public IntSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }

        public int Height { get; set; }

        public override string ToString()
        {
            return string.Format("{0},{1}", Width, Height);
        }
    }
}
