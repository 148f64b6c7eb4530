/*
 * Fits a rigid 4×4 transform between two sensors' matched 3D points and uses such a matrix to
 * stitch two range images into one. Domatrix calls CalcTransformation, either on the two point
 * sets directly or through an ideal pyramid target shifted by OffsetX, OffsetY and OffsetZ.
 * Execute checks the license and the inputs, then StitchNewImage2 maps every masked pixel of the
 * first image through the matrix onto a canvas grown around the second image, and writes the
 * second image on top. ImageConvert builds unit-scale range images with the coordinate spaces that
 * StitchNewImage2 looks up. Setters that have an Sf flag report changes through OnChanged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;
using MathNet.Numerics.LinearAlgebra;
using Cognex.VisionPro3D;
using Algorithm.License;

namespace ELLEVEL
{
    /// <summary>
    /// Holds settings as per-instance fields and is cloned through the copy constructor. Execute,
    /// Domatrix and ImageConvert take their images, points and matrix as arguments; the only stored
    /// values they read are the offsets, which Domatrix uses.
    /// </summary>
    [Serializable()]
    public class RangeImageStitchProcess : CogSerializableChangedEventBase, System.ICloneable
    {
        #region Constructors
        
        /// <summary>
        /// Starts with non-null, empty point lists and output image 1 displayed. The matrix and
        /// both transformed images start null, every other flag is false and every offset is zero.
        /// Fields are set directly, so no OnChanged is raised.
        /// </summary>
        public RangeImageStitchProcess()
        {
            _displayoutputimage1 = true;
            _istrans1 = false;
            _istrans2 = false;
            _matrix = null;
            _vectors1 = new List<Vector<double>>();
            _vectors2 = new List<Vector<double>>();
            _offsetx = 0;
            _offsety = 0;
            _offsetz = 0;
            this._TransImage1 = null;
            this._TransImage2 = null;
            this._btn1c1 = false;
            this._btn1c2 = false;
            this._btn1c3 = false;
            this._btn1c4 = false;
            this._btn1c5 = false;
            this._btn1c6 = false;
            this._btn2c1 = false;
            this._btn2c2 = false;
            this._btn2c3 = false;
            this._btn2c4 = false;
            this._btn2c5 = false;
            this._btn2c6 = false;
            this._isreadword = false;
        }
        
        
        /// <summary>
        /// This is a shallow copy. The matrix, vector lists and images are shared with other rather
        /// than duplicated.
        /// </summary>
        public RangeImageStitchProcess(RangeImageStitchProcess other)
        {
            _displayoutputimage1 = other._displayoutputimage1;
            _istrans1 = other._istrans1;
            _istrans2 = other._istrans2;
            _matrix = other._matrix;
            _vectors1 = other._vectors1;
            _vectors2 = other._vectors2;
            _offsetx = other._offsetx;
            _offsety = other._offsety;
            _offsetz = other._offsetz;
            this._TransImage1 = other._TransImage1;
            this._TransImage2 = other._TransImage2;
            this._btn1c1 = other._btn1c1;
            this._btn1c2 = other._btn1c2;
            this._btn1c3 = other._btn1c3;
            this._btn1c4 = other._btn1c4;
            this._btn1c5 = other._btn1c5;
            this._btn1c6 = other._btn1c6;
            this._btn2c1 = other._btn2c1;
            this._btn2c2 = other._btn2c2;
            this._btn2c3 = other._btn2c3;
            this._btn2c4 = other._btn2c4;
            this._btn2c5 = other._btn2c5;
            this._btn2c6 = other._btn2c6;
            this._isreadword = other._isreadword;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Used by .NET serialization. The body sets no field itself, so field values depend only
        /// on what the base constructor does with info.
        /// </summary>
        private RangeImageStitchProcess(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : 
                base(info, context)
        {
        }
        #endregion
        
        /// <summary>
        /// These are change-flag bits passed to OnChanged. Each is double the previous one, so the
        /// flags can be OR-ed together. Any new flag must go before SfNextSf, which marks the next
        /// free bit.
        /// </summary>
        public const System.Int64 SfDisplayOutputImage1 = 2L;
        
        /// <summary>
        /// SfDisplayOutputImage1 is 2 and each flag doubles the one before, so SfTrans1 is 4,
        /// SfTrans2 is 8 and SfMatrix is 16, up to SfIsreadword at 1024.
        /// </summary>
        public const System.Int64 SfTrans1 = SfDisplayOutputImage1 << 1;
        
        public const System.Int64 SfTrans2 = SfTrans1 << 1;
        
        public const System.Int64 SfMatrix = SfTrans2 << 1;
        public const System.Int64 SfVert1 = SfMatrix << 1;
        public const System.Int64 SfVert2 = SfVert1 << 1;
        public const System.Int64 SfOffsetX = SfVert2 << 1;
        public const System.Int64 SfOffsetY = SfOffsetX << 1;
        public const System.Int64 SfOffsetZ = SfOffsetY << 1;
        
        public const System.Int64 SfIsreadword = SfOffsetZ << 1;
        /// <summary>
        /// Works out to 2048. It is protected so a derived class can begin its own flags here; the
        /// Btn properties have no flag of their own.
        /// </summary>
        protected const System.Int64 SfNextSf = SfIsreadword << 1;

        /// <summary>
        /// Holds 2048 as an int. Execute passes it to GetFeatureData and goes on only when the
        /// answer is exactly 1.
        /// </summary>
        private int _featureCode = (int)SfNextSf;

        private bool _displayoutputimage1;
        private bool _istrans1;
        private bool _istrans2;
        /// <summary>
        /// Stored and exposed through GetMatrix. Execute receives its matrix as a parameter and
        /// does not read this field.
        /// </summary>
        private Matrix<double> _matrix;
        /// <summary>
        /// Matched 3D point lists for the two sensors, in the same form Domatrix takes. The class
        /// stores them and raises SfVert1 or SfVert2 when a list is replaced.
        /// </summary>
        private List<Vector<double>> _vectors1;
        private List<Vector<double>> _vectors2;
        /// <summary>
        /// Exposed through TransImage1 and TransImage2. Replacing either one raises no OnChanged,
        /// because neither has a change flag.
        /// </summary>
        private Cognex.VisionPro.CogImage16Range _TransImage1;
        private Cognex.VisionPro.CogImage16Range _TransImage2;
        /// <summary>
        /// Domatrix's pyramid branch reads these and adds them to every corner of the ideal target.
        /// </summary>
        private float _offsetx;
        private float _offsety;
        private float _offsetz;
        /// <summary>
        /// These twelve flags are plain stored state: the copy constructor copies them and the Btn
        /// properties get and set them.
        /// </summary>
        private bool _btn1c1;
        private bool _btn1c2;
        private bool _btn1c3;
        private bool _btn1c4;
        private bool _btn1c5;
        private bool _btn1c6;
        private bool _btn2c1;
        private bool _btn2c2;
        private bool _btn2c3;
        private bool _btn2c4;
        private bool _btn2c5;
        private bool _btn2c6;
        private bool _isreadword;

        /// <summary>
        /// Each instance, clones included, gets LicenseService.Instance from this initializer,
        /// because the copy constructor does not assign this field.
        /// </summary>
        private LicenseService _licenseManager = LicenseService.Instance;
        /// <summary>
        /// The Btn setters store the value without calling OnChanged. Unlike the Sf-backed
        /// properties below, they notify no listener even when the value changes.
        /// </summary>
        public bool Btn1C1
        {
            get
            {
                return this._btn1c1;
            }
            set
            {
                this._btn1c1 = value;
            }
        }
        
        public bool Btn1C2
        {
            get
            {
                return this._btn1c2;
            }
            set
            {
                this._btn1c2 = value;
            }
        }
        
        public bool Btn1C3
        {
            get
            {
                return this._btn1c3;
            }
            set
            {
                this._btn1c3 = value;
            }
        }
        
        public bool Btn1C4
        {
            get
            {
                return this._btn1c4;
            }
            set
            {
                this._btn1c4 = value;
            }
        }
        
        public bool Btn1C5
        {
            get
            {
                return this._btn1c5;
            }
            set
            {
                this._btn1c5 = value;
            }
        }
        
        public bool Btn1C6
        {
            get
            {
                return this._btn1c6;
            }
            set
            {
                this._btn1c6 = value;
            }
        }
        
        public bool Btn2C1
        {
            get
            {
                return this._btn2c1;
            }
            set
            {
                this._btn2c1 = value;
            }
        }
        
        public bool Btn2C2
        {
            get
            {
                return this._btn2c2;
            }
            set
            {
                this._btn2c2 = value;
            }
        }
        
        public bool Btn2C3
        {
            get
            {
                return this._btn2c3;
            }
            set
            {
                this._btn2c3 = value;
            }
        }
        
        public bool Btn2C4
        {
            get
            {
                return this._btn2c4;
            }
            set
            {
                this._btn2c4 = value;
            }
        }
        
        public bool Btn2C5
        {
            get
            {
                return this._btn2c5;
            }
            set
            {
                this._btn2c5 = value;
            }
        }
        
        public bool Btn2C6
        {
            get
            {
                return this._btn2c6;
            }
            set
            {
                this._btn2c6 = value;
            }
        }
        
        public bool IsReadword
        {
            get
            {
                return this._isreadword;
            }
            set
            {
                // Because of this equality check, assigning the current value raises nothing; only
                // a real change fires SfIsreadword.
                if ((value != this._isreadword))
                {
                    this._isreadword = value;
                    this.OnChanged(SfIsreadword);
                }
            }
        }
        
        /// <summary>
        /// The setter compares references and has no change flag, so assigning a new image is
        /// silent.
        /// </summary>
        public Cognex.VisionPro.CogImage16Range TransImage1
        {
            get
            {
                return this._TransImage1;
            }
            set
            {
                if ((value != this._TransImage1))
                {
                    this._TransImage1 = value;
                }
            }
        }
        
        public Cognex.VisionPro.CogImage16Range TransImage2
        {
            get
            {
                return this._TransImage2;
            }
            set
            {
                if ((value != this._TransImage2))
                {
                    this._TransImage2 = value;
                }
            }
        }

        public Matrix<double> GetMatrix
        {
            get
            {
                return this._matrix;
            }
            set
            {
                // This compares references. A new matrix with the same values still raises
                // SfMatrix, while editing the stored matrix in place raises nothing.
                if ((value != this._matrix))
                {
                    this._matrix = value;
                    this.OnChanged(SfMatrix);
                }
            }
        }

        public float OffsetX
        {
            get
            {
                return this._offsetx;
            }
            set
            {
                // This is a float comparison. NaN never equals itself, so assigning NaN raises
                // SfOffsetX on every assignment.
                if ((value != this._offsetx))
                {
                    this._offsetx = value;
                    this.OnChanged(SfOffsetX);
                }
            }
        }

        public float OffsetY
        {
            get
            {
                return this._offsety;
            }
            set
            {
                if ((value != this._offsety))
                {
                    this._offsety = value;
                    this.OnChanged(SfOffsetY);
                }
            }
        }

        public float OffsetZ
        {
            get
            {
                return this._offsetz;
            }
            set
            {
                if ((value != this._offsetz))
                {
                    this._offsetz = value;
                    this.OnChanged(SfOffsetZ);
                }
            }
        }

        public List<Vector<double>> GetVector1
        {
            get
            {
                return this._vectors1;
            }
            set
            {
                // This compares references too. Adding or removing points in the current list does
                // not raise SfVert1; only assigning a different list does.
                if ((value != this._vectors1))
                {
                    this._vectors1 = value;
                    this.OnChanged(SfVert1);
                }
            }
        }

        public List<Vector<double>> GetVector2
        {
            get
            {
                return this._vectors2;
            }
            set
            {
                if ((value != this._vectors2))
                {
                    this._vectors2 = value;
                    this.OnChanged(SfVert2);
                }
            }
        }

        public bool TransModel1
        {
            get
            {
                return this._istrans1;
            }
            set
            {
                if ((value != this._istrans1))
                {
                    this._istrans1 = value;
                    this.OnChanged(SfTrans1);
                }
            }
        }
        
        public bool TransModel2
        {
            get
            {
                return this._istrans2;
            }
            set
            {
                if ((value != this._istrans2))
                {
                    this._istrans2 = value;
                    this.OnChanged(SfTrans2);
                }
            }
        }
        
        public bool DisplayOutputImage1
        {
            get
            {
                return this._displayoutputimage1;
            }
            set
            {
                if ((value != this._displayoutputimage1))
                {
                    this._displayoutputimage1 = value;
                    this.OnChanged(SfDisplayOutputImage1);
                }
            }
        }
        
        /// <summary>
        /// Returns a shallow copy made by the copy constructor. The clone and this object share the
        /// matrix, point lists and images: editing a shared list shows through both, but replacing
        /// one on either object leaves the other alone.
        /// </summary>
        public object Clone()
        {
            RangeImageStitchProcess result;
            result = new RangeImageStitchProcess(this);
            return result;
        }

        /// <summary>
        /// The matrix is applied to InputImage1, which is warped into InputImage2's frame;
        /// InputImage2 is the base. Without a license, or when any input is null, the result
        /// carries only Message and no image.
        /// </summary>
        public RangeImageStitchResults Execute(CogImage16Range InputImage1, CogImage16Range InputImage2, Matrix<double> matrix)
        {
            // Created before any check, so each early return hands back a result whose Message
            // explains the outcome and whose OutputStitchImage was never set.
            RangeImageStitchResults xRebuildInstance = new RangeImageStitchResults();
            // _featureCode is SfNextSf, the next free change-flag bit after this class's own
            // flags.
            if ((1 != this._licenseManager.GetFeatureData(_featureCode)))
            {
                string errMessage = "缺少License!";
                xRebuildInstance.Message = errMessage;
                return xRebuildInstance;
            }
            try
            {
                // A null matrix is rejected here too. When Domatrix fails it returns null, so
                // passing that on shows up as this message and not as an exception.
                if ((InputImage1 == null || InputImage2 == null || matrix == null))
                {
                    xRebuildInstance.Message = "CogImage16Range must be connect...";
                    return xRebuildInstance;
                }
                else
                {
                    // InputImage1 is passed as the image to warp and InputImage2 as baseImage, so
                    // InputImage2 sets the frame and the Z scale of the output.
                    xRebuildInstance.OutputStitchImage = StitchNewImage2(InputImage1, matrix, InputImage2);
                    // An empty Message marks success. The license failure, the missing input and
                    // success can all be told apart by Message alone.
                    xRebuildInstance.Message = "";
                }
                return xRebuildInstance;
            }
            catch (CogException ex)
            {
                // Rethrowing with "throw ex" resets the stack trace.
                throw ex;
            }
            catch (System.Exception ex)
            {
                // Any non-Cognex exception, including failures inside StitchNewImage2, is rethrown
                // as RangeImageStitchToolException carrying only its message text.
                throw new RangeImageStitchToolException(ex.Message);
            }
        }

        /// <summary>
        /// Wraps the pixels of image in a new range image with unit X, Y and Z scale and zero
        /// origin, adding the HeightField and Root3D spaces that StitchNewImage2 looks up. It
        /// returns null for null input or on any failure.
        /// </summary>
        public CogImage16Range ImageConvert(CogImage16Range image)
        {
            // This empty image is only a starting value. The method returns either the newly built
            // image or null.
            CogImage16Range transImage = new CogImage16Range();
            if (image != null)
            {
                try
                {
                    // Fixed unit resolutions and a zero origin mean pixel column, row and raw code
                    // are used directly as X, Y and Z.
                    double resolX = 1;
                    double resolY = 1;
                    double resolZ = 1;
                    double origin = 0;
                    CogImage16Grey range = image.GetPixelData();
                    CogTransform2DLinear transform2D = new CogTransform2DLinear();
                    // The 2π rotation is one full turn, so this is a pure unit-scale transform.
                    transform2D.SetScalingsRotationsTranslation(1 / resolX, 1 / resolY, Math.PI * 2, Math.PI * 2, 0, 0);
                    // HeightField is added only when the pixel image lacks it, so an existing
                    // HeightField space on the input keeps its own transform.
                    if (range.CoordinateSpaceTree.FindNames("#/HeightField").Count == 0)
                    {
                        range.CoordinateSpaceTree.AddSpace("HeightField", "#", transform2D, true, CogAddSpaceConstants.ReplaceDuplicate);
                    }
                    Cog3DTransformLinear transform3D = new Cog3DTransformLinear(new Cog3DMatrix3x3(1 / resolX, 0, 0, 0, 1 / resolY, 0, 0, 0, 1 / resolZ), new Cog3DVect3(-origin, 0, 0));
                    Cog3DTransformLinear transform3Dfor3D = new Cog3DTransformLinear(new Cog3DMatrix3x3(1, 0, 0, 0, 1, 0, 0, 0, 1), new Cog3DVect3(-origin, 0, 0));
                    // The new range image is built from the input's pixel plane with transform3D
                    // as its height transform, so the input's own height calibration is not
                    // carried over.
                    transImage = new CogImage16Range(range, 0, transform3D);
                    // Root3D goes under World3D/CoordinateAxes with an identity matrix and a zero
                    // offset, because origin is 0.
                    transImage.CoordinateSpaceTree3D.AddSpace("Root3D", "World3D/CoordinateAxes", transform3Dfor3D, CogAddSpaceConstants.Static);
                }
                catch (System.Exception ex)
                {
                    // Any exception from the Cognex calls is caught here and shows only as a null
                    // result.
                    transImage = null;
                }
            }
            else
            {
                transImage = null;
            }
            return transImage;
        }

        /// <summary>
        /// Builds the 4×4 homogeneous transform used by Execute. Without the pyramid, the transform
        /// maps vectors1 onto vectors2 directly. With the pyramid, both point sets are related
        /// through the 8 ideal pyramid corners. calibImg1 and calibImg2 are not used.
        /// </summary>
        public Matrix<double> Domatrix(List<Vector<double>> vectors1, List<Vector<double>> vectors2, CogImage16Range calibImg1, CogImage16Range calibImg2,
                    bool useMultiplePyramid, double pyramidWidth_bottom, double pyramidWidth_top, double pyramidHeight)
        {
            // Any exception is caught below and turns into a null return, for example
            // CalcTransformation rejecting mismatched or too few points. Execute then reports that
            // null as a missing input.
            try
            {
                // A 3×3 placeholder. Both branches replace it with a 4×4 result.
                Matrix<double> matrix = MathNet.Numerics.LinearAlgebra.Double.Matrix.Build.Dense(3, 3);

                if (!useMultiplePyramid)
                {
                    // In direct mode, vectors1 and vectors2 must have the same count of at least
                    // 4, with point i of one matching point i of the other. The result maps
                    // sensor-1 points onto sensor-2 points.
                    CalcTransformation(vectors1, vectors2, out matrix);
                }
                else
                {
                    // Halving turns the full edge lengths into ± corner coordinates. The values
                    // are narrowed to float before use.
                    float pyramidTop_half = (float)(pyramidWidth_top * 0.5); //金字塔顶
                    float pyramidBottom_half = (float)(pyramidWidth_bottom * 0.5); //金字塔底
                    float pyramidHgt = (float)pyramidHeight; //金字塔高
                    List<Vector<double>> pos_Target = new List<Vector<double>>();
                    // The pyramid target has 8 corners: first the 4 top corners at z = −height,
                    // then the 4 bottom corners at z = 0, ordered (−,+), (+,+), (+,−), (−,−).
                    // Measured vectors1 and vectors2 must list their corners in this same order.
                    // For example, a top width of 10 gives top corners at ±5.
                    pos_Target.Add(MathNet.Numerics.LinearAlgebra.Double.Vector.Build.Dense(new double[] { -pyramidTop_half, pyramidTop_half, -pyramidHgt }));
                    pos_Target.Add(MathNet.Numerics.LinearAlgebra.Double.Vector.Build.Dense(new double[] { pyramidTop_half, pyramidTop_half, -pyramidHgt }));
                    pos_Target.Add(MathNet.Numerics.LinearAlgebra.Double.Vector.Build.Dense(new double[] { pyramidTop_half, -pyramidTop_half, -pyramidHgt }));
                    pos_Target.Add(MathNet.Numerics.LinearAlgebra.Double.Vector.Build.Dense(new double[] { -pyramidTop_half, -pyramidTop_half, -pyramidHgt }));
                    pos_Target.Add(MathNet.Numerics.LinearAlgebra.Double.Vector.Build.Dense(new double[] { -pyramidBottom_half, pyramidBottom_half, 0.0 }));
                    pos_Target.Add(MathNet.Numerics.LinearAlgebra.Double.Vector.Build.Dense(new double[] { pyramidBottom_half, pyramidBottom_half, 0.0 }));
                    pos_Target.Add(MathNet.Numerics.LinearAlgebra.Double.Vector.Build.Dense(new double[] { pyramidBottom_half, -pyramidBottom_half, 0.0 }));
                    pos_Target.Add(MathNet.Numerics.LinearAlgebra.Double.Vector.Build.Dense(new double[] { -pyramidBottom_half, -pyramidBottom_half, 0.0 }));

                    List<Vector<double>> vert2_Source = new List<Vector<double>>();
                    // vert2_Source is the same target shifted by (OffsetX, OffsetY, OffsetZ). It
                    // models the pose of the target as seen by the second sensor.
                    for (var j = 0; j < 8; j++)
                    {
                        // For example, with OffsetX 2, OffsetY 0 and OffsetZ −1, the first top
                        // corner (−5, 5, −h) becomes (−3, 5, −h − 1).
                        Vector<double> point = MathNet.Numerics.LinearAlgebra.Double.Vector.Build.Dense(3);
                        point[0] = pos_Target[j][0] + (double)OffsetX;
                        point[1] = pos_Target[j][1] + (double)OffsetY;
                        point[2] = pos_Target[j][2] + (double)OffsetZ;

                        vert2_Source.Add(point);
                    }
                    Matrix<double> matrix1;
                    // CalcTransformation requires equal counts, so vectors1 must hold exactly 8
                    // points here, listed in the pos_Target corner order.
                    CalcTransformation(pos_Target, vectors1, out matrix1);
                    // The xs/ys/zs/ws values map the first point as a spot check. They are
                    // overwritten each time and never returned.
                    double xs = pos_Target[0][0] * matrix1[0, 0] + pos_Target[0][1] * matrix1[0, 1] +
                            pos_Target[0][2] * matrix1[0, 2] + matrix1[0, 3];
                    double ys = pos_Target[0][0] * matrix1[1, 0] + pos_Target[0][1] * matrix1[1, 1] +
                            pos_Target[0][2] * matrix1[1, 2] + matrix1[1, 3];
                    double zs = pos_Target[0][0] * matrix1[2, 0] + pos_Target[0][1] * matrix1[2, 1] +
                            pos_Target[0][2] * matrix1[2, 2] + matrix1[2, 3];
                    double ws = pos_Target[0][0] * matrix1[3, 0] + pos_Target[0][1] * matrix1[3, 1] +
                            pos_Target[0][2] * matrix1[3, 2] + matrix1[3, 3];
                    if (ws != 0)
                    {
                        xs /= ws;
                        ys /= ws;
                        zs /= ws;
                    }
                    Matrix<double> matrix2;
                    // matrix2 maps the offset target back onto the nominal target. It is computed
                    // but never used in the returned matrix.
                    CalcTransformation(vert2_Source, pos_Target, out matrix2);
                    xs = vert2_Source[0][0] * matrix2[0, 0] + vert2_Source[0][1] * matrix2[0, 1] +
                            vert2_Source[0][2] * matrix2[0, 2] + matrix2[0, 3];
                    ys = vert2_Source[0][0] * matrix2[1, 0] + vert2_Source[0][1] * matrix2[1, 1] +
                            vert2_Source[0][2] * matrix2[1, 2] + matrix2[1, 3];
                    zs = vert2_Source[0][0] * matrix2[2, 0] + vert2_Source[0][1] * matrix2[2, 1] +
                            vert2_Source[0][2] * matrix2[2, 2] + matrix2[2, 3];
                    ws = vert2_Source[0][0] * matrix2[3, 0] + vert2_Source[0][1] * matrix2[3, 1] +
                            vert2_Source[0][2] * matrix2[3, 2] + matrix2[3, 3];
                    if (ws != 0)
                    {
                        xs /= ws;
                        ys /= ws;
                        zs /= ws;
                    }

                    Matrix<double> matrix3;
                    // vectors2 must likewise hold exactly 8 points in the same corner order.
                    // matrix3 maps them onto the shifted target.
                    CalcTransformation(vectors2, vert2_Source, out matrix3);
                    xs = vectors2[0][0] * matrix3[0, 0] + vectors2[0][1] * matrix3[0, 1] +
                            vectors2[0][2] * matrix3[0, 2] + matrix3[0, 3];
                    ys = vectors2[0][0] * matrix3[1, 0] + vectors2[0][1] * matrix3[1, 1] +
                            vectors2[0][2] * matrix3[1, 2] + matrix3[1, 3];
                    zs = vectors2[0][0] * matrix3[2, 0] + vectors2[0][1] * matrix3[2, 1] +
                            vectors2[0][2] * matrix3[2, 2] + matrix3[2, 3];
                    ws = vectors2[0][0] * matrix3[3, 0] + vectors2[0][1] * matrix3[3, 1] +
                            vectors2[0][2] * matrix3[3, 2] + matrix3[3, 3];
                    if (ws != 0)
                    {
                        xs /= ws;
                        ys /= ws;
                        zs /= ws;
                    }
                    // matrix1 maps target to sensor-1 points and matrix3 maps sensor-2 points to
                    // target offset, so their product is sensor-2 → sensor-1 (with the offset
                    // folded in). The inverse therefore maps from sensor-1 space toward sensor-2
                    // space.
                    matrix = (matrix1 * matrix3).Inverse();
                    xs = vectors1[0][0] * matrix[0, 0] + vectors1[0][1] * matrix[0, 1] +
                            vectors1[0][2] * matrix[0, 2] + matrix[0, 3];
                    ys = vectors1[0][0] * matrix[1, 0] + vectors1[0][1] * matrix[1, 1] +
                            vectors1[0][2] * matrix[1, 2] + matrix[1, 3];
                    zs = vectors1[0][0] * matrix[2, 0] + vectors1[0][1] * matrix[2, 1] +
                            vectors1[0][2] * matrix[2, 2] + matrix[2, 3];
                    ws = vectors1[0][0] * matrix[3, 0] + vectors1[0][1] * matrix[3, 1] +
                            vectors1[0][2] * matrix[3, 2] + matrix[3, 3];
                    if (ws != 0)
                    {
                        xs /= ws;
                        ys /= ws;
                        zs /= ws;
                    }
                }
                // In both branches the returned matrix is 4×4 with bottom row 0 0 0 1, ready for
                // the homogeneous multiply in StitchNewImage2.
                return matrix;
            }
            catch
            {
                return null;
            }


        }

        /// <summary>
        /// Finds the best-fit rigid transform (rotation plus translation, no scale) that maps
        /// mInputSource onto mInputTarget. Point i of each list must match point i of the other. It
        /// throws when the counts differ or there are fewer than 4 pairs; it never returns false.
        /// </summary>
        public bool CalcTransformation(List<Vector<double>> mInputSource,
            List<Vector<double>> mInputTarget, out Matrix<double> transform)
        {
            // There must be at least 4 pairs. Three pairs already fix a rigid pose, so the fourth
            // adds redundancy for the least-squares fit.
            if (mInputSource.Count != mInputTarget.Count || mInputSource.Count < 4)
            {
                throw new Exception("ErrorInput");
            }

            // Length is at least 4 at this point, so the centroid divisions below never divide by
            // zero.
            int Length = mInputSource.Count;
            double centerOfX = 0;
            double centerOfY = 0;
            double centerOfZ = 0;
            double centerOfXX = 0;
            double centerOfYY = 0;
            double centerOfZZ = 0;
            //计算质心
            for (int i = 0; i < Length; i++)
            {
                // Only entries 0, 1 and 2 of each vector are read, so a longer vector contributes
                // just its first three coordinates.
                centerOfX += mInputSource[i].At(0);
                centerOfZ += mInputSource[i].At(2);
                centerOfY += mInputSource[i].At(1);
                centerOfXX += mInputTarget[i].At(0);
                centerOfYY += mInputTarget[i].At(1);
                centerOfZZ += mInputTarget[i].At(2);
            }
            centerOfX /= Length;
            centerOfY /= Length;
            centerOfZ /= Length;
            centerOfXX /= Length;
            centerOfYY /= Length;
            centerOfZZ /= Length;

            // Storing the centred points as matrices turns the sum over all N pairs into one
            // multiplication; with N = 8 it is a 3×8 times 8×3 product.
            Matrix<double> tstarted = MathNet.Numerics.LinearAlgebra.Double.Matrix.Build.Dense(3, Length);
            Matrix<double> tstartedn = MathNet.Numerics.LinearAlgebra.Double.Matrix.Build.Dense(Length, 3);

            for (int i = 0; i < Length; i++)
            {
                tstarted[0, i] = mInputSource[i].At(0) - centerOfX;
                tstarted[1, i] = mInputSource[i].At(1) - centerOfY;
                tstarted[2, i] = mInputSource[i].At(2) - centerOfZ;
                tstartedn[i, 0] = mInputTarget[i].At(0) - centerOfXX;
                tstartedn[i, 1] = mInputTarget[i].At(1) - centerOfYY;
                tstartedn[i, 2] = mInputTarget[i].At(2) - centerOfZZ;
            }
            // Kabsch step: H = Σ(src−c_src)(tgt−c_tgt)^T, a 3×3 cross-covariance built from the
            // centred source points as columns and the centred target points as rows.
            var svd = (tstarted * tstartedn).Svd(true);
            //获取旋转矩阵U
            Matrix<double> rotateMatrix = svd.U;
            // With H = U·S·VT, the rotation that takes source to target is V·UT, which is why both
            // factors are transposed below.
            Matrix<double> vt = svd.VT;
            // d is the sign of det(V·U^T). Putting it in D[2,2] flips the last axis when the SVD
            // solution would be a reflection, so rotateMatrix1 stays a proper rotation (det +1).
            double d = (vt.Transpose() * rotateMatrix.Transpose()).Determinant();

            Matrix<double> D = MathNet.Numerics.LinearAlgebra.Double.Matrix.Build.DenseIdentity(3, 3);
            D[2, 2] = d;

            //重新计算旋转矩阵
            Matrix<double> rotateMatrix1 = vt.Transpose() * D * rotateMatrix.Transpose();
            //计算平移矩阵
            Vector<double> target = MathNet.Numerics.LinearAlgebra.Double.Vector.Build.Dense(3);
            // Translation is chosen so that the source centroid maps onto the target centroid: t =
            // c_tgt − R·c_src.
            target[0] = centerOfXX - (rotateMatrix1[0, 0] * centerOfX + rotateMatrix1[0, 1] * centerOfY + rotateMatrix1[0, 2] * centerOfZ);
            target[1] = centerOfYY - (rotateMatrix1[1, 0] * centerOfX + rotateMatrix1[1, 1] * centerOfY + rotateMatrix1[1, 2] * centerOfZ);
            target[2] = centerOfZZ - (rotateMatrix1[2, 0] * centerOfX + rotateMatrix1[2, 1] * centerOfY + rotateMatrix1[2, 2] * centerOfZ);

            // The result is a 4×4 homogeneous matrix [R|t] with bottom row 0 0 0 1. Callers
            // multiply it with column vectors (x, y, z, 1).
            transform = MathNet.Numerics.LinearAlgebra.Double.Matrix.Build.DenseIdentity(4, 4);
            // For example, if every target point is its source point plus (1, 2, 3) and the points
            // are not all on one line, R is the identity and t = c_tgt − c_src = (1, 2, 3). The
            // matrix then adds (1, 2, 3) to any (x, y, z, 1).
            transform[0, 0] = rotateMatrix1[0, 0];
            transform[0, 1] = rotateMatrix1[0, 1];
            transform[0, 2] = rotateMatrix1[0, 2];
            transform[0, 3] = target[0];
            transform[1, 0] = rotateMatrix1[1, 0];
            transform[1, 1] = rotateMatrix1[1, 1];
            transform[1, 2] = rotateMatrix1[1, 2];
            transform[1, 3] = target[1];
            transform[2, 0] = rotateMatrix1[2, 0];
            transform[2, 1] = rotateMatrix1[2, 1];
            transform[2, 2] = rotateMatrix1[2, 2];
            transform[2, 3] = target[2];
            // The return value is always true; a failure shows only as the exception thrown at the
            // top.
            return true;
        }

        /// <summary>
        /// Warps the masked pixels of image into the frame of baseImage using m (a 4×4 matrix
        /// applied to (x, y, z, 1)) and overlays baseImage on top. The result is a new range image
        /// large enough for both.
        /// </summary>
        private CogImage16Range StitchNewImage2(CogImage16Range image, Matrix<double> m, CogImage16Range baseImage)
        {
            // Both branches below replace this initial empty image.
            CogImage16Range calibedImage = new CogImage16Range();
            Cognex.VisionPro.CogImage16Grey pixelImage = image.GetPixelData();
            // The indexing below uses i * stride + j, so Stride is taken as a count of 16-bit
            // elements, and rows may be padded past Width.
            Cognex.VisionPro.ICogImage16PixelMemory pixelImageMem = pixelImage.Get16GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, pixelImage.Width, pixelImage.Height);
            IntPtr pixelImageScan0 = pixelImageMem.Scan0;
            int pixelImageStride = pixelImageMem.Stride;
            int pixelImageWidth = pixelImageMem.Width;
            int pixelImageHeight = pixelImageMem.Height;
            var pixels = new Int16[pixelImageStride * pixelImageHeight];
            // The whole buffer is copied into managed memory so the pixel memory can be disposed
            // at once. Every later read uses the copy.
            Marshal.Copy(pixelImageScan0, pixels, 0, pixels.Length);
            pixelImageMem.Dispose();

            // The mask is copied the same way. A nonzero byte marks a pixel that holds a valid
            // height.
            CogImage8Grey maskImage = image.GetMaskData();
            Cognex.VisionPro.ICogImage8PixelMemory maskImageMem = maskImage.Get8GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, maskImage.Width, maskImage.Height);
            IntPtr maskImageScan0 = maskImageMem.Scan0;
            int maskImageStride = maskImageMem.Stride;
            int maskImageWidth = maskImageMem.Width;
            int maskImageHeight = maskImageMem.Height;
            var mask = new Byte[maskImageStride * maskImageHeight];
            Marshal.Copy(maskImageScan0, mask, 0, mask.Length);
            maskImageMem.Dispose();

            // The base image's pixels and mask are copied with the same pattern, using the base's
            // own stride and size.
            CogImage16Grey basePixelImage = baseImage.GetPixelData();
            Cognex.VisionPro.ICogImage16PixelMemory basePixelImageMem = basePixelImage.Get16GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, basePixelImage.Width, basePixelImage.Height);
            IntPtr basePixelImageScan0 = basePixelImageMem.Scan0;
            int basePixelImageStride = basePixelImageMem.Stride;
            int basePixelImageWidth = basePixelImageMem.Width;
            int basePixelImageHeight = basePixelImageMem.Height;
            var basePixels = new Int16[basePixelImageStride * basePixelImageHeight];
            Marshal.Copy(basePixelImageScan0, basePixels, 0, basePixels.Length);
            basePixelImageMem.Dispose();

            CogImage8Grey baseMaskImage = baseImage.GetMaskData();
            Cognex.VisionPro.ICogImage8PixelMemory baseMaskImageMem = baseMaskImage.Get8GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, baseMaskImage.Width, baseMaskImage.Height);
            IntPtr baseMaskImageScan0 = baseMaskImageMem.Scan0;
            int baseMaskImageStride = baseMaskImageMem.Stride;
            int baseMaskImageWidth = baseMaskImageMem.Width;
            int baseMaskImageHeight = baseMaskImageMem.Height;
            var baseMask = new Byte[baseMaskImageStride * baseMaskImageHeight];
            Marshal.Copy(baseMaskImageScan0, baseMask, 0, baseMask.Length);
            baseMaskImageMem.Dispose();

            double x0 = 0, y0 = 0, x1 = 0, y1 = 0;
            image.GetTransform("#", "Root3D");
            // cogtran followed by inInvCogtran takes a source (column, row) to the X and Y fed
            // into m. The same chain serves the corner mapping and every masked pixel.
            ICogTransform2D cogtran = image.GetTransform("Root3D", "CoordinateAxes");
            ICogTransform2D inInvCogtran = image.GetTransform("HeightField", "Root3D");
            // Mapping (0, 0) and (0, 1) shows which way the row axis runs: if y1 < y0, a larger
            // row gives a smaller Y.
            inInvCogtran.MapPoint(0, 0, out x0, out y0);
            inInvCogtran.MapPoint(0, 1, out x1, out y1);
            // Of this transform, only ResolZ and OriginZ enter the height formula code · ResolZ +
            // OriginZ below; X and Y come from the 2D chain.
            Cog3DTransformLinear transform2 = image.GetTransform3D("HeightField", "CoordinateAxes") as Cog3DTransformLinear;
            double ResolX = transform2.GetMatrix().ScaleX;
            double ResolY = transform2.GetMatrix().ScaleY;
            // A Y axis that points downward in the root space makes the Y resolution negative, so
            // offsets computed from it keep their direction.
            if (y1 < y0) ResolY *= -1;
            double ResolZ = transform2.GetMatrix().ScaleZ;
            double OriginX = transform2.Translation.X;
            double OriginY = transform2.Translation.Y;
            double OriginZ = transform2.Translation.Z;

            ICogTransform2D baseCogtran = baseImage.GetTransform("Root3D", "CoordinateAxes");
            // baseInvCogtran followed by baseInInvCogtran carries a point already in base space
            // back to base HeightField indices, which give the destination column and row.
            ICogTransform2D baseInvCogtran = baseCogtran.InvertBase();
            // x0, y0, x1 and y1 are reused for the same row-direction test on the base, which sets
            // the sign of baseResolY.
            baseCogtran.MapPoint(0, 0, out x0, out y0);
            baseCogtran.MapPoint(0, 1, out x1, out y1);
            Cog3DTransformLinear baseTransform2 = baseImage.GetTransform3D("HeightField", "CoordinateAxes") as Cog3DTransformLinear;
            double baseResolX = baseTransform2.GetMatrix().ScaleX;
            double baseResolY = baseTransform2.GetMatrix().ScaleY;
            if (y1 < y0) baseResolY *= -1;
            double baseResolZ = baseTransform2.GetMatrix().ScaleZ;
            // The base origin seeds CenterX, CenterY and CenterZ, which become the output's origin
            // after the canvas shift and any Z rescale.
            double baseOriginX = baseTransform2.Translation.X;
            double baseOriginY = baseTransform2.Translation.Y;
            double baseOriginZ = baseTransform2.Translation.Z;
            ICogTransform2D baseInInvCogtran = baseImage.GetTransform("World3D/CoordinateAxes", "HeightField");
            // baseCogtran3 turns a base pixel position back into Root3D coordinates. It is used
            // once, to place the canvas origin.
            ICogTransform2D baseCogtran3 = baseImage.GetTransform("Root3D", "HeightField");
            //计算轮廓
            int left = image.Width;
            int right = 0;
            int top = image.Height;
            int bottom = 0;

            //上下
            UInt16 xflag = 0;
            bool topflag = false;
            // Each scan stops at the first row or column holding any masked pixel, so top, bottom,
            // left and right are the tight bounds of the mask.
            for (int i = 0; i < image.Height; i++)
            {
                int baseI = i * pixelImageStride;
                int baseMaskI = i * maskImageStride;
                bool hasValue = false;
                for (int j = 0; j < image.Width; j++)
                {
                    if (mask[baseMaskI + j] != 0)
                    {
                        top = i;
                        hasValue = true;
                        xflag = (ushort)pixels[baseI + j];
                        topflag = true;
                        break;
                    }
                }

                if (hasValue)
                    break;
            }

            for (int i = image.Height - 1; i > -1; i--)
            {
                int baseMaskI = i * maskImageStride;
                bool hasValue = false;
                for (int j = 0; j < image.Width; j++)
                {
                    if (mask[baseMaskI + j] != 0)
                    {
                        bottom = i;
                        hasValue = true;
                        break;
                    }
                }

                if (hasValue)
                    break;
            }

            //左右
            for (int j = 0; j < image.Width; j++)
            {
                bool hasValue = false;
                for (int i = 0; i < image.Height; i++)
                {
                    int t = i * maskImageStride + j;
                    if (mask[t] != 0)
                    {
                        left = j;
                        hasValue = true;
                        break;
                    }
                }

                if (hasValue)
                    break;
            }

            for (int j = image.Width - 1; j > -1; j--)
            {
                bool hasValue = false;
                for (int i = 0; i < image.Height; i++)
                {
                    if (mask[i * maskImageStride + j] != 0)
                    {
                        right = j;
                        hasValue = true;
                        break;
                    }
                }

                if (hasValue)
                    break;
            }

            // topflag is false when the source mask is empty. In that case the output is just a
            // pixel copy of the base image.
            if (topflag)
            {
                //解矩阵
                Matrix<double> tempPoint = MathNet.Numerics.LinearAlgebra.Double.Matrix.Build.Dense(4, 1);
                Matrix<double> tempPoint1 = MathNet.Numerics.LinearAlgebra.Double.Matrix.Build.Dense(4, 1);
                // The corners' Z comes from xflag, so each corner is placed as if it had that
                // height. These corners only size the canvas; every pixel is mapped again with its
                // own height.
                tempPoint[2, 0] = xflag * ResolZ + OriginZ;
                tempPoint[3, 0] = 1;
                /////第一个点////
                double temporigX0 = 0;
                double temporigY0 = 0;
                double resX0 = 0;
                double resY0 = 0;
                double tempX = 0;
                double tempY = 0;
                double tasX = 0;
                double tasY = 0;
                double torgX = 0;
                double torgY = 0;
                double minX = 0;
                double minY = 0;
                double maxX = 0;
                double maxY = 0;

                // Each corner goes through the same chain as a pixel: source pixel to X and Y,
                // through m, then to base HeightField indices. The minimum and maximum of the four
                // results bound the canvas.
                cogtran.MapPoint(left, top, out temporigX0, out temporigY0);
                inInvCogtran.MapPoint(temporigX0, temporigY0, out resX0, out resY0);

                tempPoint[0, 0] = resX0;
                tempPoint[1, 0] = resY0;
                tempPoint1 = m * tempPoint;

                baseInvCogtran.MapPoint(tempPoint1[0, 0], tempPoint1[1, 0], out tasX, out tasY);
                baseInInvCogtran.MapPoint(tasX, tasY, out torgX, out torgY);
                minX = torgX;
                minY = torgY;
                maxX = torgX;
                maxY = torgY;

                //找出轮廓右上角
                cogtran.MapPoint(right, top, out temporigX0, out temporigY0);
                inInvCogtran.MapPoint(temporigX0, temporigY0, out resX0, out resY0);

                tempPoint[0, 0] = resX0;
                tempPoint[1, 0] = resY0;
                tempPoint1 = m * tempPoint;

                baseInvCogtran.MapPoint(tempPoint1[0, 0], tempPoint1[1, 0], out tasX, out tasY);
                baseInInvCogtran.MapPoint(tasX, tasY, out torgX, out torgY);
                if (minX > torgX)
                    minX = torgX;
                if (maxX < torgX)
                    maxX = torgX;
                if (minY > torgY)
                    minY = torgY;
                if (maxY < torgY)
                    maxY = torgY;
                //找出轮廓右下角
                cogtran.MapPoint(right, bottom, out temporigX0, out temporigY0);
                inInvCogtran.MapPoint(temporigX0, temporigY0, out resX0, out resY0);

                tempPoint[0, 0] = resX0;
                tempPoint[1, 0] = resY0;
                tempPoint1 = m * tempPoint;

                baseInvCogtran.MapPoint(tempPoint1[0, 0], tempPoint1[1, 0], out tasX, out tasY);
                baseInInvCogtran.MapPoint(tasX, tasY, out torgX, out torgY);
                if (minX > torgX)
                    minX = torgX;
                if (maxX < torgX)
                    maxX = torgX;
                if (minY > torgY)
                    minY = torgY;
                if (maxY < torgY)
                    maxY = torgY;
                //找出轮廓左下角
                cogtran.MapPoint(left, bottom, out temporigX0, out temporigY0);
                inInvCogtran.MapPoint(temporigX0, temporigY0, out resX0, out resY0);

                tempPoint[0, 0] = resX0;
                tempPoint[1, 0] = resY0;
                tempPoint1 = m * tempPoint;

                baseInvCogtran.MapPoint(tempPoint1[0, 0], tempPoint1[1, 0], out tasX, out tasY);
                baseInInvCogtran.MapPoint(tasX, tasY, out torgX, out torgY);
                if (minX > torgX)
                    minX = torgX;
                if (maxX < torgX)
                    maxX = torgX;
                if (minY > torgY)
                    minY = torgY;
                if (maxY < torgY)
                    maxY = torgY;

                int idxArea1l = 0;
                int idxArea1b = 0;
                int baseRectwidth = baseImage.Width;
                int baseRectheight = baseImage.Height;
                // The centres start at the base origin. X and Y move with the canvas shift below,
                // and Z changes only when the heights are rescaled.
                double CenterX = baseOriginX;
                double CenterY = baseOriginY;
                double CenterZ = baseOriginZ;
                // The canvas is grown to cover the warped corners. Negative minimums shift the
                // base image right or down by idxDst0X and idxDst0Y; the −1 and +1 give a
                // one-pixel margin.
                if (minX < 0)
                    idxArea1l = (int)minX - 1;
                if (minY < 0)
                    idxArea1b = (int)minY - 1;
                if (baseRectwidth < maxX)
                    baseRectwidth = (int)maxX + 1;
                if (baseRectheight < maxY)
                    baseRectheight = (int)maxY + 1;

                // The idxDst0 offsets place base pixels and the idxDst1 offsets place warped
                // pixels. Both equal the negated negative minimum, so the two images shift
                // together and keep their relative position.
                int idxDst0X = idxArea1l >= 0 ? 0 : -idxArea1l;
                int idxDst0Y = idxArea1b >= 0 ? 0 : -idxArea1b;
                int idxDst1X = idxArea1l >= 0 ? 0 : -idxArea1l;
                int idxDst1Y = idxArea1b >= 0 ? 0 : -idxArea1b;

                double orgXs = 0.0, orgYs = 0.0;
                // The canvas origin moves to the base-pixel position (idxArea1l, idxArea1b).
                // CenterX and CenterY carry that shift into the output's world transform.
                baseCogtran3.MapPoint(idxArea1l, idxArea1b, out orgXs, out orgYs);
                torgX = orgXs;
                torgY = orgYs;
                CenterX += torgX * baseResolX;
                CenterY += torgY * baseResolY;

                // The +1 adds one more column and row beyond baseRectwidth and baseRectheight, so
                // the canvas is always at least one pixel wider and taller than the base image.
                int width = baseRectwidth - idxArea1l + 1;
                int height = baseRectheight - idxArea1b + 1;
                // These are fresh images, and the managed buffers below start at zero, so any
                // canvas pixel that nothing writes stays at code 0 with mask 0.
                var cogimg = new CogImage16Grey(width, height);
                var cogmask = new CogImage8Grey(width, height);

                // The pixel memories are opened for ReadWrite here and stay open until the buffers
                // are copied back and the memories disposed at the end.
                Cognex.VisionPro.ICogImage16PixelMemory cogimgMem = cogimg.Get16GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, cogimg.Width, cogimg.Height);
                IntPtr cogimgScan0 = cogimgMem.Scan0;
                int cogimgStride = cogimgMem.Stride;
                int cogimgWidth = cogimgMem.Width;
                int cogimgHeight = cogimgMem.Height;
                var cogimgPixels = new Int16[cogimgStride * cogimgHeight];

                Cognex.VisionPro.ICogImage8PixelMemory cogmaskMem = cogmask.Get8GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, cogmask.Width, cogmask.Height);
                IntPtr cogmaskScan0 = cogmaskMem.Scan0;
                int cogmaskStride = cogmaskMem.Stride;
                int cogmaskWidth = cogmaskMem.Width;
                int cogmaskHeight = cogmaskMem.Height;
                var cogmaskPixels = new Byte[cogmaskStride * cogmaskHeight];


                // This becomes true as soon as any warped height would fall outside the 0..65535
                // range of the base image's Z scale. In that case both images are re-quantised
                // onto a shared wider scale.
                bool needResetResolZ = false;
                // Both bounds are replaced by the first kept point. They are read only when
                // needResetResolZ is set, which happens only after at least one point was kept.
                double minHeight = double.MaxValue;
                double maxHeight = double.MinValue;
                // These per-source-pixel buffers hold the destination coordinates and heights from
                // a first pass. The quantisation step can only be chosen after every height has
                // been seen.
                var tmpPixels = new double[image.Height * pixelImageStride];
                var tmpPixelsX = new int[image.Height * pixelImageStride];
                var tmpPixelsY = new int[image.Height * pixelImageStride];
                var tmpPixelsFlag = new byte[image.Height * pixelImageStride];
                // The first pass computes a position and height for every masked pixel and decides
                // whether the base Z scale can hold them all. Nothing is written to the canvas
                // yet.
                for (int i = 0; i < image.Height; i++)
                {
                    int tmpI = i * pixelImageStride;
                    int maskI = i * maskImageStride;
                    for (int j = 0; j < image.Width; j++)
                    {
                        if (mask[maskI + j] > 0)
                        {
                            ///转换坐标////
                            double resX = 0;
                            double resY = 0;

                            // Each masked pixel goes from sensor-1 pixel coordinates to a 3D
                            // point, through m into base space, and then into base HeightField
                            // pixel indices.
                            cogtran.MapPoint(j, i, out tempX, out tempY);
                            inInvCogtran.MapPoint(tempX, tempY, out resX, out resY);

                            tempPoint[0, 0] = resX;
                            tempPoint[1, 0] = resY;
                            tempPoint[2, 0] = (ushort)pixels[tmpI + j] * ResolZ + OriginZ;
                            tempPoint1 = m * tempPoint;
                            baseInvCogtran.MapPoint(tempPoint1[0, 0], tempPoint1[1, 0], out tasX, out tasY);
                            baseInInvCogtran.MapPoint(tasX, tasY, out torgX, out torgY);

                            // (int)torgX truncates toward zero before the shift is added. For
                            // example, with no shift, −0.6 becomes 0 and is kept, while −1.2
                            // becomes −1 and is dropped.
                            int xIdxDst1 = (int)torgX + idxDst1X;
                            int yIdxDst1 = (int)torgY + idxDst1Y;
                            // Points that land outside the output canvas are dropped. Their flag
                            // stays 0, so the second pass skips them.
                            if ((0 <= xIdxDst1) && (xIdxDst1 < width) && (0 <= yIdxDst1) && (yIdxDst1 < height))
                            {
                                tmpPixels[tmpI + j] = tempPoint1[2, 0];
                                tmpPixelsX[tmpI + j] = xIdxDst1;
                                tmpPixelsY[tmpI + j] = yIdxDst1;
                                tmpPixelsFlag[tmpI + j] = 255;

                                // minHeight and maxHeight bound the warped heights. A single point
                                // can update both of them.
                                if (tempPoint1[2, 0] < minHeight)
                                {
                                    minHeight = tempPoint1[2, 0];
                                }
                                if (tempPoint1[2, 0] > maxHeight)
                                {
                                    maxHeight = tempPoint1[2, 0];
                                }

                                if (!needResetResolZ)
                                {
                                    // tmpres is the code the warped height would get on the base Z
                                    // scale. For example, with baseOriginZ 0 and a step of 0.001,
                                    // a height of 70 becomes 70000, above 65535, so a rescale is
                                    // needed. Once the flag is set it is not checked again.
                                    var tmpres = (tempPoint1[2, 0] - baseOriginZ) / baseResolZ;
                                    if ((tmpres < 0) || (65535 < tmpres))
                                        needResetResolZ = true;
                                }
                            }
                        }
                    }
                }
                // Without a rescale, the output keeps the base Z step and CenterZ stays at
                // baseOriginZ.
                double mycalibedResX = baseResolZ;
                if (needResetResolZ)
                {
                    // The new Z range is the union of the base image's representable range and the
                    // observed warped heights. The 65536 levels are spread across it. For example,
                    // with bottom −5 and top 60.535 the step is 0.001.
                    double bottom2 = (0) * baseResolZ + baseOriginZ;
                    double top2 = (65535) * baseResolZ + baseOriginZ;
                    // A negative baseResolZ puts the height of code 0 above the height of code
                    // 65535, so the two ends are swapped to keep bottom2 ≤ top2.
                    if (bottom2 > top2)
                    {
                        double temptop = bottom2;
                        bottom2 = top2;
                        top2 = temptop;
                    }
                    if (maxHeight > top2)
                        top2 = maxHeight;
                    if (minHeight < bottom2)
                        bottom2 = minHeight;
                    // CenterZ becomes the new Z origin. The base pixels below are re-encoded
                    // against it so that both sources share one scale.
                    CenterZ = bottom2;
                    // Dividing by 65535 spreads the range over codes 0 through 65535, so bottom2
                    // maps to code 0 and top2 maps to code 65535.
                    mycalibedResX = (top2 - bottom2) / 65535;
                }
                // The second pass encodes each kept height against CenterZ with step mycalibedResX
                // and marks that pixel in the output mask.
                for (int i = 0; i < image.Height; i++)
                {
                    int rI = i * pixelImageStride;
                    for (int j = 0; j < image.Width; j++)
                    {
                        if (tmpPixelsFlag[rI + j] == 255)
                        {
                            // Several source pixels can land on the same canvas pixel; the one
                            // visited last in row-major order wins. The quotient is truncated
                            // toward zero.
                            int valueX = tmpPixelsX[rI + j];
                            int valueY = tmpPixelsY[rI + j];
                            // When no rescale happens, CenterZ and mycalibedResX stay equal to the
                            // base image's origin and Z step. Warped heights are then encoded in
                            // base units.
                            cogimgPixels[valueY * cogimgStride + valueX] = (Int16)((tmpPixels[rI + j] - CenterZ) / mycalibedResX);
                            cogmaskPixels[valueY * cogmaskStride + valueX] = (byte)255;
                        }
                    }
                }
                // The base image is written after the warped image, so wherever the two overlap
                // the base pixels win.
                for (int i = 0; i < baseImage.Height; i++)
                {
                    var basebaseI = i * basePixelImageStride;
                    // i2 and j2 shift each base pixel by the canvas offset. Only masked base
                    // pixels are copied, so warped data stays visible where the base is unmasked.
                    int i2 = i + idxDst0Y;
                    if ((i2 >= 0) && (i2 < height))
                    {
                        int outI2 = i2 * cogimgStride;
                        int outmaskI2 = i2 * cogmaskStride;
                        int baseI = i * baseMaskImageStride;
                        // This branch follows the same needResetResolZ flag as the warped pixels,
                        // so base codes and warped codes end up on one Z scale.
                        if (!needResetResolZ)
                        {
                            for (int j = 0; j < baseImage.Width; j++)
                            {
                                int j2 = j + idxDst0X;
                                if ((j2 >= 0) && (j2 < width) && (baseMask[baseI + j] > 0))
                                {
                                    // Raw base codes are copied unchanged. This is valid only
                                    // while the output keeps the base Z scale, which holds in the
                                    // branch without a rescale.
                                    cogimgPixels[outI2 + j2] = basePixels[basebaseI + j];
                                    cogmaskPixels[outmaskI2 + j2] = 255;
                                }
                            }
                        }
                        else
                        {
                            for (int j = 0; j < baseImage.Width; j++)
                            {
                                int j2 = j + idxDst0X;
                                if ((j2 >= 0) && (j2 < width) && (baseMask[baseI + j] > 0))
                                {
                                    // For example, base code 1000 with baseResolZ 0.001 and
                                    // baseOriginZ 0 is height 1. With CenterZ −5 and a new step of
                                    // 0.002 it becomes (1 + 5) / 0.002 = 3000.
                                    var basePixelV2 = ((UInt16)basePixels[basebaseI + j] * baseResolZ + baseOriginZ - CenterZ) / mycalibedResX;
                                    // Going through UInt16 stores codes above 32767 as their
                                    // 16-bit pattern in the Int16 buffer. This matches how the
                                    // (ushort) reads elsewhere interpret the data.
                                    UInt16 basePixelV3 = (UInt16)basePixelV2;
                                    cogimgPixels[outI2 + j2] = (Int16)basePixelV3;
                                    cogmaskPixels[outmaskI2 + j2] = 255;
                                }
                            }
                        }
                    }
                }

                // The managed buffers are copied into the image memories and the memories
                // disposed. Only after this do cogimg and cogmask hold the stitched data.
                Marshal.Copy(cogimgPixels, 0, cogimgScan0, cogimgPixels.Length);
                Marshal.Copy(cogmaskPixels, 0, cogmaskScan0, cogmaskPixels.Length);
                cogimgMem.Dispose();
                cogmaskMem.Dispose();
                // The output height transform copies the base scales, replaces the Z step and
                // origin with the possibly rescaled values, and is inverted to go from world to
                // pixel, the direction the CogImage16Range constructor is given here.
                Matrix<double> tCalibedHeightTf = MathNet.Numerics.LinearAlgebra.Double.Matrix.Build.DenseIdentity(4, 4);
                for (var j = 0; j < 3; j++)
                {
                    for (var i = 0; i < 3; i++)
                    {
                        // The X and Y scales and any rotation come from the base height transform,
                        // so the output keeps the base image's X and Y pixel size.
                        tCalibedHeightTf[i, j] = baseTransform2.GetMatrix().GetElement(i, j);
                    }
                }
                tCalibedHeightTf[2, 2] = mycalibedResX;
                tCalibedHeightTf[0, 3] = CenterX;
                tCalibedHeightTf[1, 3] = CenterY;
                tCalibedHeightTf[2, 3] = CenterZ;
                tCalibedHeightTf = tCalibedHeightTf.Inverse();

                // After the inversion, the translation column holds the origin in the direction
                // the constructor takes, and the upper-left 3×3 block becomes its matrix.
                Cog3DVect3 tOriginVec = new Cog3DVect3(tCalibedHeightTf[0, 3], tCalibedHeightTf[1, 3], tCalibedHeightTf[2, 3]);
                Cog3DTransformLinear tTransform = new Cog3DTransformLinear(new Cog3DMatrix3x3(tCalibedHeightTf[0, 0], tCalibedHeightTf[0, 1], tCalibedHeightTf[0, 2], tCalibedHeightTf[1, 0], tCalibedHeightTf[1, 1], tCalibedHeightTf[1, 2], tCalibedHeightTf[2, 0], tCalibedHeightTf[2, 1], tCalibedHeightTf[2, 2]), tOriginVec);
                // The output carries the canvas pixels, the mask of written pixels and the rebuilt
                // height transform.
                calibedImage = new CogImage16Range(cogimg, cogmask, tTransform);

                // This changes baseCogtran, the transform taken from baseImage, so that its
                // translation becomes the new canvas origin, inverted to match the direction used
                // for the output space.
                CogTransform2DLinear cogtransform2D = (CogTransform2DLinear)baseCogtran;
                // Only the linear part xx, xy, yx and yy is kept from this transform. tx and ty
                // are replaced by CenterX and CenterY before the inverse.
                cogtransform2D.GetMatrixElementsTranslation(out double xx, out double xy, out double yx, out double yy, out double tx, out double ty);

                Matrix<double> cogtransform2DMatrix = MathNet.Numerics.LinearAlgebra.Double.Matrix.Build.DenseIdentity(3, 3);
                cogtransform2DMatrix[0, 0] = xx;
                cogtransform2DMatrix[0, 1] = xy;
                cogtransform2DMatrix[1, 0] = yx;
                cogtransform2DMatrix[1, 1] = yy;
                cogtransform2DMatrix[0, 2] = CenterX;
                cogtransform2DMatrix[1, 2] = CenterY;
                // The 2D offset is inverted in the same way as the 3D transform, so "World1" lines
                // up with the shifted canvas.
                cogtransform2DMatrix = cogtransform2DMatrix.Inverse();
                cogtransform2D.SetMatrixElementsTranslation(cogtransform2DMatrix[0, 0], cogtransform2DMatrix[0, 1], cogtransform2DMatrix[1, 0], cogtransform2DMatrix[1, 1], cogtransform2DMatrix[0, 2], cogtransform2DMatrix[1, 2]);

                // World1 is attached under the output's CoordinateAxes, so callers can look it up
                // by that name.
                calibedImage.CoordinateSpaceTree.AddSpace("World1", "CoordinateAxes", cogtransform2D, true, CogAddSpaceConstants.OutputOnly);

                calibedImage.GetTransform("HeightField", "CoordinateAxes");
                Cog3DTransformLinear cogTransform2 = calibedImage.GetTransform3D("Root3D", "CoordinateAxes") as Cog3DTransformLinear;
                var transform3Dss = cogTransform2.GetMatrix();
                var X3DS = cogTransform2.Translation.X;
                var Y3DS = cogTransform2.Translation.Y;
                var Z3DS = cogTransform2.Translation.Z;

            }
            else
            {
                // No matrix is applied here; when image has no masked pixel, m and image
                // contribute nothing to the result.
                calibedImage = baseImage.Copy(CogImageCopyModeConstants.CopyPixels);
            }

            return calibedImage;
        }

        /// <summary>
        /// Converts z to ushort before transforming, so z must be a raw 16-bit height code. Each
        /// output coordinate is cut to a whole number.
        /// </summary>
        private Vector<double> CalcPoint(double x, double y, double z, Matrix<double> transform)
        {
            Matrix<double> p = MathNet.Numerics.LinearAlgebra.Double.Matrix.Build.Dense(4, 1);
            p[0, 0] = x;
            p[1, 0] = y;
            p[2, 0] = (ushort)z;
            p[3, 0] = 1;
            Matrix<double> temp = transform * p;

            Vector<double> v = MathNet.Numerics.LinearAlgebra.Double.Vector.Build.Dense(3);
            // Each coordinate is cut toward zero, so 12.7 becomes 12 and −3.9 becomes −3. A z of
            // 1234.9 is read as 1234 before the multiply.
            v[0] = (int)temp[0, 0];
            v[1] = (int)temp[1, 0];
            v[2] = (int)temp[2, 0];
            return v;
        }

    }
}
