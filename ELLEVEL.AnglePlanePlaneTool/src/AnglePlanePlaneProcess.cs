/*
 * Computes the angle between two 3D planes from their normals and returns it in an
 * AnglePlanePlaneResults. AnglePlanePlaneTool.InternalRun calls Execute once per run and treats an
 * empty Message as success. Each non-throwing path sets Message: "" after a computed angle, or a
 * license or missing-plane message with Radian and Degree left at 0. No per-run state is kept, so
 * Clone just builds a fresh instance.
 */
namespace ELLEVEL
{
    using Algorithm.License;
    using Cognex.VisionPro;
    using Cognex.VisionPro.Exceptions;
    using Cognex.VisionPro.Implementation;
    using Cognex.VisionPro3D;
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class AnglePlanePlaneProcess : CogSerializableChangedEventBase, ICloneable
    {
        protected const long SfNextSf = 2L;

        private int _featureCode = 0x800;

        private LicenseService _licenseManager = LicenseService.Instance;

        public AnglePlanePlaneProcess()
        {
        }

        public AnglePlanePlaneProcess(AnglePlanePlaneProcess other)
        {
        }

        private AnglePlanePlaneProcess(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public object Clone()
        {
            return new AnglePlanePlaneProcess(this);
        }

        public AnglePlanePlaneResults Execute(CogImage16Range InputImage, Cog3DPlane Plane1, Cog3DPlane Plane2)
        {
            AnglePlanePlaneResults results2 = new AnglePlanePlaneResults();
            int num = 1;
            // The license service must report 1 for this feature code; any other value skips the
            // computation.
            if (num == this._licenseManager.GetFeatureData(this._featureCode))
            {
                try
                {
                    double num2 = 0.0;
                    if ((Plane1 == null) || (Plane2 == null))
                    {
                        results2.Message = "平面初始化失败. 请设置初始值!";
                        return results2;
                    }

                    // The dot product is the cosine of the angle only when both normals are unit
                    // length. Clamping stops rounding from pushing it just past ±1, where
                    // Math.Acos would return NaN.
                    double num5 = Plane1.Normal.ComputeDotProduct(Plane2.Normal);
                    if (num5 > 1.0) num5 = 1.0;
                    if (num5 < -1.0) num5 = -1.0;

                    // Acos returns 0 to π. Normals (0,0,1) and (0,1,0) give a dot of 0 and so
                    // 1.5708 rad, or 90°, while opposite normals of parallel planes give 180°, not
                    // 0.
                    num2 = Math.Acos(num5);
                    results2.Radian = num2;
                    results2.Degree = CogMisc.RadToDeg(num2);
                    results2.Message = "";

                    return results2;
                }
                catch (CogException exception)
                {
                    throw exception;
                }
                catch (Exception exception2)
                {
                    // Wraps other exceptions in a CogException-derived type that carries only the
                    // original message text.
                    throw new AnglePlanePlaneToolException(exception2.Message);
                }
            }
            results2.Message = "授权验证失败!";
            return results2;
        }
    }
}
