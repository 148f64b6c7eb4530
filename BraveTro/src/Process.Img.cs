/*
 * Fills in and smooths z maps held in packed point frames, and adds a few CPU helpers for image
 * channels. Mend is a CUDA kernel. For each invalid pixel it estimates z, and optionally two extra
 * coordinate channels, by linear interpolation from the nearest valid pixels on the same row and
 * column. Filtrate is a CUDA kernel that replaces each chosen valid z with the mean of nearby
 * valid z values lying within a band around it. The public PostProcessFiltrate overloads unpack or
 * pin the many frame types and forward a header plus byte pointer to one shared overload, and
 * FreePostProcessFiltrate releases the device buffers that the GPU path keeps in static fields.
 * The remaining helpers locate the image planes inside a packed frame, convert planar RGB to
 * planar HSV, and build and apply 256-entry threshold tables.
 */
using System;
using Cudafy;
using Cudafy.Host;
using MathNet.Numerics.Statistics;

namespace BraveTro
{
    #region class Process

    public partial class Process
    {
        #region PostProcessFiltrate

        #region cpu

        /// <summary>
        /// CPU path: wraps the header and the raw pointer in an UnmanagedDataFrameUndefinedStruct,
        /// so only the pointer is stored and no pixel data is copied, then passes every filter
        /// parameter unchanged to ObvoToS_Process_PostProcessFiltrate.
        /// </summary>
        private static unsafe void PostProcessFiltrate_Cpu(HeadPackStructType frameInfo, byte* dataPtr, uint paramWinSize, uint paramNeighborCloseLevel,
            uint paramNeighborNumLevel, bool filtrateMendPointOnly)
        {
            ObvoToS_Process_PostProcessFiltrate(new UnmanagedDataFrameUndefinedStruct { Data = dataPtr, FrameInfo = frameInfo }, paramWinSize, paramNeighborCloseLevel,
                paramNeighborNumLevel, filtrateMendPointOnly);
        }

        #endregion

        #region gpu

