/*
 * Holds what AtomDialogConfirm needs to show its dialog: the title, message and OK and Cancel
 * captions as string reference items, the icon, and the flag that enables the Cancel button. The
 * reference items and the icon are saved as child elements, and the flag as an attribute of the
 * setting element. The Display properties and ButtonType are not written, since AtomDialogConfirm
 * fills them at run time.
 */
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using System.Xml.Linq;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomSettingDialogConfirm:AtomInputSettingBase
    {
        private RefItem<string> _title;
        private RefItem<string> _info;
        /// <summary>
        /// Starts as Info here, but DoDeserialize falls back to Error when an Icon element lacks
        /// its Value attribute.
        /// </summary>
        private AtomDiglogConfirmIcon _icon = AtomDiglogConfirmIcon.Info;
        /// <summary>
        /// Not serialized; AtomDialogConfirm sets it from CancleButtonEnabled before each dialog.
        /// </summary>
        private MessageBoxButtonEnum _buttonType = MessageBoxButtonEnum.OKCancel;
        private const string SegTitle = "Title";
        private const string SegInfo = "Info";
        private const string SegIcon = "Icon";
        private const string SegOKText = "OKText";
        private const string SegCancelText = "CancelText";
        private const string SegButton = "Button";
        private const string SegValue = "Value";

        public AtomSettingDialogConfirm()
        {
            // Title and Info start as empty items, while the captions default to the translated Ok
            // and Cancel texts.
            this._title = CreateRefItem<string>();
            this._info = CreateRefItem<string>();
            this.OKText = CreateRefItem<string>();
            this.OKText.CustomValue = TranslateHelper.Translate("Ok");
            this.CancelText = CreateRefItem<string>();
            this.CancelText.CustomValue = TranslateHelper.Translate("Cancel");
        }

        public RefItem<string> Title
        {
            get { return _title; }
            set { _title = value; }
        }
        public RefItem<string> Info
        {
            get { return _info; }
            set { _info = value; }
        }
        public RefItem<string> OKText { get; set; }
        public RefItem<string> CancelText { get; set; }
        /// <summary>
        /// The four Display strings hold resolved values for the dialog and are refilled by
        /// AtomDialogConfirm on each run.
        /// </summary>
        public string TitleDisplay { get; set; }
        public string InfoDisplay { get; set; }
        public string OkTextDisplay { get; set; }
        public string CancelTextDisplay { get; set; }

        public AtomDiglogConfirmIcon Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        public MessageBoxButtonEnum ButtonType
        {
            get { return _buttonType; }
            set { _buttonType = value; }
        }

        public bool CancleButtonEnabled { get; set; }

        protected override void DoDeserialize(XElement ele)
        {
            // A missing attribute reads as false.
            this.CancleButtonEnabled = XmlHelper.GetAttributeValue(ele, nameof(this.CancleButtonEnabled), false);
            // Elements are matched by name in any order; unknown ones are ignored, and absent ones
            // keep the constructor's items.
            foreach(var element in ele.Elements())
            {
                if (element.Name == SegTitle)
                {
                    // Each item is replaced by a new one built from the RefItem child; the as cast
                    // yields null if the built item is not a RefItem<string>.
                    Title = this.CreateRefItem(element.Element("RefItem")) as RefItem<string>;
                }
                else if (element.Name == SegInfo)
                {
                    Info = this.CreateRefItem(element.Element("RefItem")) as RefItem<string>;
                }
                else if (element.Name == SegIcon)
                {
                    Icon = XmlHelper.GetAttributeValue(element, SegValue, AtomDiglogConfirmIcon.Error);
                }
                else if (element.Name == SegOKText)
                {
                    OKText = this.CreateRefItem(element.Element("RefItem")) as RefItem<string>;
                }
                else if (element.Name == SegCancelText)
                {
                    CancelText = this.CreateRefItem(element.Element("RefItem")) as RefItem<string>;
                }
            }
        }

        protected override XElement DoSerialize()
        {
            XElement setting = new XElement(SegSetting);
            setting.SetAttributeValue(nameof(this.CancleButtonEnabled), CancleButtonEnabled);
            XElement titleElement = new XElement(SegTitle);
            titleElement.Add(Title.Serialize());
            XElement infoElement = new XElement(SegInfo);
            infoElement.Add(Info.Serialize());
            XElement iconElement = new XElement(SegIcon);
            iconElement.SetAttributeValue(SegValue, Icon);
            // Despite its variable name, this element carries the OK caption.
            XElement buttonElement = new XElement(SegOKText);
            buttonElement.Add(OKText.Serialize());
            XElement cancelButtonElement = new XElement(SegCancelText);
            cancelButtonElement.Add(CancelText.Serialize());
            // Written in the order Title, Info, Icon, OKText, CancelText; reading back does not
            // depend on this order.
            setting.Add(titleElement);
            setting.Add(infoElement);
            setting.Add(iconElement);
            setting.Add(buttonElement);
            setting.Add(cancelButtonElement);
            return setting;
        }
    }
}
