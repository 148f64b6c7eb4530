/*
 * Picks one of five icon templates for a confirmation dialog; the templates are set as properties
 * from XAML. SelectTemplate accepts either the dialog setting object, using its Icon, or any value
 * whose text names an icon enum member. It then maps the icon through GetTemplate. Every failure
 * path lands on the Info template.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    internal class IconStyleSelector : DataTemplateSelector
    {
        public DataTemplate Error { get; set; }
        public DataTemplate Warning { get; set; }
        public DataTemplate Question { get; set; }
        public DataTemplate Info { get; set; }
        public DataTemplate Success { get; set; }

        /// <summary>
        /// A null item makes ToString throw, and the catch returns Info.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate template;
            try
            {
                AtomSettingDialogConfirm confirmModel = item as AtomSettingDialogConfirm;

                if (confirmModel != null)
                {
                    template = GetTemplate(confirmModel.Icon);
                }
                else
                {
                    AtomDiglogConfirmIcon iconType;
                    // The parse is case-sensitive and also accepts numeric text. "Warning" maps to
                    // Warning and "warning" falls back to Info. A number matching no member still
                    // parses, reaches GetTemplate and gets Info from its final line.
                    if (Enum.TryParse(item.ToString(), out iconType))
                    {
                        template = GetTemplate(iconType);
                    }
                    else
                    {
                        template = Info;
                    }
                }
            }
            catch
            {
                template = Info;
            }
            return template;
        }

        /// <summary>
        /// Compares the icon against each known member in turn, and any other value returns Info. A
        /// template property left unset in XAML yields null here.
        /// </summary>
        public DataTemplate GetTemplate(AtomDiglogConfirmIcon Icon)
        {
            if (Icon == AtomDiglogConfirmIcon.Error)
            {
                return Error;
            }
            else if (Icon == AtomDiglogConfirmIcon.Warning)
            {
                return Warning;
            }
            else if (Icon == AtomDiglogConfirmIcon.Question)
            {
                return Question;
            }
            else if (Icon == AtomDiglogConfirmIcon.Info)
            {
                return Info;
            }
            else if (Icon == AtomDiglogConfirmIcon.Success)
            {
                return Success;
            }
            return Info;
        }

        private bool IsNumericType(Type type)
        {
            if (type == typeof(byte) || type == typeof(sbyte) || type == typeof(short) ||
                type == typeof(ushort) || type == typeof(int) || type == typeof(uint) ||
                type == typeof(long) || type == typeof(ulong) || type == typeof(float) ||
                type == typeof(double) || type == typeof(decimal))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
