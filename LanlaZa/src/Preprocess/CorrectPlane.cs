/*
 * Levels a point cloud against a fitted plane. Each run rebuilds a rotation and translation from
 * the plane's normal and mean point, then maps every usable input point through them into the
 * module's own output model. DynamicallyCorrect picks the plane source: when true, the live Plane
 * is followed and monitored for updates; when false, the SavedPlane snapshot is used and its save
 * flags are turned on. FigureOut refreshes SavedPlane from Plane whenever Plane is set, then calls
 * GenerateParameters before the parallel transform, so the loop always reads parameters from the
 * current run.
 */
using LanlaZa.Algorithm;
using LanlaZa.Framework;
using BraveTro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LanlaZa.Preprocess
{
    public class CorrectPlane : PreprocessBase
    {
        private Model3D mInput3D;

        [Setting(Type = SettingType.Model3D, DisplayTitle = "LanlaZa.Model3D",
            SetFilter = true, FilterProperty = "Input3DFilter")]
        public Model3D Input3D
        {
            get
            {
                return mInput3D;
            }
            set
            {
                if (mInput3D == value)
                    return;
                RemoveSourceUpdateMonitor(mInput3D);
                // The old input's monitor is dropped before the field changes, so only the current
                // input stays watched.
                Set( ref mInput3D, value, ()=>Input3D);
                MonitorSourceUpdate(mInput3D, () => Input3D);
            }
        }

        private PlaneData mPlane;

        [Setting(Type = SettingType.PlaneData, DisplayTitle = "LanlaZa.Feature.Plane")]
        public PlaneData Plane
        {
            get { return mPlane; }
            set
            {
                if (mPlane == value)
                    return;
                // Unlike Input3D, the new plane is monitored only in dynamic mode;
                // DynamicallyCorrect's setter adds or removes this monitor if the mode changes
                // later.
                RemoveSourceUpdateMonitor(mPlane);
                Set( ref mPlane, value, ()=>Plane);

                // Monitor source update (from Plane module)
                if ( DynamicallyCorrect )
                    MonitorSourceUpdate(mPlane, () => Plane);
            }
        }

        private bool mDynamicallyCorrect = true;
        [Setting( DisplayTitle = "LanlaZa.DynamicallyCorrect" )]
        public bool DynamicallyCorrect
        {
            get { return mDynamicallyCorrect; }
            set
            {
                if ( Set( ref mDynamicallyCorrect, value, ()=>DynamicallyCorrect))
                {
                    if ( mDynamicallyCorrect )
                        MonitorSourceUpdate(Plane, () => Plane);
                    else
                        RemoveSourceUpdateMonitor(Plane);

                    // Keeps the snapshot's save flags in step with the mode: they are set only
                    // while the snapshot is the plane in use.
                    if (SavedPlane != null)
                    {
                        SavedPlane.SaveValid = !mDynamicallyCorrect;
                        SavedPlane.SaveValue = !mDynamicallyCorrect;
                    }
                }
            }
        }

        private PlaneData mSavedPlane;
        [Setting(Hidden = true)]
        public PlaneData SavedPlane
        {
            get { return mSavedPlane; }
            set
            {
                Set( ref mSavedPlane, value, ()=>SavedPlane);
            }
        }

        public CorrectPlane()
        {
            Name = Language.Translate("LanlaZa.Preprocess.CorrectPlane") + " " + Id;
            Output3D = Model3D.CreateInstance(true);
        }

        public override bool FigureOut()
        {
            if ( Input3D == null || Input3D.Data == null )
                return false;

            // Reallocates only when there is no output buffer yet or its length differs from the
            // input's, so repeated runs reuse the buffer.
            if ( Output3D.Data == null || Output3D.Data.Length != Input3D.Data.Length)
                Output3D.AllocateData(Input3D);

            if ( Plane != null )
            {
                // The first run with a plane clones it and sets the save flags from the mode;
                // later runs copy Plane into the existing snapshot, in either mode.
                if ( SavedPlane == null )
                {
                    SavedPlane = Plane.Clone(true);
                    SavedPlane.SaveValid = !DynamicallyCorrect;
                    SavedPlane.SaveValue = !DynamicallyCorrect;
                }
                else
                    Plane.CopyTo(SavedPlane);
            }

            GenerateParameters();

            int xSize = Output3D.XResolution;
            int ySize = Output3D.YResolution;
            // Each iteration handles one column i over all rows, and k = i + j * xSize is distinct
            // for every (i, j), so parallel writes never touch the same element; rotation and
            // translation are only read here.
            Parallel.For(0, xSize, (i) =>
            {
                for (int j = 0; j < ySize; j++)
                {
                    int k = i + j * xSize;    // Index of Data

                    // Initialize
                    Output3D.Data[k].Gray = 0;
                    // Every output point starts flagged with these three bits and Gray 0; only
                    // points whose input has none of them are overwritten below, so excluded
                    // points keep their earlier X, Y and Z.
                    Output3D.Data[k].Mask = (byte)(MaskType.Direction_Inward | MaskType.Direction_Outward | MaskType.InvalidData);

                    DataPointFloat3DStruct inputData = Input3D.Data[k];
                
                    if ( (inputData.Mask & (byte)(MaskType.Direction_Inward | MaskType.Direction_Outward | MaskType.InvalidData)) == 0 )
                    {

                        Point3 A = new Point3(inputData.X, inputData.Y, inputData.Z);
                        // Applies the transform built by GenerateParameters; Gray and Mask are
                        // copied unchanged, so only the coordinates move.
                        Point3 B = rotation * A + translation;
                        // Figure out Model3D coordinates
                        Output3D.Data[k].X = (float)B.X;
                        Output3D.Data[k].Y = (float)B.Y;
                        Output3D.Data[k].Z = (float)B.Z;
                        
                        Output3D.Data[k].Gray = inputData.Gray;
                        Output3D.Data[k].Mask = inputData.Mask;
                    }
                }
            });

            Output3D.SetTimestamp();
            return true;
        }

        /// <summary>
        /// Identity and zero defaults; GenerateParameters resets them to these at the start of
        /// every run, so a missing or invalid plane passes points through unchanged.
        /// </summary>
        private Mat3 rotation = new Mat3(1, 0, 0, 0, 1, 0, 0, 0, 1);
        private Point3 translation = new Point3(0, 0, 0);

        public override ModuleBase Clone()
        {
            CorrectPlane module = new CorrectPlane();
            module.CopyFrom(this);
            return module;
        }

        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);

            if (from is CorrectPlane)
            {
                CorrectPlane module = from as CorrectPlane;
                Input3D = module.Input3D;
                Plane = module.Plane;
                if (module.SavedPlane != null)
                {
                    // A clone rather than the same object, with the save flags copied explicitly
                    // afterwards.
                    SavedPlane = module.SavedPlane.Clone(true);
                    SavedPlane.SaveValid = module.SavedPlane.SaveValid;
                    SavedPlane.SaveValue = module.SavedPlane.SaveValue;
                }
                // Set last: its setter acts only on a change, and then it re-applies monitoring of
                // Plane and rewrites the SavedPlane flags copied just above.
                DynamicallyCorrect = module.DynamicallyCorrect;
            }
        }

        public object[] Input3DFilter
        {
            get
            {
                // Names this module's own output for the Input3D setting's filter.
                return new object[] { Output3D };
            }
        }

        private void GenerateParameters()
        {
            rotation = new Mat3(1, 0, 0, 0, 1, 0, 0, 0, 1);
            translation = new Point3(0, 0, 0);

            // The mode chooses between the live plane and the snapshot; a missing or invalid
            // plane, or one with ZNormal zero, leaves the identity transform.
            PlaneData p = DynamicallyCorrect ? Plane : SavedPlane;
            if (p == null || !p.Valid)
                return;

            if (p.ZNormal == 0)
                return;
            double x = 0;
            double y = 0;
            // Height of the plane at x = 0, y = 0, solved from the point-normal form. For example,
            // normal (1, 0, 1) through mean (2, 0, 3) gives z0 = 3 - (1 * (0 - 2)) / 1 = 5. This
            // division by ZNormal is why zero is rejected above.
            double z0 = p.ZMean - (p.XNormal * (x - p.XMean) + p.YNormal * (y - p.YMean)) / p.ZNormal;

            Point3 planeNormal = new Point3(p.XNormal, p.YNormal, p.ZNormal);
            Point3 expectedPlaneNormal = new Point3(0, 0, 1); // 法向量应该是(0,0,1)

            rotation = Operator.CalculateRotationMatrix(expectedPlaneNormal, planeNormal);
            Point3 A = new Point3(x, y, z0);
            Point3 B = rotation * A;
            // Rotating that plane point and subtracting its new Z places it at Z = 0 after the
            // transform; X and Y are not shifted.
            translation = new Point3(0, 0, -B.Z);
        }
    }
}
