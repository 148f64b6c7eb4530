/*
 * Binds a TwoSegmentOffsetTool subject to the edit control: two editable input segments, four
 * offset values and seven display flags on the settings and display tabs, plus two read-only
 * offset segments and an intersection point on the result tab. InitializeFromSubject fills both
 * tabs once, and SubjectValuesChanged refills them when the subject reports changes. User edits
 * travel the other way through event handlers. Offset boxes filter keystrokes in KeyPress, parse
 * and commit in Leave, and KeyDown lets Enter commit early. Refresh code unhooks each handler
 * while it writes a control, so a refresh is not echoed back into the subject.
 */
namespace ELLEVEL
{
	using Cognex.VisionPro;
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Edit control for <see cref="TwoSegmentOffsetTool"/>
	/// </summary>
	[ToolboxItem(true)]
	public partial class TwoSegmentOffsetEditV2 : CogToolEditControlBaseV2
	{
		// Edit control for TwoSegmentOffsetTool.
		public TwoSegmentOffsetEditV2()
			: base(subjectIsUnique: false)
		{
			// This call is required by the designer.
			InitializeComponent();
		}

		/// <summary>
		/// Gets or sets the TwoSegmentOffsetTool for the edit control.
		/// </summary>
		/// <value>The TwoSegmentOffsetTool to be displayed and edited by the edit control GetSubject() as
		/// TwoSegmentOffsetTool.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TwoSegmentOffsetTool Subject
		{
			// The "as" cast yields null when no subject is set or when the subject is not a
			// TwoSegmentOffsetTool, which is why every handler below checks Subject for null
			// first.
			get { return GetSubject() as TwoSegmentOffsetTool; }
			set { SetSubject(value); }
		}
		/// <summary>
		/// Called when the subject is set. This method is used to initialize the user interface
		/// elements with the inputs and outputs from the subject
		/// </summary>
		protected override void InitializeFromSubject()
		{
			// The base class runs first, then the settings tab, then the result tab.
			base.InitializeFromSubject();
			SetupSettingsTab();
			SetupResultTab();
		}

