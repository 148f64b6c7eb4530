using System;
using BelreTra;
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.BradadexContour;
using BelreTra.BradadexContour.Params;
using BelreTra.Region;
using BelreTra.Region.Params;
using BelreTra.WindowsControls.WindowsClasss;

namespace BradadexCore
{
    /// <summary>
    /// BradadexCore命名空间的对象的基类
    /// </summary>
    public abstract class BradadexObjectBase
    {
        /// <summary>
        /// 获取或设置指向对象的指针
        /// </summary>
        internal IntPtr RawDataPtr = IntPtr.Zero;

        /// <summary>
        /// 卸载对象
        /// </summary>
        public abstract void Dispose();

        /// <summary>
        /// 检查对象是否已初始化
        /// </summary>
        public Boolean IsInitialized()
        {
            // A zero pointer means no native object is attached; derived types may hide this
            // check.
            if (RawDataPtr != IntPtr.Zero)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// 对象
    /// </summary>
    [System.SerializableAttribute()]
    public class BradadexObject : BradadexObjectBase
    {
        /// <summary>
        /// 克隆对象
        /// </summary>
        public BradadexObject Clone()
        {
            // Returns a fresh empty object; it carries nothing from this instance, neither key nor
            // State.
            BradadexObject _object = new BradadexObject();
            return _object;
        }

        /// <summary>
        /// The literal "unknow" is the marker for an unset key, and IsInitialized compares against
        /// exactly this string.
        /// </summary>
        internal string key = "unknow";

        /// <summary>
        /// 对象的类名
        /// </summary>
        public string Key
        {
            get { return key; }
        }

        /// <summary>
        /// 检查对象是否已初始化
        /// </summary>
        public new Boolean IsInitialized()
        {
            // Hides the base method; a call through an BradadexObjectBase reference checks RawDataPtr
            // instead of key.
            if (key != "unknow")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #region 泛型方法

        /// <summary>
        /// 状态码，0未初始化，1正在初始化
        /// </summary>
        protected int State = 0;

        /// <summary>
        /// 构造函数
        /// </summary>
        public BradadexObject()
        {
            // The parameterless constructor sets State to 1; Dispose later sets it to -1.
            State = 1;
        }

        /// <summary>
        /// 自定义
        /// </summary>
        /// <param name="state"></param>
        public BradadexObject(int state)
        {
            State = state;
        }

        /// <summary>
        /// 按下标选择对象
        /// </summary>
        public BradadexObject this[BradadexTuple index]
        {
            get
            {
                // The indexer has the same outcomes as SelectObj(BradadexTuple): an empty object for
                // images and an exception for unknown types.
                return SelectObj(index);
            }
        }

        #region 重写Common中扩展的região方法


        /// <summary>
        /// 创建一个空的对象
        /// </summary>
        public void GenEmptyObj()
        {
            // Only resets State; no native object is created or released.
            State = 1;
        }

        /// <summary>
        /// 复制对象
        /// </summary>
        /// <param name="index">起始下标</param>
        /// <param name="numObj">复制的对象数</param>
        public BradadexObject CopyObj(int index, int numObj)
        {
            // The first match wins, so a subclass is handled by the first type in this chain that
            // it matches.
            if (this is BradadexImage)
            {
                // Images are copied whole; index and numObj are ignored for them.
                return (this as BradadexImage).BradadexCopyImage();
            }
            else if (this is BradadexRegions)
            {
                return (this as BradadexRegions).BradadexCopyRegion(index, numObj); ;
            }
            else if (this is BradadexContours)
            {
                return (this as BradadexContours).BradadexCopyContourXld(index, numObj);
            }

            // Types not listed give an empty object instead of throwing.
            return new BradadexObject();
        }
        /// <summary>
        /// 将两个对象相加得到一个新的对象
        /// </summary>
        /// <param name="objects2">计算公式右侧的对象组</param>
        public BradadexObject ConcatObj(BradadexObject objects2)
        {
            if (this is BradadexRegions)
            {
                // The as cast gives null when objects2 is not BradadexRegions, and the null is passed
                // on.
                return (this as BradadexRegions).BradadexConcatRegion(objects2 as BradadexRegions);
            }
            else if (this is BradadexContours)
            {
                return (this as BradadexContours).BradadexConcatContourXld(objects2 as BradadexContours);
            }

            // Images and unknown types give an empty object, so concatenation never throws here.
            return new BradadexObject();
        }

        /// <summary>
        /// 选择一个对象
        /// </summary>
        /// <param name="index">输入对象的数量</param>
        public BradadexObject SelectObj(BradadexTuple index)
        {
            if (this is BradadexImage)
            {
                return new BradadexObject();
            }
            else if (this is BradadexRegions)
            {
                // Every index in the tuple is passed on, so one call can select several regions.
                int[] _nRegion = index.IArr;
                return (this as BradadexRegions).BradadexSelectRegion(_nRegion);
            }
            else if (this is BradadexContours)
            {
                int[] _nRegion = index.IArr;

                return (this as BradadexContours).BradadexSelectContourXld(_nRegion);
            }

            // Only images, regions and contours are handled; any other type throws.
            throw (new BradadexException("Not define object class"));
        }


        /// <summary>
        /// 选择一个对象
        /// </summary>
        /// <param name="index">输入对象的数量</param>
        public BradadexObject SelectObj(int index)
        {
            if (this is BradadexImage)
            {
                return new BradadexObject();
            }
            else if (this is BradadexRegions)
            {
                // The single index is wrapped in a one-element array to reuse the array-based
                // select.
                int[] _nRegion = new int[1] { index };
                return (this as BradadexRegions).BradadexSelectRegion(_nRegion);
            }
            else if (this is BradadexContours)
            {
                int[] _nRegion = new int[1] { index };

                return (this as BradadexContours).BradadexSelectContourXld(_nRegion);
            }

            throw (new BradadexException("Not define object class"));
        }

        /// <summary>
        /// 测试等式区域
        /// </summary>
        /// <param name="objects2">要检查相等性的对象的忽略值</param>
        public int TestEqualObj(BradadexObject objects2)
        {
            // Both operands must be the same kind; mixed kinds go to the invalid-argument path below.
            if (this is BradadexImage && objects2 is BradadexImage)
            {
                return (this as BradadexImage).BradadexTestEqualImage(objects2 as BradadexImage);
            }
            else if (this is BradadexRegions && objects2 is BradadexRegions)
            {

                int nTestEqual = 0;
                var internalBradadexRegionStruct = (this as BradadexRegions).GetRegionStruct();
                var internalBradadexRegion2Struct = (objects2 as BradadexRegions).GetRegionStruct();
                // Two empty region sets count as equal without a native call.
                if (internalBradadexRegionStruct.nRegions == 0 && internalBradadexRegion2Struct.nRegions == 0)
                {
                    return 1;
                }
                // FoundInt starts at -1, so pEqNum is read only when the native side reports a
                // result with 1.
                IntPtr pEqNum = IntPtr.Zero;
                int FoundInt = -1;

                int nRet = RegionApi.bradadexTestEqualRegion(ref internalBradadexRegionStruct, ref internalBradadexRegion2Struct, ref pEqNum, ref FoundInt);
                if (1 == FoundInt)
                {
                    nTestEqual = MarshalTool.MarshalPtrToStruct<int>(pEqNum);
                }


                BradadexAPI.ErrorMessage(nRet);
                // The native result buffer is released after reading, since it was allocated by
                // the native side.
                RegionApi.bradadexClearRegionTuple(pEqNum);
                return nTestEqual;


            }
            else if (this is BradadexContours && objects2 is BradadexContours)
            {
                return (this as BradadexContours).BradadexTestEqualContours(objects2 as BradadexContours);
            }

            // Mixed or unknown kinds are reported as an invalid argument, and 0 is returned if
            // ErrorMessage does not throw.
            BradadexAPI.ErrorMessage((int)ErrorInfoEnum.BRADADEX_SYS_EINVAL);
            return 0;
        }

        /// <summary>
        /// 确定对象数组中的对象数
        /// </summary>
        public int CountObj()
        {
            // Only regions report a count; images and contours always give 0.
            if (this is BradadexRegions)
            {
                return (this as BradadexRegions).BradadexCountRegion();
            }

            return 0;
        }

        /// <summary>
        /// 确定对象的运行时类
        /// </summary>
        public BradadexTuple GetObjClass()
        {
            // Class names are fixed strings: "image", "region" and "xld".
            if (this is BradadexImage)
            {
                return new BradadexTuple("image");
            }
            else if (this is BradadexRegions)
            {
                return new BradadexTuple("region");
            }
            else if (this is BradadexContours)
            {
                return new BradadexTuple("xld");
            }
            // Any other type throws instead of returning a default name.
            throw (new BradadexTupleAccessException("unknow"));
        }

        /// <summary>
        /// 删除图像或对象的通道
        /// </summary>
        /// <param name="index">选择对象下标（包括0），索引从1开始</param>
        public BradadexObject RemoveObj(BradadexTuple index)
        {
            if (this is BradadexImage)
            {
                return new BradadexObject();
            }
            else if (this is BradadexRegions)
            {
                // The tuple is converted to a single int, so only one index is removed per call:
                // all the other regions are selected (indices count from 1).
                BradadexRegions regions = this as BradadexRegions;
                System.Collections.Generic.List<int> _nRegion = new System.Collections.Generic.List<int>();
                for (int i = 1; i <= regions.BradadexCountRegion(); i++)
                {
                    if (i != (int)index)
                        _nRegion.Add(i);
                }
                if (_nRegion.Count == 0)
                    return new BradadexRegions();
                return regions.BradadexSelectRegion(_nRegion.ToArray());
            }
            else if (this is BradadexContours)
            {
                // Removing one contour selects all the others (indices count from 1).
                BradadexContours contours = this as BradadexContours;
                System.Collections.Generic.List<int> _nRegion = new System.Collections.Generic.List<int>();
                for (int i = 1; i <= contours.nContours; i++)
                {
                    if (i != (int)index)
                        _nRegion.Add(i);
                }
                if (_nRegion.Count == 0)
                    return new BradadexContours();
                return contours.BradadexSelectContourXld(_nRegion.ToArray());
            }

            throw (new BradadexException("Not define object class"));
        }

        /// <summary>
        /// 删除图像或对象的通道
        /// </summary>
        /// <param name="index">选择对象下标（包括0），索引从1开始</param>
        public BradadexObject RemoveObj(int index)
        {
            return new BradadexObject();
        }

        /// <summary>
        /// 重载析构函数
        /// </summary>
        public override void Dispose()
        {
            // Marks the object as disposed with -1; no native memory is freed here.
            State = -1;
        }
        #endregion 重写 Senior.Params.BradadexRegions中扩展的região方法

        /// <summary>
        /// 输出窗口中显示对象或消息
        /// </summary>
        /// <param name="windowHandle">调用的参数，窗口对象</param>
        public void DispObj(BradadexWindow windowHandle)
        {
            return;
        }

        #endregion 泛型方法

    }
}
