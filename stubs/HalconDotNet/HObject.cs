// Stand-in for the Halcon library's .NET layer (HalconDotNet): iconic objects. An object is a list
// of iconic parts; an image part holds its pixel type, size and one block of pixel memory per
// channel, which the image's own members fill and hand out.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace HalconDotNet
{
    /// <summary>One iconic part: an image with its channels, or another class of object.</summary>
    internal sealed class HIconic
    {
        public HIconic(string type, int width, int height, IntPtr[] source)
        {
            Type = type;
            Width = width;
            Height = height;
            int size = width * height * BytesPerPixel(type);
            Channels = new IntPtr[source.Length];
            for (int i = 0; i < source.Length; i++)
            {
                Channels[i] = Marshal.AllocHGlobal(size);
                unsafe
                {
                    Buffer.MemoryCopy((void*)source[i], (void*)Channels[i], size, size);
                }
            }
        }

        public string Class => "image";
        public string Type { get; }
        public int Width { get; }
        public int Height { get; }
        public IntPtr[] Channels { get; }

        internal static int BytesPerPixel(string type)
        {
            switch (type)
            {
                case "byte": return 1;
                case "uint2":
                case "int2": return 2;
                case "int4":
                case "real": return 4;
                default: throw new HOperatorException($"Wrong pixel type: {type}");
            }
        }

        ~HIconic()
        {
            foreach (var channel in Channels)
                Marshal.FreeHGlobal(channel);
        }
    }

    public class HObject : IDisposable
    {
        /// <summary>The parts, or null while the object is not initialized.</summary>
        internal List<HIconic> Parts;

        public HObject()
        {
        }

        /// <summary>The same iconic parts as the given object.</summary>
        public HObject(HObject obj)
        {
            Parts = obj?.Parts;
        }

        internal HObject(List<HIconic> parts)
        {
            Parts = parts;
        }

        public bool IsInitialized() => Parts != null;

        public virtual void Dispose()
        {
            Parts = null;
        }

        internal HIconic Image
        {
            get
            {
                if (Parts == null || Parts.Count == 0)
                    throw new HOperatorException("Object not initialized or empty");
                return Parts[0];
            }
        }
    }

    public class HImage : HObject
    {
        public HImage()
        {
        }

        public HImage(HObject obj) : base(obj)
        {
        }

        public void GenImage1(string type, int width, int height, IntPtr pixelPointer)
        {
            Parts = new List<HIconic> { new HIconic(type, width, height, new[] { pixelPointer }) };
        }

        public void GenImage3(string type, int width, int height, IntPtr pixelPointerRed, IntPtr pixelPointerGreen, IntPtr pixelPointerBlue)
        {
            Parts = new List<HIconic> { new HIconic(type, width, height, new[] { pixelPointerRed, pixelPointerGreen, pixelPointerBlue }) };
        }

        public int CountChannels() => Image.Channels.Length;

        public IntPtr GetImagePointer1(out string type, out int width, out int height)
        {
            var image = Image;
            type = image.Type;
            width = image.Width;
            height = image.Height;
            return image.Channels[0];
        }

        public void GetImagePointer3(out IntPtr pointerRed, out IntPtr pointerGreen, out IntPtr pointerBlue, out string type, out int width, out int height)
        {
            var image = Image;
            if (image.Channels.Length != 3)
                throw new HOperatorException($"get_image_pointer3: the image has {image.Channels.Length} channels, not 3");
            pointerRed = image.Channels[0];
            pointerGreen = image.Channels[1];
            pointerBlue = image.Channels[2];
            type = image.Type;
            width = image.Width;
            height = image.Height;
        }
    }
}
