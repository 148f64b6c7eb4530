/*
 * Declares static extern bindings into one native library for region processing: thresholding
 * images into regions, morphology, set operations, shape and gray measurements, conversions
 * between regions and binary or label images, domain changes and region file I/O. None of the
 * methods has a managed body, so all checking and computation happen on the native side. Regions
 * and images cross as BradadexRegionStruct and BradadexImageStruct passed by ref, so the callee
 * gets their address and field changes it makes are visible after return. Measurements come back
 * through ref IntPtr variables that the callee can overwrite with unmanaged pointers, with the
 * element count written into a trailing ref int.
 */
using System;
using System.Runtime.InteropServices;
using BelreTra.Common.Params;
using BelreTra.BradadexContour.Params;
using BelreTra.Region.Params;

namespace BelreTra.Region {
  /// <summary>
  /// Native region functions.
  /// </summary>
  public class RegionApi {
    /// <summary>
    /// The name has no extension, so the runtime adds the platform suffix when it loads the
    /// library. Every import below uses this one constant. None of the attributes sets a calling
    /// convention or character set, so all of them use the DllImport defaults.
    /// </summary>
    private const string dllName = "MvsFilters64";

    /// <summary>
    /// Both sources and imgDst go by ref. C# requires a ref argument to be definitely assigned, so
    /// the caller must build imgDst before the call even though it is the output.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexReduceDomain")]
    public static extern int bradadexReduceDomain(ref BradadexImageStruct imgSrc, ref BradadexRegionStruct regSrc, ref BradadexImageStruct imgDst);

    /// <summary>
    /// The Ex threshold variants take no domain argument; the bradadex*ThresholdDomain group
    /// further down adds an IntPtr domain before regDst. lightOrDark is a plain int, so a caller
    /// holding an enum must cast it, and nothing here checks the range.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexVarThresholdDomainEx")]
    public static extern int bradadexVarThresholdDomainEx(ref BradadexImageStruct image, ref BradadexRegionStruct regDst, int maskWidth, int maskHeight, double stdDevScale, int absThreshold, int lightOrDark);

    /// <summary>
    /// minGray and maxGray are ints, so no byte range is enforced on the managed side; any limit on
    /// the values is left to the callee.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexThresholdDomainEx")]
    public static extern int bradadexThresholdDomainEx(ref BradadexImageStruct imgSrc, ref BradadexRegionStruct regDst, int minGray, int maxGray);

    [DllImport(dllName, EntryPoint = "bradadexLocalThresholdDomainEx")]
    public static extern int bradadexLocalThresholdDomainEx(ref BradadexImageStruct image, ref BradadexRegionStruct regDst, int maskWidth, int maskHeight, double stdDevScale, int lightOrDark);

    /// <summary>
    /// Two images go in: imgOrig is compared against imgThreshold, shifted by offset. Both must
    /// have been filled in by the caller, since the callee receives their addresses.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexDynThresholdDomainEx")]
    public static extern int bradadexDynThresholdDomainEx(ref BradadexImageStruct imgOrig, ref BradadexImageStruct imgThreshold, ref BradadexRegionStruct regDst, int offset, int lightOrDark);

    [DllImport(dllName, EntryPoint = "bradadexBinThresholdDomainEx")]
    public static extern int bradadexBinThresholdDomainEx(ref BradadexImageStruct image, ref BradadexRegionStruct regDst);

    /// <summary>
    /// usedThreshold is passed by ref so the callee can write the threshold it applied back into
    /// the caller's variable; that variable still has to be assigned before the call.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexBinaryThresholdDomainEx")]
    public static extern int bradadexBinaryThresholdDomainEx(ref BradadexImageStruct image, ref BradadexRegionStruct regDst, int method, int lightOrDark, ref int usedThreshold);

    /// <summary>
    /// min and max are float here but double in bradadexSelectGraySfea. The managed type must match
    /// the native parameter width exactly, because a float is copied as 4 bytes and a double as 8,
    /// and a mismatch would shift every argument after it.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexSelectShapeSfea")]
    public static extern int bradadexSelectShapeSfea(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst, int features, float min, float max);

    [DllImport(dllName, EntryPoint = "bradadexSelectGraySfea")]
    public static extern int bradadexSelectGraySfea(ref BradadexRegionStruct regSrc, ref BradadexImageStruct imgSrc, ref BradadexRegionStruct regDst, int features, double min, double max);

    /// <summary>
    /// Pass arrays as their first element with the length next to it. For example, with int[] f =
    /// {a, b} the call takes ref f[0] and 2, and min and max are handled the same way with their
    /// own counts. The element address is only valid for the duration of the call, so the callee
    /// must not keep it.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexSelectGray")]
    public static extern int bradadexSelectGray(ref BradadexRegionStruct regSrc, ref BradadexImageStruct imgSrc, ref BradadexRegionStruct regDst, ref int features, int featuresNum, int operation, ref double min, int minNum, ref double max, int maxNum);

