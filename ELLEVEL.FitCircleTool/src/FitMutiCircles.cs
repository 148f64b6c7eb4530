/*
 * Fits one circle through the edge points found by up to four caliper circle searches and packages
 * it as FitCircleToolResults. Execute first checks a license feature. It then gathers the non-null
 * search results that InputCircleNum allows, feeds every point marked as used into a fresh
 * CogFitCircleTool, and copies the fitted geometry into the result. InputCircleNum is the only
 * setting; changing it raises a Changed event through the base class, and Clone copies it.
 */
using System;

using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Implementation;
using System.Runtime;
using System.Runtime.Serialization;
using Algorithm.License;
using Cognex.VisionPro.Exceptions;
using System.Collections.Generic;

namespace ELLEVEL
{
    /// <summary>
    /// 拟合多个圆的训练参数类
    /// </summary>
    [Serializable()]
    public class FitMutiCircles : CogSerializableChangedEventBase, ICloneable
    {
        #region Constants

        /// <summary>
        /// Change flag passed to OnChanged when InputCircleNum takes a new value.
        /// </summary>
        public const Int64 SfInputCircleNum = 0x0002;//输入拟合圆的个数

        /// <summary>
        /// The bit after SfInputCircleNum; nothing in this class raises it.
        /// </summary>
        protected const Int64 SfNextSf = 0x0004;

        /// <summary>
        /// Decides which of the C and D inputs Execute uses: 2 means A and B only, 3 adds C, and 4
        /// adds C and D. It defaults to 2.
        /// </summary>
        private int _InputCircleNum;


        #endregion
        /// <summary>
        /// Feature number checked with the license service at the start of every Execute call.
        /// </summary>
        int FeatureCode = 581;
        LicenseService LicenseManager = LicenseService.Instance;
        #region Construction

        /// <summary>
        /// 构造默认的训练参数
        /// </summary>
        public FitMutiCircles()
        {
            this._InputCircleNum = 2;
        }

        /// <summary>
        /// 通过已经存在的参数对象构造新的参数
        /// </summary>
        /// <param name="other">已知参数</param>
        public FitMutiCircles(FitMutiCircles other)
        {
            this._InputCircleNum = other._InputCircleNum;
        }

        /// <summary>
        /// 反序列化的构造函数
        /// </summary>
        /// <param name="info">序列化信息</param>
        /// <param name="context">上下文信息</param>
        private FitMutiCircles(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion

        #region Properties
        public int InputCircleNum
        {
            get
            {
                return _InputCircleNum;
            }
            set
            {
                // Setting an equal value is ignored, so no Changed event fires. There is no range
                // check, and any value other than 3 or 4 makes Execute use only A and B.
                if (value != _InputCircleNum)
                {
                    _InputCircleNum = value;
                    OnChanged(SfInputCircleNum);
                }
            }
        }
        #endregion

        #region Public methods
        public object Clone()
        {
            return new FitMutiCircles(this);
        }

        public FitCircleToolResults Execute(ICogImage InputImage, CogFindCircleResults CircleResultsA, CogFindCircleResults CircleResultsB, CogFindCircleResults CircleResultsC, CogFindCircleResults CircleResultsD)
        {
            FitCircleToolResults fitCircleToolResults = new FitCircleToolResults();
            // Any value other than 1 stops here with only a message set, so no fit runs and the
            // geometry fields keep their defaults.
            if (LicenseManager.GetFeatureData(FeatureCode) != 1)
            {
                string message = System.Text.Encoding.UTF8.GetString(new byte[] { 233, 156, 128, 232, 166, 129, 230, 143, 146, 228, 187, 182, 230, 137, 141, 232, 131, 189, 228, 189, 191, 231, 148, 168, 230, 173, 164, 231, 174, 151, 230, 179, 149 });
                fitCircleToolResults.Message = message;
                return fitCircleToolResults;
            }
            try
            {
                // Returns early only when all four inputs are null; whether C and D are used later
                // depends on InputCircleNum.
                if (CircleResultsA == null && CircleResultsB == null && CircleResultsC == null && CircleResultsD == null)
                {
                    fitCircleToolResults.Message = System.Text.Encoding.UTF8.GetString(new byte[] { 230, 178, 161, 230, 156, 137, 232, 190, 147, 229, 133, 165, 227, 128, 130 });
                    return fitCircleToolResults;
                }

                // Results are gathered in A, B, C, D order and nulls are skipped. Example: with
                // InputCircleNum 3, A and C set and B null, the list is [A, C], and D is ignored
                // even when set.
                List<CogFindCircleResults> CircleResults = new List<CogFindCircleResults>();
                if (CircleResultsA!=null)
                    CircleResults.Add(CircleResultsA);
                if (CircleResultsB != null)
                    CircleResults.Add(CircleResultsB);
                switch (InputCircleNum)
                {
                    case 2:
                        break;
                    case 3:
                        if (CircleResultsC != null)
                            CircleResults.Add(CircleResultsC);
                       break;
                    case 4:
                        if (CircleResultsC != null)
                            CircleResults.Add(CircleResultsC);
                        if (CircleResultsD != null)
                            CircleResults.Add(CircleResultsD);
                       break;
                }
                // A new tool is made on each call, so points from earlier calls never carry over.
                CogFitCircleTool cogFitCircleTool = new CogFitCircleTool();
                cogFitCircleTool.InputImage = InputImage;
                for (int i = 0; i < CircleResults.Count; i++)
                {
                    for (int j = 0; j < CircleResults[i].Count; j++)
                    {
                        // Only points the caliper search marked as used go into the fit; points it
                        // rejected are left out.
                        if (CircleResults[i][j].Used)
                           cogFitCircleTool.RunParams.AddPoint(CircleResults[i][j].X, CircleResults[i][j].Y);
                    }
                }
                cogFitCircleTool.Run();
                // A null Result means the fit failed, and the result then carries only the failure
                // message.
                if (cogFitCircleTool.Result != null)
                {
                    fitCircleToolResults.FitCircle = cogFitCircleTool.Result.GetCircle();
                    // Tags the circle with the image's selected space so it is read in the same
                    // coordinate space as the input image.
                    fitCircleToolResults.FitCircle.SelectedSpaceName = InputImage.SelectedSpaceName;
                    fitCircleToolResults.CenterX = cogFitCircleTool.Result.GetCircle().CenterX;
                    fitCircleToolResults.CenterY = cogFitCircleTool.Result.GetCircle().CenterY;
                    fitCircleToolResults.Radius = cogFitCircleTool.Result.GetCircle().Radius;
                    // An empty message marks success for callers.
                    fitCircleToolResults.Message = "";
                }
                else
                {
                    fitCircleToolResults.Message = System.Text.Encoding.UTF8.GetString(new byte[] { 232, 174, 161, 231, 174, 151, 229, 164, 177, 232, 180, 165 });
                }
                return fitCircleToolResults;
            }
            catch (CogException cogException)
            {
                // Cognex exceptions pass through as they are; any other exception is rewrapped
                // below, keeping only its message text.
                throw cogException;
            }
            catch (Exception exception)
            {
                throw new FitCircleToolException(exception.Message);
            }

        }

        #endregion
    }
}
