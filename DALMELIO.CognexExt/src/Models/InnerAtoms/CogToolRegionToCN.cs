/*
 * Two-way map between enum value names used in tool settings and their translated display text,
 * built once in the constructor for a fixed set of values. An entry is kept only when translation
 * changes the text. Convert and ConvertBack fall back to the input's ToString when no entry
 * matches.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.PMAlign;
using Cognex.VisionPro.ToolBlock;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.CognexExt.Models.InnerAtoms;
using Cognex.VisionPro.Comm;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.Implementation.Internal;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;

namespace DALMELIO.CognexExt.Models.InnerAtoms
{
    public class CogToolRegionToCN
    {
        public Dictionary<string, string> enumToTranslate;
        public Dictionary<string, string> translateToEnum;

        /// <summary>
        /// 构造函数，初始化映射关系
        /// </summary>
        public CogToolRegionToCN()
        {
            if (this.enumToTranslate == null && this.translateToEnum == null)
            {
                this.enumToTranslate = new Dictionary<string, string>();
                this.translateToEnum = new Dictionary<string, string>();
                var ss = TrainRegion.CogCircle.ToString();
                // Each value is passed together with "InnerAtom." plus its name, which is the same
                // lookup key DoAdd translates. Names from different enums share one pair of
                // dictionaries.
                DoAdd(TrainRegion.CogCircle.ToString(), "InnerAtom." + ss);
                ss = TrainRegion.CogRectangleAffine.ToString();
                DoAdd(TrainRegion.CogRectangleAffine.ToString(), "InnerAtom." + ss);

                ss = SearchRegion.WholeImage.ToString();
                DoAdd(SearchRegion.WholeImage.ToString(), "InnerAtom." + ss);

                ss = LineMode.First.ToString();
                DoAdd(LineMode.First.ToString(), "InnerAtom." + ss);
                ss = LineMode.Nearest.ToString();
                DoAdd(LineMode.Nearest.ToString(), "InnerAtom." + ss);

                ss = CogCaliperPolarityConstants.DarkToLight.ToString();
                DoAdd(CogCaliperPolarityConstants.DarkToLight.ToString(), "InnerAtom." + ss);
                ss = CogCaliperPolarityConstants.DontCare.ToString();
                DoAdd(CogCaliperPolarityConstants.DontCare.ToString(), "InnerAtom." + ss);
                ss= CogCaliperPolarityConstants.LightToDark.ToString();
                DoAdd(CogCaliperPolarityConstants.LightToDark.ToString(), "InnerAtom." + ss);
            }
        }
        /// <summary>
        /// Stores the pair only when the translation of "InnerAtom." + key differs from value. For
        /// "DontCare", a translation equal to "InnerAtom.DontCare" stores nothing, and Convert then
        /// returns "DontCare" unchanged. A repeated key, or two keys with the same translation,
        /// make Dictionary.Add throw.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "CA1806:Do not ignore method results", Justification = "<挂起>")]
        public void DoAdd(string key,string value)
        {
            string translated = TranslateHelper.Translate(("InnerAtom." + key), true);
            if (translated != value)
            {
                
                this.enumToTranslate.Add(key, translated);
                this.translateToEnum.Add(translated, key);
            }
        }

        /// <summary>
        /// 根据枚举值获取对应的中文翻译
        /// </summary>
        /// <param name="value">枚举值</param>
        /// <returns>中文翻译，如果没有找到对应枚举则返回原值的字符串</returns>
        public string Convert(object value)
        {
            // Looks up value.ToString(), so an enum value and its name give the same result; null
            // returns null.
            string result;
            if (value != null && this.enumToTranslate.TryGetValue(value.ToString(), out result))
            {
                return result;
            }
            return value?.ToString();
        }

        /// <summary>
        /// 根据中文翻译获取对应的枚举值
        /// </summary>
        /// <param name="value">中文翻译</param>
        /// <returns>枚举值，如果没有找到对应翻译则返回原值的字符串</returns>
        public string ConvertBack(object value)
        {
            // Returns the enum name as a string, not an enum value, so callers parse it
            // themselves.
            string result;
            if (value != null && this.translateToEnum.TryGetValue(value.ToString(), out result))
            {
                return result;
            }
            return value?.ToString();
        }

    }
}
