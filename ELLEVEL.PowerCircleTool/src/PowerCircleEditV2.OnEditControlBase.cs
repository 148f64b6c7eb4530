/*
 * Keeps a tool editor control in step with its PowerCircleTool. When a tool is attached, it reads
 * the tool's last-run and current-run record bit masks into four check boxes and fills a result
 * tree. When one of those check boxes changes, it writes the rebuilt mask back to the tool. Change
 * events from the tool can arrive on another thread, so they are re-posted to the UI thread before
 * any control is touched. With no tool attached, the record display is emptied.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;

namespace ELLEVEL
{
    public partial class PowerCircleEditV2 : CogToolEditControlBase
    {

        #region Inputs constants
        private enum CInstanceSourceConstants
        {

            Default = 0,

            Sourse_ROI = 1,

            Sourse_CaliperInput = 2

        }
        #endregion

        #region Private member variables
        private CInstanceSourceConstants _currentRecordType;
        private CogGraphicCollection _currentRecordGraphics;
        private bool _enableChanged;
        private DateTime _lastChangedTime;
        #endregion

        #region Constructor (s)

        public PowerCircleEditV2()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            _currentRecordType = CInstanceSourceConstants.Default;
            _currentRecordGraphics = null;
            // Starting the timestamp at construction gives the 500 ms check in OnSubjectChanged a
            // defined reference before any tool event has arrived.
            _lastChangedTime = DateTime.Now;
            _enableChanged = true;
        }

        #endregion

        #region Subject management functions

        /// <summary>
        /// Runs when a different tool is attached. It first refreshes the result tree, then mirrors
        /// each record flag into its check box.
        /// </summary>
        protected override void SubjectChanged()
        {
            if (Subject != null)
            {
                _lastChangedTime = DateTime.Now;

                UpdateEditControl();

                _currentRecordType = CInstanceSourceConstants.Default;

                // Each flag is tested with a bitwise AND against its bit. With a mask of 3, both
                // last-run boxes end up checked; with a mask of 2, only the result box does.
                PowerCircleTool.PowerCircle_LastRunRecordConstants lastRunRecordEnable = ((PowerCircleTool)(Subject)).LastRunRecordEnable;

                if ((lastRunRecordEnable & PowerCircleTool.PowerCircle_LastRunRecordConstants.LastRunRecord_InputImage) > 0)
                {
                    this.LastRunRecordEnable_InputImageCheckBox.Checked = true;
                }
                else
                {
                    this.LastRunRecordEnable_InputImageCheckBox.Checked = false;
                }
                if ((lastRunRecordEnable & PowerCircleTool.PowerCircle_LastRunRecordConstants.LastRunRecord_BestCircle) > 0)
                {
                    this.LastRunRecordEnable_ResultCheckBox.Checked = true;
                }
                else
                {
                    this.LastRunRecordEnable_ResultCheckBox.Checked = false;
                }

                PowerCircleTool.PowerCircle_CurrentRunRecordConstants currentRunRecordEnable = ((PowerCircleTool)(Subject)).CurrentRunRecordEnable;
                if ((currentRunRecordEnable & PowerCircleTool.PowerCircle_CurrentRunRecordConstants.CurrentRunRecord_InputImage) > 0)
                {
                    this.CurrentRunRecordEnable_InputImageCheckBox.Checked = true;
                }
                else
                {
                    this.CurrentRunRecordEnable_InputImageCheckBox.Checked = false;
                }
                if ((currentRunRecordEnable & PowerCircleTool.PowerCircle_CurrentRunRecordConstants.CurrentRunRecord_All) > 0)
                {
                    this.CurrentRunRecordEnable_AllCheckBox.Checked = true;
                }
                else
                {
                    this.CurrentRunRecordEnable_AllCheckBox.Checked = false;
                }
            }
            else
            {
                // Detaching both the record and the subject leaves the display with nothing to
                // draw once no tool is being edited.
                CogRecordDisplay.Record = null;

                CogRecordDisplay.Subject = null;
            }
        }

        /// <summary>
        /// Handles change notifications from the attached tool. Those may come from a worker
        /// thread, so the call re-posts itself with the same arguments and returns.
        /// </summary>
        protected override void OnSubjectChanged(object sender, CogChangedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                // Defer processing to the UI thread before any control is touched.
                this.BeginInvoke(new CogChangedEventHandler(OnSubjectChanged), sender, e);

                return;
            }
            // The comparison is exact, so a combined flag value does not match.
            // CaliperSearchLength raises SfNeedTrain | 1, which is 129, not 128, so it skips this
            // block and goes straight to the refresh below.
            if (e.StateFlags == (PowerCircleTool.SfNeedTrain) || e.StateFlags == (PowerCircleTool.SfResults))
            {
                _enableChanged = false;
                // Check enabled
                PowerCircleTool tool = null;
                if (this.Subject != null)
                {
                    tool = ((PowerCircleTool)(this.Subject));
                }
                // The train button is turned black only when the tool reports itself trained;
                // nothing here changes its colour when it is untrained.
                if ((tool != null) && (tool.TrainFlag == true))
                {
                    trainButton.ForeColor = Color.Black;
                }
                _lastChangedTime = DateTime.Now;
                _enableChanged = true;
            }
            if (_enableChanged == true)
            {
                if ((this.InvokeRequired))
                {
                    // Create anonymous delegate to defer processing to correct thread.
                    this.BeginInvoke(new CogChangedEventHandler(OnSubjectChanged), sender, e);

                    return;
                }

                UpdateEditControl();
            }
            else
            {
                // Check the time of the last state flag change
                DateTime currentTime = DateTime.Now;

                // The difference is rounded to whole milliseconds. For example, 620 ms since the
                // last recorded change passes the 500 ms test and re-enables refreshing.
                if (System.Convert.ToInt32(currentTime.Subtract(_lastChangedTime).TotalMilliseconds) > 500)
                {
                    _enableChanged = true;
                }
            }
        }

        /// <summary>
        /// Updates the UI to reflect the current tool paramters
        /// </summary>
        protected override void UpdateEditControl()
        {
            #region Refresh of results
            radioButton_Custom.Checked = true;
            // The tree is rebuilt from scratch on every refresh, so nodes from an earlier run
            // never linger.
            treeView_Result.Nodes.Clear();

            PowerCircleTool test = this.Subject as PowerCircleTool;
            // A found result gets one root node labelled with its timestamp count, with the
            // in-memory key/value output lists placed beneath it.
            if (test.Results != null && test.Results.IsFound)
            {
                #region 添加内存数据
                long frameCount = test.Results.TimeStampCount;
                TreeNode root_transform = treeView_Result.Nodes.Add("时间戳_" + Convert.ToString(frameCount));
                List<KeyValueStringAndStringList> data1 = test.Results.OutputsInMemory;
                AddTreeElementsOfList(data1, root_transform);
                #endregion
            }
            else
            {
                // A missing or not-found result shows a fixed root with a single message child
                // instead.
                treeView_Result.Nodes.Add("EasyCircleResults");
                treeView_Result.Nodes[0].Nodes.Add("运行失败请重训练");
            }
            #endregion

            radioButton1.Checked = true;
        }

        #endregion

        #region Custom properties

        /// <summary>
        /// The tool being configured by this editor.
        /// </summary>
        public new PowerCircleTool Subject
        {
            // This hides the base Subject with a typed version. Any subject that is not a
            // PowerCircleTool makes the cast throw.
            get { return (PowerCircleTool)base.Subject; }
            set { base.Subject = value; }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Rebuilds the whole last-run mask from both check boxes rather than toggling a single
        /// bit, so the tool always matches the UI.
        /// </summary>
        private void LastRunRecordEnable_CheckedChanged(object sender, EventArgs e)
        {
            if (Subject == null)
            {
                return;
            }

            // Starting from 0 means that unchecking both boxes stores 0. Checking both stores 1 |
            // 2 = 3.
            int recordEnable = 0;
            if (LastRunRecordEnable_InputImageCheckBox.Checked == true)
            {
                recordEnable = recordEnable | ((int)PowerCircleTool.PowerCircle_LastRunRecordConstants.LastRunRecord_InputImage);
            }
            if (LastRunRecordEnable_ResultCheckBox.Checked == true)
            {
                recordEnable = recordEnable | ((int)PowerCircleTool.PowerCircle_LastRunRecordConstants.LastRunRecord_BestCircle);
            }
            // This writes the raw integer field, not the enum-typed LastRunRecordEnable property,
            // so the property setter's OnChanged(SfLastRunRecordEnable) call is not part of this
            // path.
            Subject.LastRunRecordEnable_ = recordEnable;
        }

        /// <summary>
        /// Same pattern as the last-run handler, but for the current-run mask. Input image is bit 1
        /// and all-train-info is bit 2.
        /// </summary>
        private void CurrentRunRecordEnable_CheckedChanged(object sender, EventArgs e)
        {
            if (Subject == null)
            {
                return;
            }

            int recordEnable = 0;
            if (CurrentRunRecordEnable_InputImageCheckBox.Checked == true)
            {
                recordEnable = recordEnable | ((int)PowerCircleTool.PowerCircle_CurrentRunRecordConstants.CurrentRunRecord_InputImage);
            }
            if (CurrentRunRecordEnable_AllCheckBox.Checked == true)
            {
                recordEnable = recordEnable | ((int)PowerCircleTool.PowerCircle_CurrentRunRecordConstants.CurrentRunRecord_All);
            }
            // Like the last-run case, this writes the raw field and does not go through the
            // CurrentRunRecordEnable property setter.
            Subject.CurrentRecordEnable_ = recordEnable;
        }



        private void PowerCircleEditV2_Disposed(object sender, EventArgs e)
        {
        }
        #endregion

    }
}