        /// <summary>
        /// 缺失点填补
        /// </summary>
        [Cudafy]
        private static void Mend(GThread thread, int xPixResolution, int yPixResolution, byte isFloatPoint_byte, byte isFixZMapSimple_byte, byte hasXY_byte,
            int zOffset, int zStride, int xRelativeOffset, int yRelativeOffset, int maskRelativeOffset, int maskOffset, int maskStride, int winSize, int method, int winSize2,
            byte[] maskPtr, ushort[] fixedPointPtr, float[] floatPointPtr, ushort[] fixedPointPtrNew, float[] floatPointPtrNew,
            int[] dilate_horiClosestNeiborDisMorePtr, int[] dilate_vertiClosestNeiborDisMorePtr)
        {
            // Each thread starts at its global index and walks the image with a grid-wide stride.
            // Any launch size therefore covers all pixels: 4 blocks of 256 threads on a 640x480
            // map give 1024 threads, and each thread handles 300 pixels. Neighbours are always
            // read from fixedPointPtr or floatPointPtr and results go only to the New arrays. When
            // these are separate buffers, a pixel filled in this pass is never used as a neighbour
            // by another thread in the same pass. Pixels that are not filled are never written.
            int GID = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            // Total number of threads in the grid, used as the loop step.
            int s = thread.blockDim.x * thread.gridDim.x;
            int count = xPixResolution * yPixResolution;
            // Each pixel owns a block of size = winSize2 + 2 ints in each dilate scratch array.
            // Slots 0 and 1 hold the two nearest neighbour offsets and the remaining slots hold up
            // to winSize2 further offsets, so those arrays need at least count * size entries.
            int size = winSize2 + 2;

            while (GID < count)
            {
                // Row-major layout: with a width of 640, GID 1300 maps to column 20, row 2.
                int mapX = GID % xPixResolution;
                int mapY = GID / xPixResolution;

                // The index advances before any work, so every continue below moves on to this
                // thread's next pixel instead of looping on the same one.
                GID += s;

                if (mapX + mapY * xPixResolution >= count) continue;

                bool isFloatPoint = isFloatPoint_byte != 0;
                bool isFixZMapSimple = isFixZMapSimple_byte != 0;
                bool hasXY = hasXY_byte != 0;

                // Point data has zStride elements per pixel and the z channel sits zOffset into
                // each point. The mask has its own maskStride and maskOffset, so offset and
                // offset2 index two independently laid out arrays.
                int offset = mapX * zStride + mapY * zStride * xPixResolution + zOffset;
                int offset2 = mapX * maskStride + mapY * maskStride * xPixResolution + maskOffset;

                // Validity rule used throughout this kernel: in FixZMapSimple mode z must be
                // neither 0 nor 65535; otherwise the low three mask bits must be clear. Only
                // invalid pixels go on to be filled.
                bool isValid = (isFixZMapSimple && fixedPointPtr[offset] != 0 && fixedPointPtr[offset] != ushort.MaxValue) || (!isFixZMapSimple && (maskPtr[offset2] & 0x7) == 0x0);

                if (isValid) continue;

                // 找水平、垂直方向上的最近邻

                int horiClosestNeiborDis_Left = int.MaxValue;
                // Left holds the nearest valid offset along the row and Right the second nearest,
                // ranked by absolute distance; despite the names, both may lie on the same side.
                // int.MaxValue means not found.
                int horiClosestNeiborDis_Right = int.MaxValue;
                int vertiClosestNeiborDis_Up = int.MaxValue;
                int vertiClosestNeiborDis_Down = int.MaxValue;

                // Number of filled slots in this pixel's dilate block. It stays 0 unless method 0
                // builds the extended list, which also switches off the extra averaging further
                // down.
                int horiClosestNeiborDis_MoreCnt = 0;
                int vertiClosestNeiborDis_MoreCnt = 0;

                int arrPreBasePos = (mapX + mapY * xPixResolution) * size;

                // Method 0 adds its own nearest-pair search and an extended list of same-side
                // samples on top of the general search below.
                if (method == 0)
                {
                    // Offset 0 is the pixel itself, which is invalid, so it is never picked. The
                    // scan runs from -winSize upward with a strict comparison, so on equal
                    // distance the negative side wins: with valid pixels at -2 and +2, Left = -2
                    // and Right = +2.
                    for (int i = -winSize; i <= winSize; i++)
                    {
                        int ptr = offset + i * zStride;
                        int ptr1 = offset2 + i * maskStride;

                        if ((mapX + i) < 0 || (mapX + i) >= xPixResolution) continue;

                        isValid = (isFixZMapSimple && fixedPointPtr[ptr] != 0 && fixedPointPtr[ptr] != ushort.MaxValue) || (!isFixZMapSimple && (maskPtr[ptr1] & 0x7) == 0x0);

                        if (!isValid) continue;

                        // A nearer candidate pushes the old nearest down to second place, so the
                        // two always stay ordered by distance.
                        if (System.Math.Abs(i) < System.Math.Abs(horiClosestNeiborDis_Left))
                        {
                            horiClosestNeiborDis_Right = horiClosestNeiborDis_Left;
                            horiClosestNeiborDis_Left = i;
                        }
                        else if (System.Math.Abs(i) < System.Math.Abs(horiClosestNeiborDis_Right))
                        {
                            horiClosestNeiborDis_Right = i;
                        }
                    }

                    // The extended list is built only when both neighbours exist and lie on the
                    // same side (product above zero). The MaxValue tests come first, so the
                    // product is never formed from the not-found marker. Example: Left = -1, Right
                    // = -3 gives dir = -1, and the scan continues at -4, -5, and so on.
                    if (!(horiClosestNeiborDis_Left == int.MaxValue || horiClosestNeiborDis_Right == int.MaxValue || horiClosestNeiborDis_Left * horiClosestNeiborDis_Right <= 0))
                    {
                        int dir = horiClosestNeiborDis_Right > 0 ? 1 : -1;

                        dilate_horiClosestNeiborDisMorePtr[arrPreBasePos + 0] = horiClosestNeiborDis_Left;
                        dilate_horiClosestNeiborDisMorePtr[arrPreBasePos + 1] = horiClosestNeiborDis_Right;

                        horiClosestNeiborDis_MoreCnt = 2;

                        // The scan can run up to 2 * winSize2 steps past Right, beyond the winSize
                        // window, and is clipped only by the image edge. It stops once all size
                        // slots are filled, which means at most winSize2 extra offsets.
                        for (int i = 1; i <= winSize2 * 2; i++)
                        {
                            int dis = i * dir + horiClosestNeiborDis_Right;
                            int ptr = offset + dis * zStride;
                            int ptr1 = offset2 + dis * maskStride;

                            if ((mapX + dis) < 0 || (mapX + dis) >= xPixResolution) continue;

                            isValid = (isFixZMapSimple && fixedPointPtr[ptr] != 0 && fixedPointPtr[ptr] != ushort.MaxValue) || (!isFixZMapSimple && (maskPtr[ptr1] & 0x7) == 0x0);

                            if (!isValid) continue;

                            dilate_horiClosestNeiborDisMorePtr[arrPreBasePos + horiClosestNeiborDis_MoreCnt] = dis;

                            horiClosestNeiborDis_MoreCnt++;

                            if (horiClosestNeiborDis_MoreCnt >= size) break;
                        }
                    }

                    // Column version of the same search. One row step is zStride * xPixResolution
                    // point elements (maskStride * xPixResolution in the mask), and bounds are
                    // checked against yPixResolution.
                    for (int i = -winSize; i <= winSize; i++)
                    {
                        int ptr = offset + i * zStride * xPixResolution;
                        int ptr1 = offset2 + i * maskStride * xPixResolution;

                        if ((mapY + i) < 0 || (mapY + i) >= yPixResolution) continue;

                        isValid = (isFixZMapSimple && fixedPointPtr[ptr] != 0 && fixedPointPtr[ptr] != ushort.MaxValue) || (!isFixZMapSimple && (maskPtr[ptr1] & 0x7) == 0x0);

                        if (!isValid) continue;

                        if (System.Math.Abs(i) < System.Math.Abs(vertiClosestNeiborDis_Up))
                        {
                            vertiClosestNeiborDis_Down = vertiClosestNeiborDis_Up;
                            vertiClosestNeiborDis_Up = i;
                        }
                        else if (System.Math.Abs(i) < System.Math.Abs(vertiClosestNeiborDis_Down))
                        {
                            vertiClosestNeiborDis_Down = i;
                        }
                    }

                    // Same same-side condition and extension as the row case, walking further
                    // along the column beyond Down.
                    if (!(vertiClosestNeiborDis_Up == int.MaxValue || vertiClosestNeiborDis_Down == int.MaxValue || vertiClosestNeiborDis_Up * vertiClosestNeiborDis_Down <= 0))
                    {
                        int dir = vertiClosestNeiborDis_Down > 0 ? 1 : -1;

                        dilate_vertiClosestNeiborDisMorePtr[arrPreBasePos + 0] = vertiClosestNeiborDis_Up;
                        dilate_vertiClosestNeiborDisMorePtr[arrPreBasePos + 1] = vertiClosestNeiborDis_Down;

                        vertiClosestNeiborDis_MoreCnt = 2;

                        for (int i = 1; i <= winSize2 * 2; i++)
                        {
                            int dis = i * dir + vertiClosestNeiborDis_Down;
                            int ptr = offset + dis * zStride * xPixResolution;
                            int ptr1 = offset2 + dis * maskStride * xPixResolution;

                            if ((mapY + dis) < 0 || (mapY + dis) >= yPixResolution) continue;

                            isValid = (isFixZMapSimple && fixedPointPtr[ptr] != 0 && fixedPointPtr[ptr] != ushort.MaxValue) || (!isFixZMapSimple && (maskPtr[ptr1] & 0x7) == 0x0);

                            if (!isValid) continue;

                            dilate_vertiClosestNeiborDisMorePtr[arrPreBasePos + vertiClosestNeiborDis_MoreCnt] = dis;

                            vertiClosestNeiborDis_MoreCnt++;

                            if (vertiClosestNeiborDis_MoreCnt >= size) break;
                        }
                    }
                }

                // General pair search, used by every method. Neighbour 1 is the nearest valid
                // pixel; neighbour 2 is chosen by the rule below. For method 0 the results are
                // used only in the validity test and are then replaced by Left/Right and Up/Down.
                int oriHoriClosetNeibor1 = int.MaxValue, oriHoriClosetNeibor2 = int.MaxValue;
                int oriVertiClosestNeibor1 = int.MaxValue, oriVertiClosestNeibor2 = int.MaxValue;

                // Nearest valid pixel by absolute offset. Ties keep the earlier, negative-side
                // offset because the comparison is strict.
                for (int i = -winSize; i <= winSize; i++)
                {
                    int ptr = offset + i * zStride;
                    int ptr1 = offset2 + i * maskStride;

                    if ((mapX + i) < 0 || (mapX + i) >= xPixResolution) continue;

                    isValid = (isFixZMapSimple && fixedPointPtr[ptr] != 0 && fixedPointPtr[ptr] != ushort.MaxValue) || (!isFixZMapSimple && (maskPtr[ptr1] & 0x7) == 0x0);

                    if (!isValid) continue;

                    if (System.Math.Abs(i) < System.Math.Abs(oriHoriClosetNeibor1))
                    {
                        oriHoriClosetNeibor1 = i;
                    }
                }

                if (oriHoriClosetNeibor1 != int.MaxValue)
                {
                    // Second pass picks neighbour 2, skipping neighbour 1 itself. The first valid
                    // candidate is taken, then the nearest pixel on the opposite side of neighbour
                    // 1 is preferred, and a same-side pixel is kept only while no opposite one
                    // exists.
                    for (int i = -winSize; i <= winSize; i++)
                    {
                        if (i == oriHoriClosetNeibor1) continue;

                        int ptr = offset + i * zStride;
                        int ptr1 = offset2 + i * maskStride;

                        if ((mapX + i) < 0 || (mapX + i) >= xPixResolution) continue;

                        isValid = (isFixZMapSimple && fixedPointPtr[ptr] != 0 && fixedPointPtr[ptr] != ushort.MaxValue) || (!isFixZMapSimple && (maskPtr[ptr1] & 0x7) == 0x0);

                        int d0 = oriHoriClosetNeibor1 * i;
                        int d1 = oriHoriClosetNeibor1 * oriHoriClosetNeibor2;

                        // With d0 = n1*i and d1 = n1*n2, both negative means both pixels are
                        // opposite n1, and the nearer one wins. Otherwise a candidate is skipped
                        // unless d0 < d1, i.e. it is opposite while n2 is not, or nearer on the
                        // same side. Example: valid pixels at -3, -1, +2, +4 give n1 = -1; -3 is
                        // taken first, +2 replaces it (opposite side), and +4 is rejected as
                        // farther.
                        if (!isValid || (oriHoriClosetNeibor2 != int.MaxValue && ((d0 < 0 && d1 < 0) ? d0 <= d1 : d0 >= d1)))
                            continue;

                        oriHoriClosetNeibor2 = i;
                    }
                }

                // Column version of the nearest search, with the row pitch and the yPixResolution
                // bound.
                for (int i = -winSize; i <= winSize; i++)
                {
                    int ptr = offset + i * zStride * xPixResolution;
                    int ptr1 = offset2 + i * maskStride * xPixResolution;

                    if ((mapY + i) < 0 || (mapY + i) >= yPixResolution) continue;

                    isValid = (isFixZMapSimple && fixedPointPtr[ptr] != 0 && fixedPointPtr[ptr] != ushort.MaxValue) || (!isFixZMapSimple && (maskPtr[ptr1] & 0x7) == 0x0);

                    if (!isValid) continue;

                    if (System.Math.Abs(i) < System.Math.Abs(oriVertiClosestNeibor1))
                    {
                        oriVertiClosestNeibor1 = i;
                    }
                }

                if (oriVertiClosestNeibor1 != int.MaxValue)
                {
                    // Same neighbour-2 rule along the column.
                    for (int i = -winSize; i <= winSize; i++)
                    {
                        if (i == oriVertiClosestNeibor1) continue;

                        int ptr = offset + i * zStride * xPixResolution;
                        int ptr1 = offset2 + i * maskStride * xPixResolution;

                        if ((mapY + i) < 0 || (mapY + i) >= yPixResolution) continue;

                        isValid = (isFixZMapSimple && fixedPointPtr[ptr] != 0 && fixedPointPtr[ptr] != ushort.MaxValue) || (!isFixZMapSimple && (maskPtr[ptr1] & 0x7) == 0x0);

                        int d0 = oriVertiClosestNeibor1 * i;
                        int d1 = oriVertiClosestNeibor1 * oriVertiClosestNeibor2;

                        if (!isValid || (oriVertiClosestNeibor2 != int.MaxValue && ((d0 < 0 && d1 < 0) ? d0 <= d1 : d0 >= d1)))
                            continue;

                        oriVertiClosestNeibor2 = i;
                    }
                }

                float xy_horiHoriOffsetNeiborAvg_0 = 0, xy_horiHoriOffsetNeiborAvg_1 = 0;
                float xy_vertiVertiOffsetNeiborAvg_0 = 0, xy_vertiVertiOffsetNeiborAvg_1 = 0;

                float z_horiHoriNeiborAvg_0 = 0, z_vertiVertiNeiborAvg_0 = 0;
                float final_xy_0 = 0, final_xy_1 = 0, final_z_0 = 0;

                bool ifCalcXYAvg_0 = false, ifCalcXYAvg_1 = false;

                // A direction can be used only if the general search found neighbours on both
                // sides of the pixel. Method 0 additionally needs both of its own nearest
                // neighbours in that direction.
                bool isValid_0 = oriHoriClosetNeibor1 != int.MaxValue && oriHoriClosetNeibor2 != int.MaxValue
                    && oriHoriClosetNeibor1 * oriHoriClosetNeibor2 < 0 && (method != 0 || (horiClosestNeiborDis_Left != int.MaxValue && horiClosestNeiborDis_Right != int.MaxValue));
                bool isValid_1 = oriVertiClosestNeibor1 != int.MaxValue && oriVertiClosestNeibor2 != int.MaxValue
                    && oriVertiClosestNeibor1 * oriVertiClosestNeibor2 < 0 && (method != 0 || (vertiClosestNeiborDis_Up != int.MaxValue && vertiClosestNeiborDis_Down != int.MaxValue));

                // From here on, method 0 interpolates with its own nearest pair. This pair may lie
                // on one side, in which case the line through them is extended to offset 0 rather
                // than bracketing it.
                if (method == 0)
                {
                    oriHoriClosetNeibor1 = horiClosestNeiborDis_Left;
                    oriHoriClosetNeibor2 = horiClosestNeiborDis_Right;
                    oriVertiClosestNeibor1 = vertiClosestNeiborDis_Up;
                    oriVertiClosestNeibor2 = vertiClosestNeiborDis_Down;
                }

                // With no usable direction the pixel is left unwritten and stays invalid.
                if (!isValid_0 && !isValid_1) continue;

                if (isValid_0 && !isValid_1) ifCalcXYAvg_0 = true;
                else if (!isValid_0 && isValid_1) ifCalcXYAvg_1 = true;
                else if (isValid_0 && isValid_1 && method == 0)
                {
                    // Method 0 with both directions usable: the pair with the smaller total
                    // distance wins, and equal totals use both and average them. Example:
                    // Left/Right = -1/+2 gives t0 = 3, and Up/Down = 1/-4 gives t1 = 5, so only
                    // the row is used.
                    int t0 = System.Math.Abs(horiClosestNeiborDis_Left) + System.Math.Abs(horiClosestNeiborDis_Right);
                    int t1 = System.Math.Abs(vertiClosestNeiborDis_Up) + System.Math.Abs(vertiClosestNeiborDis_Down);
                    ifCalcXYAvg_0 = t0 <= t1;
                    ifCalcXYAvg_1 = t1 <= t0;
                }
                else if (isValid_0 && isValid_1 && method != 0)
                {
                    // Here isValid_0 and isValid_1 already require opposite signs, so dir0 and
                    // dir1 are both true. The choice therefore reduces to the smaller span, with a
                    // tie using both directions.
                    int t0 = System.Math.Abs(oriHoriClosetNeibor1) + System.Math.Abs(oriHoriClosetNeibor2);
                    bool dir0 = oriHoriClosetNeibor1 * oriHoriClosetNeibor2 < 0;
                    int t1 = System.Math.Abs(oriVertiClosestNeibor1) + System.Math.Abs(oriVertiClosestNeibor2);
                    bool dir1 = oriVertiClosestNeibor1 * oriVertiClosestNeibor2 < 0;

                    if (dir0 && !dir1 || (dir0 == dir1 && t0 < t1)) ifCalcXYAvg_0 = true;
                    else if (!dir0 && dir1 || (dir0 == dir1 && t0 > t1)) ifCalcXYAvg_1 = true;
                    else
                    {
                        ifCalcXYAvg_0 = true;
                        ifCalcXYAvg_1 = true;
                    }
                }

                // Row estimate: the value at offset 0 on the straight line through (n1, v1) and
                // (n2, v2), that is -n1*(v2-v1)/(n2-n1) + v1.
                if (ifCalcXYAvg_0)
                {
                    if (hasXY)
                    {
                        // With hasXY, the channels at xRelativeOffset and yRelativeOffset are
                        // estimated the same way as z. Here z0/z1 hold the first channel and x0/x1
                        // the second, whatever the names suggest.
                        int ptr0 = offset + oriHoriClosetNeibor1 * zStride + xRelativeOffset;
                        int ptr1 = offset + oriHoriClosetNeibor1 * zStride + yRelativeOffset;

                        float z0 = isFloatPoint ? floatPointPtr[ptr0] : fixedPointPtr[ptr0];
                        float x0 = isFloatPoint ? floatPointPtr[ptr1] : fixedPointPtr[ptr1];

                        int ptr2 = offset + oriHoriClosetNeibor2 * zStride + xRelativeOffset;
                        int ptr3 = offset + oriHoriClosetNeibor2 * zStride + yRelativeOffset;

                        float z1 = isFloatPoint ? floatPointPtr[ptr2] : fixedPointPtr[ptr2];
                        float x1 = isFloatPoint ? floatPointPtr[ptr3] : fixedPointPtr[ptr3];

                        // Example: n1 = -1 with value 100 and n2 = 2 with value 130 give 1*30/3 +
                        // 100 = 110.
                        xy_horiHoriOffsetNeiborAvg_0 = -oriHoriClosetNeibor1 * (z1 - z0) / (oriHoriClosetNeibor2 - oriHoriClosetNeibor1) + z0;
                        xy_horiHoriOffsetNeiborAvg_1 = -oriHoriClosetNeibor1 * (x1 - x0) / (oriHoriClosetNeibor2 - oriHoriClosetNeibor1) + x0;
                    }

                    // z of the two neighbours, read as float or as raw fixed-point according to
                    // the frame type.
                    int ptr4 = offset + oriHoriClosetNeibor1 * zStride;
                    int ptr5 = offset + oriHoriClosetNeibor2 * zStride;

                    float z2 = isFloatPoint ? floatPointPtr[ptr4] : fixedPointPtr[ptr4];
                    float z3 = isFloatPoint ? floatPointPtr[ptr5] : fixedPointPtr[ptr5];

                    z_horiHoriNeiborAvg_0 = -oriHoriClosetNeibor1 * (z3 - z2) / (oriHoriClosetNeibor2 - oriHoriClosetNeibor1) + z2;

                    // More than two slots means method 0 found extra same-side samples. Each extra
                    // sample is paired with slot 0 and adds one more straight-line estimate at
                    // offset 0 to the running sum.
                    if (horiClosestNeiborDis_MoreCnt > 2)
                    {
                        int horiClosestNeiborDis_MoreCnt_idx = horiClosestNeiborDis_MoreCnt - 1;

                        // Slot 0, the nearest neighbour, anchors every extra pair. Slot 1 is
                        // already covered by the first estimate, so the loop starts at slot 2.
                        int horiClosestNeiborDis_idx_left = dilate_horiClosestNeiborDisMorePtr[arrPreBasePos + 0];

                        for (int i = 2; i < horiClosestNeiborDis_MoreCnt; i++)
                        {
                            int horiClosestNeiborDis_idx_right = dilate_horiClosestNeiborDisMorePtr[arrPreBasePos + i];

                            if (hasXY)
                            {
                                int ptr0 = offset + horiClosestNeiborDis_idx_left * zStride + xRelativeOffset;
                                int ptr1 = offset + horiClosestNeiborDis_idx_left * zStride + yRelativeOffset;

                                float z0 = isFloatPoint ? floatPointPtr[ptr0] : fixedPointPtr[ptr0];
                                float x0 = isFloatPoint ? floatPointPtr[ptr1] : fixedPointPtr[ptr1];

                                int ptr2 = offset + horiClosestNeiborDis_idx_right * zStride + xRelativeOffset;
                                int ptr3 = offset + horiClosestNeiborDis_idx_right * zStride + yRelativeOffset;

                                float z1 = isFloatPoint ? floatPointPtr[ptr2] : fixedPointPtr[ptr2];
                                float x1 = isFloatPoint ? floatPointPtr[ptr3] : fixedPointPtr[ptr3];

                                xy_horiHoriOffsetNeiborAvg_0 += -horiClosestNeiborDis_idx_left * (z1 - z0) / (horiClosestNeiborDis_idx_right - horiClosestNeiborDis_idx_left) + z0;
                                xy_horiHoriOffsetNeiborAvg_1 += -horiClosestNeiborDis_idx_left * (x1 - x0) / (horiClosestNeiborDis_idx_right - horiClosestNeiborDis_idx_left) + x0;
                            }

                            ptr4 = offset + horiClosestNeiborDis_idx_left * zStride;
                            ptr5 = offset + horiClosestNeiborDis_idx_right * zStride;

                            z2 = isFloatPoint ? floatPointPtr[ptr4] : fixedPointPtr[ptr4];
                            z3 = isFloatPoint ? floatPointPtr[ptr5] : fixedPointPtr[ptr5];

                            z_horiHoriNeiborAvg_0 += -horiClosestNeiborDis_idx_left * (z3 - z2) / (horiClosestNeiborDis_idx_right - horiClosestNeiborDis_idx_left) + z2;
                        }

                        if (hasXY)
                        {
                            // The sum holds the first estimate plus MoreCnt - 2 extra ones, so
                            // dividing by MoreCnt - 1 gives their mean. For example, MoreCnt = 4
                            // means three estimates divided by 3.
                            xy_horiHoriOffsetNeiborAvg_0 /= horiClosestNeiborDis_MoreCnt_idx;
                            xy_horiHoriOffsetNeiborAvg_1 /= horiClosestNeiborDis_MoreCnt_idx;
                        }

                        z_horiHoriNeiborAvg_0 /= horiClosestNeiborDis_MoreCnt_idx;
                    }
                }

                // Column estimate, identical to the row one except that offsets are scaled by the
                // row pitch zStride * xPixResolution.
                if (ifCalcXYAvg_1)
                {
                    if (hasXY)
                    {
                        int ptr0 = offset + oriVertiClosestNeibor1 * zStride * xPixResolution + xRelativeOffset;
                        int ptr1 = offset + oriVertiClosestNeibor1 * zStride * xPixResolution + yRelativeOffset;

                        float z0 = isFloatPoint ? floatPointPtr[ptr0] : fixedPointPtr[ptr0];
                        float x0 = isFloatPoint ? floatPointPtr[ptr1] : fixedPointPtr[ptr1];

                        int ptr2 = offset + oriVertiClosestNeibor2 * zStride * xPixResolution + xRelativeOffset;
                        int ptr3 = offset + oriVertiClosestNeibor2 * zStride * xPixResolution + yRelativeOffset;

                        float z1 = isFloatPoint ? floatPointPtr[ptr2] : fixedPointPtr[ptr2];
                        float x1 = isFloatPoint ? floatPointPtr[ptr3] : fixedPointPtr[ptr3];

                        xy_vertiVertiOffsetNeiborAvg_0 = -oriVertiClosestNeibor1 * (z1 - z0) / (oriVertiClosestNeibor2 - oriVertiClosestNeibor1) + z0;
                        xy_vertiVertiOffsetNeiborAvg_1 = -oriVertiClosestNeibor1 * (x1 - x0) / (oriVertiClosestNeibor2 - oriVertiClosestNeibor1) + x0;
                    }

                    int ptr4 = offset + oriVertiClosestNeibor1 * zStride * xPixResolution;
                    int ptr5 = offset + oriVertiClosestNeibor2 * zStride * xPixResolution;

                    float z2 = isFloatPoint ? floatPointPtr[ptr4] : fixedPointPtr[ptr4];
                    float z3 = isFloatPoint ? floatPointPtr[ptr5] : fixedPointPtr[ptr5];

                    z_vertiVertiNeiborAvg_0 = -oriVertiClosestNeibor1 * (z3 - z2) / (oriVertiClosestNeibor2 - oriVertiClosestNeibor1) + z2;

                    // Extra column samples averaged with the first column estimate, exactly as for
                    // the row.
                    if (vertiClosestNeiborDis_MoreCnt > 2)
                    {
                        int vertiClosestNeiborDis_MoreCnt_idx = vertiClosestNeiborDis_MoreCnt - 1;

                        int vertiClosestNeiborDis_idx_left = dilate_vertiClosestNeiborDisMorePtr[arrPreBasePos + 0];

                        for (int i = 2; i < vertiClosestNeiborDis_MoreCnt; i++)
                        {
                            int vertiClosestNeiborDis_idx_right = dilate_vertiClosestNeiborDisMorePtr[arrPreBasePos + i];

                            if (hasXY)
                            {
                                int ptr0 = offset + vertiClosestNeiborDis_idx_left * zStride * xPixResolution + xRelativeOffset;
                                int ptr1 = offset + vertiClosestNeiborDis_idx_left * zStride * xPixResolution + yRelativeOffset;

                                float z0 = isFloatPoint ? floatPointPtr[ptr0] : fixedPointPtr[ptr0];
                                float x0 = isFloatPoint ? floatPointPtr[ptr1] : fixedPointPtr[ptr1];

                                int ptr2 = offset + vertiClosestNeiborDis_idx_right * zStride * xPixResolution + xRelativeOffset;
                                int ptr3 = offset + vertiClosestNeiborDis_idx_right * zStride * xPixResolution + yRelativeOffset;

                                float z1 = isFloatPoint ? floatPointPtr[ptr2] : fixedPointPtr[ptr2];
                                float x1 = isFloatPoint ? floatPointPtr[ptr3] : fixedPointPtr[ptr3];

                                xy_vertiVertiOffsetNeiborAvg_0 += -vertiClosestNeiborDis_idx_left * (z1 - z0) / (vertiClosestNeiborDis_idx_right - vertiClosestNeiborDis_idx_left) + z0;
                                xy_vertiVertiOffsetNeiborAvg_1 += -vertiClosestNeiborDis_idx_left * (x1 - x0) / (vertiClosestNeiborDis_idx_right - vertiClosestNeiborDis_idx_left) + x0;
                            }

                            ptr4 = offset + vertiClosestNeiborDis_idx_left * zStride * xPixResolution;
                            ptr5 = offset + vertiClosestNeiborDis_idx_right * zStride * xPixResolution;

                            z2 = isFloatPoint ? floatPointPtr[ptr4] : fixedPointPtr[ptr4];
                            z3 = isFloatPoint ? floatPointPtr[ptr5] : fixedPointPtr[ptr5];

                            z_vertiVertiNeiborAvg_0 += -vertiClosestNeiborDis_idx_left * (z3 - z2) / (vertiClosestNeiborDis_idx_right - vertiClosestNeiborDis_idx_left) + z2;
                        }

                        if (hasXY)
                        {
                            xy_vertiVertiOffsetNeiborAvg_0 /= vertiClosestNeiborDis_MoreCnt_idx;
                            xy_vertiVertiOffsetNeiborAvg_1 /= vertiClosestNeiborDis_MoreCnt_idx;
                        }

                        z_vertiVertiNeiborAvg_0 /= vertiClosestNeiborDis_MoreCnt_idx;
                    }
                }

                // Final value: the mean of both direction estimates when both were chosen,
                // otherwise the single chosen one.
                if (ifCalcXYAvg_0 && ifCalcXYAvg_1)
                {
                    final_xy_0 = (xy_horiHoriOffsetNeiborAvg_0 + xy_vertiVertiOffsetNeiborAvg_0) / 2;
                    final_xy_1 = (xy_horiHoriOffsetNeiborAvg_1 + xy_vertiVertiOffsetNeiborAvg_1) / 2;
                    final_z_0 = (z_horiHoriNeiborAvg_0 + z_vertiVertiNeiborAvg_0) / 2;
                }
                else if (ifCalcXYAvg_0 && !ifCalcXYAvg_1)
                {
                    final_xy_0 = xy_horiHoriOffsetNeiborAvg_0;
                    final_xy_1 = xy_horiHoriOffsetNeiborAvg_1;
                    final_z_0 = z_horiHoriNeiborAvg_0;
                }
                else if (!ifCalcXYAvg_0 && ifCalcXYAvg_1)
                {
                    final_xy_0 = xy_vertiVertiOffsetNeiborAvg_0;
                    final_xy_1 = xy_vertiVertiOffsetNeiborAvg_1;
                    final_z_0 = z_vertiVertiNeiborAvg_0;
                }

                // FixZMapSimple frames store z only. A result outside 0..65535 is written as 0,
                // which the validity rule still treats as missing.
                if (isFixZMapSimple)
                {
                    fixedPointPtrNew[offset] = (final_z_0 >= 0 && final_z_0 <= ushort.MaxValue) ? (ushort)final_z_0 : (ushort)0;

                    continue;
                }

                // Float frames get both extra channels, z, and a float 0 in the slot at
                // maskRelativeOffset. Nothing here limits the range.
                if (isFloatPoint)
                {
                    floatPointPtrNew[offset + xRelativeOffset] = final_xy_0;
                    floatPointPtrNew[offset + yRelativeOffset] = final_xy_1;
                    floatPointPtrNew[offset] = final_z_0;
                    floatPointPtrNew[offset + maskRelativeOffset] = 0;

                    continue;
                }

                // Fixed-point frames are written only when all three values fit in a ushort;
                // otherwise the pixel is left untouched.
                if (final_xy_0 >= 0 && final_xy_0 <= ushort.MaxValue && final_xy_1 >= 0 && final_xy_1 <= ushort.MaxValue && final_z_0 >= 0 && final_z_0 <= ushort.MaxValue)
                {
                    // Keeps only the low 8 bits of the word at maskRelativeOffset, clearing its
                    // upper byte, before z is stored.
                    fixedPointPtrNew[offset + maskRelativeOffset] = (ushort)(fixedPointPtrNew[offset + maskRelativeOffset] & 0xFF);
                    fixedPointPtrNew[offset] = (ushort)final_z_0;

                    // Without extra channels only z is stored.
                    if (!hasXY) continue;

                    fixedPointPtrNew[offset + xRelativeOffset] = (ushort)final_xy_0;
                    fixedPointPtrNew[offset + yRelativeOffset] = (ushort)final_xy_1;
                }
            }
        }

