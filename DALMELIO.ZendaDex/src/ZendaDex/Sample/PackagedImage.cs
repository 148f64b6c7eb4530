/*
 * Collects chunks of data in arrival order and later joins them into one flat array.
 * AddPackageData stores a private copy of each chunk with a declared element count, GetImageSize
 * adds up those counts, and GetImage allocates that total and copies the first Size elements of
 * every chunk in insertion order. Each access to the chunk list happens under a lock on that list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zendadex.Sample
{
    class PackagedImage<intType>
    {
        struct Package
        {
            public intType[] Data;
            public int Size;
            public Package(intType[] data, int size)
            {
                Data = data;
                Size = size;
            }
        }

        List<Package> _packages = new List<Package>();

        public intType[] GetImage()
        {
            var size = GetImageSize();

            // With no chunks, or only zero-sized ones, the caller gets null instead of an empty
            // array.
            if (size == 0)
                return null;

            var data = new intType[size];

            var i = 0;

            lock(_packages)
            {
                foreach (var pack in _packages)
                {
                    for (int j = 0; j < pack.Size; j++)
                    {
                        data[i++] = pack.Data[j];
                    }
                }
            }

            return data;
        }

        public void AddPackageData(intType[] data, int size)
        {
            // ToArray takes a copy, so a caller may reuse its buffer after this returns without
            // changing stored chunks.
            var packageData = data.ToArray();

            lock(_packages)
                _packages.Add(new Package(packageData, size));
        }

        public int GetImageSize()
        {
            int size = 0;

            lock(_packages)
                foreach (var pack in _packages)
                    size += pack.Size;

            return size;
        }
    }
}
