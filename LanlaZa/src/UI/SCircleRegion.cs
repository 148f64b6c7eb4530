/*
 * Provides a collapsible editor for a CircleRegion. The constructor wires and fires the toggle
 * button and translates the row labels. Assigning Entity binds the text boxes and check boxes to
 * the entity's properties. It then asks ModuleSettingPanel to build controls for four reference
 * properties and moves one control from each into DetailPnl rows 0–3. For an EdgeCircleRegion, it
 * also fills ExtraDetailPnl with six edge settings. The toggle reads Entity, so ExtraDetailPnl
 * follows the toggle only when an edge entity is already set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LanlaZa.Framework;
using System.Linq.Expressions;
using System.Drawing;

namespace LanlaZa.UI
{
	public partial class SCircleRegion : UserControl
	{
		private bool showDetail;

		public SCircleRegion()
		{
			InitializeComponent();
			ExtraDetailPnl.Visible = false;
			toggleBtn.Click += toggleBtn_Click;
			// showDetail starts false, so this first call flips it to true and the control opens
			// expanded. Entity is still null here, so ExtraDetailPnl stays hidden.
			toggleBtn_Click(null, null);

			// i18n
			InnerAndOuterRadiusLabel.Text = Language.Translate("LanlaZa.InnerOuterRadiusPixel");
			CenterLabel.Text = Language.Translate("LanlaZa.CenterPixel");
			ZRangLabel.Text = Language.Translate("LanlaZa.ZRangeMm");
			StartAngleLabel.Text = Language.Translate("LanlaZa.StartAngle");
			SweepAngleLabel.Text = Language.Translate("LanlaZa.SweepAngle");
			UseXCordReferLabel.Text = Language.Translate("LanlaZa.UseXCordReference");
			UseYCordReferLabel.Text = Language.Translate("LanlaZa.UseYCordReference");
			UseRotateReferCordLabel.Text = Language.Translate("LanlaZa.RotateReferCord");
			RotateLineReferenceCordLabel.Text = Language.Translate("LanlaZa.RotateLineReferenceCord");
		}
		private void toggleBtn_Click(object sender, EventArgs e)
		{
			// Each click flips the state. The button's back color marks the expanded state.
			showDetail = !showDetail;
			toggleBtn.BackColor = showDetail ? SystemColors.ButtonShadow : SystemColors.Control;
			DetailPnl.Visible = showDetail;
			// The extra edge settings appear only when the panel is expanded and the entity is an
			// EdgeCircleRegion.
			ExtraDetailPnl.Visible = showDetail && Entity is EdgeCircleRegion;
		}

		private CircleRegion mEntity;
		public CircleRegion Entity
		{
			get
			{
				return mEntity;
			}
			set
			{
				mEntity = value;
				// A null entity leaves the control with no bindings.
				if (mEntity == null)
					return;
                // Member names come from lambda expressions instead of literals. These text
                // bindings keep the default update mode, so typed values reach the entity when the
                // box validates.
                Binding b = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.CenterXRelative));
				CenterXTb.DataBindings.Add(b);
				b = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.CenterYRelative));
				CenterYTb.DataBindings.Add(b);
				b = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.ZStart));
				ZStartTb.DataBindings.Add(b);
				b = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.ZEnd));
				ZEndTb.DataBindings.Add(b);
				b = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.OuterRadius));
				OuterRadiusTb.DataBindings.Add(b);
				b = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.InnerRadius));
				InnerRadiusTb.DataBindings.Add(b);
				b = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.Name));
				TitleLabel.DataBindings.Add(b);

				b = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.StartAngleRelative));
				StartAngleTb.DataBindings.Add(b);
				b = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.SweepAngle));
				SweepAngleTb.DataBindings.Add(b);

				Binding bx = new Binding("Checked", mEntity, ModelBase.GetMemberName(() => mEntity.UseXCordReference));
				// With OnPropertyChanged, a click on a check box writes to the entity at once,
				// without waiting for focus to leave.
				bx.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
				UseXCordReferCB.DataBindings.Add(bx);

				Binding by = new Binding("Checked", mEntity, ModelBase.GetMemberName(() => mEntity.UseYCordReference));
				by.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
				UseYCordReferCB.DataBindings.Add(by);

				Binding br = new Binding("Checked", mEntity, ModelBase.GetMemberName(() => mEntity.UseRotateReference));
				br.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
				UseRotateReferCB.DataBindings.Add(br);

				// The label for the rotate reference coordinate shows or hides with the
				// UseRotateReference value.
				Binding bvb = new Binding("Visible", mEntity, ModelBase.GetMemberName(() => mEntity.UseRotateReference));
				RotateLineReferenceCordLabel.DataBindings.Add(bvb);

				ModuleSettingPanel settings = new ModuleSettingPanel();
				List<PropertyInfo> properties = new List<PropertyInfo>();

				// These four properties are looked up by string name through reflection. Their
				// list order decides the DetailPnl row each one lands in.
				PropertyInfo btruex = mEntity.GetType().GetProperty("XCordReference");
				PropertyInfo btruey = mEntity.GetType().GetProperty("YCordReference");
				PropertyInfo brefer = mEntity.GetType().GetProperty("RotateReference");
				PropertyInfo brefercord = mEntity.GetType().GetProperty("RotateReferCord");

				properties.Add(btruex);
				properties.Add(btruey);
				properties.Add(brefer);
				properties.Add(brefercord);
				// 前三行是checkbox，只有第4列有一个控件
				int k = 0;
				foreach (PropertyInfo item in properties)
				{
					List<Control> boxControls = settings.GenerateElements(mEntity, item);
					foreach (Control cc in boxControls)
					{
						int ii = 0;
						SettingAttribute sa = (SettingAttribute)System.Attribute.GetCustomAttribute(item, typeof(SettingAttribute));
						foreach (Control c in cc.Controls)
						{
							// From each generated container, only the second child (ii == 1) is
							// moved into DetailPnl; the other children stay where they are.
							if (ii == 1)
							{
								// Row 3 has no check box, so the control starts at column 1 and
								// spans 30+40+20+70 = 160 px. Rows 0–2 start at column 2 and span
								// 40+20+70 = 130 px.
								if (k==3)
								{
									DetailPnl.Controls.Add(c, 1, k);
									DetailPnl.SetColumnSpan(c, 4);
								}
								else
								{
									DetailPnl.Controls.Add(c, 2, k);
									DetailPnl.SetColumnSpan(c, 3);
								}
								// 如果有特别的绑定へ
								if (sa != null && sa.BindingVisible)
								{
									// The control's visibility follows whichever entity property
									// the attribute's VisibleProperty names.
									Binding bb = new Binding("Visible", mEntity, sa.VisibleProperty);
									c.DataBindings.Add(bb);
								}
								
							}
							ii++;
						}
					}
					k++;
				}

				// This shows ExtraDetailPnl directly, whatever the current toggle state is.
				if(mEntity is EdgeCircleRegion){
					ExtraDetailPnl.Visible = true;
					EdgeCircleRegion edgeEntity = mEntity as EdgeCircleRegion;
					ModuleSettingPanel s = new ModuleSettingPanel();
					// The loop walks the entity's ordered setting properties and keeps only the
					// six names below. The panel order therefore follows that ordering, not the
					// pnames array.
					List<PropertyInfo> ps = new List<PropertyInfo>(ModelBase.GetOderedSettingProperties(mEntity));
					string[] pnames = new string[] {
						ModelBase.GetMemberName(()=>edgeEntity.EdgeType),
						ModelBase.GetMemberName(()=>edgeEntity.EdgeSearchDirection),
						ModelBase.GetMemberName(()=>edgeEntity.WindowSize),
						ModelBase.GetMemberName(()=>edgeEntity.OutlierThreshold),
						ModelBase.GetMemberName(()=>edgeEntity.EdgeOrder),
						ModelBase.GetMemberName(()=>edgeEntity.EdgeNumber)
					};
					int i = 0;
					foreach (PropertyInfo item in ps)
					{
						if (pnames.Contains(item.Name))
						{
							List<Control> cs = s.GenerateElements(edgeEntity, item);
							foreach (Control c in cs)
							{
								// Adding without a cell position lets the two-column table place
								// the control in the next free cell. A span of 2 gives each
								// control a full row.
								ExtraDetailPnl.Controls.Add(c);
								ExtraDetailPnl.SetColumnSpan(c, 2);
							}
							i++;
						}
					}
				}
			}
		}
	}
}
