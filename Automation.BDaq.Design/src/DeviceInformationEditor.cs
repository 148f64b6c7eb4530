/*
 * Drop-down property-grid editor for picking a device on a DaqCtrlBase component. EditValue fills
 * a DeviceSelectCtrl with the component's supported devices and modes, preselects the current
 * value and shows the control through the Windows Forms editor service. It returns the control's
 * device only if the control reports a change. The control's SelectFinished event closes the
 * drop-down through the service kept in a field.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Automation.BDaq.Design
{
    internal class DeviceInformationEditor : UITypeEditor
    {
        IWindowsFormsEditorService m_service;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && context.Instance != null && provider != null)
            {
                // Kept in a field so the SelectFinished handler can close the drop-down while
                // DropDownControl is still blocking.
                m_service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (m_service != null)
                {
                    using (DeviceSelectCtrl devSelectCtl = new DeviceSelectCtrl())
                    {
                        try
                        {
                            DaqCtrlBase component = (DaqCtrlBase)context.Instance;
                            devSelectCtl.Initalize(component.SupportedDevices, component.SupportedModes);
                            devSelectCtl.SelectedDevice = (DeviceInformation)value;
                            devSelectCtl.SelectFinished += new EventHandler(this.devSelectCtl_SelectFinished);

                            // DropDownControl blocks until the drop-down closes, so SelectChanged
                            // and SelectedDevice are read only after the user is done.
                            m_service.DropDownControl(devSelectCtl);

                            return devSelectCtl.SelectChanged ? devSelectCtl.SelectedDevice : value;

                        }
                        catch (Exception e)
                        {
                            // A failure while setting up or showing the selector is only traced;
                            // control falls through and the original value is returned unchanged.
                            Trace.WriteLine("Exception when show device selection control------>");
                            Trace.WriteLine(e.ToString());
                            Trace.WriteLine("<-----------------------------------------------");
                        }
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// When select finished,close the drop down.
        /// </summary>
        private void devSelectCtl_SelectFinished(object sender, EventArgs e)
        {
            if (m_service != null)
            {
                m_service.CloseDropDown();
            }
        }
    }
}
