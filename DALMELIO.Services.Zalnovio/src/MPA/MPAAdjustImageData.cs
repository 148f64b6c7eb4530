/*
 * Holds one set of MPA image-adjustment data (camera, lights, view, data-display options and a
 * recipe item) and converts it to and from XML. MPAAdjustImageData owns the sub-objects and hands
 * each section's XML to them, wrapping each section in a named element. MPADataControl does the
 * same for its items and lists. Each reader unwraps exactly the wrappers its writer adds, so
 * element names must change in both together. Clone relies on this pairing.
 */
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.MPA;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Xml.Linq;

namespace DALMELIO.Services.Zalnovio.MPA
{
    public class MPAAdjustImageData : IMPAAdjustImageData
    {
        public IMPACameraSetting CameraSettings { get; set; } 
        public IList<IMPALightSetting> LightSettings { get; set; }
        public MPAImageViewSetting ImageViewSettings { get; set; }
        public MPADataControl DataControl { get; set; }
        public MPARecipeItem RecipeItem { get; set; }

        public string DisplayName
        {
            get => _displayName;
            set
            {
                _displayName = value;
            }
        }

        public bool HideUnEnabledLightItem
        {
            get => _hideUnEnabledLightItem;
            set
            {
                _hideUnEnabledLightItem = value;
            }
        }

        public const string SegMPAImageData = "MPAImageData";
        private const string SegImageViewSettings = "ImageViewSettings";
        private const string SegCameraSettings = "CameraSettings";
        private const string SegLightSettings = "LightSettings";
        private const string SegLightItem = "LightItem";
        private string _displayName;
        private bool _hideUnEnabledLightItem;

        /// <summary>
        /// Creates every section up front, so Deserialize can fill them in place and Serialize
        /// never meets a null section.
        /// </summary>
        public MPAAdjustImageData()
        {
            CameraSettings = new MPACameraSetting();
            LightSettings = new List<IMPALightSetting>();
            ImageViewSettings = new MPAImageViewSetting();
            DataControl = new MPADataControl();
            RecipeItem = new MPARecipeItem();
        }

