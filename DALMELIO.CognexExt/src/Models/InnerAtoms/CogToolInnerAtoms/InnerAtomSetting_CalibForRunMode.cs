/*
 * Holds the calibration atom's editable settings: the input image and the list of calibration file
 * entries. The list is saved as a Setting element that wraps a CalibFileList element with one
 * child per entry. The constructor keeps the owner atom cast to InnerAtom_CalibForRunMode. Loading
 * uses that reference to refresh every entry's existence flag, which deselects entries whose files
 * are missing.
 */
using Cognex.VisionPro;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    public class InnerAtomSetting_CalibForRunMode : InnerAtomInputSettingBase
    {
        /// <summary>
        /// The owner must be an InnerAtom_CalibForRunMode; for any other owner this stays null and
        /// the last call in DoDeserialize throws.
        /// </summary>
        private readonly InnerAtom_CalibForRunMode _calibForRunModeInnerAtom;
        #region Field
        public ICogImage InputImage { get; set; }

        /// <summary>
        /// The first entry with IsSelected set, or null when none is set; if several are flagged,
        /// only the first in list order counts.
        /// </summary>
        public CalibrationItem SelectedCalibFile => CalibFileList.Where(x => x.IsSelected).FirstOrDefault();

        public List<CalibrationItem> CalibFileList { get; set; } = new List<CalibrationItem>();
        #endregion

        /// <summary>
        /// 建構式 需要傳 ownerAtom 進來
        /// </summary>
        /// <param name="innerAtomBase"></param>
        public InnerAtomSetting_CalibForRunMode(InnerAtomBase innerAtomBase) : base(innerAtomBase)
        {
            _calibForRunModeInnerAtom = innerAtomBase as InnerAtom_CalibForRunMode;
        }

        /// <summary>
        /// 用於 Load Editor 時 把 Xml 檔轉為 Setting 物件
        /// <para>如果要做 Setting Model 版本控制，可能要寫在此處</para>
        /// </summary>
        /// <param name="ele"></param>
        protected override void DoDeserialize(XElement ele)
        {
            // Entries are appended to whatever the list already holds, and a missing CalibFileList
            // element makes Element return null so the loop throws.
            foreach (var item in ele.Element("CalibFileList").Elements())
            {
                CalibrationItem CalibItem = new CalibrationItem();

                CalibItem.Deserialize(item);

                CalibFileList.Add(CalibItem);
            }

            // Runs after all entries are loaded, so each one is checked against both calibration
            // folders and deselected if its file exists in neither.
            _calibForRunModeInnerAtom.UpdateAllFileIsExists();
        }

        /// <summary>
        /// 用於 Close Editor 時 把 Setting 物件 轉 Xml 檔
        /// </summary>
        /// <returns></returns>
        protected override XElement DoSerialize()
        {
            XElement ele = new XElement("Setting");

            var calibListEle = new XElement("CalibFileList");

            foreach (var item in CalibFileList)
            {
                calibListEle.Add(item.Serialize());
            }

            ele.Add(calibListEle);

            return ele;
        }
    }
}