        /// <summary>
        /// Forwards the header and data pointer to the shared pointer overload. The defaults are a
        /// window of 5, 50 for both neighbour levels, the CPU path, and filtering of all points.
        /// </summary>
        public static unsafe void PostProcessFiltrate(UnmanagedDataFrameUndefinedStruct dataFrame, uint paramWinSize = 5, uint paramNeighborCloseLevel = 50, uint paramNeighborNumLevel = 50,
            bool useGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 0, bool filtrateMendPointOnly = false)
        {
            PostProcessFiltrate(dataFrame.FrameInfo, dataFrame.Data, paramWinSize, paramNeighborCloseLevel, paramNeighborNumLevel, useGpu, gpuGridSize, gpuBlockSize, filtrateMendPointOnly);
        }

        /// <summary>
        /// The typed point pointer is passed as raw bytes; the shared overload works from the
        /// header, not from the pointer type.
        /// </summary>
        public static unsafe void PostProcessFiltrate(UnmanagedDataFrameFloat3DStruct dataFrame, uint paramWinSize = 5, uint paramNeighborCloseLevel = 50, uint paramNeighborNumLevel = 50,
            bool useGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 0, bool filtrateMendPointOnly = false)
        {
            PostProcessFiltrate(dataFrame.FrameInfo, (byte*)dataFrame.Data, paramWinSize, paramNeighborCloseLevel, paramNeighborNumLevel, useGpu, gpuGridSize, gpuBlockSize, filtrateMendPointOnly);
        }

