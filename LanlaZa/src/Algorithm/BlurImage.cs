using System.Threading.Tasks;
using BraveTro;
using LanlaZa.Framework;

namespace LanlaZa.Algorithm
{
    /// <summary>
    /// Preprocess module that smooths the input cloud: each valid point's Z becomes the mean Z of
    /// the valid points in its 3x3 neighbourhood; X, Y, Gray and Mask are copied.
    /// </summary>
    public class BlurImage : PreprocessBase
    {
        private Model3D mInput3D;

        [Setting(Type = SettingType.Model3D, DisplayTitle = "LanlaZa.Model3D")]
        public Model3D Input3D
        {
            get { return mInput3D; }
            set
            {
                if (mInput3D == value)
                    return;
                RemoveSourceUpdateMonitor(mInput3D);
                Set(ref mInput3D, value, () => Input3D);
                MonitorSourceUpdate(mInput3D, () => Input3D);
            }
        }

        public BlurImage()
        {
            Name = Language.Translate("CLanlaZa.lgo.Edge.Image smoothing(Blurring)") + " " + Id;
            Output3D = Model3D.CreateInstance(true);
        }

        public override bool FigureOut()
        {
            if (Input3D == null || Input3D.Data == null)
                return false;

            if (Output3D.Data == null || Output3D.Data.Length != Input3D.Data.Length)
                Output3D.AllocateData(Input3D);

            int xSize = Input3D.XResolution;
            int ySize = Input3D.YResolution;
            DataPointFloat3DStruct[] input = Input3D.Data;
            DataPointFloat3DStruct[] output = Output3D.Data;

            Parallel.For(0, ySize, Operator.ParallelOption, j =>
            {
                for (int i = 0; i < xSize; i++)
                {
                    int k = i + j * xSize;
                    output[k] = input[k];
                    if ((input[k].Mask & MSystem.MaskValidBits) != 0)
                        continue;

                    double sum = 0;
                    int count = 0;
                    for (int y = j - 1; y <= j + 1; y++)
                        for (int x = i - 1; x <= i + 1; x++)
                        {
                            if (x < 0 || y < 0 || x >= xSize || y >= ySize)
                                continue;
                            var p = input[x + y * xSize];
                            if ((p.Mask & MSystem.MaskValidBits) != 0)
                                continue;
                            sum += p.Z;
                            count++;
                        }
                    output[k].Z = (float)(sum / count);
                }
            });

            Output3D.SetTimestamp();
            return true;
        }

        public override ModuleBase Clone()
        {
            BlurImage module = new BlurImage();
            module.CopyFrom(this);
            module.Input3D = Input3D;
            return module;
        }
    }
}
