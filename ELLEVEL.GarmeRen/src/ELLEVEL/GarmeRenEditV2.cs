/*
 * A WinForms editor control derived from CogToolBlockEditV2 that exposes its subject as a
 * GarmeRen. It hides the base toolbar's open, save and save-as buttons and adds two of its own,
 * named "tbbOpen" and "tbbSaveAs". The overridden click handler catches those names to load and
 * save .evrinex files through CogSerializerHelper. The "PdoCHZslc" button either offers a menu for
 * creating a script or edits the existing one, and every other button goes to the base handler.
 * The subject hooks call the base first and then run update methods that only call AssertSafe.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Cognex.VisionPro;
using Cognex.VisionPro.Implementation.Internal;

using Cognex.VisionPro.ToolBlock;
using Cognex.VisionPro.ToolGroup;
using Cognex.VisionPro.ToolGroup.Controls;

namespace ELLEVEL
{
    [ToolboxItem(true)]
    public class GarmeRenEditV2 : CogToolBlockEditV2
    {
        public GarmeRenEditV2()
        {
            InitializeComponent();
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new GarmeRen Subject
        {
            // The "as" cast returns null when the current subject is not a GarmeRen.
            get { return GetSubject() as GarmeRen; }
            set { SetSubject(value); }
        }

        protected override void tbrButtons_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // Dispatch uses the button's Name, not the instance, so the added buttons named
            // "tbbOpen" and "tbbSaveAs" reach these cases.
            string buttonMark = e.Button.Name;
            switch (buttonMark)
            {
                case "tbbOpen":
                    {
                        OpenFileDialog ofd = new OpenFileDialog();
                        ofd.Multiselect = false;
                        ofd.Title = "Open ELLEVEL Tool Block File";
                        ofd.Filter = "Tool File EVRINEX (*.evrinex)|*.evrinex";
                        // If loading fails or the file holds something other than a GarmeRen,
                        // Subject is set to null.
                        if (ofd.ShowDialog() == DialogResult.OK)
                            Subject = (CogSerializerHelper.LoadObjectFromFile(ofd.FileName) as GarmeRen);
                    }
                    break;
                case "tbbSaveAs":
                    {
                        var sfd = new SaveFileDialog();
                        sfd.Title = "Save ELLEVEL Tool Block File";
                        sfd.Filter = "ELLEVEL Tool Block Files (*.evrinex)|*.evrinex";
                        sfd.DefaultExt = "evrinex";
                        DialogResult result = sfd.ShowDialog();
                        if (result == DialogResult.OK)
                        {
                            // SaveObjectToFile runs with saveAll left false, so only the Minimum
                            // serialization options are written.
                            if (sfd.FileName.Length > 0)
                                CogSerializerHelper.SaveObjectToFile(Subject, sfd.FileName);
                        }             
                    }
                    break;
                case "PdoCHZslc":
                    {
                        // With no script yet, a menu offers four choices; without a script, the
                        // existing one is opened for editing.
                        if (Subject.Script == null)
                        {
                            // create menu
                            MenuItem menuAdvancedVB = new MenuItem("VB");
                            MenuItem menuAdvancedCSharp = new MenuItem("C#");
                            MenuItem menuSimpleVB = new MenuItem("VB");
                            MenuItem menuSimpleCSharp = new MenuItem("C#");
                            // The menu order is advanced VB, simple VB, advanced C#, simple C#, so
                            // the entries read VB, VB, C#, C#, and the first of each pair creates
                            // an advanced script.
                            MenuItem[] MenuItemList = new MenuItem[] { menuAdvancedVB, menuSimpleVB, menuAdvancedCSharp, menuSimpleCSharp };
                            ContextMenu simpleMenu = new ContextMenu(MenuItemList);

                            // wire menu item event handlers
                            menuSimpleVB.Click += new System.EventHandler(menuSimpleVB_Click);
                            menuSimpleCSharp.Click += new System.EventHandler(menuSimpleCSharp_Click);
                            menuAdvancedVB.Click += new System.EventHandler(menuAdvancedVB_Click);
                            menuAdvancedCSharp.Click += new System.EventHandler(menuAdvancedCSharp_Click);

                            // show menu
                            simpleMenu.Show(e.Button.Parent, new System.Drawing.Point(e.Button.Rectangle.Left, e.Button.Rectangle.Bottom));
                        }
                        else
                        {
                            Subject.EditExistingScript();
                        }
                    }
                    break;
                default:
                    base.tbrButtons_ButtonClick(sender, e);
                    break;
            }
        }

        /// <summary>
        /// Each menu handler creates the script and then opens it for editing; any exception is
        /// shown in a message box instead of propagating out of the click event.
        /// </summary>
        private void menuSimpleVB_Click(System.Object objectInfo, System.EventArgs eventInfo)
        {
            try
            {
                Subject.CreateNewScript(CogScriptLanguageConstants.VB);
                Subject.EditExistingScript();
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Exception: " + ex.Message);
            }
        }

        private void menuAdvancedVB_Click(System.Object objectInfo, System.EventArgs eventInfo)
        {
            try
            {
                // The advanced handlers pass CogToolBlockScriptTypeConstants.Advanced, while the
                // simple ones use the overload without a script type.
                Subject.CreateNewScript(CogScriptLanguageConstants.VB, CogToolBlockScriptTypeConstants.Advanced);
                Subject.EditExistingScript();
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Exception: " + ex.Message);
            }
        }

        private void menuSimpleCSharp_Click(System.Object objectInfo, System.EventArgs eventInfo)
        {
            try
            {
                Subject.CreateNewScript(CogScriptLanguageConstants.CSharp);
                Subject.EditExistingScript();
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Exception: " + ex.Message);
            }
        }

        private void menuAdvancedCSharp_Click(System.Object objectInfo, System.EventArgs eventInfo)
        {
            try
            {
                Subject.CreateNewScript(CogScriptLanguageConstants.CSharp, CogToolBlockScriptTypeConstants.Advanced);
                Subject.EditExistingScript();
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Exception: " + ex.Message);
            }
        }

        /// <summary> 
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null and only the base
            // disposal runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 元件設計工具產生的程式碼

        /// <summary> 
        /// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GarmeRenEditV2));
            toolBlockEdit = new CogToolBlockEditV2();
            toolbarButton = new System.Windows.Forms.Button();
            settingsButton = new System.Windows.Forms.Button();
            tbbOpenToolBlock = new System.Windows.Forms.ToolBarButton();
            tbbSaveToolBlock = new System.Windows.Forms.ToolBarButton();
            tbrButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)sbpIcon).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sbpStatusCode).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sbpStatusMessage).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sbpProcessingTime).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sbpTotalTime).BeginInit();
            tabControl.SuspendLayout();
            tpgSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)mainSplitContainer).BeginInit();
            mainSplitContainer.Panel1.SuspendLayout();
            mainSplitContainer.Panel2.SuspendLayout();
            mainSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)toolBlockEdit).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            SuspendLayout();
            // 
            // sbrStatus
            // 
            sbrStatus.Location = new System.Drawing.Point(0, 480);
            sbrStatus.Size = new System.Drawing.Size(690, 17);
            // 
            // tbrButtons
            //
            tbrButtons.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[]{
                                        tbbOpenToolBlock,
                                        tbbSaveToolBlock});
            tbrButtons.Controls.Add(toolbarButton);
            tbrButtons.Size = new System.Drawing.Size(690, 28);
            // 
            // sbpStatusMessage
            // 
            sbpStatusMessage.Width = 443;
            // 
            // imlButtons
            // 
            imlButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlButtons.ImageStream")));
            imlButtons.Images.SetKeyName(0, "");
            imlButtons.Images.SetKeyName(1, "");
            imlButtons.Images.SetKeyName(2, "");
            imlButtons.Images.SetKeyName(3, "");
            imlButtons.Images.SetKeyName(4, "");
            imlButtons.Images.SetKeyName(5, "");
            imlButtons.Images.SetKeyName(6, "");
            imlButtons.Images.SetKeyName(7, "");
            imlButtons.Images.SetKeyName(8, "");
            imlButtons.Images.SetKeyName(9, "");
            imlButtons.Images.SetKeyName(10, "");
            imlButtons.Images.SetKeyName(11, "");
            imlButtons.Images.SetKeyName(12, "");
            imlButtons.Images.SetKeyName(13, "");
            imlButtons.Images.SetKeyName(14, "");
            imlButtons.Images.SetKeyName(15, "");
            imlButtons.Images.SetKeyName(16, "");
            imlButtons.Images.SetKeyName(17, "");
            imlButtons.Images.SetKeyName(18, "");
            imlButtons.Images.SetKeyName(19, "");
            imlButtons.Images.SetKeyName(20, "");
            imlButtons.Images.SetKeyName(21, "");
            // 
            // tbbOpen
            // 
            tbbOpen.Visible = false;
            // 
            // tbbSave
            // 
            tbbSave.Visible = false;
            // 
            // tbbSaveAs
            // 
            tbbSaveAs.Visible = false;
            // 
            // mCogRecordsDisplay
            // 
            mCogRecordsDisplay.Size = new System.Drawing.Size(197, 452);
            // 
            // tabControl
            // 
            tabControl.Size = new System.Drawing.Size(489, 452);
            // 
            // tpgSettings
            // 
            tpgSettings.Controls.Add(settingsButton);
            tpgSettings.Size = new System.Drawing.Size(481, 426);
            tpgSettings.Controls.SetChildIndex(settingsButton, 0);
            // 
            // mainSplitContainer
            //
            mainSplitContainer.Size = new System.Drawing.Size(690, 452);
            // 
            // toolBlockEdit
            //
            toolBlockEdit.AllowDrop = true;
            toolBlockEdit.ContextMenuCustomizer = null;
            toolBlockEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            toolBlockEdit.Location = new System.Drawing.Point(0, 0);
            toolBlockEdit.MinimumSize = new System.Drawing.Size(489, 0);
            toolBlockEdit.Name = "wRHjfJFaF";
            toolBlockEdit.ShowNodeToolTips = true;
            toolBlockEdit.Size = new System.Drawing.Size(690, 497);
            toolBlockEdit.SuspendElectricRuns = false;            
            toolBlockEdit.TabIndex = 0;
            // 
            // toolbarButton
            // 
            toolbarButton.Location = new System.Drawing.Point(302, 261);
            toolbarButton.Name = "nQDM5Wtg9";
            toolbarButton.Size = new System.Drawing.Size(75, 23);
            toolbarButton.TabIndex = 2;
            toolbarButton.Text = "nQDM5Wtg9";
            toolbarButton.UseVisualStyleBackColor = true;
            // 
            // settingsButton
            // 
            settingsButton.BackColor = System.Drawing.Color.Blue;
            settingsButton.Image = ((System.Drawing.Image)(resources.GetObject("pNX6QmY3q.Image")));
            settingsButton.Location = new System.Drawing.Point(320, -47);
            settingsButton.Name = "pNX6QmY3q";
            settingsButton.Size = new System.Drawing.Size(75, 23);
            settingsButton.TabIndex = 2;
            settingsButton.Text = "pNX6QmY3q";
            settingsButton.UseVisualStyleBackColor = false;
            // 
            // tbbOpenToolBlock
            // 
            tbbOpenToolBlock.ImageIndex = 21;
            tbbOpenToolBlock.Name = "tbbOpen";
            tbbOpenToolBlock.ToolTipText = "Open ELLEVEL Tool Block File";
            // 
            // tbbSaveToolBlock
            // 
            tbbSaveToolBlock.ImageIndex = 20;
            tbbSaveToolBlock.Name = "tbbSaveAs";
            tbbSaveToolBlock.ToolTipText = "Save ELLEVEL Tool Block File";
            // 
            // GarmeRenEditV2
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(toolBlockEdit);
            Name = "GarmeRenEditV2";
            Size = new System.Drawing.Size(690, 497);
            Controls.SetChildIndex(toolBlockEdit, 0);
            Controls.SetChildIndex(sbrStatus, 0);
            Controls.SetChildIndex(tbrButtons, 0);
            Controls.SetChildIndex(mainSplitContainer, 0);
            Controls.SetChildIndex(lblControlState, 0);
            tbrButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)sbpIcon).EndInit();
            ((System.ComponentModel.ISupportInitialize)sbpStatusCode).EndInit();
            ((System.ComponentModel.ISupportInitialize)sbpStatusMessage).EndInit();
            ((System.ComponentModel.ISupportInitialize)sbpProcessingTime).EndInit();
            ((System.ComponentModel.ISupportInitialize)sbpTotalTime).EndInit();
            tabControl.ResumeLayout(false);
            tpgSettings.ResumeLayout(false);
            mainSplitContainer.Panel1.ResumeLayout(false);
            mainSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)mainSplitContainer).EndInit();
            mainSplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)toolBlockEdit).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Initialize the UI from the subject.
        /// </summary>
        protected override void InitializeFromSubject()
        {
            // The base runs first so its own controls are filled before the local updates.
            base.InitializeFromSubject();            
        
            // Update the UI controls based on current subject properties.
            UpdateUIFromSubject();
            UpdateUIAfterExecutionOrSubjectChanged();
        }

        /// <summary>
        /// Update the UI (i.e. controls, images) when the subject's values change.
        /// </summary>
        /// <param name="sender">The object raising the event.</param>
        /// <param name="e">Event contains associated data.</param>
        protected override void SubjectValuesChanged(object sender, CogChangedEventArgs e)
        {
            base.SubjectValuesChanged(sender, e);            

            // If the changed event is associated with a state change,
            // update the UI controls as per the current subject values.
            if (e.StateFlags != 0)
            {
                UpdateUIFromSubject();
            }
        }

        /// <summary>
        /// Adds nothing beyond the base behaviour.
        /// </summary>
        protected override void SubjectInUseChanged()
        {
            base.SubjectInUseChanged();
        }

        private void UpdateUIFromSubject()
        {
            AssertSafe();
        }

        private void UpdateUIAfterExecutionOrSubjectChanged()
        {
            AssertSafe();
        }

        #endregion
        /// <summary>
        /// An inner CogToolBlockEditV2, docked to fill this control and added to its Controls in
        /// InitializeComponent.
        /// </summary>
        private CogToolBlockEditV2 toolBlockEdit;
        private System.Windows.Forms.Button toolbarButton;
        private System.Windows.Forms.Button settingsButton;
        /// <summary>
        /// Named "tbbOpen" with image index 21, so its clicks reach the open case of the click
        /// handler.
        /// </summary>
        private System.Windows.Forms.ToolBarButton tbbOpenToolBlock;
        /// <summary>
        /// Named "tbbSaveAs" with image index 20, so its clicks reach the save case of the click
        /// handler.
        /// </summary>
        private System.Windows.Forms.ToolBarButton tbbSaveToolBlock;
        private System.ComponentModel.IContainer components = null;
    } // class GarmeRenEditV2
} // namespace ELLEVEL
