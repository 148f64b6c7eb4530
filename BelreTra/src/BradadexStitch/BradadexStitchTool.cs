/*
 * Wraps one native stitch handle. The constructor fills the native parameters and creates the
 * handle, the three action methods use it, and Dispose or the finalizer releases it. Two unmanaged
 * buffers owned by the instance carry results between calls. The stitch call writes boxes into
 * resBoxesPtr and sets resBoxesIndex, and block inspection and gray-info reuse that buffer and
 * count, so stitching must run first for them to see any boxes. Native status codes are returned
 * cast to ErrorInfoEnum.
 */
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.BradadexStitch.Params;
using BelreTra.ToolInterface;
using BradadexStitch.Params;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BradadexStitch
{
    public class BradadexStitchTool : IDisposable
    {
        /// <summary>
        /// Becomes true only after a release call returns 0, so Dispose and the finalizer release
        /// the handle at most once.
        /// </summary>
        bool _isPosed;
        IntPtr _handPtr = IntPtr.Zero;
        BradadexStitchparam param;
        /// <summary>
        /// Per-instance unmanaged room for 32 result boxes. The stitch call fills it, and the
        /// inspection call passes it back to native code.
        /// </summary>
        IntPtr resBoxesPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(BradadexStitchResBox)) * 32);
        /// <summary>
        /// The native stitch call sets this box count through ref. It also fixes how many gray-info
        /// records are read.
        /// </summary>
        int resBoxesIndex;
        /// <summary>
        /// Per-instance unmanaged room for 512 inspection results, filled by the block inspection
        /// call.
        /// </summary>
        IntPtr _inspectPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(BradadexMTStitchResInspect)) * 512);
        /// <summary>
        /// Corner arrays are copied into 100-entry arrays, so a longer source throws
        /// IndexOutOfRangeException. Once any of the four is set, all four are read and must be
        /// non-null.
        /// </summary>
        public BradadexStitchTool(BradadexStitchParamEx stitchparam)
        {
            param = new BradadexStitchparam();
            param.x1 = new int[100];
            param.y1 = new int[100];
            param.x2 = new int[100];
            param.y2 = new int[100];
            if (stitchparam.x1 != null || stitchparam.y1 != null || stitchparam.x2 != null || stitchparam.y2 != null)
            {
                for (int i = 0; i < stitchparam.x1.Length; i++)
                {
                    param.x1[i] = stitchparam.x1[i];
                }
                for (int i = 0; i < stitchparam.y1.Length; i++)
                {
                    param.y1[i] = stitchparam.y1[i];
                }
                for (int i = 0; i < stitchparam.x2.Length; i++)
                {
                    param.x2[i] = stitchparam.x2[i];
                }
                for (int i = 0; i < stitchparam.y2.Length; i++)
                {
                    param.y2[i] = stitchparam.y2[i];
                }
            }

            param.num_rectandle = stitchparam.num_rectandle;
            param.num_camrea = stitchparam.num_camrea;
            param.scale = stitchparam.scale;
            param.type_board = stitchparam.type_board;
            param.img_width = stitchparam.img_width;
            param.img_height = stitchparam.img_height;
            param.img_single_width = stitchparam.img_single_width;
            param.img_single_height = stitchparam.img_single_height;
            param.img_space = stitchparam.img_space;
            param.img_space_y = stitchparam.img_space_y;
            param.middle_space = stitchparam.middle_space;
            param.seam_space = stitchparam.seam_space;
            param.seam_space_y = stitchparam.seam_space_y;
            param.x_space = stitchparam.x_space;
            param.y_space = stitchparam.y_space;
            param.wire_space = stitchparam.wire_space;
            param.threshold = stitchparam.threshold;
            param.x_space = stitchparam.x_space;
            param.y_space = stitchparam.y_space;
            // StringToHGlobalAnsi makes unmanaged ANSI copies that native code reads through the
            // struct. A null name gives IntPtr.Zero.
            param.xml_file = Marshal.StringToHGlobalAnsi(stitchparam.xml_file);
            param.bin_file = Marshal.StringToHGlobalAnsi(stitchparam.bin_file);
            param.thresh = stitchparam.thresh;
            param.iouthresh = stitchparam.iouthresh;
            param.use_mean = stitchparam.use_mean;
            param.save_label = stitchparam.save_label;

            // The native call writes the new handle into _handPtr, and its status is passed to
            // BradadexAPI.ErrorMessage.
            int result = BradadexStitchApi.bradadexMTStitchCreate(ref _handPtr, param);
            BradadexAPI.ErrorMessage(result);
            if (result == 0)
            {
                _isPosed = false;
            }
        }
        /// <summary>
        /// Stitches the inputs into one 3-channel image of img_height by img_width and collects
        /// result boxes. The struct array is copied to unmanaged memory for the call and freed
        /// afterwards. On status 0, Outimage and boxs are filled. Otherwise Outimage stays a new
        /// empty image and boxs is left as passed.
        /// </summary>
        public ErrorInfoEnum bradadexMTStitchAlgActionEx(BradadexImage[] images, BradadexStitchRoiEx roi, ref BradadexImage Outimage, ref List<BradadexStitchResBox> boxs)
        {
            ToolInterfaceTool toolInterfaceTool = new ToolInterfaceTool();
            BradadexImageStruct[] mvpimages = new BradadexImageStruct[images.Length];
            for (int i = 0; i < images.Length; i++)
            {
                // Each input that is not 3-channel is converted to packed BGR, and the result is
                // written back into the caller's array through ref.
                if (images[i].Channel != 3)
                    toolInterfaceTool.bradadexGrayToBgr(ref images[i], ref images[i], EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED);
                mvpimages[i]=images[i].GetImageStruct();
            }
            Outimage = new BradadexImage();

            BradadexImage outImage = new BradadexImage();
            // The output buffer is sized from the create-time parameters, and the native stitch
            // writes into it.
            toolInterfaceTool.bradadexCreateImage(ref outImage, this.param.img_height, this.param.img_width, 0, 3, EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED
                );
            BradadexStitchRoi roi1;
            roi1 = new BradadexStitchRoi();
            roi1.x1 = new int[100];
            roi1.x2 = new int[100];
            roi1.y1 = new int[100];
            roi1.y2 = new int[100];
            // A null ROI leaves all 100 entries at zero. Otherwise all four arrays are indexed by
            // x1's length, so x2, y1 and y2 must be at least that long, and x1 at most 100.
            if (roi != null)
            {
                for (int i = 0; i < roi.x1.Length; i++)
                {
                    roi1.x1[i] = roi.x1[i];
                    roi1.x2[i] = roi.x2[i];
                    roi1.y1[i] = roi.y1[i];
                    roi1.y2[i] = roi.y2[i];
                }
            }


            int mobile = 0;
            IntPtr intPtr = MarshalTool.MarshalStructArrayToPtr<BradadexImageStruct>(mvpimages,mvpimages.Length);
            BradadexImageStruct outImage1=outImage.GetImageStruct();
            // resBoxesIndex goes by ref, so this call sets the count that the later calls rely on.
            int result = BradadexStitchApi.bradadexMTStitchAlgActionEx(this._handPtr, roi1, intPtr, images.Length, ref outImage1, mobile, this.resBoxesPtr, ref this.resBoxesIndex);
            if (result == 0)
            {
                Outimage.Update(outImage1);
                 boxs = MarshalTool.MarshalPtrToStructArray<BradadexStitchResBox>(this.resBoxesPtr, this.resBoxesIndex);
            }
            Marshal.FreeHGlobal(intPtr);
            return (ErrorInfoEnum)result;
        }

        /// <summary>
        /// Inspects InImage against the boxes from the last stitch. The percent arrays are
        /// marshaled only when all four are non-null and non-empty; otherwise their pointers stay
        /// zero. InImage is updated from the struct after the call, whatever the status.
        /// </summary>
        public ErrorInfoEnum bradadexMTStitchAlgActionInspectBlock(BradadexMTStitchBlockParamTEx blockparam, BradadexImage InImage,ref BradadexMTStitchResInspect[] bradadexMTStitchResInspectInfo)
        {
            int resInspectsNum = 0;
            BradadexMTStitchBlockParamT bradadexMTStitchBlockParamT = new BradadexMTStitchBlockParamT();
            bradadexMTStitchBlockParamT.graydiffWithPanelTh= blockparam.graydiffWithPanelTh;
            bradadexMTStitchBlockParamT.graydiffWithRowTh = blockparam.graydiffWithRowTh;
            bradadexMTStitchBlockParamT.nx= blockparam.nx;
            bradadexMTStitchBlockParamT.ny= blockparam.ny;
            if(blockparam.ybPercents!=null && blockparam.ybPercente!=null && blockparam.xbPercents != null && blockparam.xbPercente != null)
            {
                if (blockparam.ybPercents.Length > 0 && blockparam.ybPercente.Length > 0 && blockparam.xbPercents.Length > 0 && blockparam.xbPercente.Length > 0)
                {
                    bradadexMTStitchBlockParamT.ybPercents = MarshalTool.MarshalStructArrayToPtr(blockparam.ybPercents,blockparam.ybPercents.Length);
                    bradadexMTStitchBlockParamT.ybPercente = MarshalTool.MarshalStructArrayToPtr(blockparam.ybPercente,blockparam.ybPercente.Length);
                    bradadexMTStitchBlockParamT.xbPercents = MarshalTool.MarshalStructArrayToPtr(blockparam.xbPercents,blockparam.xbPercents.Length);
                    bradadexMTStitchBlockParamT.xbPercente = MarshalTool.MarshalStructArrayToPtr(blockparam.xbPercente,blockparam.xbPercente.Length);
                }
            }
            BradadexImageStruct bradadexImageStructin = InImage.GetImageStruct();
            int result = BradadexStitchApi.bradadexMTStitchAlgActionInspectBlock(_handPtr,
               bradadexMTStitchBlockParamT, ref bradadexImageStructin, resBoxesPtr, resBoxesIndex, _inspectPtr, ref resInspectsNum);
            InImage.Update(bradadexImageStructin);
            // For pointers left at zero, FreeHGlobal does nothing, so these frees run
            // unconditionally.
            Marshal.FreeHGlobal(bradadexMTStitchBlockParamT.ybPercents);
            Marshal.FreeHGlobal(bradadexMTStitchBlockParamT.ybPercente);
            Marshal.FreeHGlobal(bradadexMTStitchBlockParamT.xbPercents);
            Marshal.FreeHGlobal(bradadexMTStitchBlockParamT.xbPercente);
            // Results are copied only on status 0 with a nonzero count. Otherwise the caller's
            // array is left as passed.
            if (result == 0)
            {
                if (resInspectsNum!=0)
                {
                     bradadexMTStitchResInspectInfo = MarshalTool.MarshalPtrToStructArray1<BradadexMTStitchResInspect>(_inspectPtr, resInspectsNum);
                }
            }
            return (ErrorInfoEnum)result;
        }

        /// <summary>
        /// The native call returns a pointer to gray records, read as resBoxesIndex entries, one
        /// per box of the last stitch. Each record yields row bytes of row means and row*col bytes
        /// of mean grid; for example, row 4 and col 3 give 4 and 12 bytes. The native memory behind
        /// the pointer is not freed here.
        /// </summary>
        public ErrorInfoEnum bradadexMTStitchAlgActionInspectGetGrayInfo(ref BradadexStitchGrayInfoEx[] infos)
        {
            IntPtr param = IntPtr.Zero;
            BradadexStitchGrayInfo[] infosed;
            int result = BradadexStitchApi.bradadexMTStitchAlgActionInspectGetGrayInfo(this._handPtr, ref param);
            if (result == 0)
            {
                infosed = MarshalTool.MarshalPtrToStructArray<BradadexStitchGrayInfo>(param, resBoxesIndex).ToArray();
                infos = new BradadexStitchGrayInfoEx[resBoxesIndex];
                for (int i = 0; i < infosed.Length; i++)
                {

                    BradadexStitchGrayInfoEx infosed1 = new BradadexStitchGrayInfoEx();
                    infosed1.col = infosed[i].col;
                    infosed1.row = infosed[i].row;
                    infosed1.idx = infosed[i].idx;
                    infosed1.rowmeandata = MarshalTool.MarshalPtrToStructArray<Byte>(infosed[i].rowmeandata, infosed[i].row).ToArray();
                    infosed1.meandata = MarshalTool.MarshalPtrToStructArray<Byte>(infosed[i].meandata, infosed[i].row * infosed[i].col).ToArray();
                    infosed1.meanval = infosed[i].meanval;
                    infos[i] = infosed1;
                }
            }
            return (ErrorInfoEnum)result;
        }

        #region Destructor
        /// <summary>
        /// Releases the handle if Dispose has not. On a nonzero release status the flag stays
        /// false.
        /// </summary>
        ~BradadexStitchTool()
        {
            if (!_isPosed)
            {
                int ret = BradadexStitchApi.bradadexMTStitchRelease(ref _handPtr);
                if (ret == 0)
                {
                    _handPtr = IntPtr.Zero;
                    _isPosed = true;
                }
            }
        }

        /// <summary>
        /// Suppresses finalization even when release fails, so a failed release is not retried by
        /// the finalizer.
        /// </summary>
        public void Dispose()
        {
            if (!_isPosed)
            {
                int ret = BradadexStitchApi.bradadexMTStitchRelease(ref _handPtr);
                if (ret == 0)
                {
                    _handPtr = IntPtr.Zero;
                    _isPosed = true;
                }
            }
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