        /// <summary>
        /// Same forwarding for unmanaged fixed-point 3D frames.
        /// </summary>
        public static unsafe void PostProcessFiltrate(UnmanagedDataFrameFix3DStruct dataFrame, uint paramWinSize = 5, uint paramNeighborCloseLevel = 50, uint paramNeighborNumLevel = 50,
            bool useGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 0, bool filtrateMendPointOnly = false)
        {
            PostProcessFiltrate(dataFrame.FrameInfo, (byte*)dataFrame.Data, paramWinSize, paramNeighborCloseLevel, paramNeighborNumLevel, useGpu, gpuGridSize, gpuBlockSize, filtrateMendPointOnly);
        }

        /// <summary>
        /// Same forwarding for unmanaged fixed-point z-map frames.
        /// </summary>
        public static unsafe void PostProcessFiltrate(UnmanagedDataFrameFixZMapStruct dataFrame, uint paramWinSize = 5, uint paramNeighborCloseLevel = 50, uint paramNeighborNumLevel = 50,
            bool useGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 0, bool filtrateMendPointOnly = false)
        {
            PostProcessFiltrate(dataFrame.FrameInfo, (byte*)dataFrame.Data, paramWinSize, paramNeighborCloseLevel, paramNeighborNumLevel, useGpu, gpuGridSize, gpuBlockSize, filtrateMendPointOnly);
        }

