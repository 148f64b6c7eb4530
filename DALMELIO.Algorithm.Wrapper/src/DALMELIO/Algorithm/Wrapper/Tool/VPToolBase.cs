/*
 * Base class that owns one native tool handle for the lifetime of a wrapper object. The
 * constructor sets the tool type from the derived class, then initializes the native tool and its
 * log callback. Derived tools pass input images and run native calls, and Check turns each native
 * status into a hex error code. Dispose, or else the finalizer, releases the native tool once.
 */
using System;
using WelmeFen;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific;
using Log = DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Wrapper.Tool
{
    public abstract class VPToolBase : IDisposable, IALTool
    {
        private static byte[] ToolName = new byte[] { 0x74, 0x6F, 0x6F, 0x6C, 0x31, 0x00 };
        protected DalreNo_Structure_ToolPtr toolPtr = new DalreNo_Structure_ToolPtr();

        /// <summary>
        /// InitializeTool runs from the base constructor and reads the abstract Type, so overrides
        /// execute before any derived constructor body and must not rely on state set there.
        /// </summary>
        public VPToolBase()
        {
            InitializeTool();
        }

        ~VPToolBase()
        {
            this.Dispose(false);
        }

        protected abstract DalreNo_Enum_ToolType Type { get; }
        protected BasicFunctions.LogFunctions LogFunc = DALRENOHelper.LogFunc; 

        protected virtual bool SetInputImage(IVPImage image, out string errorCode)
        {
            DalreNo_Structure_Image image_structure = DALRENOHelper.VPImageToStructure(image); 
            if(!Check(BasicFunctions.DalreNo_Function_SetInputImage(toolPtr.ToolHandle, image_structure, LogFunc), out errorCode))
            {
                return false;
            }
            return true;
        }

        protected virtual void InitializeTool()
        {
            toolPtr.Type = Type;
            // Initialization failures are only logged, not thrown, and the log-function call is
            // still attempted afterwards.
            if (!Check(BasicFunctions.DalreNo_Function_InitializeTool(ref toolPtr), out string errorCode))
            {
                Log.RunningLog.WriteError(VPModule.VPWrapper, this.GetType().Name, GetType().Name, errorCode);
            }
            if(!Check(BasicFunctions.DalreNo_Function_SetLogFunction(toolPtr.ToolHandle, LogFunc), out errorCode))
            {
                Log.RunningLog.WriteError(VPModule.VPWrapper, this.GetType().Name, GetType().Name, errorCode);
            }
            
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _disposed = false;
        protected virtual void Dispose(bool disposing)
        {
 
            // The flag makes release happen at most once, whether it is reached from Dispose or
            // from the finalizer.
            if (_disposed)
            {
                return;
            }
            BasicFunctions.DalreNo_Function_ReleaseTool(ref toolPtr);
            _disposed = true;
        }

        protected bool Check(int ret, out string errorCode)
        {
            errorCode = string.Empty;
            // Zero means success; any other status becomes eight uppercase hex digits, e.g. 5
            // gives "0x00000005" and -1 gives "0xFFFFFFFF".
            if (ret != 0)
            {
                errorCode = "0x" + ret.ToString("X8");
                return false;
            }
            return true;
        }

        //  Description: Converts a point in Pixel Space to the current spaceName
        public static void convertPointToCurrentSpace(IVPImage image, double x, double y, out double xOut, out double yOut)
        {
            // Outputs stay NaN unless the image is a VPImage; otherwise the point is mapped from
            // Pixel to the image's current space.
            xOut = double.NaN;
            yOut = double.NaN;
            if (image is VPImage)
            {
                image.GetTransform("Pixel", image.CurrentSpaceName).Transform(x, y, out xOut, out yOut);
            }
        }
    }
}
