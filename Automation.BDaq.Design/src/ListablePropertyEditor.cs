/*
 * Drop-down property-grid editor for components implementing IListableProperty. It asks the
 * component for its supported values and shows them in a borderless ListBox through the Windows
 * Forms editor service, then returns the Value of the chosen item. Picking an item closes the
 * drop-down through the stored service. If nothing is selected when it closes, or the component or
 * service is missing, the incoming value is returned unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Automation.BDaq.Design
{
    internal class ListablePropertyEditor : UITypeEditor
    {
        IWindowsFormsEditorService m_service = null;
        ITypeDescriptorContext m_context = null;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && context.Instance != null && provider != null && (context.Instance is IListableProperty))
            {
                m_service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (m_service != null)
                {
                    using (ListBox valueList = new ListBox())
                    {
                        m_context = context;
                        // The supported values are cast to a ListablePropertyItem array. When it
                        // is null, the list stays empty and no selection handler is attached.
                        ListablePropertyItem[] valueItemList = (ListablePropertyItem[])((IListableProperty)context.Instance).GetSupportedValues(context);

                        valueList.BorderStyle = BorderStyle.None;
                        if (valueItemList != null)
                        {
                            valueList.Items.AddRange(valueItemList);

                            // The current value is preselected before the handler is attached, so
                            // the initial selection does not close the drop-down immediately.
                            valueList.SelectedItem = ListablePropertyItem.FindItem(valueItemList, value);

                            valueList.SelectedValueChanged += new EventHandler(this.PropertyValueList_SelectFinished);
                        }

                        m_service.DropDownControl(valueList);

                        if (valueList.SelectedItem != null)
                        {
                            return ((ListablePropertyItem)valueList.SelectedItem).Value;
                        }
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// When select finished,close the drop down.
        /// </summary>
        private void PropertyValueList_SelectFinished(object sender, EventArgs e)
        {
            if (m_service != null)
            {
                m_service.CloseDropDown();
            }
        }

    }
}
