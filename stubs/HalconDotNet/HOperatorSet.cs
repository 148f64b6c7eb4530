// Stand-in for the Halcon library's .NET layer (HalconDotNet): the operators its callers use.
// Object operators work on the objects' parts; windows are a renderer that is not there: a window
// gets a handle, and the display operators draw nothing.
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    public class HalconException : System.Exception
    {
        public HalconException(string message) : base(message)
        {
        }
    }

    /// <summary>An operator failed.</summary>
    public class HOperatorException : HalconException
    {
        public HOperatorException(string message) : base(message)
        {
        }
    }

    public static class HOperatorSet
    {
        public static void OpenWindow(HTuple row, HTuple column, HTuple width, HTuple height, HTuple fatherWindow, HTuple mode, HTuple machine, out HTuple windowHandle)
        {
            windowHandle = new HTuple(new HHandleValue());
        }

        /// <summary>The class of each part of the object.</summary>
        public static void GetObjClass(HObject objectVal, out HTuple className)
        {
            if (!objectVal.IsInitialized())
                throw new HOperatorException("get_obj_class: object not initialized");
            className = new HTuple(objectVal.Parts.Select(p => (object)p.Class).ToArray());
        }

        public static void GenEmptyObj(out HObject emptyObject)
        {
            emptyObject = new HObject(new List<HIconic>());
        }

        public static void ConcatObj(HObject objects1, HObject objects2, out HObject objectsConcat)
        {
            if (!objects1.IsInitialized() || !objects2.IsInitialized())
                throw new HOperatorException("concat_obj: object not initialized");
            objectsConcat = new HObject(objects1.Parts.Concat(objects2.Parts).ToList());
        }

        public static void DispObj(HObject objectVal, HTuple windowHandle)
        {
        }

        public static void SetColor(HTuple windowHandle, HTuple color)
        {
        }

        public static void SetFont(HTuple windowHandle, HTuple font)
        {
        }

        public static void DispText(HTuple windowHandle, HTuple stringVal, HTuple coordSystem, HTuple row, HTuple column, HTuple color, HTuple genParamName, HTuple genParamValue)
        {
        }

        public static void AttachBackgroundToWindow(HObject image, HTuple windowHandle)
        {
        }

        public static void DetachBackgroundFromWindow(HTuple windowHandle)
        {
        }

        public static void ClearWindow(HTuple windowHandle)
        {
        }
    }
}
