/*
 * Lets a user pick a device, module index and access mode for a DeviceInformation object while a
 * design-time drop-down is open. Initalize loads the device and mode lists. The SelectedDevice
 * setter then moves the three combo boxes to the object's values and keeps a reference to that
 * same object. Choosing a device refills the module list through
 * cmbDeviceDesc_SelectedIndexChanged. OK writes changed fields back into the held object and sets
 * the flag that SelectChanged reads, while Cancel leaves both untouched; each ends by raising
 * SelectFinished.
 */
namespace Automation.BDaq.Design
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Forms;

    /// <summary>
    /// Hidden from the toolbox and the designer surface; DeviceInformationEditor shows it as
    /// drop-down content.
    /// </summary>
    [DesignTimeVisible(false), ToolboxItem(false)]
    internal class DeviceSelectCtrl : UserControl
    {
        /// <summary>
        /// Selected device.
        /// </summary>
        DeviceInformation m_selectedDevice;
        /// <summary>
        /// User modify device information.
        /// </summary>
        bool m_selectChanged;

        /// <summary>
        /// Available device.
        /// </summary>
        List<DeviceTreeNode> m_availableDevices;
        /// <summary>
        /// Supported mode.
        /// </summary>
        AccessMode[] m_sptedMode;

        /// <summary>
        /// Raised by both OK and Cancel, and the host closes the drop-down on it. Read
        /// SelectChanged to tell the two apart.
        /// </summary>
        public event EventHandler SelectFinished;

        protected virtual void OnSelectFinished(EventArgs e)
        {
            // With no subscribers the event is null, and this check skips the call instead of
            // throwing.
            if (null != SelectFinished)
            {
                SelectFinished(this, e);
            }
        }

        IContainer components;
        Button btnCancel;
        Button btnOK;
        ComboBox cmbDeviceMode;
        Label label3;
        Label label2;
        Label label1;
        ComboBox cmbDeviceDesc;
        ComboBox cmbModuleIndex;
        Label label4;
        Label lblDeviceNumber;

        public DeviceSelectCtrl()
        {
            InitializeComponent();

            // Replaces the designer's placeholder text, which would otherwise show until a device
            // item is selected, since that is the only other place the label is written.
            lblDeviceNumber.Text = "No device";
        }

        /// <summary>
        /// Call this before setting SelectedDevice, because the setter matches against the items
        /// added here. With no devices OK stays disabled, so btnOK_Click never casts an empty
        /// device selection. Always returns true.
        /// </summary>
        public bool Initalize(List<DeviceTreeNode> availableDevices, AccessMode[] sptedMode)
        {
            m_availableDevices = availableDevices;
            m_sptedMode = sptedMode;

            if (m_availableDevices.Count > 0)
            {
                foreach (DeviceTreeNode node in m_availableDevices)
                {
                    this.cmbDeviceDesc.Items.Add(node);
                }
            }
            else
            {
                this.btnOK.Enabled = false;
            }

            foreach (AccessMode mode in m_sptedMode)
            {
                this.cmbDeviceMode.Items.Add(mode);
            }
            return true;
        }

        /// <summary>
        /// Setter: selecting a device item fires cmbDeviceDesc_SelectedIndexChanged, which refills
        /// the module list. Any field with no matching item falls back to the first entry.
        /// </summary>
        public DeviceInformation SelectedDevice
        {
            get
            {
                return m_selectedDevice;
            }
            set
            {
                try
                {
                    // The loop does not stop at a match, so if device numbers repeat, the last
                    // matching item is the one left selected.
                    foreach(DeviceTreeNode item in cmbDeviceDesc.Items){
                        if (item.DeviceNumber == value.DeviceNumber)
                        {
                            this.cmbDeviceDesc.SelectedItem = item;
                            // The label is set here as well as in the device change handler,
                            // because reselecting the item that is already selected raises no
                            // SelectedIndexChanged.
                            this.lblDeviceNumber.Text = value.DeviceNumber.ToString();
                        }
                    }
                    this.cmbDeviceMode.SelectedItem = value.DeviceMode;
                    // The module is selected after the device so that the list refilled by the
                    // device change already holds the module indexes.
                    this.cmbModuleIndex.SelectedItem = value.ModuleIndex;
                    // The device fallback runs before the module fallback so that its change
                    // handler has already filled the module list the module check reads.
                    if (this.cmbDeviceDesc.SelectedIndex == -1 && this.cmbDeviceDesc.Items.Count > 0)
                    {
                        this.cmbDeviceDesc.SelectedIndex = 0;
                    }
                    // There is no item-count guard here, so with no supported modes this throws;
                    // the catch swallows the exception and m_selectedDevice keeps its old value.
                    if (this.cmbDeviceMode.SelectedIndex == -1)
                    {
                        this.cmbDeviceMode.SelectedIndex = 0;
                    }
                    // The count guard covers a device whose module list is empty, for example one
                    // whose ModulesIndex begins with -1.
                    if (this.cmbModuleIndex.SelectedIndex == -1 && this.cmbModuleIndex.Items.Count > 0)
                    {
                        this.cmbModuleIndex.SelectedIndex = 0;
                    }

                    // Assigned last, so an exception above leaves the previous device in place.
                    m_selectedDevice = value;
                }
                catch (System.Exception)
                {
                }
            }
        }

        public bool SelectChanged
        {
            get
            {
                // Only btnOK_Click sets the flag, and nothing in this class clears it.
                return m_selectChanged;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Leaves the held device and the changed flag as they are.
            OnSelectFinished(e);
        }

        /// <summary>
        /// ModulesIndex is read up to its first -1; for example {0, 1, -1, 3} lists modules 0 and 1
        /// only.
        /// </summary>
        private void cmbDeviceDesc_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing first drops the previous device's modules and its module selection before
            // the new list is built.
            this.cmbModuleIndex.Items.Clear();
            foreach (int index in ((DeviceTreeNode)this.cmbDeviceDesc.SelectedItem).ModulesIndex)
            {
                if (index == -1)
                {
                    break;
                }
                this.cmbModuleIndex.Items.Add(index);
            }
            if (cmbModuleIndex.Items.Count > 0)
            {
                // Picks the first module so OK has one; the SelectedDevice setter may afterwards
                // select the device's stored module instead.
                cmbModuleIndex.SelectedIndex = 0;
            }
            lblDeviceNumber.Text = ((DeviceTreeNode)this.cmbDeviceDesc.SelectedItem).DeviceNumber.ToString();
        }

        /// <summary>
        /// Only fields that differ are copied, and each copy sets m_selectChanged. The editor
        /// returns this object only when at least one field changed.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {

            // Devices are compared by Description; DeviceNumber is copied along with it.
            if (m_selectedDevice.Description != ((DeviceTreeNode)this.cmbDeviceDesc.SelectedItem).Description)
            {
                m_selectedDevice.Description = ((DeviceTreeNode)this.cmbDeviceDesc.SelectedItem).Description;
                m_selectedDevice.DeviceNumber = ((DeviceTreeNode)this.cmbDeviceDesc.SelectedItem).DeviceNumber;
                m_selectChanged = true;
            }

            if (m_selectedDevice.DeviceMode != (AccessMode)this.cmbDeviceMode.SelectedItem)
            {
                m_selectedDevice.DeviceMode = (AccessMode)this.cmbDeviceMode.SelectedItem;
                m_selectChanged = true;
            }

            // The null check skips the module when the list is empty, keeping the stored
            // ModuleIndex; otherwise the boxed item is unboxed to int.
            if (this.cmbModuleIndex.SelectedItem != null && m_selectedDevice.ModuleIndex != (int)this.cmbModuleIndex.SelectedItem)
            {
                m_selectedDevice.ModuleIndex = (int)this.cmbModuleIndex.SelectedItem;
                m_selectChanged = true;
            }

            // Raised after the copies, so a handler reading SelectChanged and SelectedDevice sees
            // the final values.
            OnSelectFinished(e);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the child controls and wires the Click and SelectedIndexChanged
        /// handlers; the constructor then overwrites the device number label text set here.
        /// </summary>
        private void InitializeComponent()
        {

            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.cmbDeviceMode = new ComboBox();
            this.label3 = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.cmbDeviceDesc = new ComboBox();
            this.cmbModuleIndex = new ComboBox();
            this.label4 = new Label();
            this.lblDeviceNumber = new Label();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(179, 129);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(63, 26);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.BackColor = System.Drawing.Color.Transparent;
            this.btnOK.Location = new System.Drawing.Point(104, 129);
            this.btnOK.Margin = new System.Windows.Forms.Padding(4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(63, 26);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // cmbDeviceMode
            // 
            this.cmbDeviceMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbDeviceMode.FormattingEnabled = true;
            this.cmbDeviceMode.Location = new System.Drawing.Point(104, 92);
            this.cmbDeviceMode.Margin = new System.Windows.Forms.Padding(4);
            this.cmbDeviceMode.Name = "cmbDeviceMode";
            this.cmbDeviceMode.Size = new System.Drawing.Size(138, 23);
            this.cmbDeviceMode.TabIndex = 9;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(5, 62);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(85, 15);
            this.label3.TabIndex = 6;
            this.label3.Text = "Module Index:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(5, 92);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 15);
            this.label2.TabIndex = 8;
            this.label2.Text = "Access Mode:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 9);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 15);
            this.label1.TabIndex = 7;
            this.label1.Text = "Device:";
            // 
            // cmbDeviceDesc
            // 
            this.cmbDeviceDesc.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbDeviceDesc.FormattingEnabled = true;
            this.cmbDeviceDesc.Location = new System.Drawing.Point(60, 7);
            this.cmbDeviceDesc.Margin = new System.Windows.Forms.Padding(4);
            this.cmbDeviceDesc.Name = "cmbDeviceDesc";
            this.cmbDeviceDesc.Size = new System.Drawing.Size(182, 23);
            this.cmbDeviceDesc.TabIndex = 13;
            this.cmbDeviceDesc.SelectedIndexChanged += new System.EventHandler(this.cmbDeviceDesc_SelectedIndexChanged);
            // 
            // cmbModuleIndex
            // 
            this.cmbModuleIndex.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbModuleIndex.FormattingEnabled = true;
            this.cmbModuleIndex.Location = new System.Drawing.Point(104, 60);
            this.cmbModuleIndex.Margin = new System.Windows.Forms.Padding(4);
            this.cmbModuleIndex.Name = "cmbModuleIndex";
            this.cmbModuleIndex.Size = new System.Drawing.Size(138, 23);
            this.cmbModuleIndex.TabIndex = 13;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(5, 37);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(95, 15);
            this.label4.TabIndex = 8;
            this.label4.Text = "Device Number:";
            // 
            // lblDeviceNumber
            // 
            this.lblDeviceNumber.AutoSize = true;
            this.lblDeviceNumber.Location = new System.Drawing.Point(104, 37);
            this.lblDeviceNumber.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDeviceNumber.Name = "lblDeviceNumber";
            this.lblDeviceNumber.Size = new System.Drawing.Size(41, 15);
            this.lblDeviceNumber.TabIndex = 14;
            this.lblDeviceNumber.Text = "label5";
            // 
            // DeviceSelectCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblDeviceNumber);
            this.Controls.Add(this.cmbModuleIndex);
            this.Controls.Add(this.cmbDeviceDesc);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.cmbDeviceMode);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "DeviceSelectCtrl";
            this.Size = new System.Drawing.Size(249, 160);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