		private void SetupSettingsTab()
		{
			AssertSafe();

			// With no subject or no input image, all nine group boxes are disabled, including
			// those on the display and result tabs. The method then returns before any segment
			// editor is given an image or subject.
			if (Subject == null || Subject.InputImage == null)
			{
				groupBox_input_segment1.Enabled = false;
				groupBox_input_segment2.Enabled = false;
				groupBox_input_Segment1Offset.Enabled = false;
				groupBox_input_Segment2Offset.Enabled = false;
				groupBox_display_inputs.Enabled = false;
				groupBox_display_output.Enabled = false;
				groupBox_output_segmetn1.Enabled = false;
				groupBox_output_segment2.Enabled = false;
				groupBox_output_intersection.Enabled = false;

				return;
			}
			else
			{
				groupBox_input_segment1.Enabled = true;
				groupBox_input_segment2.Enabled = true;
				groupBox_input_Segment1Offset.Enabled = true;
				groupBox_input_Segment2Offset.Enabled = true;
				groupBox_display_inputs.Enabled = true;
				groupBox_display_output.Enabled = true;
				groupBox_output_segmetn1.Enabled = true;
				groupBox_output_segment2.Enabled = true;
				groupBox_output_intersection.Enabled = true;
			}

			// Each editor gets the image before its segment. When a segment is null the editor is
			// left untouched and keeps whatever subject it already had.
			if (Subject.SegmentA != null)
			{
				cogLineSegmentEditV2_input_segment1.Image = Subject.InputImage;
				cogLineSegmentEditV2_input_segment1.Subject = Subject.SegmentA;
			}

			if (Subject.SegmentB != null)
			{
				cogLineSegmentEditV2_input_segment2.Image = Subject.InputImage;
				cogLineSegmentEditV2_input_segment2.Subject = Subject.SegmentB;
			}

			// Values are written with three decimals in the invariant culture, so 1.5 shows as
			// "1.500". The Leave handlers parse with the same culture, so a round trip keeps the
			// value to three decimals. Removing and re-adding the handler around the assignment
			// leaves exactly one subscription.
			this.textBox_input_offsetX1.Leave -= new System.EventHandler(this.textBox_input_offsetX1_Leave);
			this.textBox_input_offsetX1.Text = Subject.OffsetX1.ToString("f3", CultureInfo.InvariantCulture);
			this.textBox_input_offsetX1.Leave += new System.EventHandler(this.textBox_input_offsetX1_Leave);

			this.textBox_input_offsetY1.Leave -= new System.EventHandler(this.textBox_input_offsetY1_Leave);
			this.textBox_input_offsetY1.Text = Subject.OffsetY1.ToString("f3", CultureInfo.InvariantCulture);
			this.textBox_input_offsetY1.Leave += new System.EventHandler(this.textBox_input_offsetY1_Leave);

			this.textBox_input_offsetX2.Leave -= new System.EventHandler(this.textBox_input_offsetX2_Leave);
			this.textBox_input_offsetX2.Text = Subject.OffsetX2.ToString("f3", CultureInfo.InvariantCulture);
			this.textBox_input_offsetX2.Leave += new System.EventHandler(this.textBox_input_offsetX2_Leave);

			this.textBox_input_offsetY2.Leave -= new System.EventHandler(this.textBox_input_offsetY2_Leave);
			this.textBox_input_offsetY2.Text = Subject.OffsetY2.ToString("f3", CultureInfo.InvariantCulture);
			this.textBox_input_offsetY2.Leave += new System.EventHandler(this.textBox_input_offsetY2_Leave);

			// Assigning Checked raises CheckedChanged whenever the value differs. Detaching first
			// keeps a refresh from calling the handler that copies the box back into Subject.
			this.checkBox_display_inputSegment1.CheckedChanged -= new System.EventHandler(this.checkBox_display_inputSegment1_CheckedChanged);
			this.checkBox_display_inputSegment1.Checked = Subject.DisplaySourceSegmentA;
			this.checkBox_display_inputSegment1.CheckedChanged += new System.EventHandler(this.checkBox_display_inputSegment1_CheckedChanged);

			this.checkBox_display_inputSegment2.CheckedChanged -= new System.EventHandler(this.checkBox_display_inputSegment2_CheckedChanged);
			this.checkBox_display_inputSegment2.Checked = Subject.DisplaySourceSegmentB;
			this.checkBox_display_inputSegment2.CheckedChanged += new System.EventHandler(this.checkBox_display_inputSegment2_CheckedChanged);

			this.checkBox_display_inputSegment1Line.CheckedChanged -= new System.EventHandler(this.checkBox_display_inputSegment1Line_CheckedChanged);
			this.checkBox_display_inputSegment1Line.Checked = Subject.DisplaySourceLineA;
			this.checkBox_display_inputSegment1Line.CheckedChanged += new System.EventHandler(this.checkBox_display_inputSegment1Line_CheckedChanged);

			this.checkBox_display_inputSegment2Line.CheckedChanged -= new System.EventHandler(this.checkBox_display_inputSegment2Line_CheckedChanged);
			this.checkBox_display_inputSegment2Line.Checked = Subject.DisplaySourceLineB;
			this.checkBox_display_inputSegment2Line.CheckedChanged += new System.EventHandler(this.checkBox_display_inputSegment2Line_CheckedChanged);

			this.checkBox_display_outputCenter.CheckedChanged -= new System.EventHandler(this.checkBox_display_outputCenter_CheckedChanged);
			this.checkBox_display_outputCenter.Checked = Subject.DisplayIntersection;
			this.checkBox_display_outputCenter.CheckedChanged += new System.EventHandler(this.checkBox_display_outputCenter_CheckedChanged);

			this.checkBox_display_outputSegment1.CheckedChanged -= new System.EventHandler(this.checkBox_display_outputSegment1_CheckedChanged);
			this.checkBox_display_outputSegment1.Checked = Subject.DisplayOffsetSegmentA;
			this.checkBox_display_outputSegment1.CheckedChanged += new System.EventHandler(this.checkBox_display_outputSegment1_CheckedChanged);

			this.checkBox_display_outputSegment2.CheckedChanged -= new System.EventHandler(this.checkBox_display_outputSegment2_CheckedChanged);
			this.checkBox_display_outputSegment2.Checked = Subject.DisplayOffsetSegmentB;
			this.checkBox_display_outputSegment2.CheckedChanged += new System.EventHandler(this.checkBox_display_outputSegment2_CheckedChanged);
		}

