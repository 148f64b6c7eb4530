// Stand-in for the outside vision library (Cognex.VisionPro.Exceptions): its exception types,
// written from their callers.
using System;
using System.Runtime.Serialization;

namespace Cognex.VisionPro.Exceptions
{
    /// <summary>Base of the library's exceptions.</summary>
    [Serializable]
    public class CogException : Exception
    {
        public CogException()
        {
        }

        public CogException(string message) : base(message)
        {
        }

        public CogException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected CogException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>Thrown when a tool or operator runs without an input image.</summary>
    [Serializable]
    public class CogOperatorNoInputImageException : CogException
    {
        public CogOperatorNoInputImageException() : base("No input image.")
        {
        }

        protected CogOperatorNoInputImageException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>Thrown when an image argument is null.</summary>
    [Serializable]
    public class CogImageNullException : CogException
    {
        public CogImageNullException() : base("The image is null.")
        {
        }

        protected CogImageNullException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

namespace Cognex.VisionPro.Exceptions.Internal
{
    // The callers import this namespace but use nothing in it.
    internal static class NamespaceMarker
    {
    }
}