        /// <summary>
        /// The source must be an MPAAdjustImageData: for any other implementation the cast yields
        /// null, the first access throws, and the exception is logged and rethrown. CameraSettings,
        /// LightSettings, ImageViewSettings and RecipeItem are assigned from the source, so the
        /// camera object and light list are then shared with it. DataControl is copied into this
        /// instance's own object. DisplayName and HideUnEnabledLightItem are left unchanged.
        /// </summary>
        public void CopyForm(IMPAAdjustImageData imageData)
        {
            try
            {
                var mpaData = imageData as MPAAdjustImageData;
                CameraSettings = mpaData.CameraSettings;
                LightSettings = mpaData.LightSettings;
                ImageViewSettings = mpaData.ImageViewSettings;
                DataControl.CopyFrom(mpaData.DataControl);
                RecipeItem = mpaData.RecipeItem;
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.MPA, "CopeForm", "0x00A00009", ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Fills this instance from an MPAImageData element as Serialize writes it. Every section
        /// is optional: a missing section leaves the current object untouched, and so does a
        /// missing wrapper or one without children. DisplayName is not read, matching Serialize.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            _hideUnEnabledLightItem = ele.GetAttributeValue<bool>("HideUnEnabledLightItem");
            
            //视图配置相关
            #region
            var viewSettingEle = ele.Element(SegImageViewSettings);
            if (viewSettingEle != null && viewSettingEle.HasElements)
            {
                ImageViewSettings.Deserialize(viewSettingEle);
            }
            #endregion

            //相机配置相关
            #region
            var cameraEle = ele.Element(SegCameraSettings);
            // The whole wrapper is passed on; MPACameraSetting.Deserialize then reads the inner
            // CameraSettings element it wrote itself.
            if (cameraEle != null && cameraEle.HasElements)
            {
                CameraSettings.Deserialize(cameraEle);
            }
            #endregion

            //光源配置相关
            #region
            var lightSettingsEle = ele.Element(SegLightSettings);
            // Each child becomes a new MPALightSetting appended to LightSettings without clearing
            // it first. Reading into an instance that already has lights therefore keeps the old
            // ones, while Clone's fresh instance ends with exactly the serialized lights.
            if (lightSettingsEle != null && lightSettingsEle.HasElements)
            {
                foreach(var itemEle in lightSettingsEle.Elements())
                {
                    MPALightSetting lightSetting = new MPALightSetting();
                    lightSetting.Deserialize(itemEle);
                    LightSettings.Add(lightSetting);
                }
            }
            #endregion

            //数据选项
            #region
            var dataControlEle = ele.Element("DataControl");
            // As with the camera, MPADataControl.Deserialize steps into the inner DataControl
            // element inside this wrapper.
            if (dataControlEle != null && dataControlEle.HasElements)
            {
                DataControl.Deserialize(dataControlEle);
            }
            #endregion

            //计算配置
            #region
            var calcEle = ele.Element("MPARecipeItem");
            // Serialize does not wrap the recipe item, so this looks for its own element directly
            // and needs only that it exists. The round trip depends on RecipeItem.Serialize
            // producing an element named MPARecipeItem.
            if (calcEle != null)
            {
                RecipeItem.Deserialize(calcEle);
            }
            #endregion
        }

       

        /// <summary>
        /// Children are written in a different order than Deserialize reads them, which is harmless
        /// because each is found by name. The light flag is an attribute, and DisplayName is not
        /// written.
        /// </summary>
        public XElement Serialize()
        {
            var ele = new XElement(SegMPAImageData);
            ele.SetAttributeValue("HideUnEnabledLightItem", HideUnEnabledLightItem);

            //相机设置
            ele.Add(new XElement(SegCameraSettings, CameraSettings.Serialize()));

            //视图配置
            ele.Add(new XElement(SegImageViewSettings, ImageViewSettings.Serialize()));

            //数据选项
            ele.Add(new XElement("DataControl", DataControl.Serialize()));

            //光源设置
            var lightSetingEle = new XElement(SegLightSettings);
            ele.Add(lightSetingEle);
            foreach (var item in LightSettings)
            {
                lightSetingEle.Add(item.Serialize());
            }

            //计算设置
            ele.Add( RecipeItem.Serialize());
            return ele;
        }

        /// <summary>
        /// Builds a one-line summary; for example, exposure 1000 and gain 1.5 appear as 1000.00 and
        /// 1.50. When CameraSettings is null the values come out blank instead of throwing.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}: {1}, {2}: {3:F2}, {4}: {5:F2}",
                TranslateHelper.Translate("CameraID"), CameraSettings?.DisplayName,
                TranslateHelper.Translate("Exposure"), CameraSettings?.Exposure ,
                TranslateHelper.Translate("Gain"), CameraSettings?.Gain);
        }