		private void SetupResultTab()
		{
			AssertSafe();


			// The result tab is filled only when subject, input image and result all exist. Each
			// offset segment editor is skipped on its own when that segment is null.
			if (Subject != null && Subject.InputImage != null && Subject.Result != null)
			{
				if (Subject.Result.OffsetSegmentA != null)
				{
					cogLineSegmentEditV2_output_segment1.Image = Subject.InputImage;
					cogLineSegmentEditV2_output_segment1.Subject = Subject.Result.OffsetSegmentA;
				}

				if (Subject.Result.OffsetSegmentB != null)
				{
					cogLineSegmentEditV2_output_segment2.Image = Subject.InputImage;
					cogLineSegmentEditV2_output_segment2.Subject = Subject.Result.OffsetSegmentB;
				}

				// No culture is passed here, so the intersection uses the current thread culture.
				// The offset boxes use the invariant culture instead.
				textBox_output_intersectionX.Text = Subject.Result.IntersectionX.ToString("f3");
				textBox_output_intersectionY.Text = Subject.Result.IntersectionY.ToString("f3");
			}
		}


		// Called when properties of the contained Subject change, so the derived class can react to such changes
		// and update the view accordingly.
		// This method is called whenever the Subject calls its OnChanged() method.
		//
		/// <summary>
		/// Called when properties of the contained Subject change, so the derived class can react to such changes
		/// and update the view accordingly. This method is called whenever the Subject calls its OnChanged()
		/// method.
		/// </summary>
		protected override void SubjectValuesChanged(object sender, CogChangedEventArgs e)
		{
			base.SubjectValuesChanged(sender, e);

			// Any nonzero flag refreshes the settings tab, but only the SfResult bit refreshes the
			// result tab. A notification carrying SfResult alone therefore refreshes both tabs.
			if (e.StateFlags != 0)
			{
				SetupSettingsTab();
			}

			if ((e.StateFlags & TwoSegmentOffsetTool.SfResult) != 0)
			{
				SetupResultTab();
			}
		}

		// Called when the property SubjectInUse changes. This method can be overridden by a derived class to perform
		// actions on such changes.
		// This base class implementation performs the following action(s):
		//     - Disables the GroupBox when the tool is running, to avoid modifying the properties that are
		//       associated with the running tool.
		//
		/// <summary>
		/// Called when the property SubjectInUse changes. This method can be overridden by a derived class to
		/// perform actions on such changes.
		/// </summary>
		protected override void SubjectInUseChanged()
		{
			base.SubjectInUseChanged();

			// Editing is allowed only while a subject exists and is not in use. The same value is
			// applied to all nine group boxes, so a running tool locks the display and result tabs
			// as well as the inputs.
			bool enabled = false;
			if (Subject != null && !SubjectInUse)
			{
				enabled = true;
			}

			groupBox_input_segment1.Enabled = enabled;
			groupBox_input_segment2.Enabled = enabled;
			groupBox_input_Segment1Offset.Enabled = enabled;
			groupBox_input_Segment2Offset.Enabled = enabled;
			groupBox_display_inputs.Enabled = enabled;
			groupBox_display_output.Enabled = enabled;
			groupBox_output_segmetn1.Enabled = enabled;
			groupBox_output_segment2.Enabled = enabled;
			groupBox_output_intersection.Enabled = enabled;
		}

