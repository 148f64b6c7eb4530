/*
 * Offline response setting: its mode is fixed to Offline, and besides the base ResponseSetting
 * data it keeps a list of response models, each an ID plus a ModelType. Save copies that list from
 * another OfflineSetting. Serialize writes each model as a Model child under a Models element, and
 * Deserialize reads the same layout back, so the attribute names used by both must stay in step.
 */
using System.Collections.Generic;
using System.Xml.Linq;

using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Response;

namespace DALMELIO.Services.Zalnovio.Response
{
    /// <summary>
    /// 脱机响应设置
    /// </summary>
    public class OfflineSetting : ResponseSetting, IOfflineSetting
    {
        #region 序列化相关

        /// <summary>
        /// 脱机响应模型节点
        /// </summary>
        private const string SegModels = "Models";

        /// <summary>
        /// 脱机响应模型Item
        /// </summary>
        private const string SegModel = "Model";
        private const string SegModelResponseType = "ModelResponseType";
        private const string SegModelType = "ModelType";
        private const string SegModelId = "ModelId";

        #endregion 序列化相关

        /// <summary>
        /// 响应模式
        /// </summary>
        public override ResponseMode ResponseMode
        {
            get { return ResponseMode.Offline; }
        }

        /// <summary>
        /// Base fields are copied first. The model list is replaced only when the source is an
        /// OfflineSetting. It is rebuilt from new ResponseModel objects holding just ModelID and
        /// ModelType, so later edits to the source's list do not reach this one.
        /// </summary>
        public override void Save(IResponseSetting setting)
        {
            base.Save(setting);
            OfflineSetting offlineSetting = setting as OfflineSetting;
            if (offlineSetting != null)
            {
                ResponseModels.Clear();
                foreach (var item in offlineSetting.ResponseModels)
                {
                    ResponseModels.Add(new ResponseModel
                    {
                        ModelID = item.ModelID,
                        ModelType = item.ModelType
                    });
                }
            }
        }

        /// <summary>
        /// Requires a Models child, because its Elements are read without a null check. Each child
        /// is appended to the current list. A missing ModelType reads as Teach and a missing
        /// ModelId as null.
        /// </summary>
        public override void Deserialize(XElement ele)
        {
            base.Deserialize(ele);
            var Models = ele.Element(SegModels);
            foreach (XElement subEle in Models.Elements())
            {
                ResponseModel r = new ResponseModel()
                {
                    ModelType = XmlHelper.GetAttributeValue<ModelType>(subEle, SegModelType, ModelType.Teach),
                    ModelID = XmlHelper.GetAttributeValue<string>(subEle, SegModelId, null),
                };
                ResponseModels.Add(r);
            }
        }

        public override XElement Serialize()
        {
            XElement ele = base.Serialize();
            {
                XElement Models = new XElement(SegModels);
                ele.Add(Models);
               
                foreach (var subTool in ResponseModels)
                {
                    XElement eleTool = new XElement(SegModel);
                    Models.Add(eleTool);
                    // SetAttributeValue with a null value writes no attribute, so a model whose
                    // ModelID is null comes back from Deserialize with the default null.
                    eleTool.SetAttributeValue(SegModelId, subTool.ModelID);
                    eleTool.SetAttributeValue(SegModelType, subTool.ModelType);
                }
            }
            return ele;
        }

        /// <summary>
        /// 脱机响应模型
        /// </summary>
        public IList<ResponseModel> ResponseModels { get; private set; } = new List<ResponseModel>();
    }
}