        /// <summary>
        /// The data of this frame type is passed without a cast.
        /// </summary>
        public static unsafe void PostProcessFiltrate(UnmanagedDataFrameFixZMapSimpleStruct dataFrame, uint paramWinSize = 5, uint paramNeighborCloseLevel = 50, uint paramNeighborNumLevel = 50,
            bool useGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 0, bool filtrateMendPointOnly = false)
        {
            PostProcessFiltrate(dataFrame.FrameInfo, dataFrame.Data, paramWinSize, paramNeighborCloseLevel, paramNeighborNumLevel, useGpu, gpuGridSize, gpuBlockSize, filtrateMendPointOnly);
        }

        /// <summary>
        /// Pins the managed point array so the garbage collector cannot move it while the native or
        /// GPU code reads and writes through the pointer. The pin ends with the block, so the
        /// pointer must not be kept after the call.
        /// </summary>
        public static unsafe void PostProcessFiltrate(ManagedDataFrameFloat3DStruct dataFrame, uint paramWinSize = 5, uint paramNeighborCloseLevel = 50, uint paramNeighborNumLevel = 50,
            bool useGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 0, bool filtrateMendPointOnly = false)
        {
            fixed (DataPointFloat3DStruct* dataPtr = dataFrame.Data)
            {
                PostProcessFiltrate(dataFrame.FrameInfo, (byte*)dataPtr, paramWinSize, paramNeighborCloseLevel, paramNeighborNumLevel, useGpu, gpuGridSize, gpuBlockSize, filtrateMendPointOnly);
            }
        }

