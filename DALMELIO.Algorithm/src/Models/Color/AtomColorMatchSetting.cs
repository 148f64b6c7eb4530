/*
 * Holds the colour-match settings: the colour mode, six channel weights (R, G, B, H, S, I, each
 * defaulting to 1) and the list of named colour regions. It persists them as XML attributes plus
 * one Parameters child element. Region adds and removes go through this class, which keeps its
 * list, a region-name-to-display-name cache and the owning atom's tool in step, and raises
 * RegionParameterItemsChanged with removed and added lists. Deserializing rebuilds the list and
 * cache, then calls the atom's Load so the tool matches the loaded regions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.Color.ColorMatch;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.Color
{
    /// <summary>
    /// 颜色匹配设置
    /// </summary>
    public class AtomColorMatchSetting : AtomColorSettingBase
    {

        private const string SegParameters = nameof(Parameters);

        /// <summary>
        /// Segcolor模式
        /// </summary>
        private const string SegColorMode = nameof(ColorMode);

        /// <summary>
        /// 分割h
        /// </summary>
        private const string SegH = nameof(H);

        /// <summary>
        /// 分割s
        /// </summary>
        private const string SegS = nameof(S);

        /// <summary>
        /// 分割I
        /// </summary>
        private const string SegI = nameof(I);

        /// <summary>
        /// SegR
        /// </summary>
        private const string SegR = nameof(R);

        /// <summary>
        /// SegG
        /// </summary>
        private const string SegG = nameof(G);

        /// <summary>
        /// 分割
        /// </summary>
        private const string SegB = nameof(B);

        #region 属性
        /// <summary>
        /// 获取或设置参数
        /// </summary>
        public List<AtomColorMatchParameter> Parameters { get; private set; } = new List<AtomColorMatchParameter>();

        /// <summary>
        /// 获取或设置颜色模式
        /// </summary>
        public ColorMode ColorMode { get; set; } = ColorMode.RGB;

        /// <summary>
        /// 获取或设置r
        /// </summary>
        public double R { get; set; } = 1;

        /// <summary>
        /// 获取或设置g
        /// </summary>
        public double G { get; set; } = 1;

        /// <summary>
        /// 获取或设置b
        /// </summary>
        public double B { get; set; } = 1;

        /// <summary>
        /// 获取或设置h
        /// </summary>
        public double H { get; set; } = 1;

        /// <summary>
        /// 获取或设置s
        /// </summary>
        public double S { get; set; } = 1;

        /// <summary>
        /// 获取或设置i
        /// </summary>
        public double I { get; set; } = 1;
        /// <summary>
        /// 显示名称缓存
        /// </summary>
        private Dictionary<string, string> _displayNameCache = new Dictionary<string, string>();

        /// <summary>
        /// 获取atom
        /// </summary>
        public new AtomColorMatch Atom => base.Atom as AtomColorMatch;
        #endregion

        #region ctor
        /// <summary>
        /// 颜色匹配设置
        /// </summary>
        /// <param name="atom">原子</param>
        public AtomColorMatchSetting(IAtom atom) : base(atom)
        {
        }
        #endregion

        #region 事件
        /// <summary>
        /// 区域已设置
        /// </summary> 
        public event CollectionChangedEventHandler<AtomColorMatchParameter> RegionParameterItemsChanged;
        #endregion

        #region method
        /// <summary>
        /// 执行序列化
        /// </summary>
        /// <returns>XElement</returns>
        protected override XElement DoSerialize()
        {
            // Weights and mode are stored as attributes; each region is serialized in list order
            // as a child of one Parameters element, which DoDeserialize reads back in the same
            // order.
            XElement element = base.DoSerialize();
            element.SetAttributeValue(SegColorMode, ColorMode);
            element.SetAttributeValue(SegH, H);
            element.SetAttributeValue(SegS, S);
            element.SetAttributeValue(SegI, I);
            element.SetAttributeValue(SegR, R);
            element.SetAttributeValue(SegG, G);
            element.SetAttributeValue(SegB, B);
            XElement para = new XElement(SegParameters);
            for (int i = 0; i < Parameters.Count; i++)
            {
                para.Add(Parameters[i].Serialize());
            }
            element.Add(para);
            return element;
        }

        /// <summary>
        /// 执行反序列化
        /// </summary>
        /// <param name="ele">ele</param>
        protected override void DoDeserialize(XElement ele)
        {
            // The cache is emptied first so that names from a previously loaded configuration
            // cannot survive the reload.
            _displayNameCache.Clear();
            base.DoDeserialize(ele);
            // Missing weight attributes fall back to the property default of 1, so an old file
            // without weights loads with all weights at one.
            ColorMode = ele.GetAttributeValue<ColorMode>(SegColorMode, default(ColorMode));
            H = ele.GetAttributeValue(SegH, 1.0);
            S = ele.GetAttributeValue(SegS, 1.0);
            I = ele.GetAttributeValue(SegI, 1.0);
            R = ele.GetAttributeValue(SegR, 1.0);
            G = ele.GetAttributeValue(SegG, 1.0);
            B = ele.GetAttributeValue(SegB, 1.0);
            var para = ele.Element(SegParameters);
            // The list is cleared only when Parameters has child elements; if the element is
            // absent or empty, the regions already in memory are kept.
            if (para != null && para.HasElements)
            {
                Parameters.Clear();
                foreach (var item in para.Elements())
                {
                    var param = new AtomColorMatchParameter(item, Atom);
                    this.Parameters.Add(param);

                    // Each region's display name is cached under its region name; a repeated name
                    // overwrites the earlier entry instead of throwing.
                    if (_displayNameCache.ContainsKey(param.RegionParameter.Name))
                        _displayNameCache[param.RegionParameter.Name] = param.RegionParameter.DisplayName;
                    else
                        _displayNameCache.Add(param.RegionParameter.Name, param.RegionParameter.DisplayName);
                }
            }
            // Runs after all regions are loaded, so the tool is rebuilt from the complete list.
            Atom.Load();
        }

        /// <summary>
        /// 添加区域参数
        /// </summary>
        public void AddRegionParameter()
        {
            // Adding needs a referenced input image; without one the error is logged and nothing
            // changes.
            if (GetReferencedData<IVPImage>(this.InputImage) == null)
            {
                RunningLog.WriteError(VPModule.Algorithm, Atom.Name, Atom.DisplayName, "0x0045000C", string.Empty);
                return;
            }
            AtomColorMatchParameter param = new AtomColorMatchParameter(GetRegionParameterName(), Atom);
            this.Parameters.Add(param);
            if (_displayNameCache.ContainsKey(param.RegionParameter.Name))
                _displayNameCache[param.RegionParameter.Name] = param.RegionParameter.DisplayName;
            else
                _displayNameCache.Add(param.RegionParameter.Name, param.RegionParameter.DisplayName);
            Atom.AddRegionParameter(param.RegionParameter.Name, param.RegionParameter);
            // The event's first list holds removed items and the second holds added ones, matching
            // the call in RemoveRegionParameter.
            RegionParameterItemsChanged?.Invoke(this, new CollectionChangedArgs<AtomColorMatchParameter>(new List<AtomColorMatchParameter>(), new List<AtomColorMatchParameter> { param }));
        }

        /// <summary>
        /// 移除区域参数
        /// </summary> 
        /// <param name="regionName">区域名称</param>
        public void RemoveRegionParameter(string regionName)
        {
            var param = this.Parameters.FirstOrDefault(p => p.RegionParameter.Name == regionName);
            // The settings list, the cache and the event change only if the atom reports that the
            // tool removal succeeded, so a failed tool removal leaves the region listed here.
            if (param != null && Atom.RemoveRegionParameter(param.RegionParameter.Name))
            {
                this.Parameters.Remove(param);
                if (_displayNameCache.ContainsKey(param.RegionParameter.Name))
                    _displayNameCache.Remove(param.RegionParameter.Name);
                RegionParameterItemsChanged?.Invoke(this, new CollectionChangedArgs<AtomColorMatchParameter>(new List<AtomColorMatchParameter> { param }, new List<AtomColorMatchParameter>()));
            }
        }
        /// <summary>
        /// 获取区域参数名称
        /// </summary> 
        /// <returns>string</returns>
        public string GetRegionParameterName()
        {
            // Tries Color_1, Color_2 and so on, and returns the first name no region uses. With
            // Color_1 and Color_2 taken it returns Color_3; after Color_1 is removed it returns
            // Color_1 again.
            int colorNumber = 1;
            string newName = string.Empty;
            do
            {
                newName = $"Color_{colorNumber}";
                colorNumber++;
            } while (this.Parameters.Any(p => p.RegionParameter.Name == newName));
            return newName;
        }

        /// <summary>
        /// 更新显示名称
        /// </summary>
        /// <param name="regionName">区域名称</param>
        /// <param name="newDisplayName">新显示名称</param>
        public void UpdateRegionDisplayName(string regionName, string newDisplayName)
        {
            // Only the cache changes and the region's own DisplayName stays as it was, but
            // GetRegionParamDisplayName reads the cache first, so the new name wins.
            if (_displayNameCache.ContainsKey(regionName))
            {
                _displayNameCache[regionName] = newDisplayName;
                return;
            }
            _displayNameCache.Add(regionName, newDisplayName);
        }


        /// <summary>
        /// 获取区域参数显示名称
        /// </summary> 
        /// <param name="regionName">区域名称</param>
        /// <returns>string</returns>
        public string GetRegionParamDisplayName(string regionName)
        {
            // Lookup order is the cache, then the region's DisplayName, then the name itself, so
            // an unknown name is returned unchanged.
            if (_displayNameCache.ContainsKey(regionName))
                return _displayNameCache[regionName];
            var paras = this.Parameters.FirstOrDefault(p => p.RegionParameter.Name == regionName);
            if (paras != null)
                return paras.RegionParameter.DisplayName;
            return regionName;
        }
        #endregion
    }
}
