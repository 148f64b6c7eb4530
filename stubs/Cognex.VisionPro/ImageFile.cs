// Stand-in for the outside vision library (Cognex.VisionPro.ImageFile): image files and image
// databases, written from their callers. Images are kept in the stand-in serializer's own format
// (an image database is a list of images with comments); the JPEG provider holds its quality and
// writes the same format.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;

namespace Cognex.VisionPro.ImageFile
{
    public enum CogImageFileModeConstants
    {
        Closed,
        Read,
        Write
    }

    /// <summary>A list of images, each with a comment, in one file: read whole on Open, written whole on Close.</summary>
    public class CogImageFile
    {
        private List<ICogImage> _images = new List<ICogImage>();
        private List<string> _comments = new List<string>();

        public CogImageFileModeConstants OpenMode { get; private set; }
        public string FileName { get; private set; }
        public int Count => _images.Count;
        public object Provider { get; protected set; }

        public ICogImage this[int index] => _images[index];

        public void Open(string fileName, CogImageFileModeConstants mode)
        {
            if (OpenMode != CogImageFileModeConstants.Closed) Close();
            FileName = fileName;
            _images = new List<ICogImage>();
            _comments = new List<string>();
            if (mode == CogImageFileModeConstants.Read)
            {
                if (!File.Exists(fileName)) throw new CogException("The file " + fileName + " does not exist.");
                using (var stream = File.OpenRead(fileName))
                {
                    var content = (object[])CogSerializer.LoadObjectFromStream(stream, typeof(BinaryFormatter), CogSerializationOptionsConstants.All);
                    _images = (List<ICogImage>)content[0];
                    _comments = (List<string>)content[1];
                }
            }
            OpenMode = mode;
        }

        public void Append(ICogImage image) => Append(image, "");

        public void Append(ICogImage image, string comment)
        {
            if (OpenMode != CogImageFileModeConstants.Write) throw new CogException("The file is not open for writing.");
            _images.Add(image);
            _comments.Add(comment ?? "");
        }

        public string ReadComment(int index) => _comments[index];

        public void Close()
        {
            if (OpenMode == CogImageFileModeConstants.Write)
            {
                using (var stream = File.Create(FileName))
                    CogSerializer.SaveObjectToStream(new object[] { _images, _comments }, stream, typeof(BinaryFormatter), CogSerializationOptionsConstants.All);
            }
            OpenMode = CogImageFileModeConstants.Closed;
        }
    }

    /// <summary>An image database file.</summary>
    public class CogImageFileCDB : CogImageFile
    {
    }

    /// <summary>The JPEG file provider: its quality (0..100).</summary>
    public class CogImageFileJPEG
    {
        public int Quality { get; set; } = 90;
    }

    /// <summary>Opens an image file through its operator; a run reads the next image.</summary>
    [Serializable]
    public class CogImageFileTool : CogToolBase
    {
        [NonSerialized]
        private CogImageFileOperator _operator = new CogImageFileOperator();
        [NonSerialized]
        private int _next;

        public CogImageFileTool() { }
        protected CogImageFileTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public CogImageFileOperator Operator => _operator ?? (_operator = new CogImageFileOperator());
        public ICogImage OutputImage { get; private set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            OutputImage = null;
            if (Operator.OpenMode != CogImageFileModeConstants.Read || Operator.Count == 0) throw new CogException("No image file is open for reading.");
            OutputImage = Operator[_next++ % Operator.Count];
            return CogToolResultConstants.Accept;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    /// <summary>The image file of an image file tool; a .jpg file uses the JPEG provider.</summary>
    public class CogImageFileOperator : CogImageFile
    {
        public new void Open(string fileName, CogImageFileModeConstants mode)
        {
            Provider = string.Equals(Path.GetExtension(fileName), ".jpg", StringComparison.OrdinalIgnoreCase) ? new CogImageFileJPEG() : null;
            base.Open(fileName, mode);
        }
    }
}