        /// <summary>
        /// Same pinning and forwarding for managed fixed-point 3D frames.
        /// </summary>
        public static unsafe void PostProcessFiltrate(ManagedDataFrameFix3DStruct dataFrame, uint paramWinSize = 5, uint paramNeighborCloseLevel = 50, uint paramNeighborNumLevel = 50,
            bool useGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 0, bool filtrateMendPointOnly = false)
        {
            fixed (DataPointFix3DStruct* dataPtr = dataFrame.Data)
            {
                PostProcessFiltrate(dataFrame.FrameInfo, (byte*)dataPtr, paramWinSize, paramNeighborCloseLevel, paramNeighborNumLevel, useGpu, gpuGridSize, gpuBlockSize, filtrateMendPointOnly);
            }
        }

        /// <summary>
        /// Same pinning and forwarding for managed fixed-point z-map frames.
        /// </summary>
        public static unsafe void PostProcessFiltrate(ManagedDataFrameFixZMapStruct dataFrame, uint paramWinSize = 5, uint paramNeighborCloseLevel = 50, uint paramNeighborNumLevel = 50,
            bool useGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 0, bool filtrateMendPointOnly = false)
        {
            fixed (DataPointFixZMapStruct* dataPtr = dataFrame.Data)
            {
                PostProcessFiltrate(dataFrame.FrameInfo, (byte*)dataPtr, paramWinSize, paramNeighborCloseLevel, paramNeighborNumLevel, useGpu, gpuGridSize, gpuBlockSize, filtrateMendPointOnly);
            }
        }

