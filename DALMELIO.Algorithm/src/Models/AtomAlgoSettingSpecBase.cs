/*
 * Setting base that keeps one AlgoOperatorRunResultConfig per judged output. Each config's
 * measured, upper and lower references are created through CreateRefItem, and they are released
 * through RemoveReference when a config is removed or the list is cleared. Serialization appends
 * an OperatorRunResultConfigs element after the base content. Deserialization clears the current
 * configs and their references before rebuilding them from XML.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models
{
    public abstract class AtomAlgoSettingSpecBase : AtomAlgoSettingBase
    {

        private const string SegOperatorRunResultConfigs = "OperatorRunResultConfigs";
      
        /// <summary>
        /// 各测量值配置
        /// </summary>
        public List<AlgoOperatorRunResultConfig> OperatorRunResuItConfigs { get; set; } = new List<AlgoOperatorRunResultConfig>();

        public AtomAlgoSettingSpecBase(IAtom atom)
            : base(atom)
        {
        }

        public void ClearOperatorRunResuItConfigs()
        {
            foreach (var item in OperatorRunResuItConfigs)
            {
                // References are released before the list is emptied so the setting does not keep
                // references for configs that no longer exist.
                RemoveReference(item.MeasuredValue);
                RemoveReference(item.UpperToleranceValue);
                RemoveReference(item.DownToleranceValue);
            }
            OperatorRunResuItConfigs.Clear();
        }

        public void AddOperatorRunResuItConfig(OperatorRunResultItemInput itemInput,string displayName)
        {
            // Active maps to EnabledForJudgement and Enable maps to IsNumber. For example, an
            // input ("Width", down 1, up 5, active false, enable true) yields a counted but
            // unjudged config with bounds 1..5.
            var itemConfig = new AlgoOperatorRunResultConfig(itemInput.OutputName, displayName, this);
            itemConfig.EnabledForJudgement =itemInput.Active;
            itemConfig.MeasuredValue = CreateRefItem(typeof(double));
            itemConfig.UpperToleranceValue = CreateRefItem(typeof(double));
            itemConfig.UpperToleranceValue.CustomValue= itemInput.UpValue;
            itemConfig.DownToleranceValue = CreateRefItem(typeof(double));
            itemConfig.DownToleranceValue.CustomValue = itemInput.DownValue;
            itemConfig.IsNumber = itemInput.Enable;
            itemConfig.GroupName=itemInput.GroupName;
            OperatorRunResuItConfigs.Add(itemConfig);
        }

        public void RemoveOperatorRunResuItConfig(string outputName)
        {
            // Only the first config with that name is removed, and an unknown name changes
            // nothing.
            var findItem = OperatorRunResuItConfigs.FirstOrDefault(x => x.Name == outputName);
            if (findItem != null)
            {
                OperatorRunResuItConfigs.Remove(findItem);
                RemoveReference(findItem.MeasuredValue);
                RemoveReference(findItem.UpperToleranceValue);
                RemoveReference(findItem.DownToleranceValue);
            }
        }

        protected override XElement DoSerialize()
        {
            var element = base.DoSerialize();
            XElement subEle = new XElement(SegOperatorRunResultConfigs);
            foreach (var item in OperatorRunResuItConfigs)
            {
                subEle.Add(item.Serialize());
            }
            element.Add(subEle);
            return element;
        }

        protected override void DoDeserialize(XElement ele)
        {
            // Clearing before base deserialization releases the old configs' references before any
            // new ones are created.
            ClearOperatorRunResuItConfigs();

            base.DoDeserialize(ele);
            var subEle = ele.Element(SegOperatorRunResultConfigs);

            if (subEle != null)
            {
                foreach (var item in subEle.Elements())
                {
                    // The placeholder names are overwritten by Deserialize, which reads Name and
                    // falls back to it for DisplayName.
                    var config = new AlgoOperatorRunResultConfig("tempOutputName", "tempDisplayName", this);
                    config.Deserialize(item);
                    OperatorRunResuItConfigs.Add(config);
                }
            }
          
        }

    }

}
