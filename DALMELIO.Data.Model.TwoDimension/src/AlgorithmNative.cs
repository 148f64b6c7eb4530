/*
 * Loads a native image-processing library through P/Invoke and makes sure its dependent DLLs can
 * be found before the first call reaches it. The first use of the class runs the static
 * constructor, which asks GetFullPath whether ceres.dll is in the working directory or in any PATH
 * folder. Only when it is in neither does SetAlgorithmEnvironment append this assembly's folder to
 * the process PATH. Every extern after that passes opaque IntPtr handles between calls: a caller
 * creates an object, configures it with Set calls, runs a tool that writes into result handles or
 * returns text, reads the results, then deletes each handle.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using DALMELIO.Data.Model.TwoDimension;

namespace DALMELIO.Data.Model.TwoDimension
{
    /// <summary>
    /// Static P/Invoke entry points into AlgorithmWrapper.dll. Handles are raw native pointers with
    /// no automatic cleanup: every Create or Clone result must be released by its matching Delete,
    /// and passing a handle of the wrong kind is not checked.
    /// </summary>
    public class AlgorithmNative
    {
        /// <summary>
        /// Static constructor, run once before the first member of this class is used. If
        /// "ceres.dll" is not in the working directory or on PATH, the folder of this assembly is
        /// appended to PATH. This lets the wrapper's dependent DLLs be found when they are deployed
        /// next to the managed assembly.
        /// </summary>
        static AlgorithmNative()
        {
            // The check uses "ceres.dll" as the marker for the whole dependency folder. If that
            // file is already reachable, PATH is left unchanged, even if other dependencies are
            // missing.
            if (!ExistsOnPath("ceres.dll"))
            {
                // This runs inside the static constructor, so it runs at most once per app domain.
                // If it throws, the runtime raises TypeInitializationException. Every later access
                // to AlgorithmNative, including each extern below, then throws again for the rest
                // of the app domain's life.
                SetAlgorithmEnvironment();
            }
        }

        /// <summary>
        /// Adds the directory of this assembly to the end of the process PATH. Because it goes at
        /// the end, any folder already on PATH that holds a DLL with the same name is searched
        /// first.
        /// </summary>
        private static void SetAlgorithmEnvironment()
        {
            // The folder comes from the assembly that defines AlgorithmException, which is this
            // assembly. Location is the path of the loaded file, so the appended folder is where
            // this DLL was loaded from, not the current directory.
            var file = typeof(AlgorithmException).Assembly.Location;
            // GetDirectoryName drops the final file name segment, so a Location of D:\bin\Lib.dll
            // yields D:\bin, which is the folder then appended to PATH.
            file = Path.GetDirectoryName(file);

            // A PATH that is not set is treated as empty, so the concatenation below always has a
            // string to work on.
            var env = System.Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
            // The separator test ignores whitespace so that no doubled separator is produced. For
            // example, "C:\a;" becomes "C:\a;D:\bin", while "C:\a" becomes "C:\a;D:\bin". An empty
            // PATH gives ";D:\bin", and the leading empty entry is harmless.
            if (env.Trim().EndsWith(Path.PathSeparator.ToString()))
            { 
                // The original text is extended, not the trimmed copy, so whatever stood before
                // the separator is kept exactly as it was read.
                env += file;
            }
            else
            {
                // Path.PathSeparator is ';' on Windows and ':' on Unix-like systems, so the
                // inserted separator matches the platform the process runs on.
                env += $"{Path.PathSeparator}{file}";
            }
            // The change is made only for this process, so the user and machine PATH are left
            // untouched and the entry is gone when the process exits. It happens in the static
            // constructor, which runs before the first extern call here loads the wrapper DLL. The
            // Windows loader uses PATH when it looks for the wrapper's own dependent DLLs.
            System.Environment.SetEnvironmentVariable("PATH", env , EnvironmentVariableTarget.Process);
        }

        /// <summary>
        /// True when the file is found either relative to the current directory or in one of the
        /// PATH entries.
        /// </summary>
        private static bool ExistsOnPath(string fileName)
        {
            // Only the yes-or-no answer is kept. A check costs at most one File.Exists for the
            // working directory plus one for each PATH entry, and it stops at the first match.
            return GetFullPath(fileName) != null;
        }

        /// <summary>
        /// Returns the absolute path of the first match, or null if there is none. The current
        /// directory is checked before PATH, matching the order used for the result.
        /// </summary>
        private static string GetFullPath(string fileName)
        {
            // A relative name such as "ceres.dll" is resolved against the process working
            // directory, so a copy found there counts as present.
            if (File.Exists(fileName))
            {
                // Path.GetFullPath resolves the relative name against the current directory, so
                // with a working directory of C:\work the name ceres.dll becomes
                // C:\work\ceres.dll.
                return Path.GetFullPath(fileName);
            }
            // PATH is read here at call time. When the static constructor calls this, it sees the
            // PATH the process inherited or already changed, before SetAlgorithmEnvironment adds
            // anything.
            var values = Environment.GetEnvironmentVariable("PATH");
            // Entries are tried in PATH order, and the first hit wins. Empty entries come from
            // doubled separators; combining an empty entry with the name gives the bare file name,
            // which is tested against the working directory again.
            foreach (var path in values.Split(Path.PathSeparator))
            {
                // Path.Combine throws on entries that contain characters not allowed in a path,
                // and PATH can hold such text. Catching the exception skips that entry instead of
                // aborting the whole search.
                try
                {
                    // Path.Combine adds a directory separator only when the entry lacks one at its
                    // end, so C:\tools with ceres.dll gives C:\tools\ceres.dll, and C:\tools\
                    // gives the same result without a doubled separator.
                    var fullPath = Path.Combine(path, fileName);
                    // The combined path is returned as built, without Path.GetFullPath, so a
                    // relative PATH entry gives a relative result. ExistsOnPath only tests the
                    // result against null, so the form of the path does not change its answer.
                    if (File.Exists(fullPath))
                        return fullPath;
                }
                catch (Exception)
                {
                    // Invalid path
                }
            }
            // Null means the file is on neither the working directory nor PATH. The caller then
            // adds this assembly's folder to PATH.
            return null;
        }
        /// <summary>
        /// Callback signature for native logging. The message is marshalled as an ANSI C string. A
        /// delegate passed to native code is not kept alive by the marshaller after the call
        /// returns, so the caller must hold a reference for as long as the native tool may call it.
        /// </summary>
        public delegate void LogFunctionCallbackDelegate([MarshalAs(UnmanagedType.LPStr)]string msg);

        /// <summary>
        /// All imports use the default calling convention and character set of DllImport. String
        /// parameters are marked explicitly as LPWStr (UTF-16), and string results as BStr. For a
        /// BStr return, the marshaller copies the text into a managed string and frees the native
        /// BSTR.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern float GetFloatInvalidValue();

        /// <summary>
        /// The returned value is what CreateImageTreeGroup2 and SetImageTreeGroupImage take as
        /// cvImage, and what GetCVImageInfo, CopyCVImageToBitmap and ShowOpenCVImage take as
        /// pImage. A separate field or wrapper type per handle kind is the only way to tell such
        /// IntPtr values apart at compile time.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateOpenCVImage(ImageData imageData);
        /// <summary>
        /// Passing an IntPtr does not change the caller's variable, so it still holds the old
        /// address afterwards. Setting it to IntPtr.Zero right after this call keeps later code
        /// from handing the deleted object's address to GetCVImageInfo or another image call.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteOpenCVImage(IntPtr pImage);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern ImageData GetCVImageInfo(IntPtr pImage);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void CopyCVImageToBitmap(IntPtr pImage, ImageData imageData);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void ShowOpenCVImage(IntPtr pImage);
        /// <summary>
        /// This overload takes no image. For a group made here, SetImageTreeGroupImage is the
        /// declared way to attach one, while CreateImageTreeGroup2 takes the image at creation.
        /// Both kinds of group are passed to DeleteImageTreeGroup.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateImageTreeGroup();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateImageTreeGroup2(IntPtr cvImage);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetImageTreeGroupImage(IntPtr pImageTreeGroup, IntPtr cvImage);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteImageTreeGroup(IntPtr pImageTreeGroup);
        /// <summary>
        /// The int result sizes a loop over GetNodeIdByIndex: for a result of 3, indexes 0, 1 and 2
        /// are read. Read the count in the same pass as the ids, since it comes from the native
        /// group at the moment of the call.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern int CountNodeImageTreeGroup(IntPtr pImageTreeGroup);
        /// <summary>
        /// Each call builds a new managed string from the BSTR, so two reads of the same id are
        /// equal as text but are not the same object. Compare them with == or string.Equals, not
        /// ReferenceEquals. A null BSTR comes back as null rather than as an empty string.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string GetNodeIdByIndex(IntPtr pImageTreeGroup, int index);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetCvImageFromImageTreeGroup(IntPtr pImageTreeGroup);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string GetImageTreeNode(IntPtr pImageTreeGroup);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetRawPtrImageTreeGroup(IntPtr pImageTreeGroup);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetRawPtrCoordinateTreeImageTreeGroup(IntPtr pImageTreeGroup);
        /// <summary>
        /// The node text is marshalled as a UTF-16, null-terminated buffer that lasts only for the
        /// duration of the call, and a null string is passed as a null pointer. The returned matrix
        /// handle goes to DeleteMatrix, the only matrix delete declared here.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateMatrixImgToSelectedTreeNode(IntPtr pImageTreeGroup, [MarshalAs(UnmanagedType.LPWStr)] string node);
        /// <summary>
        /// This takes the same argument list as the call above and also returns IntPtr. Using one
        /// in place of the other is therefore not caught at compile time.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateMatrixSelectedTreeNodeToImg(IntPtr pImageTreeGroup, [MarshalAs(UnmanagedType.LPWStr)] string node);
        /// <summary>
        /// All five outputs are ref, so each variable must be assigned before the call, and the
        /// native side writes the new values back into them. UIntPtr is pointer sized, 8 bytes in a
        /// 64-bit process, and is read with ToUInt64 or ToUInt32. pPtr receives a raw native
        /// address that is read through Marshal methods or unsafe code.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void GetMatrixInfo(IntPtr pMat, ref UIntPtr pElemSize, ref UIntPtr pElemType, ref int pCols, ref int pRows, ref IntPtr pPtr);
        /// <summary>
        /// dst is a plain IntPtr and no length argument is passed, so the size of the buffer behind
        /// it is never told to native code. The caller fixes that size, for example with
        /// Marshal.AllocHGlobal or a pinned array, and keeps the buffer valid until the call
        /// returns.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void CopyMartixData(IntPtr pMat, IntPtr dst);
        /// <summary>
        /// elemType is pointer sized like the value GetMatrixInfo writes, so a value read there can
        /// be passed straight back. If pPtr points into a managed array, pin the array with fixed
        /// or a pinned GCHandle for the whole call, or the collector may move it.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateMatrixFromInfo(UIntPtr elemType, int cols, int rows, IntPtr pPtr);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateMatrix();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteMatrix(IntPtr pMat);
        /// <summary>
        /// Three handles go in by value in a fixed order: matrix first, then the source region,
        /// then the destination region. The string result is a managed copy made before this method
        /// returns, so it stays usable after the matrix or region handles are deleted.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string TransformFromImgToTreeNode(IntPtr pMat, IntPtr fromRegion, IntPtr toRegion);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string TransformFromTreeNodeToImg(IntPtr pMat, IntPtr fromRegion, IntPtr toRegion);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string GetUsedNodeFeatureInterface(IntPtr pFeature);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetRawPtrFeatureInterface(IntPtr pFeature);
        /// <summary>
        /// Line, Circle, Segment, Ellipse and Point each have a Create or Clone call returning a
        /// handle, a Delete call, an info getter and a ChangeNode call taking a node string. A
        /// handle from one shape's Create or Clone should be passed only to that same shape's other
        /// calls.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateLine2D();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteLine2D(IntPtr pLine);
        /// <summary>
        /// The info is the return value of this call, so it reflects the line at the moment of
        /// reading. After ChangeNodeLine2D, call this again instead of reusing an earlier result.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern Line2DInfo GetLine2DInfo(IntPtr pLine);
        /// <summary>
        /// The marshaller's UTF-16 buffer for node exists only during the call, so the managed
        /// string does not need to be kept alive afterwards.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void ChangeNodeLine2D(IntPtr pLine, [MarshalAs(UnmanagedType.LPWStr)] string node);
        /// <summary>
        /// The clone is a handle value distinct from pLine, so code that keeps both has two values
        /// to pass to DeleteLine2D, not one.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CloneLine2D(IntPtr pLine);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateCircle2D();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteCircle2D(IntPtr pCircle);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern Circle2DInfo GetCircle2DInfo(IntPtr pCircle);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void ChangeNodeCircle2D(IntPtr pCircle, [MarshalAs(UnmanagedType.LPWStr)] string node);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CloneCircle2D(IntPtr pCircle);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreatePoint2D();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr ClonePoint2D(IntPtr pPoint);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeletePoint2D(IntPtr pPoint);
        /// <summary>
        /// Unlike the other shapes, a point's info is a plain Point2f rather than a dedicated info
        /// type. It can be passed directly to calls that take Point2f, such as AddVectorPoint2f or
        /// MeasureDistancePoint2Point.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern Point2f GetPoint2DInfo(IntPtr pPoint);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void ChangeNodePoint2D(IntPtr pPoint, [MarshalAs(UnmanagedType.LPWStr)] string node);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateSegment2D();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteSegment2D(IntPtr pSegment);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern Segment2DInfo GetSegment2DInfo(IntPtr pSegment);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void ChangeNodeSegment2D(IntPtr pSegment, [MarshalAs(UnmanagedType.LPWStr)] string node);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CloneSegment2D(IntPtr pSegment);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteAngle2D(IntPtr pAngle);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern float GetAngleInfo(IntPtr pAngle);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void ChangeNodeAngle2D(IntPtr pAngle, [MarshalAs(UnmanagedType.LPWStr)] string node);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CloneAngle2D(IntPtr pAngle);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateEllipse2D();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteEllipse2D(IntPtr pEllipse);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern Ellipse2DInfo GetEllipse2DInfo(IntPtr pEllipse);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void ChangeNodeEllipse2D(IntPtr pEllipse, [MarshalAs(UnmanagedType.LPWStr)] string node);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CloneEllipse2D(IntPtr pEllipse);
        /// <summary>
        /// Most vector types here are built the same way: a Create call, an Add or PushBack call
        /// where one is declared, a count call, an indexed getter and a Delete call for the vector
        /// handle.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateVectorPoint2f();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteVectorPoint2f(IntPtr pVector);
        /// <summary>
        /// AddVectorPoint2f returns an IntPtr, while AddVectorCvPoint, AddVectorProbe and
        /// AddVectorDipole_PatMax return nothing. Code that switches between these vector kinds
        /// cannot treat the Add calls the same way.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr AddVectorPoint2f(IntPtr pVector, Point2f point);
        /// <summary>
        /// Indexed vector getters take an int index from 0 to the matching GetCountOf call minus 1.
        /// No range check is visible on the managed side.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern Point2f GetAtVectorPoint2f(IntPtr pVector, int index);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern int GetCountOfVectorPoint2f(IntPtr pVector);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateVectorSizeT();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteVectorSizeT(IntPtr pVector);
        /// <summary>
        /// The element comes back as ulong, a fixed 64-bit type. If the value exceeds int.MaxValue,
        /// casting it to int for the int index parameters elsewhere throws under checked arithmetic
        /// and wraps silently under unchecked arithmetic.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern ulong GetAtVectorSizeT(IntPtr pVector, int index);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern int GetCountOfVectorSizeT(IntPtr pVector);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetAtVectorBlobResult(IntPtr pVector, int index, ref BlobResultBase info);
        /// <summary>
        /// Elements are read by index with a ref struct for the fixed fields; the pointer returned
        /// refers to the element inside the vector.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern int GetCountOfVectorBlobResult(IntPtr pVector);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateVectorCvPoint();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteVectorCvPoint(IntPtr pVector);
        /// <summary>
        /// Point2i carries integer coordinates, so points read here differ in type from Point2f and
        /// need an explicit conversion before they go to Point2f-based calls.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern Point2i GetAtVectorCvPoint(IntPtr pVector, int index);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern int GetCountOfVectorCvPoint(IntPtr pVector);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void AddVectorCvPoint(IntPtr pVector, Point2i point);

        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateVectorPoint2D();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteVectorPoint2D(IntPtr pVector);
        /// <summary>
        /// Unlike GetAtVectorPoint2f, this getter returns an IntPtr rather than a point value. The
        /// result is a handle or address, not coordinates, and must go through another native call
        /// before its contents can be used.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetAtVectorPoint2D(IntPtr pVector, int index);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern int GetCountOfVectorPoint2D(IntPtr pVector);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateVectorFloat();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteVectorFloat(IntPtr pVector);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern float GetAtVectorFloat(IntPtr pVector, int index);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern int GetCountOfVectorFloat(IntPtr pVector);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateVectorProbe();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteVectorProbe(IntPtr pVector);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern ProbeSharp GetAtVectorProbe(IntPtr pVector, int index);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern int GetCountOfVectorProbe(IntPtr pVector);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void AddVectorProbe(IntPtr pVector, ProbeSharp probe);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateVectorPatternResult();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteVectorPatternResult(IntPtr pVector);
        /// <summary>
        /// The pattern result vector has three per-index getters that all take the same int index.
        /// One returns a value of type PatternResultSharp, and the other two return IntPtr
        /// addresses for the rotated rectangle region and the display contours.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern int GetCountOfVectorPatternResult(IntPtr pVector);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern PatternResultSharp GetAtVectorPatternResult(IntPtr pVector, int index);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetRotRectRegionAtVectorPatternResult(IntPtr pVector, int index);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetDisplayContoursAtVectorPatternResult(IntPtr pVector, int index);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateVectorDipole_PatMax();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteVectorDipole_PatMax(IntPtr pVector);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern int GetCountOfVectorDipole_PatMax(IntPtr pVector);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern Dipole_PatMaxSharp GetAtVectorDipole_PatMax(IntPtr pVector, int index);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void AddVectorDipole_PatMax(IntPtr pVector, Dipole_PatMaxSharp dipole);
        /// <summary>
        /// These two calls take a region parameter handle with no type argument. As far as the
        /// signatures go, the same pair serves rotated rectangle, circle and concentric circle
        /// handles alike.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern Point2f GetRegionParamCenter(IntPtr pRegionParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetRegionParamCenter(IntPtr pRegionParam, Point2f center);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateRotRectangleRegionParameter();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteRotRectangleRegionParameter(IntPtr pRegionParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetRawPtrRectangleRegionParameter(IntPtr pRegionParam);
        /// <summary>
        /// Width and height are float while the angle is double. Code that reads all three and
        /// passes them back to SetParamRotRectangleRegionParameter keeps the same types without
        /// conversion.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern float GetRotRectangleRegionParameterWidth(IntPtr pRegionParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern float GetRotRectangleRegionParameterHeight(IntPtr pRegionParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern double GetRotRectangleRegionParameterAngle(IntPtr pRegionParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern Point2f GetRotRectangleRegionParameterOrigin(IntPtr pRegionParam);
        /// <summary>
        /// isCenterBased is optional with a default of true. C# compiles the default into each
        /// calling site, so a caller that omits it sends true. I1 marshals the bool as one byte
        /// instead of the four-byte Win32 BOOL used by default.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void  SetParamRotRectangleRegionParameter(IntPtr pRegionParam, Point2f point, float width, float height, double angle, [MarshalAs(UnmanagedType.I1)]bool isCenterBased = true);

        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateCircleRegionParameter();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteCircleRegionParameter(IntPtr pRegionParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetRawPtrCircleRegionParameter(IntPtr pRegionParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern double GetCircleRegionParameterRadius(IntPtr pRegionParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetCircleRegionParameterRadius(IntPtr pRegionParam, double radius);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern double GetCircleRegionParameterStartAngle(IntPtr pRegionParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetCircleRegionParameterStartAngle(IntPtr pRegionParam, double angle);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern double GetCircleRegionParameterEndAngle(IntPtr pRegionParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetCircleRegionParameterEndAngle(IntPtr pRegionParam, double angle);

        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateConcentricCircleRegionParameter();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteConcentricCircleRegionParameter(IntPtr pRegionParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetRawPtrConcentricCircleRegionParameter(IntPtr pRegionParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern double GetConcentricCircleRegionParameterRadius2(IntPtr pRegionParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetConcentricCircleRegionParameterRadius2(IntPtr pRegionParam, double radius);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateRegionTypeAndParamVector();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteRegionTypeAndParamVector(IntPtr pVector);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void ClearRegionTypeAndParamVector(IntPtr pVector);
        /// <summary>
        /// Each push adds a region type, a region parameter handle and the isAdded byte as one
        /// entry. The handle is passed by value, so the managed side still holds its own copy of
        /// the address after pushing. ClearRegionTypeAndParamVector empties the vector without
        /// deleting it.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void PushBackRegionTypeAndParamVector(IntPtr pVector, RegionType regionType, IntPtr regionParamPtr, [MarshalAs(UnmanagedType.I1)]bool isAdded);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateRegionTypeAndParam();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteRegionTypeAndParam(IntPtr ptr);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern RegionType GetRegionTypeRegionTypeAndParam(IntPtr ptr);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetRegionTypeRegionTypeAndParam(IntPtr ptr, RegionType regionType);
        /// <summary>
        /// I1 on the return reads a single byte as the bool. Without it, the marshaller would read
        /// a four-byte Win32 BOOL.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetIsAddedRegionTypeAndParam(IntPtr ptr);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetIsAddedRegionTypeAndParam(IntPtr ptr, [MarshalAs(UnmanagedType.I1)]bool isAdded);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetRotRectRegionTypeAndParam(IntPtr ptr);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetRotRectRegionTypeAndParam(IntPtr ptr, IntPtr region);
        /// <summary>
        /// This call and the next few take a tool handle as their first argument. The signature
        /// accepts the handle of any tool created further down, and the returned text is the only
        /// result.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string ChangeImageTreeGroup(IntPtr tool, IntPtr pImageTreeGroup, [MarshalAs(UnmanagedType.LPWStr)] string node);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetNode(IntPtr tool, [MarshalAs(UnmanagedType.LPWStr)] string node);
        /// <summary>
        /// regionTypeAndPrams is an IntPtr, the kind of value that CreateRegionTypeAndParamVector
        /// and CreateRegionTypeAndParam both return. The signature does not show which of the two
        /// the tool expects.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetRegionParam(IntPtr tool, IntPtr regionTypeAndPrams);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string GetCurrentNodeToolInterface(IntPtr tool);
        /// <summary>
        /// Registers a log callback on a tool. The delegate instance must stay referenced on the
        /// managed side while the tool lives. Otherwise the garbage collector can collect it and
        /// native code would call into freed memory.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetLogFunctionToolInterface(IntPtr tool, LogFunctionCallbackDelegate func);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void StopTheToolManuallyToolInterface(IntPtr tool);
        /// <summary>
        /// Each tool constructor takes a toolId as a UTF-16 string and returns an IntPtr, and each
        /// tool kind has a matching Delete call. The handle then goes to that tool's own calls and
        /// to the tool-level calls above.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateEdgePatternMatchingTool([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteEdgePatternMatchingTool(IntPtr pTool);
        /// <summary>
        /// pTemplate is ref IntPtr, so the variable must hold a value beforehand, usually
        /// IntPtr.Zero, and the call can overwrite it with a template handle. Compare it with its
        /// old value after the call to see whether it changed, and release a new handle with
        /// DeleteEdgePatternTemplate.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string TrainEdgePatternTemplate(IntPtr pTool, IntPtr trainingRegion, IntPtr patternParam, ref IntPtr pTemplate);
        /// <summary>
        /// Together with EdgePatternTemplateToString, this gives a text round trip: a template
        /// handle becomes a string that can be stored, and that string becomes a new handle here.
        /// The new handle goes to DeleteEdgePatternTemplate like a trained one.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateEdgePatternTemplateFromString([MarshalAs(UnmanagedType.LPWStr)] string pTemplateStrings);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string EdgePatternTemplateToString(IntPtr pTemplate);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteEdgePatternTemplate(IntPtr pTemplate);
        /// <summary>
        /// ppPattern works like pTemplate in training: it is a ref handle the call may replace. Its
        /// value is read with the pattern getters below and released with DeletePattern.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string FindEdgePattern(IntPtr pTool, IntPtr searchRegion, IntPtr pattern, IntPtr patternParam, ref IntPtr ppPattern);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetOriginPoseEdgePatternMatching(IntPtr pTool, IntPtr original, IntPtr another);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeletePattern(IntPtr p);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern CenterLoc GetCenterLocAtPattern(IntPtr p, int index);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern int GetCountCenterLocPattern(IntPtr p);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern int GetCountQualityIPattern(IntPtr p);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern int GetCountQualityJPattern(IntPtr p, int i);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern MatchQuality GetQualityPattern(IntPtr p, int i, int j);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateEdgePatternMatchClassNew([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteEdgePatternMatchClassNew(IntPtr pTool);
        /// <summary>
        /// The train call takes a region handle, an edgeModel handle and a parameter value. The
        /// find call below takes the same edgeModel handle plus a result handle, so one model
        /// handle links training to finding.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string TrainATemplateEdgePatternMatchClassNew(IntPtr pTool, IntPtr roiRegionParams, IntPtr edgeModel, PatternTrainParameter param);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string FindEdgePatternsEdgePatternMatchClassNew(IntPtr pTool, IntPtr edgeModel, IntPtr result);
        /// <summary>
        /// The three outputs are ref floats, so each must be assigned before the call.
        /// SetOriginEdgePatternMatchClassNew takes the same values in the same order (x, y, then
        /// angle), so values read here can be passed straight back.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void GetOriginEdgePatternMatchClassNew(IntPtr pTool, ref float x, ref float y, ref float angle);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetOriginEdgePatternMatchClassNew(IntPtr pTool, float x, float y, float angle);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetHighAccuracyEdgePatternMatchClassNew(IntPtr pTool, [MarshalAs(UnmanagedType.I1)]bool flag);
        /// <summary>
        /// The four floats are positional: angle low, angle high, scale low, scale high. Swapping
        /// the angle pair with the scale pair still compiles, since all four are float.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetSearchThresholdEdgePatternMatchClassNew(IntPtr pTool, float angleLow, float angleHigh, float scaleLow, float scaleHigh);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetMaxSearchNumberEdgePatternMatchClassNew(IntPtr pTool, int num);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetMinScoreEdgePatternMatchClassNew(IntPtr pTool, float minS);
        /// <summary>
        /// C# long is always 64 bits, so the marshaller passes 8 bytes in both 32-bit and 64-bit
        /// processes.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetMaxSearchTimeEdgePatternMatchClassNew(IntPtr pTool, long t);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetPolarityEdgePatternMatchClassNew(IntPtr pTool, [MarshalAs(UnmanagedType.I1)]bool polarity);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateModelClass();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteModelClass(IntPtr pModel);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetUseHighAccuracyModelClass(IntPtr pModel);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetUseHighAccuracyModelClass(IntPtr pModel,[MarshalAs(UnmanagedType.I1)] bool useHighAccuracy);
        /// <summary>
        /// The getter and setter share one signature, including ref for g and centerP. Even the
        /// setter therefore needs assigned variables, not literals or properties, because a C#
        /// property cannot be passed by ref.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void GetPatQuickParamsModelClass(IntPtr pModel, IntPtr probes, ref float g, ref Point2f centerP, IntPtr modelDisplayPoints);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetPatQuickParamsModelClass(IntPtr pModel, IntPtr probes, ref float g, ref Point2f centerP, IntPtr modelDisplayPoints);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr ModelDisplayChainsPatQuickModelClass(IntPtr pModel);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void GetPatternRegionModelClass(IntPtr pModel, IntPtr result);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetPatternRegionModelClass(IntPtr pModel, IntPtr region);
        /// <summary>
        /// Nine arguments go in a fixed order: six handles, then leftTopPoint and ratio by ref. The
        /// setter that follows takes the identical list, so one set of variables can be read here
        /// and written back there.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void GetPatMaxParamsModelClass(IntPtr pModel, IntPtr fieldArray_lowMat, IntPtr fieldArray_highMat, IntPtr dipoleIndices_low, IntPtr dipoleIndices_high, IntPtr dipoleVec_low, IntPtr dipoleVec_high, ref Point2f leftTopPoint, ref float ratio);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetPatMaxParamsModelClass(IntPtr pModel, IntPtr fieldArray_lowMat, IntPtr fieldArray_highMat, IntPtr dipoleIndices_low, IntPtr dipoleIndices_high, IntPtr dipoleVec_low, IntPtr dipoleVec_high, ref Point2f leftTopPoint, ref float ratio);

        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateLineLocationTool([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteLineLocationTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string DetectLine(IntPtr pTool, IntPtr regionParam, IntPtr lineLocationParam, IntPtr lineFound);
        /// <summary>
        /// The three outputs are ref IntPtr, so the native side supplies the handles.
        /// GetLinePointsCircleLocationTool below takes plain IntPtr arguments instead, so any
        /// output there must go through vectors that the caller creates first and passes in.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void GetLinePoints(IntPtr pTool, ref IntPtr ppPoints, ref IntPtr ppOutLiers, ref IntPtr ppInvalidInds);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string OutputUsedNodeCalibrationTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr OutputImageTreeGroupCalibrationTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string ChangeImageTreeGroupCalibrationTool(IntPtr pTool, IntPtr pImageTreeGroup, [MarshalAs(UnmanagedType.LPWStr)] string node);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteTheCreatedNode(IntPtr pTool);
        /// <summary>
        /// I1 makes the bool result a single byte. The call takes the tool handle and a group
        /// handle side by side.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool OutputImageTreeGroupEquals(IntPtr pTool, IntPtr pImageTreeGroup);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateCircleLocationTool([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteCircleLocationTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string DetectCircle(IntPtr pTool, IntPtr regionParameter, IntPtr circleLocationParameter, IntPtr circleResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void GetLinePointsCircleLocationTool(IntPtr pTool, IntPtr pPointsInCircle, IntPtr pOutlierInds, IntPtr pInvalidInds);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateRigidFixtureOperatorTool([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteRigidFixtureOperator(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetParametersRigidFixture(IntPtr pTool, IntPtr fixedpoint, float rotAngle);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void CalibrationAndCreateNodeRigidFixture(IntPtr pTool, [MarshalAs(UnmanagedType.LPWStr)] string nodeLabel);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateNPointToNPointCalibrationTool([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteNPointToNPointCalibrationTool(IntPtr pTool);
        /// <summary>
        /// Each point set is passed as a pointer with a separate count: psp with nsp, and pdp with
        /// ndp. The marshaller does not check that the memory behind a pointer holds that many
        /// items, so set each pointer and its count from the same array.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetParametersNPointCalibrationTool(IntPtr pTool, float outlierRatio, IntPtr psp, int nsp, IntPtr pdp, int ndp);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string CalibrationAndCreateNodeNPointCalibrationTool(IntPtr pTool, [MarshalAs(UnmanagedType.LPWStr)] string nodeLabel);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern float GetCalibrationRms(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateCaliper2DTool([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteCaliper2DTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string EdgeDetection(IntPtr pTool, IntPtr regionParam, IntPtr caliperParameter, IntPtr caliperResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateLineLineIntersectionTool([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteLineLineIntersectionTool(IntPtr pTool);
        /// <summary>
        /// The bool result is one byte because of I1, and the details come back through the ref
        /// struct, which must be assigned before the call. outputNode is a UTF-16 string like the
        /// other node names.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LineToLineIntersection(IntPtr pTool, IntPtr line1, IntPtr line2, [MarshalAs(UnmanagedType.LPWStr)] string outputNode, ref LineToLineIntersectionResultNative result);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateSegmentCircleIntersectionClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteSegmentCircleIntersectionClass(IntPtr pTool);
        /// <summary>
        /// The intersection calls from here on share one shape: a tool handle, two geometry
        /// handles, an output node string, and a result handle that the caller creates beforehand.
        /// The returned text is the only other output.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string SegmentCircleIntersection(IntPtr pTool, IntPtr pSegment, IntPtr pCricle, [MarshalAs(UnmanagedType.LPWStr)] string outputNode, IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateLineCircleIntersectionClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteLineCircleIntersectionClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string LineCircleIntersection(IntPtr pTool, IntPtr pLine, IntPtr pCircle, [MarshalAs(UnmanagedType.LPWStr)] string outputNode, IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateSegmentEllipseIntersectionClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteSegmentEllipseIntersectionClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string SegmentEllipseIntersection(IntPtr pTool, IntPtr pSegment, IntPtr pEllipse, [MarshalAs(UnmanagedType.LPWStr)] string outputNode, IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateLineEllipseIntersectionClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteLineEllipseIntersectionClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string LineEllipseIntersections(IntPtr pTool, IntPtr pLine, IntPtr pEllipse, [MarshalAs(UnmanagedType.LPWStr)] string outputNode, IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateCircleCircleIntersectionClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteCircleCircleIntersectionClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string CircleCircleIntersection(IntPtr pTool, IntPtr pCircle1, IntPtr pCircle2, [MarshalAs(UnmanagedType.LPWStr)] string outputNode, IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateSegmentLineIntersectionClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteSegmentLineIntersectionClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string SegmentLineIntersection(IntPtr pTool, IntPtr pSegment, IntPtr pLine, [MarshalAs(UnmanagedType.LPWStr)] string outputNode, IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateSegmentSegmentIntersectionClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteSegmentSegmentIntersectionClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string SegmentSegmentIntersection(IntPtr pTool, IntPtr pSegment1, IntPtr pSegment2, [MarshalAs(UnmanagedType.LPWStr)] string outputNode, IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateCheckerboardCalibrationTool([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteCheckerboardCalibrationTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string CalibrationAndCreateNodeCheckerboardCalibrationTool(IntPtr pTool, [MarshalAs(UnmanagedType.LPWStr)] string nodeLabel);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string CalibFromLocalDataCalibrationTool(IntPtr pTool);
        /// <summary>
        /// inlierR is a uint, so a negative int needs an explicit cast and wraps to a large value.
        /// GetInlierRatioCheckerboardCalibrationTool returns the same unsigned type.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetParametersCheckerboardCalibrationTool(IntPtr pTool, uint inlierR, float dist, int width, int height);
        /// <summary>
        /// BoardType is marshalled as its underlying integer value. The remaining ints are
        /// positional and all of one type: roi x, y, width and height, then grid width and height,
        /// then codeSkipInBoard. Their order is therefore not checked by the compiler.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetParametersImageCalibCheckerboardCalibrationTool(IntPtr pTool, BoardType bType, int roiX, int roiY, int roiWidth, int roiHeight, int gridWidth, int gridHeight, int codeSkipInBoard);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetPointPairsCheckerboardCalibrationTool(IntPtr pTool, IntPtr imgPs, IntPtr boardsPs);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetCalibFromImageCheckerboardCalibrationTool(IntPtr pTool, [MarshalAs(UnmanagedType.I1)]bool flag);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern uint GetInlierRatioCheckerboardCalibrationTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern float P2PDistanceCheckerboardCalibrationTool(IntPtr pTool);
        /// <summary>
        /// System.Drawing.Size, imported at the top, is a struct of two ints, Width and Height, so
        /// the native result is read back as two 32-bit integers.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern Size ImageSizeCheckerboardCalibrationTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr ImagePointsCheckerboardCalibrationTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr BoardPointsCheckerboardCalibrationTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CorrectedImagePointsCheckerboardCalibrationTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CorrectImageCheckerboardCalibrationTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr FastCorrectImageCheckerboardCalibrationTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr DisplayImageCheckerboardCalibrationTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string GetOutputRealWorldNodeCheckerboardCalibrationTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern float GetRMSCheckerboardCalibrationTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateBlobTool([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteBlobTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string CalibrationAndCreateNodeBlobTool(IntPtr pTool, [MarshalAs(UnmanagedType.LPWStr)] string nodeLabel);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetBlobResultsBlobTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateBinaryImageBlobTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern BlobMiddleValuesSharp GetMiddleValues(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetBlobParameter(IntPtr pTool, BlobParameterSharp param);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void AddMorphTypeBlobTool(IntPtr pTool, MorphologyOperatorType type);
        /// <summary>
        /// The morphology entry is removed by a ulong index here, while the vector getters in this
        /// class take int indexes, so an int position needs a cast before it is passed.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void RemoveAtMorphTypeBlobTool(IntPtr pTool, ulong index);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void ClearMorphTypeBlobTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetBlobResultFilter(IntPtr pTool, BlobResultFilter blobFilter);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateCreateAPointTool([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteCreateAPointTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateAPoint(IntPtr pTool, float x, float y);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateCreateALineClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteCreateALineClass(IntPtr pTool);
        /// <summary>
        /// CreateLineMethod is marshalled as its underlying integer. A cast value outside the
        /// declared members still compiles and reaches native code unchanged.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateLine(IntPtr pTool, CreateLineParameter lineParam, CreateLineMethod method);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateCreateACircleClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteCreateACircleClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateACircle(IntPtr pTool, Point2f centerPoint, float radius);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateCreateAEllipseTool([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteCreateAEllipseTool(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateAEllipse(IntPtr pTool, Point2f center, float longAxis, float shortAxis, double longAxisAngle);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateCreateAParallelLineClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteCreateAParallelLineClass(IntPtr pTool);
        /// <summary>
        /// CreateParallelLine returns the new line as an IntPtr. CreatePerpendicularLine below
        /// returns text and writes into a perpendicularLine handle that the caller passes in. The
        /// two calls also take the source line in different positions.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateParallelLine(IntPtr pTool, Point2f pointSrcLine, Point2f PointParallelLine, float angle, IntPtr srcLine);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateCreateAPerpendicularLineClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteCreateAPerpendicularLineClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string CreatePerpendicularLine(IntPtr pTool, Point2f pointSrcLine, Point2f pointPerpendicularLine, float angle, IntPtr srcLine, IntPtr perpendicularLine);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateCreateASegmentClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteCreateASegmentClass(IntPtr pTool);
        /// <summary>
        /// CreateASegment works like the perpendicular-line call: the caller passes a result
        /// handle, and the text is the only direct return.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string CreateASegment(IntPtr pTool, Point2f startPoint, Point2f endPoint, IntPtr result);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateCreateLineBisectPointsClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteCreateLineBisectPointsClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string CreateLineBisectPoints(IntPtr pTool, Point2f point1, Point2f point2, IntPtr pLineResults);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateCreateSegmentAvgSegsClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteCreateSegmentAvgSegsClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string CreateSegmentAvgSegments(IntPtr pTool, IntPtr pSeg1, IntPtr pSeg2, IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateFitCircleClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteFitCircleClass(IntPtr pTool);
        /// <summary>
        /// outlierNumber is a ulong, pOutlierIndices is a handle, and rms is ref, so rms must be
        /// assigned before the call and is read afterwards. FitALine and FitAEllipse take the same
        /// argument list, so code can switch the fitted shape by changing only the tool and result
        /// handles.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string FitACircle(IntPtr pTool, IntPtr pPoints, ulong outlierNumber, IntPtr pOutlierIndices, ref float rms, IntPtr result);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateFitLineClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteFitLineClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string FitALine(IntPtr pTool, IntPtr pPoints, ulong outlierNumber, IntPtr pOutlierIndices, ref float rms, IntPtr result);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateFitEllipseClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteFitEllipseClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string FitAEllipse(IntPtr pTool, IntPtr pPoints, ulong outlierNumber, IntPtr pOutlierIndices, ref float rms, IntPtr result);
        /// <summary>
        /// These two point distance calls are the only distance calls here that take no tool
        /// handle, so they need no Create or Delete. The FeatureDistanceResult is ref and must be
        /// assigned first.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string MeasureDistancePoint2Point(Point2f point1, Point2f point2, ref FeatureDistanceResult result);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string MeasureDistancePoint2Line(Point2f point, IntPtr pLine, ref FeatureDistanceResult result);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateSegmentSegmentDistanceClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteSegmentSegmentDistanceClass(IntPtr pTool);
        /// <summary>
        /// The two point outputs are handles passed in, and the distance is a ref float. The same
        /// layout repeats in the segment-line, line-ellipse and segment-ellipse calls, while the
        /// point-ellipse call has a single point output.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string SegmentSegmentDistance(IntPtr pTool, IntPtr segment1, IntPtr segment2, [MarshalAs(UnmanagedType.LPWStr)]  string outputNode, IntPtr pointInSeg1, IntPtr pointInSeg2, ref float distance);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateSegmentLineDistanceClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteSegmentLineDistanceClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string SegmentLineDistance(IntPtr pTool, IntPtr pSegment, IntPtr pLine, [MarshalAs(UnmanagedType.LPWStr)] string outputNode, IntPtr pointInSegment, IntPtr pointInLine, ref float distance);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateLineEllipseDistanceClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteLineEllipseDistanceClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string LineEllipseDistance(IntPtr pTool, IntPtr pLine, IntPtr pEllipse, [MarshalAs(UnmanagedType.LPWStr)] string outputNode, IntPtr pPointInLine, IntPtr pPointInEllipse, ref float distance);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateSegmentEllipseDistanceClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteSegmentEllipseDistanceClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string SegmentEllipseDistance(IntPtr pTool, IntPtr pSegment, IntPtr pEllipse, [MarshalAs(UnmanagedType.LPWStr)] string outputNode, IntPtr pPointInSegment, IntPtr pPointInEllipse, ref float distance);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreatePointEllipseDistanceClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeletePointEllipseDistanceClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string PointEllipseDistance(IntPtr pTool, IntPtr pPoint, IntPtr pEllipse, [MarshalAs(UnmanagedType.LPWStr)] string outputNode, IntPtr pPointInEllipse, ref float distance);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateHistogramClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteHistogramClass(IntPtr pTool);
        /// <summary>
        /// The result handle from CalculateHistogram feeds the four curve getters and
        /// GetHistogramOtherInfoFromResult, and it is released with DeletetHistogramResult. The
        /// tool handle and the result handle are deleted separately.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CalculateHistogram(IntPtr pTool, HistogramParameter parameter);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetHistogramFromResult(IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetAccumulateHistogramFromResult(IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetRatioHistogramFromResult(IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetRatioAccumulateHistogramFromResult(IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern HistogramResultSharp GetHistogramOtherInfoFromResult(IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeletetHistogramResult(IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateImageFilterClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteImageFilterClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string CalibrationAndCreateNodeImageFilter(IntPtr pTool, [MarshalAs(UnmanagedType.LPWStr)] string nodeLabel);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void CorrectImageImageFilter(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetFilterParameterImageFilter(IntPtr pTool, IntPtr param);
        /// <summary>
        /// A filter parameter is a handle of its own, separate from the tool. It is set up through
        /// the type and settings calls below, handed to a tool with SetFilterParameterImageFilter,
        /// and released with DeleteFilterParameter.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateFilterParameter();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteFilterParameter(IntPtr pParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern FilterType GetFilterType(IntPtr pParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetFilterType(IntPtr pParam, FilterType type);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern MorphologyFilterParameter GetMorphologyParam(IntPtr pParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetMorphologyParam(IntPtr pParam, MorphologyFilterParameter morphology);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern int GetMiddleParam(IntPtr pParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetMiddleParam(IntPtr pParam, int kernelSize);
        /// <summary>
        /// The binary settings are read through a ref argument, while the morphology, Gauss and
        /// add-constant settings come back as return values. The ref form needs an assigned
        /// variable before the call.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void GetBinaryParam(IntPtr pParam, ref ImageBinaryParamater result);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetBinaryParam(IntPtr pParam, ImageBinaryParamater binaryParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern GaussFilterParameter GetGaussParam(IntPtr pParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetGaussParam(IntPtr pParam, GaussFilterParameter gaussParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern AddConstantFilterParameter GetAddConstantParam(IntPtr pParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetAddConstantParam(IntPtr pParam, AddConstantFilterParameter addConstantParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateColorExtractClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteColorExtractClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string CalibrationAndCreateNodeColorExtractClass(IntPtr pTool, [MarshalAs(UnmanagedType.LPWStr)] string nodeLabel);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void CorrectImageColorExtractClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr ColorImageTreeGroupImageColorExtractClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern int PixelCountColorExtractClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void ClearRegionParamsColorExtractClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void AddRegionParamsColorExtractClass(IntPtr pTool, RegionType regionType, IntPtr regionParam, [MarshalAs(UnmanagedType.LPWStr)] string name);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void RemoveRegionParamColorExtractClass(IntPtr pTool, ulong index);
        /// <summary>
        /// regionIndex is a ulong, and the two bools are one byte each through I1. The last two
        /// ints are positional, so swapping dilationSize and minAreaCount does not cause a compile
        /// error.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetExtractRegionParamColorExtractClass(IntPtr pTool, ulong regionIndex, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.I1)]bool isAdd, [MarshalAs(UnmanagedType.I1)]bool used, int dilationSize, int minAreaCount);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr AllRegionParams(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void InitializeExtractRegionsColorExtractClass(IntPtr pTool, IntPtr regions);
        /// <summary>
        /// Ten positional arguments: the bounding box as a Rect2i, two handles, the region type, a
        /// bool, the name, a second bool, the dilation, a uint, and the minimum area. The returned
        /// handle is released with DeleteColorExtractRegionParameter.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr InitializeColorExtractRegionParameter(Rect2i bBox, IntPtr pMask, IntPtr pRoiImg, RegionType regionType, [MarshalAs(UnmanagedType.I1)]bool add, [MarshalAs(UnmanagedType.LPWStr)] string regionName, [MarshalAs(UnmanagedType.I1)]bool used, int dilate, uint regionSteps, int minArea);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteColorExtractRegionParameter(IntPtr pParam);
        /// <summary>
        /// Unlike the ref info readers elsewhere in this class, an out argument needs no assigned
        /// value before the call.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void GetColorExtractRegionParameterInfo(IntPtr pParam, out ColorExtractRegionParameterSharp result);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string GetRegionNameColorExtractRegionParameter(IntPtr pParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern RegionType GetRegionTypeColorExtractRegionParameter(IntPtr pParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern Rect2i GetBoundingBoxColorExtractRegionParameter(IntPtr pParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetMaskColorExtractRegionParameter(IntPtr pParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetImgColorExtractRegionParameter(IntPtr pParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateVectorColorExtractRegionParameter();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteVectorColorExtractRegionParameter(IntPtr pVector);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern int GetCountVectorColorExtractRegionParameter(IntPtr pVector);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetAtVectorColorExtractRegionParameter(IntPtr pVector, int index);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void AddVectorColorExtractRegionParameter(IntPtr pVector, IntPtr pRegion);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateDecoderClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteDecoderClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetMaximumTimeDecoderClass(IntPtr pTool, ulong maxTime);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetMaximumCodeCountDecoderClass(IntPtr pTool, ulong codeCount);
        /// <summary>
        /// TrainDecoderClass below takes the same two parameter types by ref, so it can write
        /// values back into the caller's variables. This setter, declared without ref, offers no
        /// such path back.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetDecodeParamsDecoderClass(IntPtr pTool, DMParameters dmParam, QRParameters qrParam);
        /// <summary>
        /// types is a bit mask of the code types to enable.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void OpenCodeTypesDecoderClass(IntPtr pTool, int types);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string DecodeDecoderClass(IntPtr pTool, IntPtr results);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string TrainDecoderClass(IntPtr pTool, ref DMParameters dmParam, ref QRParameters qrParam, IntPtr results);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateVectorCodeResult();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteVectorCodeResult(IntPtr pVector);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern int GetCountVectorCodeResult(IntPtr pVector);
        /// <summary>
        /// Each element comes back as an IntPtr and is read in two parts: GetOtherInfoCodeResult
        /// fills a ref struct, and GetCodeValueCodeResult returns the text. No Delete entry here
        /// takes an element; DeleteVectorCodeResult takes the vector.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetAtVectorCodeResult(IntPtr pVector, int index);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void GetOtherInfoCodeResult(IntPtr pResult, ref CodeResultSharp result);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string GetCodeValueCodeResult(IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateOCRClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteOCRClass(IntPtr pTool);
        /// <summary>
        /// path is marshalled as UTF-16, so non-ASCII folder names are passed as they are, unlike
        /// the ANSI text of the log callback. The returned text is the only result.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string InitializeOCRClass(IntPtr pTool, [MarshalAs(UnmanagedType.LPWStr)] string path);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetScoreThresholdOCRClass(IntPtr pTool, float thresh);
        /// <summary>
        /// Here the results handle comes before the region parameter, the reverse of DetectLine and
        /// DetectCircle, where the region comes first and the result last. Both arguments are
        /// IntPtr, so swapping them compiles.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string DetectOCRClass(IntPtr pTool, IntPtr results, IntPtr regionParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void GetOtherInfoOCRResult(IntPtr pResult, ref OCRResultSharp info);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string GetDataOCRREsult(IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateVectorOCRResult();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteVectorOCRResult(IntPtr pVector);
        /// <summary>
        /// As with code results, an element pointer from here is read with GetOtherInfoOCRResult
        /// and GetDataOCRREsult. Only the vector has a Delete call.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetAtVectorOCRResult(IntPtr pVector, int index);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern int GetCountVectorOCRResult(IntPtr pVector);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateColorMatchClass([MarshalAs(UnmanagedType.LPWStr)] string toolId);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteColorMatchClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetMatchParamColorMatchClass(IntPtr pTool, ColorMatchParameter matchParm);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void AddAExtractRegionColorMatchClass(IntPtr pTool, RegionType regionType, IntPtr regionParam, [MarshalAs(UnmanagedType.LPWStr)] string name);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr AllExtractColorRegionsColorMatchClass(IntPtr pTool);
        /// <summary>
        /// This takes a ulong index, while RemoveAtVectorColorMatchRegionParameter further down
        /// takes an int. The same position may need a cast depending on which list is being
        /// changed.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void RemoveAnExtractRegionColorMatchClass(IntPtr pTool, ulong index);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void ClearExtractRegionsColorMatchClass(IntPtr pTool);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string ColorMatchColorMatchClass(IntPtr pTool, IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void InitializeExtractRegionsColorMatchClass(IntPtr pTool, IntPtr pRegions);
        /// <summary>
        /// A match result is created by the caller and passed to ColorMatchColorMatchClass above.
        /// Its regions, name and other info are then read with the getters below, before
        /// DeleteColorMatchResult releases it.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateColorMatchResult();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteColorMatchResult(IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetMatchRegionsColorMatchResult(IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string GetNameColorMatchResult(IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern ColorMatchResultSharp GetOtherInfoColorMatchResult(IntPtr pResult);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr CreateVectorColorMatchRegionParameter();
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteVectorColorMatchRegionParameter(IntPtr pVector);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern int GetCountVectorColorMatchRegionParameter(IntPtr pVector);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetAtVectorColorMatchRegionParameter(IntPtr pVector, int index);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void AddVectorColorMatchRegionParameter(IntPtr pVector, IntPtr pParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void RemoveAtVectorColorMatchRegionParameter(IntPtr pVector, int index);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void ClearVectorColorMatchRegionParameter(IntPtr pVector);
        /// <summary>
        /// The simple form takes only the color space, the value, the name and the used flag. The
        /// full form below also takes a bounding box, a mask handle, a region type and an image
        /// handle. Both results are released with DeleteColorMatchRegionParameter.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr SimpleInitializeColorMatchRegionParameter(ColorMatch_ColorSpace regionColorSpace, RegionValue regionValue, [MarshalAs(UnmanagedType.LPWStr)] string regionName, [MarshalAs(UnmanagedType.I1)]bool used);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr InitializeColorMatchRegionParameter(Rect2i bBox, IntPtr mask, RegionType regionType, ColorMatch_ColorSpace regionColorSpace, IntPtr roiImg, [MarshalAs(UnmanagedType.LPWStr)] string regionName, [MarshalAs(UnmanagedType.I1)]bool used);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void DeleteColorMatchRegionParameter(IntPtr pParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetNameColorMatchRegionParameter(IntPtr pParam, [MarshalAs(UnmanagedType.LPWStr)] string regionName);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetUsedColorMatchRegionParameter(IntPtr pParam, [MarshalAs(UnmanagedType.I1)]bool isUsed);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetColorSpaceColorMatchRegionParameter(IntPtr pParam, ColorMatch_ColorSpace colorSpace);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void SetValueSpaceColorMatchRegionParameter(IntPtr pParam, RegionValue regionValue);
        /// <summary>
        /// info is ref, so it must be assigned before the call. The name and region type are also
        /// available as separate calls below.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern void GetColorMatchRegionParameterInfo(IntPtr pParam, ref ColorMatchRegionParameterSharp info);
        [DllImport("AlgorithmWrapper.dll")]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string GetRegionNameColorMatchRegionParameter(IntPtr pParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern RegionType GetRegionTypeColorMatchRegionParameter(IntPtr pParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern Rect2i GetBoundingBoxColorMatchRegionParameter(IntPtr pParam);
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetMaskColorMatchRegionParameter(IntPtr pParam);
        /// <summary>
        /// The mask and image getters return IntPtr addresses. The extract region type has the same
        /// pair, GetMaskColorExtractRegionParameter and GetImgColorExtractRegionParameter, with the
        /// same signatures.
        /// </summary>
        [DllImport("AlgorithmWrapper.dll")]
        public static extern IntPtr GetImgColorMatchRegionParameter(IntPtr pParam);
    }
}