        /// <summary>
        /// Only the Z array of this frame type is pinned and passed on.
        /// </summary>
        public static unsafe void PostProcessFiltrate(ManagedDataFrameFixZMapSimpleStruct dataFrame, uint paramWinSize = 5, uint paramNeighborCloseLevel = 50, uint paramNeighborNumLevel = 50,
            bool useGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 0, bool filtrateMendPointOnly = false)
        {
            fixed (ushort* dataPtr = dataFrame.Z)
            {
                PostProcessFiltrate(dataFrame.FrameInfo, (byte*)dataPtr, paramWinSize, paramNeighborCloseLevel, paramNeighborNumLevel, useGpu, gpuGridSize, gpuBlockSize, filtrateMendPointOnly);
            }
        }
        
        /// <summary>
        /// Release GPU resource.
        /// </summary>
        private static void FreePostProcessFiltrate()
        {
            // Each device buffer is freed only if it is set and is then nulled, so a repeated call
            // frees nothing twice and later code can tell the buffer is gone.
            if (maskPtr_dev_global_Filtrate != null)
            {
                gGpu.Free(maskPtr_dev_global_Filtrate);
                maskPtr_dev_global_Filtrate = null;
            }
            if (fixedPointPtr_dev_global_Filtrate != null)
            {
                gGpu.Free(fixedPointPtr_dev_global_Filtrate);
                fixedPointPtr_dev_global_Filtrate = null;
            }
            if (floatPointPtr_dev_global_Filtrate != null)
            {
                gGpu.Free(floatPointPtr_dev_global_Filtrate);
                floatPointPtr_dev_global_Filtrate = null;
            }
            if (fixedPointPtrNew_dev_global_Filtrate != null)
            {
                gGpu.Free(fixedPointPtrNew_dev_global_Filtrate);
                fixedPointPtrNew_dev_global_Filtrate = null;
            }
            if (floatPointPtrNew_dev_global_Filtrate != null)
            {
                gGpu.Free(floatPointPtrNew_dev_global_Filtrate);
                floatPointPtrNew_dev_global_Filtrate = null;
            }
        }

        /// <summary>
        /// Smoothing kernel. Each chosen valid pixel receives the mean of the valid pixels in its
        /// (2*winSize+1)-square window whose physical z lies within ±neiborThreshold of its own.
        /// Pixels are processed with the same grid-stride loop as Mend. Pixels that are skipped are
        /// not written, so the New arrays must already hold the values to keep.
        /// </summary>
        [Cudafy]
        private static void Filtrate(GThread thread, int xPixResolution, int yPixResolution, byte isFloatPoint_byte, byte isFixZMapSimple_byte,
            float z0Pos, float zInc, int zOffset, int zStride, int maskOffset, int maskStride, int winSize, float neiborThreshold, int neiborCntThreshold,
            byte filtrateMendPointOnly_byte, byte[] maskPtr, ushort[] zFixedPointPtr, float[] zFloatPointPtr, ushort[] zFixedPointPtrNew, float[] zFloatPointPtrNew)
        {
            int GID = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            int s = thread.blockDim.x * thread.gridDim.x;
            int count = xPixResolution * yPixResolution;

            while (GID < count)
            {
                int mapX = GID % xPixResolution;
                int mapY = GID / xPixResolution;

                // Advanced first so each continue goes straight to the next pixel.
                GID += s;

                if (mapX + mapY * xPixResolution >= count) continue;

                bool isFloatPoint = isFloatPoint_byte != 0;
                bool isFixZMapSimple = isFixZMapSimple_byte != 0;
                bool filtrateMendPointOnly = filtrateMendPointOnly_byte != 0;

                int offset = mapX * zStride + mapY * zStride * xPixResolution + zOffset;
                // z is compared in physical units: float data is used as stored, fixed data is raw
                // * zInc + z0Pos. For example, raw 100 with zInc 0.5 and z0Pos 0 gives 50.
                float lastZ = isFloatPoint ? zFloatPointPtr[offset] : zFixedPointPtr[offset] * zInc + z0Pos;
                int maskPtr_offset = mapX * maskStride + mapY * maskStride * xPixResolution + maskOffset;

                bool isValid = (isFixZMapSimple && zFixedPointPtr[offset] != 0 && zFixedPointPtr[offset] != ushort.MaxValue) || (!isFixZMapSimple && (maskPtr[maskPtr_offset] & 0x7) == 0x0);

                // Mend point here means the whole mask byte is zero, which is stricter than
                // validity (low three bits clear). It is always false for FixZMapSimple frames, so
                // with filtrateMendPointOnly set those frames are left unchanged.
                bool isMendPoint = !isFixZMapSimple && maskPtr[maskPtr_offset] == 0;

                // Skips invalid pixels, and also non-mend pixels when only mend points are to be
                // filtered.
                if (!isValid || !(!filtrateMendPointOnly || isMendPoint)) continue;

                float minThresh = lastZ - neiborThreshold;
                float maxThresh = lastZ + neiborThreshold;
                int neiborCnt = 0;
                float sumNeibor = 0;

                // The window is clipped at the image edge. It includes the centre, which is valid
                // and at distance 0, so neiborCnt is at least 1 and the division below never
                // divides by zero.
                for (int x = -winSize; x <= winSize; x++)
                {
                    for (int y = -winSize; y <= winSize; y++)
                    {
                        int i = mapX + x;
                        int j = mapY + y;

                        if (i < 0 || i >= xPixResolution || j < 0 || j >= yPixResolution) continue;

                        int basePointPtr = i * zStride + j * zStride * xPixResolution + zOffset;
                        float currentZ = isFloatPoint ? zFloatPointPtr[basePointPtr] : zFixedPointPtr[basePointPtr] * zInc + z0Pos;
                        int maskPtr_offset_new = i * maskStride + j * maskStride * xPixResolution + maskOffset;

                        bool isNeighborValid = (isFixZMapSimple && zFixedPointPtr[basePointPtr] != 0 && zFixedPointPtr[basePointPtr] != ushort.MaxValue) || (!isFixZMapSimple && (maskPtr[maskPtr_offset_new] & 0x7) == 0x0);

                        // A neighbour counts only if it is valid and its z is inside the inclusive
                        // band around the centre.
                        if (!isNeighborValid || currentZ > maxThresh || currentZ < minThresh) continue;

                        neiborCnt++;

                        sumNeibor += currentZ;
                    }
                }

                // Too few agreeing neighbours leaves the pixel unchanged. With a threshold of 1
                // the centre alone is enough.
                if (neiborCnt < neiborCntThreshold) continue;

                // Example with zInc 0.5 and z0Pos 0: raw values 100, 102 and 140 become 50, 51 and
                // 70. With a band of 5 around 50, only 50 and 51 count, their mean is 50.5, and it
                // is stored back as raw 101.
                float finalValue = sumNeibor / neiborCnt;

                if (isFloatPoint)
                    zFloatPointPtrNew[offset] = finalValue;
                else
                    zFixedPointPtrNew[offset] = (ushort)((finalValue - z0Pos) / zInc);
            }
        }


        #endregion

        #region free & helper function

