using System;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Windows.Infrastructure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    /// <summary>
    /// CS(CSharu) Script用のVPヘルパー
    /// </summary>
    public static class VPCSHelper
    {
        /// <summary>
        /// VPSのフォルダーを取得
        /// </summary>
        /// <returns></returns>
        public static string GetZALNOVIOFolder()
        {
            // Returns null when there is no service manager or no registered IZalnovioService, so
            // callers must handle a null folder.
            return ServiceManager.Instance?.GetService<IZalnovioService>()?.ZalnovioFolder;
        }

        /// <summary>
        /// VPSのファイルパスを取得
        /// </summary>
        /// <returns></returns>
        public static string GetZALNOVIOFilePath()
        {
            // Null under the same conditions as GetZALNOVIOFolder; only the service's stored path is
            // returned, nothing is built from the folder.
            return ServiceManager.Instance?.GetService<IZalnovioService>()?.ZalnovioFilePath;
        }

        /// <summary>
        /// System.Drawing.BitmapをVP.IBitmapに変換
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static IBitmap ToIBitmap(this System.Drawing.Bitmap bmp)
        {
            return new BitmapContainer(bmp);
        }


        /// <summary>
        /// object型をdouble型に変換
        /// </summary>
        /// <param name="value">変換する値</param>
        /// <param name="defultD">変換エラーの場合、返すデフォルト値、Nullの場合、Exceptionがスローされます</param>
        /// <returns>変換されたdouble型の値</returns>
        public static double ToDouble(this object value, double? defultD = null)
        {
            // Parsing goes through ToString with the current culture, so "1,5" and "1.5" parse
            // differently by locale; a null value throws before any default is considered.
            if (double.TryParse(value.ToString(), out double result))
                return result;
            else
            {
                // A default of 0 is still returned, since only a missing default leads to the
                // exception.
                if (defultD != null)
                    return (double)defultD;
                else
                    throw new Exception(string.Format("VPCSHelper.ToDouble Error : {0} ({1}) Can not convert to double", value, value.GetType()));
            }
        }

        /// <summary>
        /// object型をint型に変換
        /// </summary>
        /// <param name="value">変換する値</param>
        /// <param name="defultI">変換エラーの場合、返すデフォルト値、Nullの場合、Exceptionがスローされます</param>
        /// <returns>変換されたint型の値</returns>
        public static double ToInt(this object value, int? defultI = null)
        {
            // Returns int-parsed text widened to double; "3.0" fails int parsing and falls to the
            // default or the exception.
            if (int.TryParse(value.ToString(), out int result))
                return result;
            else
            {
                if (defultI != null)
                    return (int)defultI;
                else
                    throw new Exception(string.Format("VPCSHelper.ToInt Error : {0} ({1}) Can not convert to int", value, value.GetType()));
            }
        }
    }
}