        /// <summary>
        /// Deep-copies through XML: the new instance builds its own sub-objects and fills them from
        /// the written state. DisplayName is not in the XML, so the copy's name stays null until
        /// set.
        /// </summary>
        public IMPAAdjustImageData Clone()
        {
            var newData = new MPAAdjustImageData();
            newData.Deserialize(Serialize());
            return newData;
        }

    }

    /// <summary>
    /// Holds six single data items (camera name, image size, image depth, exposure, gain, gamma)
    /// and four item lists (gray, definition, lights, similarity). XML covers only four of the
    /// single items; image size and image depth keep what the constructor or CopyFrom gave them.
    /// </summary>
    public class MPADataControl:ISerialize
    {
        private MPADataControlItem _cameraName;
        private MPADataControlItem _imageSize;
        private MPADataControlItem _imageDepth;
        private MPADataControlItem _exposure;
        private MPADataControlItem _gain;
        private MPADataControlItem _gamma;
        private IList<MPADataControlItem> _grayList;
        private IList<MPADataControlItem> _definitionList;
        private IList<MPADataControlItem> _lightList;
        private IList<MPADataControlItem> _similarityList;
        private const string SegDataControl = "DataControl";
        private const string SegGray = "Gray";
        private const string SegDefinition = "Definition";
        private const string SegLights = "Lights";
        private const string SegSimilarity = "Similarity";

        public MPADataControl()
        {
            _cameraName = new MPADataControlItem()
            {
                DisplayName = TranslateHelper.Translate("MPA.CameraName")
            };
            _imageSize = new MPADataControlItem()
            {
                DisplayName = TranslateHelper.Translate("Camera.Resolution")
            };
            _imageDepth = new MPADataControlItem()
            {
                DisplayName = TranslateHelper.Translate("MPA.ImageDepth")
            };
            _exposure = new MPADataControlItem()
            {
                DisplayName = TranslateHelper.Translate("Exposure")
            };
            _gain = new MPADataControlItem()
            {
                DisplayName = TranslateHelper.Translate("Gain")
            };
            _gamma = new MPADataControlItem()
            {
                DisplayName = TranslateHelper.Translate("Camera.Gamma")
            };
            _grayList = new List<MPADataControlItem>();
            _definitionList = new List<MPADataControlItem>();
            _similarityList = new List<MPADataControlItem>(); 
            _lightList = new List<MPADataControlItem>();
        }

        /// <summary>
        /// Copies at mixed depth. Image size, image depth and the light list are copied into this
        /// object's own items. Camera name, exposure, gain and gamma are assigned from the source,
        /// as are the gray, definition and similarity lists, so those three lists are shared
        /// afterwards and adding to one adds to both.
        /// </summary>
        public void CopyFrom(MPADataControl data)
        {
            this._cameraName = data.CameraName;
            this._imageSize.CopyFrom(data.ImageSize);
            this._imageDepth.CopyFrom(data.ImageDepth);
            this._exposure = data.Exposure;
            this._gain = data.Gain;
            this._gamma = data.Gamma;
            this._grayList = data.GrayList;
            this._definitionList = data.DefinitionList;
            this._similarityList = data.SimilarityList;
            // Rebuilding the light list with fresh copies keeps later edits to either light list
            // separate.
            _lightList.Clear();
            foreach (var item in data.LightList)
            {
                MPADataControlItem dataControlItem = new MPADataControlItem();
                dataControlItem.CopyFrom(item);
                this._lightList.Add(dataControlItem);
            }
        }

        public MPADataControlItem CameraName
        {
            get => _cameraName;
            set
            {
                _cameraName = value;
            }
        }

        public MPADataControlItem ImageSize
        {
            get => _imageSize;
            set
            {
                _imageSize = value;
            }
        }

        public MPADataControlItem ImageDepth
        {
            get => _imageDepth;
            set
            {
                _imageDepth = value;
            }
        }

        public MPADataControlItem Exposure
        {
            get => _exposure;
            set
            {
                _exposure = value;
            }
        }

        public MPADataControlItem Gain
        {
            get => _gain;
            set
            {
                _gain = value;
            }
        }

        public MPADataControlItem Gamma
        {
            get => _gamma;
            set
            {
                _gamma = value;
            }
        }

        public IList<MPADataControlItem> LightList
        {
            get => _lightList;
            set
            {
                _lightList = value;
            }
        }

        public IList<MPADataControlItem> GrayList
        {
            get => _grayList;
            set
            {
                _grayList = value;
            }
        }

        public IList<MPADataControlItem> DefinitionList
        {
            get => _definitionList;
            set
            {
                _definitionList = value;
            }
        }

        public IList<MPADataControlItem> SimilarityList
        {
            get => _similarityList;
            set
            {
                _similarityList = value;
            }
        }

        /// <summary>
        /// Steps into the DataControl child of the wrapper and returns unchanged if there is none.
        /// The four single items are replaced, while the four lists are appended to without
        /// clearing, so reading twice doubles their contents.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            ele = ele.Element(SegDataControl);

            if (ele == null)
            {
                return;
            }

            _cameraName = CreateDataControlItem(ele, "CameraName", TranslateHelper.Translate("MPA.CameraName"));
            _exposure = CreateDataControlItem(ele, "Exposure", TranslateHelper.Translate("Exposure"));
            _gain = CreateDataControlItem(ele, "Gain", TranslateHelper.Translate("Gain"));
            _gamma = CreateDataControlItem(ele, "Gamma", TranslateHelper.Translate("Gamma"));
            var grayEle = ele.Element(SegGray);
            if (grayEle != null)
            {
                foreach (var itemEle in grayEle.Elements())
                {
                    MPADataControlItem mpaDataControlItem = new MPADataControlItem();
                    mpaDataControlItem.Deserialize(itemEle);
                    _grayList.Add(mpaDataControlItem);

                }
            }

            var definitionEle = ele.Element(SegDefinition);
            if (definitionEle != null)
            {
                foreach (var itemEle in definitionEle.Elements())
                {
                    MPADataControlItem mpaDataControlItem = new MPADataControlItem();
                    mpaDataControlItem.Deserialize(itemEle);
                    _definitionList.Add(mpaDataControlItem);

                }
            }

            var lightsEle = ele.Element(SegLights);
            if (lightsEle != null)
            {
                foreach (var itemEle in lightsEle.Elements())
                {
                    MPADataControlItem mpaDataControlItem = new MPADataControlItem();
                    mpaDataControlItem.Deserialize(itemEle);
                    _lightList.Add(mpaDataControlItem);

                }
            }

            var similarityEle = ele.Element(SegSimilarity);
            if (similarityEle != null)
            {
                foreach (var itemEle in similarityEle.Elements())
                {
                    MPADataControlItem mpaDataControlItem = new MPADataControlItem();
                    mpaDataControlItem.Deserialize(itemEle);
                    _similarityList.Add(mpaDataControlItem);

                }
            }
            
        }


        /// <summary>
        /// Wraps each single item in a node named after it, which is what CreateDataControlItem
        /// reads back. The four list nodes are written even when empty.
        /// </summary>
        public XElement Serialize()
        {
            var ele = new XElement(SegDataControl);
          
            ele.Add(new XElement("CameraName", _cameraName.Serialize()));
            ele.Add(new XElement("Exposure", _exposure.Serialize()));
            ele.Add(new XElement("Gain", _gain.Serialize()));
            ele.Add(new XElement("Gamma", _gamma.Serialize()));
            var grayEle = new XElement(SegGray);
            ele.Add(grayEle);
            foreach (var item in _grayList)
            {
                grayEle.Add(item.Serialize());
            }

            var definitionEle = new XElement(SegDefinition);
            ele.Add(definitionEle);
            foreach (var item in _definitionList)
            {
                definitionEle.Add(item.Serialize());
            }

            var lightEle = new XElement(SegLights);
            ele.Add(lightEle);
            foreach (var item in _lightList)
            {
                lightEle.Add(item.Serialize());
            }

            var similarityEle = new XElement(SegSimilarity);
            ele.Add(similarityEle);
            foreach (var item in _similarityList)
            {
                similarityEle.Add(item.Serialize());
            }
            return ele;
        }

        /// <summary>
        /// Returns a new item carrying displayName. When the named node exists, the item is filled
        /// from that node's Item child; a missing Gamma node, for example, yields an item with only
        /// its display name set.
        /// </summary>
        private MPADataControlItem CreateDataControlItem(XElement dataEle, string nodeName, string displayName)
        {
            MPADataControlItem mpaDataControlItem = new MPADataControlItem();
            mpaDataControlItem.DisplayName = displayName;
            var temp = dataEle.Element(nodeName);
            if (temp != null)
            {
                mpaDataControlItem.Deserialize(temp.Element("Item"));
            }
            return mpaDataControlItem;
        }
    }






}