        /// <summary>
        /// Obtain data pointers, given packed and unmanaged frame data. 
        /// </summary>
        public static unsafe void GetDataPtr(HeadPackStructType srcFrameInfo, byte* srcDataPtr, ref ushort* srcUshortZPtr, ref byte* srcWhiteArrayPtr, ref byte* srcRGBArrayPtr)
        {
            // Locates the planes of a packed frame: ushort z values for every pixel first, then an
            // optional one-byte-per-pixel white image, then the optional RGB data. Absent planes
            // are returned as null.
            int xPixResolution = srcFrameInfo.DataInfo.XPixResolution;
            int yPixResolution = srcFrameInfo.DataInfo.YPixResolution;
            int count2D = xPixResolution * yPixResolution;

            // Byte length of the z plane, two bytes per pixel.
            int size = count2D;
            size = size * 2;

            bool hasWhite = srcFrameInfo.HasAuxiliaryWhiteImage;
            bool hasRGB = srcFrameInfo.HasAuxiliaryRGBImage;

            srcUshortZPtr = (ushort*)srcDataPtr;

            // Example for 640x480: count2D is 307200, so z takes 614400 bytes and the white plane
            // starts right after, at byte 614400.
            srcWhiteArrayPtr = !hasWhite ? null : (byte*)((byte*)srcDataPtr + size);
            // RGB follows z directly when there is no white plane. Otherwise it starts one white
            // plane later: at byte 614400 or 921600 in the 640x480 example.
            srcRGBArrayPtr = !hasRGB ? null : (!hasWhite ? (byte*)((byte*)srcDataPtr + size) : (byte*)((byte*)srcDataPtr + size + count2D));
        }

        #endregion

        #endregion

        #region RgbToHsv_Cpu & GenThresholdTable_Cpu & Threshold_Cpu & GetHist2DMap

        /// <summary>
        /// Converts planar RGB (R, G and B planes of width*height bytes each, in that order) into
        /// planar H, S and V of the same layout, using rgbToHsvColor for each pixel.
        /// </summary>
        public static unsafe void RgbToHsv_Cpu(byte* rgbPtr, int imageWidth, int imageHeight, byte* hsvPtr)
        {
            byte* rPtr = rgbPtr;
            byte* gPtr = rPtr + imageWidth * imageHeight;
            byte* bPtr = rPtr + 2 * imageWidth * imageHeight;

            byte* hPtr = hsvPtr;
            byte* sPtr = hPtr + imageWidth * imageHeight;
            byte* vPtr = hPtr + 2 * imageWidth * imageHeight;

            // Rows run in parallel. Each iteration reads and writes only its own row, so no output
            // byte is shared between iterations.
            System.Threading.Tasks.Parallel.For(0, imageHeight, row =>
            {
                int offsetBasePos = imageWidth * row;
                int size = imageWidth;

                byte* rPtr_cur = rPtr + offsetBasePos;
                byte* gPtr_cur = gPtr + offsetBasePos;
                byte* bPtr_cur = bPtr + offsetBasePos;

                byte* hPtr_cur = hPtr + offsetBasePos;
                byte* sPtr_cur = sPtr + offsetBasePos;
                byte* vPtr_cur = vPtr + offsetBasePos;

                while (size-- != 0)
                {
                    HsvColor hsvColor = rgbToHsvColor(new RgbColor(*rPtr_cur++, *gPtr_cur++, *bPtr_cur++));

                    *hPtr_cur++ = (byte)((hsvColor.h >= 0 && hsvColor.h <= 225.1f) ? hsvColor.h : 255);
                    *sPtr_cur++ = hsvColor.s;
                    *vPtr_cur++ = hsvColor.v;
                }
            });
        }

        /// <summary>
        /// Marks in a 256x256 byte map every (channel2, channel1) value pair seen inside the
        /// rectangle [topLeftX, bottomRightX) x [topLeftY, bottoomRightY). The row index is the
        /// channel2 value and the column index is the channel1 value. Cells are only ever set to
        /// 255, never cleared, so the caller's map keeps any earlier marks.
        /// </summary>
        private static unsafe int GetHist2DMap(byte* channel1Ptr, byte* channel2Ptr, int imageWidth, int imageHeight, int topLeftX, int topLeftY, int bottomRightX, int bottoomRightY, byte* hist2dPtr)
        {
            // Returns -1 for a rectangle that starts off the image or is empty. The right edge may
            // equal the width, but the bottom edge must stay below the height.
            if (topLeftX < 0 || topLeftY < 0 || bottomRightX > imageWidth || bottoomRightY >= imageHeight || bottomRightX <= topLeftX || bottoomRightY <= topLeftY)
                return -1;

            System.Threading.Tasks.Parallel.For(topLeftY, bottoomRightY, row =>
            {
                int offsetBasePos = row * imageWidth;

                byte* channel1Ptr_cur = channel1Ptr + offsetBasePos;
                byte* channel2Ptr_cur = channel2Ptr + offsetBasePos;

                for (int col = topLeftX; col < bottomRightX; col++)
                {
                    if (channel1Ptr_cur[col] < 0 || channel1Ptr_cur[col] > 255 || channel2Ptr_cur[col] < 0 || channel2Ptr_cur[col] > 255) continue;

                    // Every write stores the same 255, so rows processed in parallel that hit one
                    // cell still leave it at 255. Example: channel1 = 10 and channel2 = 3 set cell
                    // 3*256 + 10 = 778.
                    hist2dPtr[channel2Ptr_cur[col] * 256 + channel1Ptr_cur[col]] = 255;
                }
            });

            // 0 signals that the rectangle was accepted and scanned.
            return 0;
        }

        /// <summary>
        /// Builds a 256-entry lookup table with 255 for values in the inclusive range
        /// [lowThreshold, highThreshold] and 0 elsewhere. For example, 10..20 gives eleven 255
        /// entries, and a low bound above the high bound gives all zeros.
        /// </summary>
        public static unsafe void GenThresholdTable_Cpu(byte* tablePtr, byte lowThreshold, byte highThreshold)
        {
            System.Threading.Tasks.Parallel.For(0, 256, i =>
            {
                tablePtr[i] = (i >= lowThreshold && i <= highThreshold) ? (byte)255 : (byte)0;
            });
        }

        /// <summary>
        /// Maps every byte of a width*height plane through a 256-entry table into maskPtr, one
        /// parallel iteration per row. The table, for example one from GenThresholdTable_Cpu, must
        /// be filled before this runs.
        /// </summary>
        public static unsafe void Threshold_Cpu(byte* dataPtr, int imageWidth, int imageHeight, byte* tablePtr, byte* maskPtr)
        {
            System.Threading.Tasks.Parallel.For(0, imageHeight, row =>
            {
                int offsetBasePos = imageWidth * row;
                int size = imageWidth;

                byte* ptr = dataPtr + offsetBasePos;
                byte* ptr_maskPtr = maskPtr + offsetBasePos;

                while (size-- != 0)
                {
                    *ptr_maskPtr = tablePtr[*ptr++];
                    ptr_maskPtr++;
                }
            });
        }

        #endregion
    }

    #endregion
}
