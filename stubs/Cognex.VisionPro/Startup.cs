// Stand-in for the outside vision library: its start-up (Cognex.Vision.Startup, which checks the
// product licence) and the tools' multi-threading settings (Cognex.VisionPro), written from their
// callers. There is no licence: start-up always fails; the threading settings are held.
using System;
using Cognex.VisionPro.Exceptions;

namespace Cognex.Vision
{
    public static class Startup
    {
        public enum ProductKey
        {
            VProX
        }

        /// <summary>Starts the library for the product; without a licence this fails.</summary>
        public static void Initialize(ProductKey productKey, object options, bool throwOnFailure)
        {
            if (throwOnFailure) throw new CogException("No licence for " + productKey + " was found.");
        }

        /// <summary>Stops the library; as it never started, there is nothing to stop.</summary>
        public static void Shutdown()
        {
        }
    }
}

namespace Cognex.VisionPro
{
    public enum CogVisionToolMultiThreadingThreadCountModeConstants
    {
        UserDefined,
        HardwareDefined
    }

    /// <summary>How many threads the vision tools may use.</summary>
    public static class CogVisionToolMultiThreading
    {
        public static int ThreadCount { get; set; } = 1;
        public static CogVisionToolMultiThreadingThreadCountModeConstants ThreadCountMode { get; set; }
        public static bool Enable { get; set; }
    }
}
