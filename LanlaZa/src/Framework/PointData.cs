/*
 * Holds one measured point as X, Y, Z coordinates plus XPixel and YPixel, each saved only under
 * the condition named by SaveValue. Clone builds a new object through CreateInstance and copies
 * the five coordinates and Valid into it. CopyTo writes the same six values into an existing
 * object. The enableKey flag decides whether the new object gets EnableKey called on it.
 */
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.Linq;

namespace LanlaZa.Framework
{
    public class PointData : DataBase
    {
        double mX;
        double mY;
        double mZ;

        double mXPixel;
        double mYPixel;

        /// <summary>
        /// Hidden from the settings UI. Every coordinate property below names this property as its
        /// SaveConditionalProperty.
        /// </summary>
        [Setting(Hidden = true)]
        public bool SaveValue { get; set; }
        [Setting(Save = SaveType.Conditional, SaveConditionalProperty = "SaveValue")]
        public double X
        {
            get { return mX; }
            set { this.Set(ref mX, value); }
        }
        [Setting(Save = SaveType.Conditional, SaveConditionalProperty = "SaveValue")]
        public double Y
        {
            get { return mY; }
            set { this.Set(ref mY, value); }
        }
        [Setting(Save = SaveType.Conditional, SaveConditionalProperty = "SaveValue")]
        public double Z
        {
            get { return mZ; }
            set { this.Set(ref mZ, value); }
        }

        [Setting(Save = SaveType.Conditional, SaveConditionalProperty = "SaveValue")]
        public double XPixel
        {
            get { return mXPixel; }
            set { this.Set(ref mXPixel, value); }
        }
        [Setting(Save = SaveType.Conditional, SaveConditionalProperty = "SaveValue")]
        public double YPixel
        {
            get { return mYPixel; }
            set { this.Set(ref mYPixel, value); }
        }


        /// <summary>
        /// 复制数据
        /// </summary>
        /// <param name="enableKey">
        /// true: used for client,clone stable key with data; 
        /// false: used for server,clone another unstable object with data
        /// </param>
        /// <returns></returns>
        public PointData Clone(bool enableKey)
        {
            // Goes through CreateInstance so the key choice is made before any value is copied in.
            PointData pointData = CreateInstance(enableKey);
            pointData.X = X;
            pointData.Y = Y;
            pointData.Z = Z;
            pointData.XPixel = XPixel;
            pointData.YPixel = YPixel;
            pointData.Valid = Valid;
            return pointData;
        }

        /// <summary>
        /// Copies the same six values as Clone into an object the caller already owns, and never
        /// calls EnableKey on it. A null argument throws NullReferenceException on the first
        /// assignment.
        /// </summary>
        public void CopyTo(PointData copy)
        {
            copy.X = X;
            copy.Y = Y;
            copy.Z = Z;
            copy.XPixel = XPixel;
            copy.YPixel = YPixel;
            copy.Valid = Valid;
        }

        public static PointData CreateInstance(bool enableKey)
        {
            PointData pointData = new PointData();
            // With false the object is returned as plain construction left it.
            if (enableKey)
            {
                pointData.EnableKey();
            }
            return pointData;
        }

    }
}
