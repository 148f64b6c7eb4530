/*
 * Extends the VisionPro tool block editor into an editor for FentaTro tools, with a license
 * feature check in front of it. Every read of Subject and every toolbar click first asks
 * LicenseService whether the feature is enabled. If it is not, a message box appears and Subject
 * reads as null. The toolbar adds .wfx import and export, and the script button either offers a
 * menu to create a C# or VB.Net user or simulation script, or opens the existing script. Script
 * editing loads the tool block editor form by reflection from the Editing assembly that matches
 * the loaded ToolBlock assembly, and after the dialog closes it rebuilds the tool through a
 * non-public base method.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Implementation.Internal;
using Cognex.VisionPro.ToolBlock;
using Algorithm.License;

namespace ELLEVEL
{
    /// <summary>
    /// Editor control for FentaTro subjects, listed in the designer toolbox.
    /// </summary>
    [ToolboxItem(true)]
    public class FentaTroEditV2 : Cognex.VisionPro.ToolBlock.CogToolBlockEditV2
    {
        /// <summary>
        /// Nested tool block editor, docked by InitializeComponent to fill the whole control.
        /// </summary>
        private Cognex.VisionPro.ToolBlock.CogToolBlockEditV2 cogToolBlockEditV21;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.ToolBarButton toolImport;
        private System.Windows.Forms.ToolBarButton toolExport;
        // 功能码车间特征码
        int FeatureCode = 130;
        /// <summary>
        /// Shared license service, queried with FeatureCode on each Subject read and each toolbar
        /// click.
        /// </summary>
        LicenseService LicenseManager = LicenseService.Instance;
        private System.ComponentModel.IContainer components = null;

        public FentaTroEditV2()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }
        #region Subject
        /// <summary>
        /// Get/set the subject for this editor.  
        /// If this editor already has a subject, it will unsubscribe from it first.
        /// Will throw an InvalidOperationException if the new value is not 
        /// an instance of the appropriate type.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new FentaTro Subject
        {
            get
            {

                {
                    // Evaluated on every get, so each read can show a message box. Callers must
                    // expect null both when no subject is set and when the license check fails.
                    if (!(1 == LicenseManager.GetFeatureData(FeatureCode)))
                    {
                        string message = "No Authorization";
                        MessageBox.Show(message);
                        return null;
                    }
                }
                // Also returns null when the stored subject is not a FentaTro.
                return GetSubject() as FentaTro;
            }
            set { SetSubject(value); }
        }
        #endregion

        #region tool strip event
        /// <summary>
        /// The license check runs before any dispatch, so an unlicensed click never reaches import,
        /// export, the script button or the base handler.
        /// </summary>
        protected override void tbrButtons_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            #region
            if (!(1 == LicenseManager.GetFeatureData(FeatureCode)))
            {
                string message = "No Authorization";
                MessageBox.Show(message);
                if (Subject != null)
                    Subject = null;
                return;
            }
            #endregion


            // Buttons are matched by Name, and any name not listed falls through to the base
            // editor's handling.
            string idName = e.Button.Name;
            switch (idName)
            {
                case "toolImport":
                    OpenFileDialog ofd = new OpenFileDialog();
                    ofd.Multiselect = false;
                    ofd.Title = "please select *.dat file";
                    ofd.Filter = "Script(*.wfx)|*.wfx|All files (*.*)|*.*";
                    if (ofd.ShowDialog() == DialogResult.OK)
                        Subject = CogSerializerHelper.LoadObjectFromFile(ofd.FileName) as FentaTro;
                    return;
                case "toolExport":
                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.Title = "Select a destination file";
                    sfd.Filter = "*.wfx|*.wfx";
                    sfd.DefaultExt = ".wfx";
                    System.Windows.Forms.DialogResult result = sfd.ShowDialog();
                    // Saves only on OK with a non-empty file name.
                    if (result == DialogResult.OK && sfd.FileName.Length > 0)
                        CogSerializerHelper.SaveObjectToFile(this.Subject, sfd.FileName);
                    return;
                case "tbbScriptNoName":
                    {
                        string a = (string)e.Button.Tag;
                        // Only the button tagged "Script" is handled; any other tag under this
                        // name returns without calling the base handler.
                        if (a == "Script")
                        {
                            if (((CogUserTool)Subject).Script == null)
                            {
                                MenuItem ItemSim = new MenuItem("Create New Simmulation C# Script");
                                MenuItem ItemSimVB = new MenuItem("Create New Simulation VB.Net Script");
                                MenuItem itemCS = new MenuItem("Create New User C# Script");
                                MenuItem itemVB = new MenuItem("Create New User VB.Net Script");
                                // The menu shows simulation C#, user C#, simulation VB.Net, then
                                // user VB.Net, which differs from the order the items were created
                                // in.
                                MenuItem[] items = new MenuItem[]{
                                ItemSim,itemCS,ItemSimVB,itemVB
                                };
                                ContextMenu subMenu = new ContextMenu(items);

                                itemCS.Click += new EventHandler(miCSharp_Click);
                                itemVB.Click += new EventHandler(miVB_Click);
                                ItemSim.Click += new EventHandler(miSimCSharp_Click);
                                ItemSimVB.Click += new EventHandler(miSimVB_Click);

                                // Pops up just under the clicked button, at its rectangle's left
                                // and bottom edges in the toolbar's coordinates.
                                subMenu.Show(e.Button.Parent, new Point(e.Button.Rectangle.Left, e.Button.Rectangle.Bottom));
                            }
                            else
                            {
                                this.EditExistingScript();
                            }
                            return;
                        }
                        return;
                    }
                default:
                    base.tbrButtons_ButtonClick(sender, e);
                    return;
            }
        }

        /// <summary>
        /// Opens the modal script editor on the subject's current Script, so Script must already be
        /// non-null, as the toolbar branch and the create handlers ensure.
        /// </summary>
        public void EditExistingScript()
        {
            Subject.BasePurgeOldScriptFunction(); //先进行工具的重建

            //Assembly.Load()加载       
            string CogTBVersion = "";
            Assembly[] asems = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0; i < asems.Length; i++)
            {
                // A loaded assembly's full name has the form "Name, Version=…, Culture=…,
                // PublicKeyToken=…". Cutting at the first comma keeps ", Version=…" onward, so the
                // Editing assembly is requested with the same version, culture and key. If no such
                // assembly is loaded, the suffix stays empty and the name is unversioned.
                if (asems[i].GetName().Name == "Cognex.VisionPro.ToolBlock")
                    CogTBVersion = asems[i].ToString().Substring(asems[i].ToString().IndexOf(','));
            }

            Type unknownType = Type.GetType("Cognex.VisionPro.ToolBlock.CogToolBlockEditV2, Cognex.VisionPro.ToolBlock.Editing" + CogTBVersion);
            // The editor form is constructed with the script and the tool name as its constructor
            // arguments.
            Form f2 = Activator.CreateInstance(unknownType, ((CogUserTool)Subject).Script, Subject.Name) as Form;

            // The event is wired by reflection because the editor type is only known at run time.
            unknownType.GetEvent("ScriptRefreshRequested").AddEventHandler(f2, new System.EventHandler(ScriptRefeshRequested));
            f2.ShowDialog();
            f2.Dispose();

            // A script whose source was emptied is dropped. Otherwise the base editor's non-public
            // RecreateAndReinitTool(true) is invoked to rebuild the tool from the edited script.
            if (((CogUserTool)Subject).Script.Source != "")
            {
                MethodInfo UpdateTool = typeof(Cognex.VisionPro.ToolBlock.CogToolBlockEditV2).GetMethod("RecreateAndReinitTool", BindingFlags.Instance | BindingFlags.NonPublic);
                UpdateTool.Invoke(this, new object[] { true });
            }
            else
            {
                ((CogUserTool)Subject).Script = null;
            }
        }

        /// <summary>
        /// Receives the editor's ScriptRefreshRequested event; it does nothing here and can be
        /// overridden.
        /// </summary>
        protected internal virtual void ScriptRefeshRequested(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// User scripts are created through the CogUserTool cast, while the simulation handlers use
        /// the FentaTro overload that takes a script type. Any failure in creating or editing the
        /// script is reported in a message box.
        /// </summary>
        private void miCSharp_Click(object sender, System.EventArgs e)
        {
            try
            {
                ((CogUserTool)Subject).CreateNewScript(CogScriptLanguageConstants.CSharp);
                this.EditExistingScript();
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Failed to create new script, because" + ex.Message);
            }
        }

        private void miSimCSharp_Click(object sender, System.EventArgs e)
        {
            try
            {
                Subject.CreateNewScript(CogScriptLanguageConstants.CSharp,
                                      CogToolBlockScriptTypeConstants.Simulation);
                this.EditExistingScript();
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Failed to create new Simulation script, because" + ex.Message);
            }
        }

        private void miVB_Click(object sender, System.EventArgs e)
        {
            try
            {
                ((CogUserTool)Subject).CreateNewScript(CogScriptLanguageConstants.VBDotNET);
                this.EditExistingScript();
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Failed to create new script, because" + ex.Message);
            }


        }

        private void miSimVB_Click(object sender, System.EventArgs e)
        {
            try
            {
                Subject.CreateNewScript(CogScriptLanguageConstants.VBDotNET,
                                      CogToolBlockScriptTypeConstants.Simulation);
                this.EditExistingScript();
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Failed to create new Simulation script, because" + ex.Message);
            }
        }
        #endregion

        #region Control Event Handlers
        /// <summary>
        /// The base editor sets up for the new subject first, then both tabs are refreshed.
        /// </summary>
        protected override void InitializeFromSubject()
        {
            base.InitializeFromSubject();

            this.SetupSettingsTab();
            this.SetupResultTab();
        }

        /// <summary>
        /// Any nonzero StateFlags value, whatever its bits, refreshes both tabs.
        /// </summary>
        protected override void SubjectValuesChanged(object sender, CogChangedEventArgs e)
        {
            base.SubjectValuesChanged(sender, e);

            if (e.StateFlags != 0)
            {
                this.SetupSettingsTab();
            }
            if (e.StateFlags != 0)
            {
                this.SetupResultTab();
            }
        }

        protected override void SubjectInUseChanged()
        {
            base.SubjectInUseChanged();
        }

        /// <summary>
        /// Only calls AssertSafe; it runs from InitializeFromSubject and SubjectValuesChanged.
        /// </summary>
        private void SetupSettingsTab()
        {
            this.AssertSafe();
        }

        #endregion



        private void SetupResultTab()
        {
            this.AssertSafe();
        }
        #region 组件代码
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, and the base is always
            // disposed afterwards.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout code: adds the import and export buttons to the inherited toolbar, hides
        /// the inherited open, save and save-as buttons, and docks the nested tool block editor
        /// over the whole control.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FentaTroEditV2));
            this.cogToolBlockEditV21 = new Cognex.VisionPro.ToolBlock.CogToolBlockEditV2();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.toolImport = new System.Windows.Forms.ToolBarButton();
            this.toolExport = new System.Windows.Forms.ToolBarButton();
            this.tbrButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sbpIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpStatusCode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpStatusMessage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpProcessingTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpTotalTime)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tpgSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).BeginInit();
            this.mainSplitContainer.Panel1.SuspendLayout();
            this.mainSplitContainer.Panel2.SuspendLayout();
            this.mainSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cogToolBlockEditV21)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // sbrStatus
            // 
            this.sbrStatus.Location = new System.Drawing.Point(0, 480);
            this.sbrStatus.Size = new System.Drawing.Size(690, 17);
            // 
            // tbrButtons
            // 
            this.tbrButtons.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolImport,
            this.toolExport});
            this.tbrButtons.Controls.Add(this.button1);
            this.tbrButtons.Size = new System.Drawing.Size(690, 28);
            // 
            // sbpStatusMessage
            // 
            this.sbpStatusMessage.Width = 443;
            // 
            // imlButtons
            // 
            this.imlButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlButtons.ImageStream")));
            this.imlButtons.Images.SetKeyName(0, "");
            this.imlButtons.Images.SetKeyName(1, "");
            this.imlButtons.Images.SetKeyName(2, "");
            this.imlButtons.Images.SetKeyName(3, "");
            this.imlButtons.Images.SetKeyName(4, "");
            this.imlButtons.Images.SetKeyName(5, "");
            this.imlButtons.Images.SetKeyName(6, "");
            this.imlButtons.Images.SetKeyName(7, "");
            this.imlButtons.Images.SetKeyName(8, "");
            this.imlButtons.Images.SetKeyName(9, "");
            this.imlButtons.Images.SetKeyName(10, "");
            this.imlButtons.Images.SetKeyName(11, "");
            this.imlButtons.Images.SetKeyName(12, "");
            this.imlButtons.Images.SetKeyName(13, "");
            this.imlButtons.Images.SetKeyName(14, "");
            this.imlButtons.Images.SetKeyName(15, "");
            this.imlButtons.Images.SetKeyName(16, "");
            this.imlButtons.Images.SetKeyName(17, "");
            this.imlButtons.Images.SetKeyName(18, "ToolUserScript.bmp");
            this.imlButtons.Images.SetKeyName(19, "ToolCreateNewUserScript.bmp");
            this.imlButtons.Images.SetKeyName(20, "ToolImport.bmp");
            this.imlButtons.Images.SetKeyName(21, "ToolExport.bmp");
            // 
            // tbbOpen
            // 
            this.tbbOpen.Visible = false;
            // 
            // tbbSave
            // 
            this.tbbSave.Visible = false;
            // 
            // tbbSaveAs
            // 
            this.tbbSaveAs.Visible = false;
            // 
            // mCogRecordsDisplay
            // 
            this.mCogRecordsDisplay.Size = new System.Drawing.Size(197, 452);
            // 
            // tabControl
            // 
            this.tabControl.Size = new System.Drawing.Size(489, 452);
            // 
            // tpgSettings
            // 
            this.tpgSettings.Controls.Add(this.button2);
            this.tpgSettings.Size = new System.Drawing.Size(481, 426);
            this.tpgSettings.Controls.SetChildIndex(this.button2, 0);
            // 
            // mainSplitContainer
            // 
            this.mainSplitContainer.Size = new System.Drawing.Size(690, 452);
            // 
            // cogToolBlockEditV21
            // 
            this.cogToolBlockEditV21.AllowDrop = true;
            this.cogToolBlockEditV21.ContextMenuCustomizer = null;
            this.cogToolBlockEditV21.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cogToolBlockEditV21.Location = new System.Drawing.Point(0, 0);
            this.cogToolBlockEditV21.MinimumSize = new System.Drawing.Size(489, 0);
            this.cogToolBlockEditV21.Name = "cogToolBlockEditV21";
            this.cogToolBlockEditV21.ShowNodeToolTips = true;
            this.cogToolBlockEditV21.Size = new System.Drawing.Size(690, 497);
            this.cogToolBlockEditV21.SuspendElectricRuns = false;
            this.cogToolBlockEditV21.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(302, 261);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            this.button2.BackColor = System.Drawing.Color.Blue;
            this.button2.Image = ((System.Drawing.Image)(resources.GetObject("button2.Image")));
            this.button2.Location = new System.Drawing.Point(320, -47);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 2;
            this.button2.Text = "button2";
            this.button2.UseVisualStyleBackColor = false;
            // 
            // toolImport
            // 
            this.toolImport.ImageIndex = 21;
            this.toolImport.Name = "toolImport";
            this.toolImport.ToolTipText = "toolImport";
            // 
            // toolExport
            // 
            this.toolExport.ImageIndex = 20;
            this.toolExport.Name = "toolExport";
            this.toolExport.ToolTipText = "toolExport";
            // 
            // FentaTroEditV2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cogToolBlockEditV21);
            this.Name = "FentaTroEditV2";
            this.Size = new System.Drawing.Size(690, 497);
            this.Controls.SetChildIndex(this.cogToolBlockEditV21, 0);
            this.Controls.SetChildIndex(this.sbrStatus, 0);
            this.Controls.SetChildIndex(this.tbrButtons, 0);
            this.Controls.SetChildIndex(this.mainSplitContainer, 0);
            this.Controls.SetChildIndex(this.lblControlState, 0);
            this.tbrButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sbpIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpStatusCode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpStatusMessage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpProcessingTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpTotalTime)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tpgSettings.ResumeLayout(false);
            this.mainSplitContainer.Panel1.ResumeLayout(false);
            this.mainSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).EndInit();
            this.mainSplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cogToolBlockEditV21)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }// End of InitializeComponent()
        #endregion 
    }
}