    /// <summary>
    /// This is the float counterpart of bradadexSelectGray. The same rule applies: each ref argument
    /// stands for the first element of an array of the count that follows it.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexSelectShape")]
    public static extern int bradadexSelectShape(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst, ref int features, int featuresNum, int operation, ref float min, int minNum, ref float max, int maxNum);

    /// <summary>
    /// shape and percent are passed as given. Any meaning of the shape code is defined by the
    /// callee, not by any enum here.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexSelectShapeStd")]
    public static extern int bradadexSelectShapeStd(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst, int shape, double percent);

    /// <summary>
    /// bradadexBinaryToRegion and bradadexRegionToBinary convert between a binary image and a
    /// region. bradadexRegionToBin further down is the variant that lets the caller choose the gray
    /// values and size.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexBinaryToRegion")]
    public static extern int bradadexBinaryToRegion(ref BradadexImageStruct imgBin, ref BradadexRegionStruct regDst);

    [DllImport(dllName, EntryPoint = "bradadexRegionToBinary")]
    public static extern int bradadexRegionToBinary(ref BradadexRegionStruct regSrc, ref BradadexImageStruct imgBin);

    /// <summary>
    /// foregroundGray and backgroundGray are bytes, limited to 0..255. The output size follows as
    /// width and then height, which is the reverse of the height-then-width order used by
    /// bradadexCreateRegionHandle and bradadexRegionToMaskRoi.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexRegionToBin")]
    public static extern int bradadexRegionToBin(ref BradadexRegionStruct regSrc, ref BradadexImageStruct imgBin, byte foregroundGray, byte backgroundGray, int width, int height);

    /// <summary>
    /// Reads every region in regSrc and writes the result into a separate regDst struct, so the
    /// source struct is left as the caller passed it.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexConnection")]
    public static extern int bradadexConnection(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst);