		/// <summary>
		/// Only backspace, '.', '-' and digits pass this filter; any other character is marked
		/// handled and is not inserted. Order and count are not checked, so text such as "1.2.3" or
		/// "-" can still be typed. The Leave handler rejects such text.
		/// </summary>
		private void textBox_input_offsetX1_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (!(e.KeyChar == (char)System.Windows.Forms.Keys.Back
				|| e.KeyChar == '.'
				|| e.KeyChar == '-'
				|| (e.KeyChar >= '0' && e.KeyChar <= '9')))

				e.Handled = true;
		}

		/// <summary>
		/// Same character filter as the X1 box.
		/// </summary>
		private void textBox_input_offsetY1_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (!(e.KeyChar == (char)System.Windows.Forms.Keys.Back
				|| e.KeyChar == '.'
				|| e.KeyChar == '-'
				|| (e.KeyChar >= '0' && e.KeyChar <= '9')))

				e.Handled = true;
		}

		/// <summary>
		/// Same character filter as the X1 box.
		/// </summary>
		private void textBox_input_offsetX2_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (!(e.KeyChar == (char)System.Windows.Forms.Keys.Back
				|| e.KeyChar == '.'
				|| e.KeyChar == '-'
				|| (e.KeyChar >= '0' && e.KeyChar <= '9')))

				e.Handled = true;
		}

		/// <summary>
		/// Same character filter as the X1 box.
		/// </summary>
		private void textBox_input_offsetY2_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (!(e.KeyChar == (char)System.Windows.Forms.Keys.Back
				|| e.KeyChar == '.'
				|| e.KeyChar == '-'
				|| (e.KeyChar >= '0' && e.KeyChar <= '9')))

				e.Handled = true;
		}

		/// <summary>
		/// Commits the X1 text to Subject.OffsetX1. Text like "-2.5" parses to -2.5 and is
		/// assigned. Text like "1.2.3" shows a message instead, and the box is reset from the
		/// subject's current value, so the subject keeps its old offset.
		/// </summary>
		private void textBox_input_offsetX1_Leave(object sender, EventArgs e)
		{
			if (Subject == null)
				return;

			if (textBox_input_offsetX1.Text == null)
				textBox_input_offsetX1.Text = "0";

			double value = 0;
			try
			{
				// Parsing uses the invariant culture, so the decimal separator is always a dot.
				// Text that does not parse, including an empty box, goes to the catch
				// block.
				value = double.Parse(textBox_input_offsetX1.Text, CultureInfo.InvariantCulture);
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("Please input number");
				textBox_input_offsetX1.Text = Subject.OffsetX1.ToString("f3", CultureInfo.InvariantCulture);

				return;
			}

			// Only a successful parse reaches this assignment.
			Subject.OffsetX1 = value;
		}

		/// <summary>
		/// Same parse, reset and commit steps as the X1 handler, targeting Subject.OffsetY1.
		/// </summary>
		private void textBox_input_offsetY1_Leave(object sender, EventArgs e)
		{
			if (Subject == null)
				return;

			if (textBox_input_offsetY1.Text == null)
				textBox_input_offsetY1.Text = "0";

			double value = 0;
			try
			{
				value = double.Parse(textBox_input_offsetY1.Text, CultureInfo.InvariantCulture);
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("Please input number");
				textBox_input_offsetY1.Text = Subject.OffsetY1.ToString("f3", CultureInfo.InvariantCulture);

				return;
			}

			Subject.OffsetY1 = value;
		}

		/// <summary>
		/// Same parse, reset and commit steps as the X1 handler, targeting Subject.OffsetX2.
		/// </summary>
		private void textBox_input_offsetX2_Leave(object sender, EventArgs e)
		{
			if (Subject == null)
				return;

			if (textBox_input_offsetX2.Text == null)
				textBox_input_offsetX2.Text = "0";

			double value = 0;
			try
			{
				value = double.Parse(textBox_input_offsetX2.Text, CultureInfo.InvariantCulture);
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("Please input number");
				textBox_input_offsetX2.Text = Subject.OffsetX2.ToString("f3", CultureInfo.InvariantCulture);

				return;
			}

			Subject.OffsetX2 = value;
		}

		/// <summary>
		/// Same parse, reset and commit steps as the X1 handler, targeting Subject.OffsetY2.
		/// </summary>
		private void textBox_input_offsetY2_Leave(object sender, EventArgs e)
		{
			if (Subject == null)
				return;

			if (textBox_input_offsetY2.Text == null)
				textBox_input_offsetY2.Text = "0";

			double value = 0;
			try
			{
				value = double.Parse(textBox_input_offsetY2.Text, CultureInfo.InvariantCulture);
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("Please input number");
				textBox_input_offsetY2.Text = Subject.OffsetY2.ToString("f3", CultureInfo.InvariantCulture);

				return;
			}

			Subject.OffsetY2 = value;
		}

		/// <summary>
		/// Each checkbox handler copies its box into one subject flag. The two segment-variable
		/// boxes map to DisplaySourceSegmentA and DisplaySourceSegmentB, and the gaugeA and gaugeB
		/// boxes map to DisplaySourceLineA and DisplaySourceLineB.
		/// </summary>
		private void checkBox_display_inputSegment1_CheckedChanged(object sender, EventArgs e)
		{
			if (Subject == null)
				return;

			Subject.DisplaySourceSegmentA = checkBox_display_inputSegment1.Checked;
		}

		private void checkBox_display_inputSegment2_CheckedChanged(object sender, EventArgs e)
		{
			if (Subject == null)
				return;

			Subject.DisplaySourceSegmentB = checkBox_display_inputSegment2.Checked;
		}

		private void checkBox_display_inputSegment1Line_CheckedChanged(object sender, EventArgs e)
		{
			if (Subject == null)
				return;

			Subject.DisplaySourceLineA = checkBox_display_inputSegment1Line.Checked;
		}

		private void checkBox_display_inputSegment2Line_CheckedChanged(object sender, EventArgs e)
		{
			if (Subject == null)
				return;

			Subject.DisplaySourceLineB = checkBox_display_inputSegment2Line.Checked;
		}

		/// <summary>
		/// The intersection box maps to DisplayIntersection. The two offset-segment boxes below map
		/// to DisplayOffsetSegmentA and DisplayOffsetSegmentB.
		/// </summary>
		private void checkBox_display_outputCenter_CheckedChanged(object sender, EventArgs e)
		{
			if (Subject == null)
				return;

			Subject.DisplayIntersection = checkBox_display_outputCenter.Checked;
		}

		private void checkBox_display_outputSegment1_CheckedChanged(object sender, EventArgs e)
		{
			if (Subject == null)
				return;

			Subject.DisplayOffsetSegmentA = checkBox_display_outputSegment1.Checked;
		}

		private void checkBox_display_outputSegment2_CheckedChanged(object sender, EventArgs e)
		{
			if (Subject == null)
				return;

			Subject.DisplayOffsetSegmentB = checkBox_display_outputSegment2.Checked;
		}

		/// <summary>
		/// Enter calls the Leave handler directly, so the value is committed without moving focus.
		/// When focus later leaves the box, Leave runs again and parses the same text a second
		/// time.
		/// </summary>
		private void textBox_input_offsetX1_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Return)
			{
				textBox_input_offsetX1_Leave(sender, e);
			}
		}
		/// <summary>
		/// Enter commits the Y1 box the same way.
		/// </summary>
		private void textBox_input_offsetY1_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Return)
			{
				textBox_input_offsetY1_Leave(sender, e);
			}
		}
		/// <summary>
		/// Enter commits the X2 box the same way.
		/// </summary>
		private void textBox_input_offsetX2_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Return)
			{
				textBox_input_offsetX2_Leave(sender, e);
			}
		}
		/// <summary>
		/// Enter commits the Y2 box the same way.
		/// </summary>
		private void textBox_input_offsetY2_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Return)
			{
				textBox_input_offsetY2_Leave(sender, e);
			}
		}
	}
}