    /// <summary>
    /// This is the measurement pattern used by most functions below. Each ref IntPtr variable can
    /// be overwritten by the callee with an unmanaged pointer, and nRegs receives how many entries
    /// there are. The managed caller reads the data with Marshal.Copy or similar. The signature
    /// leaves the element type open, so the reading code must agree with the native side.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexSmallestRectangle1")]
    public static extern int bradadexSmallestRectangle1(ref BradadexRegionStruct regSrc, ref IntPtr row1, ref IntPtr column1, ref IntPtr row2, ref IntPtr column2, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexAreaCenter")]
    public static extern int bradadexAreaCenter(ref BradadexRegionStruct regSrc, ref IntPtr area, ref IntPtr row, ref IntPtr column, ref int nRegs);

    /// <summary>
    /// This is the gray-weighted form of bradadexAreaCenter. It takes imgSrc as well as regSrc and
    /// returns results through the same pointer-and-count outputs.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexAreaCenterGray")]
    public static extern int bradadexAreaCenterGray(ref BradadexRegionStruct regSrc, ref BradadexImageStruct imgSrc, ref IntPtr area, ref IntPtr row, ref IntPtr column, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexCircularity")]
    public static extern int bradadexCircularity(ref BradadexRegionStruct regSrc, ref IntPtr circular, ref int nRegs);

    /// <summary>
    /// bradadexUnion1 takes one region set, while bradadexUnion2 takes two sources and a
    /// destination. Intersection and Difference use the same three-struct layout as Union2.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexUnion1")]
    public static extern int bradadexUnion1(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst);

    [DllImport(dllName, EntryPoint = "bradadexUnion2")]
    public static extern int bradadexUnion2(ref BradadexRegionStruct regSrc1, ref BradadexRegionStruct regSrc2, ref BradadexRegionStruct regDst);

    [DllImport(dllName, EntryPoint = "bradadexIntersection")]
    public static extern int bradadexIntersection(ref BradadexRegionStruct regSrc1, ref BradadexRegionStruct regSrc2, ref BradadexRegionStruct regDst);

    /// <summary>
    /// index and numObj are plain ints that select a run of regions. The callee interprets them,
    /// and no bounds check happens before the call.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexCopyRegion")]
    public static extern int bradadexCopyRegion(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst, int index, int numObj);

    /// <summary>
    /// index is the first element of an int array of indexNum entries. The IntPtr overload that
    /// follows binds the same entry point but takes raw addresses for both regions instead of
    /// pinned managed structs.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexSelectRegion")]
    public static extern int bradadexSelectRegion(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst, ref int index, int indexNum);

    [DllImport(dllName, EntryPoint = "bradadexSelectRegion")]
    public static extern int bradadexSelectRegion(IntPtr regSrc, IntPtr regDst, ref int index, int indexNum);

    /// <summary>
    /// The four coordinate pointers are passed by value. The caller allocates and fills unmanaged
    /// arrays of nRects entries each, for example with Marshal.AllocHGlobal, and must keep them
    /// alive until the call returns.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexGenRectangle1")]
    public static extern int bradadexGenRectangle1(ref BradadexRegionStruct regDst, IntPtr row1, IntPtr column1, IntPtr row2, IntPtr column2, int nRects);

    /// <summary>
    /// Two overloads bind the same export: this one passes a managed struct by address, and the
    /// next passes an IntPtr the caller already holds. The outputs and nPoints work the same in
    /// both.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexGetRegionContour")]
    public static extern int bradadexGetRegionContour(ref BradadexRegionStruct regSrc, ref IntPtr rows, ref IntPtr columns, ref int nPoints);

    [DllImport(dllName, EntryPoint = "bradadexGetRegionContour")]
    public static extern int bradadexGetRegionContour(IntPtr regSrc, ref IntPtr rows, ref IntPtr columns, ref int nPoints);

    /// <summary>
    /// Run output goes through three pointer variables with nRuns as the count. As the comment
    /// above bradadexGenRegionRuns says, these arrays can be fed back to build a region.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexGetRegionRuns")]
    public static extern int bradadexGetRegionRuns(ref BradadexRegionStruct regSrc, ref IntPtr row, ref IntPtr columnBegin, ref IntPtr columnEnd, ref int nRuns);

    [DllImport(dllName, EntryPoint = "bradadexGetRegionRuns")]
    public static extern int bradadexGetRegionRuns(IntPtr regSrc, ref IntPtr row, ref IntPtr columnBegin, ref IntPtr columnEnd, ref int nRuns);

    /// <summary>
    /// row, columnBegin and columnEnd are unmanaged arrays of nRuns entries, in the same layout
    /// that bradadexGetRegionRuns returns.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexGenRegionRuns")]
    public static extern int bradadexGenRegionRuns(ref BradadexRegionStruct regDst, IntPtr row, IntPtr columnBegin, IntPtr columnEnd, int nRuns);

    [DllImport(dllName, EntryPoint = "bradadexSmallestRectangle2")]
    public static extern int bradadexSmallestRectangle2(ref BradadexRegionStruct regSrc, ref IntPtr row, ref IntPtr column, ref IntPtr phi, ref IntPtr length1, ref IntPtr length2, ref int nRegs);

    /// <summary>
    /// These are unmanaged parallel arrays of nRects entries, matching the outputs of
    /// bradadexSmallestRectangle2.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexGenRectangle2")]
    public static extern int bradadexGenRectangle2(ref BradadexRegionStruct regDst, IntPtr row, IntPtr column, IntPtr phi, IntPtr length1, IntPtr length2, int nRects);

    [DllImport(dllName, EntryPoint = "bradadexDifference")]
    public static extern int bradadexDifference(ref BradadexRegionStruct regSrc1, ref BradadexRegionStruct regSrc2, ref BradadexRegionStruct regDst);

    [DllImport(dllName, EntryPoint = "bradadexShapeTrans")]
    public static extern int bradadexShapeTrans(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst, int type);

    [DllImport(dllName, EntryPoint = "bradadexFillUp")]
    public static extern int bradadexFillUp(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst);

    [DllImport(dllName, EntryPoint = "bradadexFillUpShape")]
    public static extern int bradadexFillUpShape(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst, int feature, double min, double max);

    /// <summary>
    /// sortMode, order and rowOrCol are untyped ints that the callee interprets. regDst receives
    /// the sorted set while regSrc is passed separately.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexSortRegion")]
    public static extern int bradadexSortRegion(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst, int sortMode, int order, int rowOrCol);

    [DllImport(dllName, EntryPoint = "bradadexPartitionRectangle")]
    public static extern int bradadexPartitionRectangle(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regPartitioned, double width, double height);

    /// <summary>
    /// homMat is passed by ref, so its fields must be set before the call. interpolation is a plain
    /// int selector.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexAffineTransRegion")]
    public static extern int bradadexAffineTransRegion(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regAffineTrans, ref BradadexHomMatStruct homMat, int interpolation);

    /// <summary>
    /// The scale factors are float (4 bytes each). This must stay in step with the native
    /// declaration, as with the other float parameters in this class.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexZoomRegion")]
    public static extern int bradadexZoomRegion(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regZoom, float scaleWidth, float scaleHeight);

    [DllImport(dllName, EntryPoint = "bradadexGetRegionConvex")]
    public static extern int bradadexGetRegionConvex(ref BradadexRegionStruct regSrc, ref IntPtr rows, ref IntPtr columns, ref int nConvex);

    /// <summary>
    /// tolerance goes in as a double. The polygon vertices come back through the rows and columns
    /// pointer variables, with nPts set to their count.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexGetRegionPolygon")]
    public static extern int bradadexGetRegionPolygon(ref BradadexRegionStruct regSrc, double tolerance, ref IntPtr rows, ref IntPtr columns, ref int nPts);

    /// <summary>
    /// These three functions link binary, label and region forms. bradadexRegionToLabel has two
    /// overloads on one export, and the second adds type, width and height.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexImageToLabel")]
    public static extern int bradadexImageToLabel(ref BradadexImageStruct imgBin, ref BradadexImageStruct imgLabel);

    [DllImport(dllName, EntryPoint = "bradadexLabelToRegion")]
    public static extern int bradadexLabelToRegion(ref BradadexImageStruct imgLabel, ref BradadexRegionStruct regDst);

    [DllImport(dllName, EntryPoint = "bradadexRegionToLabel")]
    public static extern int bradadexRegionToLabel(ref BradadexRegionStruct regSrc, ref BradadexImageStruct imgLabel);

    [DllImport(dllName, EntryPoint = "bradadexRegionToLabel")]
    public static extern int bradadexRegionToLabel(ref BradadexRegionStruct regSrc, ref BradadexImageStruct imgLabel, int type, int width, int height);

    [DllImport(dllName, EntryPoint = "bradadexGetRegionPoints")]
    public static extern int bradadexGetRegionPoints(ref BradadexRegionStruct regSrc, ref IntPtr rows, ref IntPtr columns, ref int nPts);

    /// <summary>
    /// Coordinates here are short, so each must fit in -32768..32767; a row of 40000, for example,
    /// cannot be expressed. rows and columns are the first elements of caller arrays of nPts
    /// entries.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexGenRegionPoints")]
    public static extern int bradadexGenRegionPoints(ref BradadexRegionStruct regDst, ref short rows, ref short columns, int nPts);

    /// <summary>
    /// row and column are the first elements of int arrays holding nPts points each. isInside is a
    /// ref int, so the callee writes its answer into caller memory.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexTestRegionPoint")]
    public static extern int bradadexTestRegionPoint(ref BradadexRegionStruct regSrc, ref int row, ref int column, int nPts, ref int isInside);

    /// <summary>
    /// row and column are short values, not arrays, so this call removes a single point.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexRemoveRegionPoint")]
    public static extern int bradadexRemoveRegionPoint(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst, short row, short column);

    /// <summary>
    /// The handle returned here owns native memory until it is given to bradadexReleaseRegionHandle.
    /// That call takes the handle by ref, so the native side can also clear the variable.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexCreateRegionHandle")]
    public static extern IntPtr bradadexCreateRegionHandle(int imgHeight, int imgWidth);

    /// <summary>
    /// This takes the handle by ref, unlike bradadexResetRegionHandle below, which takes it by
    /// value and so cannot change the caller's variable.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexReleaseRegionHandle")]
    public static extern int bradadexReleaseRegionHandle(ref IntPtr handle);

    /// <summary>
    /// Because the handle goes by value, the caller keeps the same IntPtr after the call, and it
    /// stays subject to the release rule above.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexResetRegionHandle")]
    public static extern int bradadexResetRegionHandle(IntPtr handle);

    /// <summary>
    /// Two overloads of one export: one passes a managed struct by address, and the other passes a
    /// raw pointer, which lets a caller initialise memory it manages itself.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexCreateEmptyRegion")]
    public static extern int bradadexCreateEmptyRegion(ref BradadexRegionStruct regObj);

    [DllImport(dllName, EntryPoint = "bradadexCreateEmptyRegion")]
    public static extern int bradadexCreateEmptyRegion(IntPtr regObj);

    /// <summary>
    /// This takes no region or handle, so the number it writes does not depend on any argument
    /// passed here.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexGetHandleRegionsNumber")]
    public static extern int bradadexGetHandleRegionsNumber(ref int number);

    [DllImport(dllName, EntryPoint = "bradadexInnerRectangle1")]
    public static extern int bradadexInnerRectangle1(ref BradadexRegionStruct regSrc, ref IntPtr row1, ref IntPtr column1, ref IntPtr row2, ref IntPtr column2, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexContlength")]
    public static extern int bradadexContlength(ref BradadexRegionStruct regSrc, ref IntPtr contLength, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexCompactness")]
    public static extern int bradadexCompactness(ref BradadexRegionStruct regSrc, ref IntPtr compact, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexConvexity")]
    public static extern int bradadexConvexity(ref BradadexRegionStruct regSrc, ref IntPtr convexityy, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexMomentsRegion2nd")]
    public static extern int bradadexMomentsRegion2nd(ref BradadexRegionStruct regSrc, ref IntPtr m11, ref IntPtr m20, ref IntPtr m02, ref IntPtr ia, ref IntPtr ib, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexMomentsRegion2ndInvar")]
    public static extern int bradadexMomentsRegion2ndInvar(ref BradadexRegionStruct regSrc, ref IntPtr m11, ref IntPtr m20, ref IntPtr m02, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexMomentsRegion2ndRelInvar")]
    public static extern int bradadexMomentsRegion2ndRelInvar(ref BradadexRegionStruct regSrc, ref IntPtr phi1, ref IntPtr phi2, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexMomentsRegion3rd")]
    public static extern int bradadexMomentsRegion3rd(ref BradadexRegionStruct regSrc, ref IntPtr m21, ref IntPtr m12, ref IntPtr m03, ref IntPtr m30, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexMomentsRegion3rdInvar")]
    public static extern int bradadexMomentsRegion3rdInvar(ref BradadexRegionStruct regSrc, ref IntPtr m21, ref IntPtr m12, ref IntPtr m03, ref IntPtr m30, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexMomentsRegionCentral")]
    public static extern int bradadexMomentsRegionCentral(ref BradadexRegionStruct regSrc, ref IntPtr i1, ref IntPtr i2, ref IntPtr i3, ref IntPtr i4, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexMomentsRegionCentralInvar")]
    public static extern int bradadexMomentsRegionCentralInvar(ref BradadexRegionStruct regSrc, ref IntPtr psi1, ref IntPtr psi2, ref IntPtr psi3, ref IntPtr psi4, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexRectangularity")]
    public static extern int bradadexRectangularity(ref BradadexRegionStruct regSrc, ref IntPtr rectangularityy, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexHeightWidthRatio")]
    public static extern int bradadexHeightWidthRatio(ref BradadexRegionStruct regSrc, ref IntPtr height, ref IntPtr width, ref IntPtr ratio, ref int nRegs);

    /// <summary>
    /// row, column and radius are the first elements of double arrays of nCircles entries.
    /// bradadexGenEllipse follows the same rule with nEllipses entries.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexGenCircle")]
    public static extern int bradadexGenCircle(ref BradadexRegionStruct regDst, ref double row, ref double column, ref double radius, int nCircles);

    [DllImport(dllName, EntryPoint = "bradadexGenEllipse")]
    public static extern int bradadexGenEllipse(ref BradadexRegionStruct regDst, ref double row, ref double column, ref double phi, ref double radius1, ref double radius2, int nEllipses);

    [DllImport(dllName, EntryPoint = "bradadexSmallestCircle")]
    public static extern int bradadexSmallestCircle(ref BradadexRegionStruct regSrc, ref IntPtr row, ref IntPtr column, ref IntPtr radius, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexInnerCircle")]
    public static extern int bradadexInnerCircle(ref BradadexRegionStruct regSrc, ref IntPtr row, ref IntPtr column, ref IntPtr radius, ref int nRegs);

    /// <summary>
    /// features is a raw pointer that the caller must keep valid for the call. This differs from
    /// bradadexSelectShape, where the features arrive as a ref to a managed array element.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexRegionFeatures")]
    public static extern int bradadexRegionFeatures(ref BradadexRegionStruct regSrc, IntPtr features, int featuresNum, ref IntPtr value, ref int nRegs);

    /// <summary>
    /// Two region sets go in and regConcat receives the combined set. Unlike the union functions,
    /// nothing in the name or signature here asks for the regions to be merged.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexConcatRegion")]
    public static extern int bradadexConcatRegion(ref BradadexRegionStruct regSrc1, ref BradadexRegionStruct regSrc2, ref BradadexRegionStruct regConcat);

    /// <summary>
    /// The circle morphology functions take a float radius, while the Rectangle1 group below takes
    /// int width and height. Keep those types when adding sibling functions.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexDilationCircle")]
    public static extern int bradadexDilationCircle(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst, float radius);

    [DllImport(dllName, EntryPoint = "bradadexErosionCircle")]
    public static extern int bradadexErosionCircle(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst, float radius);

    [DllImport(dllName, EntryPoint = "bradadexOpeningCircle")]
    public static extern int bradadexOpeningCircle(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst, float radius);

    [DllImport(dllName, EntryPoint = "bradadexClosingCircle")]
    public static extern int bradadexClosingCircle(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst, float radius);

    /// <summary>
    /// sWidth comes before sHeight in all four rectangle morphology functions.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexDilationRectangle1")]
    public static extern int bradadexDilationRectangle1(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst, int sWidth, int sHeight);

    [DllImport(dllName, EntryPoint = "bradadexErosionRectangle1")]
    public static extern int bradadexErosionRectangle1(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst, int sWidth, int sHeight);

    [DllImport(dllName, EntryPoint = "bradadexOpeningRectangle1")]
    public static extern int bradadexOpeningRectangle1(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst, int sWidth, int sHeight);

    [DllImport(dllName, EntryPoint = "bradadexClosingRectangle1")]
    public static extern int bradadexClosingRectangle1(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst, int sWidth, int sHeight);

    /// <summary>
    /// domain is a raw region address instead of a ref struct, so a region held behind a pointer
    /// can restrict the threshold without being copied into a managed struct first.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexThresholdDomain")]
    public static extern int bradadexThresholdDomain(ref BradadexImageStruct image, IntPtr domain, ref BradadexRegionStruct regDst, int minGray, int maxGray);

    [DllImport(dllName, EntryPoint = "bradadexVarThresholdDomain")]
    public static extern int bradadexVarThresholdDomain(ref BradadexImageStruct image, IntPtr domain, ref BradadexRegionStruct regDst, int maskWidth, int maskHeight, double stdDevScale, int absThreshold, int lightOrDark);

    [DllImport(dllName, EntryPoint = "bradadexLocalThresholdDomain")]
    public static extern int bradadexLocalThresholdDomain(ref BradadexImageStruct image, IntPtr domain, ref BradadexRegionStruct regDst, int maskWidth, int maskHeight, double stdDevScale, int lightOrDark);

    [DllImport(dllName, EntryPoint = "bradadexDynThresholdDomain")]
    public static extern int bradadexDynThresholdDomain(ref BradadexImageStruct imgOrig, ref BradadexImageStruct imgThreshold, IntPtr domain, ref BradadexRegionStruct regDst, int offset, int lightOrDark);

    [DllImport(dllName, EntryPoint = "bradadexBinThresholdDomain")]
    public static extern int bradadexBinThresholdDomain(ref BradadexImageStruct image, IntPtr domain, ref BradadexRegionStruct regDst);

    /// <summary>
    /// This mirrors bradadexBinaryThresholdDomainEx, adding the domain pointer, and writes the
    /// applied threshold back through usedThreshold.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexBinaryThresholdDomain")]
    public static extern int bradadexBinaryThresholdDomain(ref BradadexImageStruct image, IntPtr domain, ref BradadexRegionStruct regDst, int method, int lightOrDark, ref int usedThreshold);

    /// <summary>
    /// There are three overloads on one export. By ref and IntPtr both pass an address. The
    /// by-value overload gives the callee a copy, so any fields it clears are not reflected in the
    /// caller's struct.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexClearRegion")]
    public static extern int bradadexClearRegion(ref BradadexRegionStruct regObj);

    [DllImport(dllName, EntryPoint = "bradadexClearRegion")]
    public static extern int bradadexClearRegion(IntPtr regObj);

    [DllImport(dllName, EntryPoint = "bradadexClearRegion")]
    public static extern int bradadexClearRegion(BradadexRegionStruct regObj);

    /// <summary>
    /// The count is written into number, which the caller must initialise because it is a ref
    /// argument.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexCountRegion")]
    public static extern int bradadexCountRegion(ref BradadexRegionStruct regObj, ref int number);

    [DllImport(dllName, EntryPoint = "bradadexEllipticAxis")]
    public static extern int bradadexEllipticAxis(ref BradadexRegionStruct regSrc, ref IntPtr ra, ref IntPtr rb, ref IntPtr phi, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexEccentricity")]
    public static extern int bradadexEccentricity(ref BradadexRegionStruct regSrc, ref IntPtr anisometry, ref IntPtr bulkiness, ref IntPtr structureFactor, ref int nRegs);

    /// <summary>
    /// The four outputs (distance, sigma, the roundness value and sides) come back as pointers that
    /// share the single nRegs count.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexRoundness")]
    public static extern int bradadexRoundness(ref BradadexRegionStruct regSrc, ref IntPtr distance, ref IntPtr sigma, ref IntPtr roundnesss, ref IntPtr sides, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexConnectAndHoles")]
    public static extern int bradadexConnectAndHoles(ref BradadexRegionStruct regSrc, ref IntPtr numConnected, ref IntPtr numHoles, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexAreaHoles")]
    public static extern int bradadexAreaHoles(ref BradadexRegionStruct regSrc, ref IntPtr area, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexDiameterRegion")]
    public static extern int bradadexDiameterRegion(ref BradadexRegionStruct regSrc, ref IntPtr row1, ref IntPtr column1, ref IntPtr row2, ref IntPtr column2, ref IntPtr diameter, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexOrientationRegion")]
    public static extern int bradadexOrientationRegion(ref BradadexRegionStruct regSrc, ref IntPtr phi, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexEulerNumber")]
    public static extern int bradadexEulerNumber(ref BradadexRegionStruct regSrc, ref IntPtr eulerNumber, ref int nRegs);

    /// <summary>
    /// fileName uses the default string marshalling, which on Windows converts to an ANSI string,
    /// so characters outside the active code page may not survive. bradadexReadRegion fills regObj
    /// from a file in the same way.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexWriteRegion")]
    public static extern int bradadexWriteRegion(ref BradadexRegionStruct regSrc, string fileName);

    [DllImport(dllName, EntryPoint = "bradadexReadRegion")]
    public static extern int bradadexReadRegion(ref BradadexRegionStruct regObj, string fileName);

    /// <summary>
    /// row and column are ints passed straight through to the callee, which produces the moved
    /// region in regMoved while regSrc is passed separately.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexMoveRegion")]
    public static extern int bradadexMoveRegion(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regMoved, int row, int column);

    /// <summary>
    /// row and column specify one pixel. The matching indices come back through the index pointer,
    /// with their count in indexNum.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexGetRegionIndex")]
    public static extern int bradadexGetRegionIndex(ref BradadexRegionStruct regSrc, int row, int column, ref IntPtr index, ref int indexNum);

    /// <summary>
    /// The four line-end arguments are the first elements of int arrays of nLines entries.
    /// bradadexGenRegionPolygon takes rows and columns the same way, with nPts entries.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexGenRegionLine")]
    public static extern int bradadexGenRegionLine(ref BradadexRegionStruct regDst, ref int beginRow, ref int beginCol, ref int endRow, ref int endCol, int nLines);

    [DllImport(dllName, EntryPoint = "bradadexGenRegionPolygon")]
    public static extern int bradadexGenRegionPolygon(ref BradadexRegionStruct regDst, ref int rows, ref int columns, int nPts);

    /// <summary>
    /// The gray measurement functions take the region set and one image. Each writes per-region
    /// pointer outputs with the count in nRegs.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexRegionIntensity")]
    public static extern int bradadexRegionIntensity(ref BradadexRegionStruct regions, ref BradadexImageStruct image, ref IntPtr mean, ref IntPtr deviation, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexEllipticAxisGray")]
    public static extern int bradadexEllipticAxisGray(ref BradadexRegionStruct regions, ref BradadexImageStruct image, ref IntPtr ra, ref IntPtr rb, ref IntPtr phi, ref int nRegs);

    /// <summary>
    /// The histogram count is called nVals, not nRegs, so its length is the number of histogram
    /// entries rather than the number of regions.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexRegionGrayHisto")]
    public static extern int bradadexRegionGrayHisto(ref BradadexRegionStruct regions, ref BradadexImageStruct image, ref IntPtr absoluteHisto, ref IntPtr relativeHisto, ref int nVals);

    /// <summary>
    /// percent is a double passed through unchanged. minv, maxv and range come back as three
    /// pointers that share nRegs.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexMinMaxGray")]
    public static extern int bradadexMinMaxGray(ref BradadexRegionStruct regions, ref BradadexImageStruct image, double percent, ref IntPtr minv, ref IntPtr maxv, ref IntPtr range, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexEntropyGray")]
    public static extern int bradadexEntropyGray(ref BradadexRegionStruct regions, ref BradadexImageStruct image, ref IntPtr entropy, ref IntPtr anisotropy, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexMomentsGrayPlane")]
    public static extern int bradadexMomentsGrayPlane(ref BradadexRegionStruct regions, ref BradadexImageStruct image, ref IntPtr mRow, ref IntPtr mCol, ref IntPtr alpha, ref IntPtr beta, ref IntPtr mean, ref int nRegs);

    [DllImport(dllName, EntryPoint = "bradadexPlaneDeviation")]
    public static extern int bradadexPlaneDeviation(ref BradadexRegionStruct regions, ref BradadexImageStruct image, ref IntPtr deviation, ref int nRegs);

    /// <summary>
    /// This follows the same buffer rules as bradadexRegionFeatures, with the gray values taken from
    /// image inside each region.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexGrayFeatures")]
    public static extern int bradadexGrayFeatures(ref BradadexRegionStruct regions, ref BradadexImageStruct image, IntPtr features, int featuresNum, ref IntPtr value, ref int nRegs);

    /// <summary>
    /// The horizontal and vertical projections have independent lengths, reported in nHors and
    /// nVers, so each array must be read with its own count.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexGrayProjections")]
    public static extern int bradadexGrayProjections(ref BradadexRegionStruct regions, ref BradadexImageStruct image, int mode, ref IntPtr horProjection, ref IntPtr vertProjection, ref int nHors, ref int nVers);

    /// <summary>
    /// grayValue is a managed int[]; the marshaller pins it and passes the address of its first
    /// element. Pass grayValue.Length as grayValueNum so the two agree.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexPaintRegion")]
    public static extern int bradadexPaintRegion(ref BradadexRegionStruct regions, ref BradadexImageStruct image, ref BradadexImageStruct imageResult, int[] grayValue, int grayValueNum, int type);

    /// <summary>
    /// row and column are the first elements of double arrays of nPts points. The minimum and
    /// maximum distances come back through two pointer variables with no separate count argument.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexDistancePr")]
    public static extern int bradadexDistancePr(ref BradadexRegionStruct region, ref double row, ref double column, int nPts, ref IntPtr distanceMin, ref IntPtr distanceMax);

    /// <summary>
    /// Unlike bradadexPaintRegion, grayValue here is a raw pointer that the caller must keep valid for
    /// the whole call.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexOverpaintRegion")]
    public static extern int bradadexOverpaintRegion(ref BradadexImageStruct region, ref BradadexRegionStruct regions, IntPtr grayValue, int grayValueNum, int type);

    /// <summary>
    /// The output contour comes first and the source region second, which reverses the
    /// source-then-destination order used by most functions in this class.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexGenRegionContourXld")]
    public static extern int bradadexGenRegionContourXld(ref BradadexContourStruct contour, ref BradadexRegionStruct region, int mode);

    /// <summary>
    /// buff is a raw pointer that goes to the callee unchanged. Nothing in this signature says
    /// which buffers it accepts.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexClearRegionTuple")]
    public static extern int bradadexClearRegionTuple(IntPtr buff);

    /// <summary>
    /// size is a 64-bit unsigned value written back by the callee. Like
    /// bradadexGetHandleRegionsNumber, it takes no region argument.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexGetRegionMemSize")]
    public static extern int bradadexGetRegionMemSize(ref ulong size);

    [DllImport(dllName, EntryPoint = "bradadexMappingRegion")]
    public static extern int bradadexMappingRegion(ref BradadexRegionStruct regSrc, ref BradadexRegionStruct regDst);

    /// <summary>
    /// pattern is a second region set compared against regions. feature, min and max work as in
    /// bradadexSelectShapeSfea, with float bounds.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexSelectShapeProto")]
    public static extern int bradadexSelectShapeProto(ref BradadexRegionStruct regions, ref BradadexRegionStruct pattern, ref BradadexRegionStruct selectedRegions, int feature, float min, float max);

    [DllImport(dllName, EntryPoint = "bradadexFullDomain")]
    public static extern int bradadexFullDomain(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst);

    [DllImport(dllName, EntryPoint = "bradadexGetDomain")]
    public static extern int bradadexGetDomain(ref BradadexImageStruct imgSrc, ref BradadexRegionStruct domain);

    /// <summary>
    /// The rectangle corners are ints in row1, column1, row2, column2 order, and imgDst receives
    /// the result.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexRectangle1Domain")]
    public static extern int bradadexRectangle1Domain(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int row1, int column1, int row2, int column2);

    [DllImport(dllName, EntryPoint = "bradadexChangeDomain")]
    public static extern int bradadexChangeDomain(ref BradadexImageStruct imgSrc, ref BradadexRegionStruct regSrc, ref BradadexImageStruct imgDst);

    [DllImport(dllName, EntryPoint = "bradadexComplement")]
    public static extern int bradadexComplement(ref BradadexRegionStruct regions, ref BradadexRegionStruct regionComplements);

    /// <summary>
    /// widthHeight is a single int. The caller supplies whichever image extent the chosen mode
    /// needs.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexMirrorRegion")]
    public static extern int bradadexMirrorRegion(ref BradadexRegionStruct regions, ref BradadexRegionStruct regionMirrors, int mode, int widthHeight);

    /// <summary>
    /// The step sizes are float, while width and height are int and come last, in width-then-height
    /// order.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexGenGridRegion")]
    public static extern int bradadexGenGridRegion(ref BradadexRegionStruct regionGrid, float rowSteps, float columnSteps, int type, int width, int height);

    /// <summary>
    /// A MaskRoi filled here or by bradadexRegionToMaskRoi holds native memory until it is passed to
    /// bradadexReleaseMaskRoi.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexCreateEmptyMaskRoi")]
    public static extern int bradadexCreateEmptyMaskRoi(ref BradadexMaskRoi maskRoi);

    /// <summary>
    /// The size is given as height then width, the reverse of bradadexRegionToBin. Swapping the two
    /// compiles without error because both are int.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexRegionToMaskRoi")]
    public static extern int bradadexRegionToMaskRoi(ref BradadexRegionStruct region, int height, int width, ref BradadexMaskRoi bradadexMaskRoi);

    /// <summary>
    /// maskRoi is passed by ref, so the callee can update the caller's struct as it frees the
    /// memory.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexReleaseMaskRoi")]
    public static extern int bradadexReleaseMaskRoi(ref BradadexMaskRoi maskRoi);

    /// <summary>
    /// isEqual is a pointer output rather than a plain int, and length gives its entry count,
    /// following the same convention as the measurement functions.
    /// </summary>
    [DllImport(dllName, EntryPoint = "bradadexTestEqualRegion")]
    public static extern int bradadexTestEqualRegion(ref BradadexRegionStruct region1, ref BradadexRegionStruct region2, ref IntPtr isEqual, ref int length);
  }
}
