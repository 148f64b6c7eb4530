/*
 * Builds the settings editor for one model object. SetModule subscribes to the model's
 * PropertyChanged, shows the title bar only for ModuleBase models, and asks GenerateElements for
 * the controls of each setting property, which it adds to ContainerPnl in the order
 * ModelBase.GetOderedSettingProperties yields. GenerateElements chooses a control from the
 * property's SettingAttribute: bound combo boxes, check boxes or validated text boxes, region
 * editors, indicators, or composite tables built by GenerateSaveLoadElement,
 * GenerateCollectionElement and GenerateRegionCollection. Some kinds fill the fixed panels above
 * the container instead of adding a row. Read-only Info boxes are kept in mInfoDicts so
 * Model_PropertyChanged can refresh them, and the title-bar handlers toggle Collapse and
 * HideVisualElements, copy or remove the module through MSystem, and call HandleCollapse to keep
 * the arrow glyph and container visibility in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LanlaZa.Framework;
using System.Reflection;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections.ObjectModel;

namespace LanlaZa.UI
{
    public partial class ModuleSettingPanel : UserControl
    {
        /// <summary>
        /// Width of the label column. ItemWith (160 + 160 = 320) is the width of a full row; the
        /// designer code also uses it to size the title bar, the container and the control itself.
        /// </summary>
        public const int LableWidth = 160;
        public const int ContentWidth = 160;
        public const int ItemWith = LableWidth + ContentWidth;
        /// <summary>
        /// Standard row height. Single-line rows use it, and the measure-result, pass-indicator and
        /// global-info panels are resized to it when a property needs them.
        /// </summary>
        public const int ItemHeight = 30;

        /// <summary>
        /// Top margins that push buttons, text boxes, combo boxes and check boxes down inside a
        /// 30-pixel row so they sit roughly centred beside the label.
        /// </summary>
        public const int ButtonTopMargin = 3;
        public const int TextBoxTopMargin = 3;
        public const int ComboBoxTopMargin = 3;
        public const int CheckBoxTopMargin = 3;

        /// <summary>
        /// Model being edited; null until SetModule is called. Each handler that needs a module or
        /// data object casts it with "as" and returns when the cast gives null.
        /// </summary>
        private ModelBase mModel;

        /// <summary>
        /// While true, the Load branch of LoadSaveSettingButton_Click returns at once. It is raised
        /// only around the rebuild of the recent-files combo after a successful open or save.
        /// </summary>
        private bool mDisableLoadSetting;
        /// <summary>
        /// Read-only Info text boxes keyed by property name. GenerateElements adds them and
        /// Model_PropertyChanged looks them up to push new values into the text. Dictionary.Add
        /// throws if the same property name is added twice on one panel.
        /// </summary>
        Dictionary<string, TextBox> mInfoDicts = new Dictionary<string, TextBox>();

        public ModuleSettingPanel()
        {
            // The designer controls must exist before the bindings and visibility settings below
            // are applied to them.
            InitializeComponent();
            // GetMemberName turns the lambda into the member name, so the delete button's Enabled
            // follows the UIEnabled property of the MSystem singleton.
            Binding dataBinding = new Binding("Enabled", MSystem.GetInstance(), ModelBase.GetMemberName(() => MSystem.GetInstance().UIEnabled));
            DelBtn.DataBindings.Add(dataBinding);

            // The three optional top panels start hidden; GenerateElements shows one only when it
            // meets a property of the matching SettingType.
            MeasureResultPnl.Visible = false;
            PassIndicatorPnl.Visible = false;
            TopInfoPnl.Visible = false;
            // Button captions come from translation keys, replacing the designer's fixed text.
            CopyBtn.Text = Language.Translate("LanlaZa.Copy");
            HideVisualBtn.Text = Language.Translate("LanlaZa.View");
        }

        public void SetModule(ModelBase module)
        {
            // The model is stored before the null check, so passing null clears mModel but leaves
            // the controls generated earlier in place.
            mModel = module;
            if (mModel == null)
            {
                return;
            }
            // Needed for Collapse changes and for refreshing Info text boxes; see
            // Model_PropertyChanged.
            mModel.PropertyChanged += Model_PropertyChanged;
            // Only modules get the title bar with name, arrow and the copy/view/delete strip;
            // other models show just their setting rows.
            if(mModel is ModuleBase)
            {
                TitleTPnl.Visible = true;
            }
            else
            {
                TitleTPnl.Visible = false;
            }
            
            // Applies the module's current Collapse state before rows are built, so the arrow and
            // container start out matching it. For non-modules this does nothing.
            HandleCollapse();
            
            // The title label tracks the model's Name property through data binding.
            Binding dataBinding = new Binding("Text", mModel, "Name");
            NameLbl.DataBindings.Add(dataBinding);

            // Clears rows from a previous build before regenerating.
            ContainerPnl.Controls.Clear();

            var settingPropertyList = new List<PropertyInfo>(ModelBase.GetOderedSettingProperties(mModel));

            foreach (var pi in settingPropertyList)
            {
                // The list can be empty: hidden or read-only properties, and kinds that go into
                // the fixed top panels, add nothing to the container.
                var controlList = GenerateElements(mModel, pi);
                foreach (var ctrl in controlList)
                {
                    // A fresh Binding is created per control because a single Binding instance can
                    // only belong to one control's DataBindings. Every generated row follows
                    // UIEnabled.
                    Binding enableBinding = new Binding("Enabled", MSystem.GetInstance(), ModelBase.GetMemberName(() => MSystem.GetInstance().UIEnabled));
                    ctrl.DataBindings.Add(enableBinding);
                    ContainerPnl.Controls.Add(ctrl);

                    // When BindingVisible is set, each control produced for this property gets
                    // Visible bound to the boolean model property named by VisibleProperty, so
                    // whole rows appear and disappear with the model.
                    SettingAttribute settingAttr = Attribute.GetCustomAttribute(pi, typeof(SettingAttribute)) as SettingAttribute;
                    if (settingAttr != null && settingAttr.BindingVisible)
                    {
                        Binding visibleBinding = new Binding("Visible", mModel, settingAttr.VisibleProperty);
                        ctrl.DataBindings.Add(visibleBinding);
                    }
                }
            }
        }

        /// <summary>
        /// 生成Binding控件
        /// </summary>
        public List<Control> GenerateElements(object obj, PropertyInfo pi)
        {
            // Chooses the row height at the end of this method: the content control's own height
            // instead of ItemHeight.
            bool isSaveLoadElement = false;
            List<Control> elementList = new List<Control>();
            // The property must carry a SettingAttribute; a null result throws on the Hidden
            // check. Hidden properties and properties without a setter produce no controls.
            SettingAttribute settingAttr = Attribute.GetCustomAttribute(pi, typeof(SettingAttribute)) as SettingAttribute;
            if (settingAttr.Hidden || !pi.CanWrite)
            {
                return elementList;
            }

            // Fixed-size label for the left column. Most kinds place it beside the content control
            // in a row panel at the end; composite kinds reuse only its text.
            var displayLbl = new Label();
            displayLbl.Margin = new Padding(0);
            displayLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            displayLbl.AutoSize = false;
            displayLbl.Width = LableWidth;
            displayLbl.Height = ItemHeight;
            // DisplayTitle is a translation key; without one the raw property name is shown
            // untranslated.
            if (settingAttr.DisplayTitle != null)
            {
                displayLbl.Text = Language.Translate(settingAttr.DisplayTitle);
            }
            else
            {
                displayLbl.Text = pi.Name;
            }

            // The label's tooltip repeats its translated text. When TitleTooltip is set, a second
            // ToolTip component is given that translated text for the same label.
            ToolTip toolTip = new ToolTip();
            toolTip.SetToolTip(displayLbl, Language.Translate(displayLbl.Text));
            if(settingAttr.TitleTooltip != null)
            {
                ToolTip tooltip3 = new ToolTip();
                tooltip3.SetToolTip(displayLbl, Language.Translate(settingAttr.TitleTooltip));
            }

            Control contentCtrl;
            // Enum properties become a drop-down of wrappers. Each display text is translated from
            // the key FullName + "." + value name, for example "Ns.Mode" with value Fast gives the
            // key "Ns.Mode.Fast".
            if (pi.PropertyType.IsEnum)
            {
                var enumValues = Enum.GetValues(pi.PropertyType);
                var enumWrappers = new EnumWrapper[enumValues.Length];
                for (int i = 0; i < enumWrappers.Length; i++)
                {
                    enumWrappers[i] = new EnumWrapper();
                    enumWrappers[i].Value = enumValues.GetValue(i);
                    enumWrappers[i].Display = Language.Translate(pi.PropertyType.FullName + "." + enumValues.GetValue(i).ToString());
                }
                var cb = new ComboBox();
                cb.Width = ContentWidth;
                cb.Margin = new Padding(0, ComboBoxTopMargin, 0, 0);
                cb.DropDownStyle = ComboBoxStyle.DropDownList;
                // Items and Display/Value members are set before binding SelectedValue.
                // OnPropertyChanged writes a new choice to the model as soon as the selection
                // changes rather than on validation.
                cb.DataSource = enumWrappers;
                cb.DisplayMember = "Display";
                cb.ValueMember = "Value";
                Binding dataBinding = new Binding("SelectedValue", obj, pi.Name);
                dataBinding.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
                cb.DataBindings.Add(dataBinding);
                contentCtrl = cb;
            }
            else if (settingAttr.Type == SettingType.Default && pi.PropertyType == typeof(bool))
            {
                var checkBox = new CheckBox();
                checkBox.Margin = new Padding(0, CheckBoxTopMargin, 0, 0);
                Binding bindObj = new Binding("Checked", obj, pi.Name);
                bindObj.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
                checkBox.DataBindings.Add(bindObj);
                contentCtrl = checkBox;
            }
            else if (settingAttr.Type == SettingType.MeasureResult || settingAttr.Type == SettingType.PointData ||
                settingAttr.Type == SettingType.LineData ||
                settingAttr.Type == SettingType.CircleData ||
                settingAttr.Type == SettingType.PlaneData ||
                settingAttr.Type == SettingType.Model3D ||
                (settingAttr.Type == SettingType.CombinedFeatureData && settingAttr.CombinedFeatureDataTypes != null && settingAttr.CombinedFeatureDataTypes.Length > 0))
            {
                object bindingSource;

                object[] filterObject = null;//不可被过滤的元素值
                // Current property value, used only in the collection case as the list box source.
                object originObject = pi.GetValue(obj, null);
                BindingSourceComboBox cb = new BindingSourceComboBox();
                cb.Margin = new Padding(0, ComboBoxTopMargin, 0, 0);
                cb.DropDownStyle = ComboBoxStyle.DropDownList;
                cb.Size = new System.Drawing.Size(160, 25);
                cb.DisplayMember = "Name";

                // FilterProperty must name a property of the model, or GetProperty returns null
                // and the next line throws. A value that is not an object[] leaves filterObject
                // null.
                if (settingAttr.SetFilter)
                {
                    var filterProperty = obj.GetType().GetProperty(settingAttr.FilterProperty);
                    if (filterProperty.GetValue(obj, null) is object[])
                    {
                        filterObject = filterProperty.GetValue(obj, null) as object[];
                    }
                }

                // Each kind wraps one MSystem collection in a CollectionFilter with the allowed
                // item types (null for measure results and 3D models) plus filterObject, and binds
                // the combo to its FilteredCollection.
                if (settingAttr.Type == SettingType.MeasureResult)
                {
                    bindingSource = new CollectionFilter<MeasureResult>(MSystem.GetInstance().MeasureResults, null, filterObject).FilteredCollection;
                }
                else if (settingAttr.Type == SettingType.PointData)
                {
                    bindingSource = new CollectionFilter<DataBase>(MSystem.GetInstance().FeatureDatas, new Type[] { typeof(PointData) }, filterObject).FilteredCollection;
                }
                else if (settingAttr.Type == SettingType.LineData)
                {
                    bindingSource = new CollectionFilter<DataBase>(MSystem.GetInstance().FeatureDatas, new Type[] { typeof(LineData) }, filterObject).FilteredCollection;
                }
                else if (settingAttr.Type == SettingType.CircleData)
                {
                    bindingSource = new CollectionFilter<DataBase>(MSystem.GetInstance().FeatureDatas, new Type[] { typeof(CircleData) }, filterObject).FilteredCollection;
                }
                else if (settingAttr.Type == SettingType.PlaneData)
                {
                    bindingSource = new CollectionFilter<DataBase>(MSystem.GetInstance().FeatureDatas, new Type[] { typeof(PlaneData) }, filterObject).FilteredCollection;
                }
                else if (settingAttr.Type == SettingType.CombinedFeatureData)
                {
                    List<Type> typeLst = new List<Type>();
                    // Maps each listed SettingType to its data class and skips other values, so
                    // {PointData, LineData} filters FeatureDatas to PointData and LineData items.
                    foreach (var type in settingAttr.CombinedFeatureDataTypes)
                    {
                        if (type == SettingType.PointData)
                        {
                            typeLst.Add(typeof(PointData));
                        }
                        else if (type == SettingType.LineData)
                        {
                            typeLst.Add(typeof(LineData));
                        }
                        else if (type == SettingType.CircleData)
                        {
                            typeLst.Add(typeof(CircleData));
                        }
                        else if (type == SettingType.PlaneData)
                        {
                            typeLst.Add(typeof(PlaneData));
                        }
                    }
                    bindingSource = new CollectionFilter<DataBase>(MSystem.GetInstance().FeatureDatas, typeLst.ToArray(), filterObject).FilteredCollection;
                }
                else
                {
                    // Reached only for Model3D, the one kind in the condition above not handled by
                    // an earlier branch.
                    bindingSource = new CollectionFilter<Model3D>(MSystem.GetInstance().Model3Ds, null, filterObject).FilteredCollection;
                }
                // The cast throws if FilteredCollection does not implement
                // INotifyCollectionChanged.
                cb.BindingDataSource((INotifyCollectionChanged)bindingSource);
                // A single reference binds the combo's selection to the property. A collection
                // puts the model's list behind a BindingSource on a ListBox, uses the combo as a
                // picker with add and remove buttons, and returns that table on its own without
                // the label row.
                if (!settingAttr.IsCollection)
                {
                    cb.BindingSelectedValue(obj, pi.Name);
                    contentCtrl = cb;
                }
                else
                {
                    var listbox = new ListBox();
                    var bdsListBox = new BindingSource();
                    bdsListBox.DataSource = originObject;
                    listbox.DataSource = bdsListBox;
                    listbox.DisplayMember = "Name";

                    var ctrlPanel = GenerateCollectionElement(displayLbl.Text, cb, listbox);
                    elementList.Add(ctrlPanel);
                    return elementList;
                }
            }
            else if (settingAttr.Type == SettingType.SelectFromList && settingAttr.ListProperty != null)
            {
                var listProperty = obj.GetType().GetProperty(settingAttr.ListProperty);
                var listObject = listProperty.GetValue(obj, null);

                BindingSourceComboBox cb = new BindingSourceComboBox();
                cb.Margin = new Padding(0, ComboBoxTopMargin, 0, 0);
                cb.DropDownStyle = ComboBoxStyle.DropDownList;
                cb.Width = ContentWidth;
                cb.BindingDataSource((INotifyCollectionChanged)listObject);
                cb.DisplayMember = settingAttr.ListDisplayMember;
                cb.BindingSelectedValue(obj, pi.Name);
                
                Type objType = pi.PropertyType;
                // Items typed as ModelBase or a subclass always show their Name, overriding
                // ListDisplayMember.
                if(objType.IsSubclassOf(typeof(ModelBase)) || objType.IsEquivalentTo(typeof(ModelBase)))
                {
                    cb.DisplayMember = "Name";
                }

                contentCtrl = cb;
            }
            else if (settingAttr.Type == SettingType.RectangleRegion && !settingAttr.IsCollection)
            {
                var rectRegion = new SRectangleRegion();
                rectRegion.Width = ItemWith;
                rectRegion.Entity = (RectangleRegion)pi.GetValue(obj, null);
                elementList.Add(rectRegion);
                return elementList;
            }
            else if ((settingAttr.Type == SettingType.RectangleRegion || settingAttr.Type == SettingType.CircleRegion) && settingAttr.IsCollection)
            {
                var ctrlPanel = GenerateRegionCollection(settingAttr, (System.Collections.IList)pi.GetValue(obj, null));
                ctrlPanel.Width = ItemWith;
                elementList.Add(ctrlPanel);
                return elementList;
            }
            else if (settingAttr.Type == SettingType.CircleRegion)
            {
                var circleRegion = new SCircleRegion();
                circleRegion.Width = ItemWith;
                circleRegion.Entity = (CircleRegion)pi.GetValue(obj, null);
                elementList.Add(circleRegion);
                return elementList;
            }
            else if (settingAttr.Type == SettingType.CrossSectionRegion)
            {
                var regionControl = new SCrossSectionRegion();
                regionControl.Width = ItemWith;
                regionControl.Entity = (CrossSectionRegion)pi.GetValue(obj, null);
                elementList.Add(regionControl);
                return elementList;
            }
            else if (settingAttr.Type == SettingType.OutputMeasureResult)
            {
                SMeasureResultValue resultValue = new SMeasureResultValue();
                MeasureResultPnl.Visible = true;
                MeasureResultPnl.Height = ItemHeight;
                resultValue.Height = ItemHeight;
                resultValue.Dock = DockStyle.Fill;
                resultValue.Entity = (MeasureResult)pi.GetValue(obj, null);
                MeasureResultPnl.Controls.Add(resultValue);

                var sMeasureResult = new SMeasureResult();
                sMeasureResult.Width = ItemWith;
                sMeasureResult.Entity = (MeasureResult)pi.GetValue(obj, null);
                elementList.Add(sMeasureResult);

                return elementList;
            }
            else if (settingAttr.Type == SettingType.StatusIndicator)
            {
                // The indicator watches the model property named by pi.Name and shows "√" or "×".
                // Wrapping it in a label-width panel makes it fill the content column of a
                // standard row beside the label.
                var passIndicator = new PassIndicator();
                passIndicator.IndicatorPropertyName = pi.Name;
                passIndicator.PassText = "√";
                passIndicator.FailText = "×";
                passIndicator.Entity = (ModelBase)obj;
                passIndicator.Dock = DockStyle.Fill;
                passIndicator.Margin = new Padding(0, 3, 0, 3);
                contentCtrl = new Panel() { Margin = new Padding(0), Width = LableWidth, Height = ItemHeight, Controls = { passIndicator } };
            }
            else if (settingAttr.Type == SettingType.PassIndicator)
            {
                // This indicator goes into the fixed PassIndicatorPnl above the rows and adds
                // nothing to the container; no property name is given to it.
                var passIndicator = new PassIndicator();
                PassIndicatorPnl.Visible = true;
                PassIndicatorPnl.Height = ItemHeight;
                passIndicator.Dock = DockStyle.Fill;
                passIndicator.Entity = (ModelBase)obj;
                PassIndicatorPnl.Controls.Add(passIndicator);
                return elementList;
            }
            else if (settingAttr.Type == SettingType.GlobalInfo)
            {
                // Global info does not read the property value; it only fills and shows
                // TopInfoPnl.
                var globalInfoCtrl = new SGlobalInfo();
                TopInfoPnl.Visible = true;
                TopInfoPnl.Height = ItemHeight;
                globalInfoCtrl.Dock = DockStyle.Fill;
                TopInfoPnl.Controls.Add(globalInfoCtrl);
                return elementList;
            }
            else if (settingAttr.Type == SettingType.Button)
            {
                // The property is an int counter. The Tag carries the model and its PropertyInfo
                // so Button_Click can increment it; the button spans the full row width and has no
                // separate label.
                Button btn = new Button();
                btn.BackColor = System.Drawing.Color.Transparent;
                btn.Tag = new object[] { obj, pi };
                btn.Text = displayLbl.Text;
                btn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                btn.Click += Button_Click;
                btn.Width = ItemWith;
                btn.Height = 24;
                btn.Margin = new Padding(2, ButtonTopMargin, 0, ButtonTopMargin);
                elementList.Add(btn);
                return elementList;
            }
            else if (settingAttr.Type == SettingType.LoadSaveSetting)
            {
                // Expects an ObservableCollection<string> of recent paths; any other type gives
                // null here.
                var recentFiles = pi.GetValue(obj, null) as ObservableCollection<string>;
                //按钮和下拉框
                isSaveLoadElement = true;
                contentCtrl = GenerateSaveLoadElement(displayLbl.Text, recentFiles);
                elementList.Add(contentCtrl);
                return elementList;
            }
            else if (settingAttr.Type == SettingType.Info)
            {
                // The text is set once from ToString, so a null value at this point throws, while
                // later null values from Model_PropertyChanged show as empty text. Updates arrive
                // through mInfoDicts rather than a binding.
                TextBox tb = new TextBox();
                tb.Width = ContentWidth;
                tb.Margin = new Padding(0, TextBoxTopMargin, 0, 0);
                tb.ReadOnly = true;
                tb.Text = pi.GetValue(obj, null).ToString();
                mInfoDicts.Add(pi.Name, tb);
                contentCtrl = tb;
            }
            else
            {
                // Remaining properties get a ValidationTextBox with the attribute's min/max
                // limits. The Text binding keeps the default update mode, so edits reach the model
                // on validation, for example when focus leaves the box, unlike the combos and
                // check box.
                var tb = new ValidationTextBox();
                tb.MaxCheck = settingAttr.MaxCheck;
                tb.MaxEqualValid = settingAttr.MaxEqualValid;
                tb.MaxValue = settingAttr.MaxValue;
                tb.MinCheck = settingAttr.MinCheck;
                tb.MinEqualValid = settingAttr.MinEqualValid;
                tb.MinValue = settingAttr.MinValue;
                tb.Width = ContentWidth;
                tb.Margin = new Padding(0, TextBoxTopMargin, 0, 0);
                Binding dataBinding = new Binding("Text", obj, pi.Name);
                tb.DataBindings.Add(dataBinding);
                contentCtrl = tb;
            }

            // A standard row: label and content side by side in a non-wrapping flow panel of width
            // 320 and height 30.
            var flowPnl = new FlowLayoutPanel();
            flowPnl.Margin = new Padding(0);
            flowPnl.Padding = new Padding(0);
            flowPnl.WrapContents = false;
            flowPnl.Width = ItemWith;
            flowPnl.Height = isSaveLoadElement ? contentCtrl.Height : ItemHeight;
            flowPnl.Controls.Add(displayLbl);
            flowPnl.Controls.Add(contentCtrl);
            elementList.Add(flowPnl);
            return elementList;
        }

        /// <summary>
        /// Handles only two cases: a Collapse change, and changes to properties shown as Info text
        /// boxes. Every other property name is ignored here.
        /// </summary>
        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "Collapse")
            {
                HandleCollapse();
                return;
            }

            if(mInfoDicts.ContainsKey(e.PropertyName))
            {
                // The value is read again by reflection, and null becomes an empty string instead
                // of calling ToString on it.
                var pi = mModel.GetType().GetProperty(e.PropertyName);
                var tb = mInfoDicts[e.PropertyName];
                string info = "";
                if(pi.GetValue(mModel, null) != null)
                {
                    info = pi.GetValue(mModel, null).ToString();
                }
                // PropertyChanged may be raised on a non-UI thread; Invoke runs the assignment
                // synchronously on the text box's thread.
                if (tb.InvokeRequired)
                {
                    tb.Invoke(new Action(() => { tb.Text = info; }));
                }
                else
                {
                    tb.Text = info;
                }
            }
        }

        /// <summary>
        /// Returns the flow panel holding the generated rows, so callers can add further controls
        /// to the same column.
        /// </summary>
        public Panel GetContainerPanel()
        {
            return ContainerPnl;
        }

        /// <summary>
        /// Glyph rules: collapsed with hidden visuals shows "◄", collapsed otherwise shows "►",
        /// expanded shows "▼" whatever HideVisualElements is. Only the container is hidden when
        /// collapsed; the title and top panels stay.
        /// </summary>
        public void HandleCollapse()
        {
            var module = mModel as ModuleBase;
            if(module == null)
            {
                return;
            }

            if (module.Collapse)
            {
                if(module.HideVisualElements)
                {
                    DetailLbl.Text = "◄";
                }
                else
                {
                    DetailLbl.Text = "►";
                }
                
                ContainerPnl.Visible = false;
            }
            else
            {
                DetailLbl.Text = "▼";
                ContainerPnl.Visible = true;
            }
        }

        /// <summary>
        /// Wired to both the arrow and the name label. HandleCollapse gives the same result if it
        /// runs again from the Collapse change notification.
        /// </summary>
        private void DetailLbl_Click(object sender, EventArgs e)
        {
            ModuleBase module = mModel as ModuleBase;
            if (module == null)
            {
                return;
            }
            module.Collapse = !module.Collapse;

            HandleCollapse();
        }

        private void NameLbl_DoubleClick(object sender, EventArgs e)
        {
            // Only DataBase models show a message; modules and other models ignore the
            // double-click.
            DataBase dataBase = mModel as DataBase;
            if (dataBase == null)
            {
                return;
            }
            System.Windows.Forms.MessageBox.Show(dataBase.Message);
        }

        private void DelBtn_Click(object sender, EventArgs e)
        {
            var module = mModel as ModuleBase;
            if (module == null)
            {
                return;
            }

            // Removal goes through MSystem; this panel does not remove itself here.
            MSystem.GetInstance().RemoveModule(module);
        }

        private void CopyBtn_Click(object sender, EventArgs e)
        {
            var module = mModel as ModuleBase;
            if (module == null)
            {
                return;
            }
            // The module's Clone is added through MSystem as a new module.
            MSystem.GetInstance().AddModule(module.Clone());
        }

        private void HideVisualBtn_Click(object sender, EventArgs e)
        {
            ModuleBase module = mModel as ModuleBase;
            if (module == null)
            {
                return;
            }
            // The flag only changes the glyph while collapsed; HandleCollapse is called to show
            // that at once.
            module.HideVisualElements = !module.HideVisualElements;

            HandleCollapse();
        }

        /// <summary>
        /// Also wired to the labels and hover buttons, so the strip stays shown while the pointer
        /// moves over them. While UIEnabled is false the strip never appears.
        /// </summary>
        private void TitleTPnl_MouseEnter(object sender, EventArgs e)
        {
            if(!MSystem.GetInstance().UIEnabled)
            {
                return;
            }
            MoreOperationTPnl.Visible = true;
        }

        private void TitleTPnl_MouseLeave(object sender, EventArgs e)
        {
            MoreOperationTPnl.Visible = false;
        }

        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Writes the selection straight to the model: the property named by the combo's first
            // binding is set to SelectedValue by reflection. Missing bindings, member names or
            // properties make it do nothing.
            var cb = sender as ComboBox;
            if (cb != null && cb.DataBindings != null && cb.DataBindings.Count > 0)
            {
                Binding dataBinding = cb.DataBindings[0];
                if(dataBinding.BindingMemberInfo.BindingMember != null && dataBinding.DataSource != null)
                {
                    var pi = dataBinding.DataSource.GetType().GetProperty(dataBinding.BindingMemberInfo.BindingMember);
                    if (pi != null)
                    {
                        pi.SetValue(dataBinding.DataSource, cb.SelectedValue, null);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the full selected path as the combo's tooltip, since the box itself is narrower
        /// than its 400-pixel drop-down.
        /// </summary>
        private void RecentFilesComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var comboBox = sender as ComboBox;
            string filePath = (string)comboBox.SelectedItem;

            ToolTip toolTip = new ToolTip();
            toolTip.SetToolTip(comboBox, filePath);
        }

        /// <summary>
        /// Reads the int property and writes it back plus one, for example 3 becomes 4. The (int)
        /// cast requires the property to hold an int.
        /// </summary>
        private void Button_Click(object sender, EventArgs e)
        {
            var btn = sender as Button;
            var tag = btn.Tag as object[];
            var target = tag[0];
            var pi = tag[1] as PropertyInfo;

            var methodValue = (int)pi.GetValue(target, null);
            pi.SetValue(target, ++methodValue, null);
        }

        //0:Open 1:Save 2:Load 3:SetAsDefault
        private void LoadSaveSettingButton_Click(object sender, EventArgs e)
        {
            // Tag layout from GenerateSaveLoadElement: operation code, recent-files combo,
            // recent-files list.
            var btn = sender as Button;
            var tag = btn.Tag as object[];
            var loadOrSave = (int)tag[0];
            var comboBox = tag[1] as ComboBox;
            var recentFiles = tag[2] as ObservableCollection<string>;
            // Fixed default file name, replaced by the combo's selection when it is non-empty; it
            // is the starting name for the dialogs and the path for Load.
            string filePath = "SizectorS Measure Settings.mpmes";
            if(comboBox.SelectedItem != null && (string)comboBox.SelectedItem != "")
            {
                filePath = (string)comboBox.SelectedItem;
            }

            // Open and Save only choose a path here and fall through to the shared load/save step
            // below; Load and SetAsDefault finish inside their own branches.
            if(loadOrSave == 0)//Open
            {
                var openFileDlg = new OpenFileDialog();
                openFileDlg.Filter = "SizectorS Measure Settings|*.mpmes";
                openFileDlg.FileName = filePath;
                if (DialogResult.OK != openFileDlg.ShowDialog())
                {
                    return;
                }
                filePath = openFileDlg.FileName;
            }
            else if(loadOrSave == 1)//Save
            {
                var saveFileDlg = new SaveFileDialog();
                saveFileDlg.Filter = "SizectorS Measure Settings|*.mpmes";
                saveFileDlg.FileName = filePath;
                if (DialogResult.OK != saveFileDlg.ShowDialog())
                {
                    return;
                }
                filePath = saveFileDlg.FileName;
            }
            else if(loadOrSave == 2)//Load
            {
                // Load uses the selected path directly without a dialog, and an exception counts
                // as failure.
                if (mDisableLoadSetting)
                {
                    return;
                }
                bool loadSuccess = false;
                try
                {
                    loadSuccess = MSystem.GetInstance().LoadConfiguration(filePath);
                }
                catch
                {
                    loadSuccess = false;
                }
                if (loadSuccess)
                {
                    MessageBox.Show(Language.Translate("LanlaZa.LoadSuccess"));
                    return;
                }
                // On failure the path is dropped from both the model's recent list and the combo,
                // which holds its own copy of the items.
                recentFiles.Remove(filePath);
                comboBox.Items.Remove(filePath);
                MessageBox.Show(Language.Translate("LanlaZa.LoadFail"));
                return;
            }
            else//SetAsDefault
            {
                // Records the selected path, or "" with no selection, as MSystem's default file
                // and turns default loading on; success is reported with the save message.
                MSystem.GetInstance().DefaultLoadFileName = comboBox.SelectedItem == null ? "" : (string)comboBox.SelectedItem;
                MSystem.GetInstance().DefaultLoadSetting = true;
                MessageBox.Show(Language.Translate("LanlaZa.SaveSuccess"));
                return;
            }

            // Open loads the chosen file, Save writes to it; any exception counts as failure.
            bool isSuccess = false;
            try
            {
                if(loadOrSave == 0)
                {
                    isSuccess = MSystem.GetInstance().LoadConfiguration(filePath);
                }
                else
                {
                    isSuccess = MSystem.GetInstance().SaveConfiguration(filePath);
                }
                
            }
            catch
            {
                isSuccess = false;
            }

            if (isSuccess)
            {
                // Most-recent-first list capped at 10: a new path is inserted at the front and the
                // oldest is dropped, so with 10 entries a new path X briefly makes 11, then the
                // last is removed. A known path is moved to the front instead.
                if (!recentFiles.Contains(filePath))
                {
                    recentFiles.Insert(0, filePath);
                    if (recentFiles.Count > 10)
                    {
                        recentFiles.RemoveAt(recentFiles.Count - 1);
                    }
                }
                else
                {
                    recentFiles.Move(recentFiles.IndexOf(filePath), 0);
                }

                // The combo's items are a separate copy, so they are rebuilt from the reordered
                // list and the used path is reselected, with Load suppressed meanwhile.
                mDisableLoadSetting = true;
                comboBox.Items.Clear();
                comboBox.Items.AddRange(recentFiles.ToArray());
                comboBox.SelectedItem = filePath;
                mDisableLoadSetting = false;
            }
            else
            {
                comboBox.SelectedItem = "";
            }

            // Only codes 0 and 1 reach this point: Open reports the load messages, Save the save
            // messages.
            MessageBox.Show(Language.Translate(loadOrSave == 0 ? 
                isSuccess ? "LanlaZa.LoadSuccess" : "LanlaZa.LoadFail" : 
                isSuccess ? "LanlaZa.SaveSuccess" : "LanlaZa.SaveFail"));
        }

        /// <summary>
        /// Builds a three-column table: title, Open and Save on the first row; SetAsDefault
        /// spanning two columns on the second; a "recent" label, the recent-files combo and Load on
        /// the third. Every button shares the combo and list through its Tag, differing only in the
        /// operation code.
        /// </summary>
        private Control GenerateSaveLoadElement(string title, ObservableCollection<string> recentFiles)
        {
            //标题
            Label titleLbl = new Label();
            titleLbl.Margin = new Padding(0);
            titleLbl.Dock = DockStyle.Fill;
            titleLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            titleLbl.Text = title;

            //标题
            Label recentLbl = new Label();
            recentLbl.Margin = new Padding(0);
            recentLbl.Dock = DockStyle.Fill;
            recentLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            recentLbl.Text = Language.Translate("LanlaZa.RecentSettings");

            //ComboBox
            var comboBox = new ComboBox();
            comboBox.Margin = new Padding(1, ComboBoxTopMargin, 0, ComboBoxTopMargin);
            comboBox.Dock = DockStyle.Fill;
            comboBox.DropDownWidth = 400;
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;

            comboBox.Margin = new Padding(0, ComboBoxTopMargin, 3, ComboBoxTopMargin);
            // The combo starts with a copy of the recent paths taken at build time; later changes
            // to the list reach it only through LoadSaveSettingButton_Click.
            comboBox.Items.AddRange(recentFiles.ToArray());
            comboBox.SelectedItem = "";
            comboBox.Tag = recentFiles;
            comboBox.SelectedIndexChanged += RecentFilesComboBox_SelectedIndexChanged;

            Button load_Button = new Button();
            load_Button.BackColor = System.Drawing.Color.Transparent;
            load_Button.Text = Language.Translate("LanlaZa.Load");
            load_Button.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            load_Button.Margin = new Padding(3, ButtonTopMargin, 0, ButtonTopMargin);
            load_Button.Dock = DockStyle.Fill;
            load_Button.Tag = new object[] { 2, comboBox, recentFiles };
            load_Button.Click += LoadSaveSettingButton_Click;

            Button open_Button = new Button();
            open_Button.BackColor = System.Drawing.Color.Transparent;
            open_Button.Text = Language.Translate("LanlaZa.Open");
            open_Button.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            open_Button.Margin = new Padding(0, ButtonTopMargin, 3, ButtonTopMargin);
            open_Button.Dock = DockStyle.Fill;
            open_Button.Tag = new object[] { 0, comboBox, recentFiles };
            open_Button.Click += LoadSaveSettingButton_Click;

            Button save_Button = new Button();
            save_Button.BackColor = System.Drawing.Color.Transparent;
            save_Button.Text = Language.Translate("LanlaZa.Save");
            save_Button.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            save_Button.Margin = new Padding(3, ButtonTopMargin, 0, ButtonTopMargin);
            save_Button.Dock = DockStyle.Fill;
            save_Button.Tag = new object[] { 1, comboBox, recentFiles };
            save_Button.Click += LoadSaveSettingButton_Click;

            Button default_Button = new Button();
            default_Button.BackColor = System.Drawing.Color.Transparent;
            default_Button.Margin = new Padding(0, ButtonTopMargin, 0, ButtonTopMargin);
            default_Button.Dock = DockStyle.Fill;
            default_Button.Text = Language.Translate("LanlaZa.SaveAsDefault");
            default_Button.Tag = new object[] { 3, comboBox, recentFiles };
            default_Button.Click += LoadSaveSettingButton_Click;

            TableLayoutPanel tablePanel = new TableLayoutPanel();
            tablePanel.RowCount = 3;
            tablePanel.ColumnCount = 3;
            // The first column is 159 pixels, one less than the row label, and the other two split
            // the rest equally; the table is 321 by 90, three rows of 30.
            tablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, LableWidth - 1));
            tablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            tablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            tablePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, ItemHeight));
            tablePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, ItemHeight));
            tablePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, ItemHeight));
            tablePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, ItemHeight));
            tablePanel.Size = new System.Drawing.Size(ItemWith + 1, ItemHeight * 3);
            tablePanel.Controls.Add(titleLbl, 0, 0);
            tablePanel.Controls.Add(open_Button, 1, 0);
            tablePanel.Controls.Add(save_Button, 2, 0);
            tablePanel.Controls.Add(default_Button, 1, 1);
            tablePanel.Controls.Add(recentLbl, 0, 2);
            tablePanel.Controls.Add(comboBox, 1, 2);
            tablePanel.Controls.Add(load_Button, 2, 2);
            tablePanel.SetColumnSpan(default_Button, 2);
            tablePanel.Margin = new Padding(0);

            return tablePanel;
        }

        /// <summary>
        /// Lays out a reference collection: title and picker combo on the first row, "+" and "-" on
        /// the second, and the list box on the third; combo and list box span the last two columns,
        /// and the table is 321 by 150.
        /// </summary>
        private Control GenerateCollectionElement(string title, ComboBox cb, ListBox lb)
        {
            cb.Margin = new Padding(1, ComboBoxTopMargin, 0, ComboBoxTopMargin);
            lb.Margin = new Padding(1, 0, 0, 0);
            cb.Dock = DockStyle.Fill;
            lb.Dock = DockStyle.Fill;
            lb.BorderStyle = BorderStyle.FixedSingle;

            var displayLbl = new Label();
            displayLbl.Margin = new Padding(0);
            displayLbl.Dock = DockStyle.Fill;
            displayLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            displayLbl.Text = title;

            // Both buttons share one tag array of {combo, list box} so each handler can reach both
            // controls.
            var btnTag = new object[] { cb, lb };
            var addBtn = new Button();
            var delBtn = new Button();
            addBtn.BackColor = System.Drawing.Color.Transparent;
            addBtn.Tag = btnTag;
            addBtn.Text = "+";
            addBtn.Width = ItemHeight;
            addBtn.Height = 24;
            addBtn.Margin = new Padding(0, ButtonTopMargin, 0, 0);
            addBtn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            addBtn.Click += CollectionAddBtn_Click;
            delBtn.BackColor = System.Drawing.Color.Transparent;
            delBtn.Tag = btnTag;
            delBtn.Text = "-";
            delBtn.Width = ItemHeight;
            delBtn.Height = 24;
            delBtn.Margin = new Padding(0, ButtonTopMargin, 0, 0);
            delBtn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            delBtn.Click += CollectionDeleteBtn_Click;


            var tablePnl = new TableLayoutPanel();
            tablePnl.RowCount = 3;
            tablePnl.ColumnCount = 3;
            tablePnl.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, LableWidth - 1));
            // Second column is 36 pixels, just wide enough for a 30-pixel button plus margins.
            tablePnl.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, ItemHeight + 6));
            tablePnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            tablePnl.RowStyles.Add(new RowStyle(SizeType.Absolute, ItemHeight));
            tablePnl.RowStyles.Add(new RowStyle(SizeType.Absolute, ItemHeight + 3));
            tablePnl.RowStyles.Add(new RowStyle(SizeType.Absolute, ItemHeight * 3));
            tablePnl.Size = new System.Drawing.Size(ItemWith + 1, ItemHeight * 5);
            tablePnl.Controls.Add(displayLbl, 0, 0);
            tablePnl.Controls.Add(cb, 1, 0);
            tablePnl.Controls.Add(addBtn, 1, 1);
            tablePnl.Controls.Add(delBtn, 2, 1);
            tablePnl.Controls.Add(lb, 1, 2);
            tablePnl.SetColumnSpan(cb, 2);
            tablePnl.SetColumnSpan(lb, 2);
            tablePnl.Margin = new Padding(0, 0, 0, 3);
            return tablePnl;
        }

        /// <summary>
        /// The list box's DataSource is the BindingSource over the model's list, so removing the
        /// selected item removes it from the model's collection too.
        /// </summary>
        private void CollectionDeleteBtn_Click(object sender, EventArgs e)
        {
            var btn = sender as Button;
            var tag = btn.Tag as object[];
            var lb = tag[1] as ListBox;
            var list = lb.DataSource as System.Collections.IList;
            list.Remove(lb.SelectedItem);
        }

        /// <summary>
        /// Appends the combo's current choice to the model's list through the BindingSource; a
        /// choice already in the list is ignored, so no duplicates are added.
        /// </summary>
        private void CollectionAddBtn_Click(object sender, EventArgs e)
        {
            var btn = sender as Button;
            var tag = btn.Tag as object[];
            var cb = tag[0] as ComboBox;
            var lb = tag[1] as ListBox;

            var list = lb.DataSource as System.Collections.IList;

            if (!list.Contains(cb.SelectedItem))
            {
                list.Add(cb.SelectedItem);
            }

        }

        /// <summary>
        /// Builds a region-list editor: a header row with the title and "+"/"-" buttons, and an
        /// auto-sizing panel below with one editor per region. The title is translated from
        /// DisplayTitle without the property-name fallback used for other rows.
        /// </summary>
        private Control GenerateRegionCollection(SettingAttribute settingAttr, System.Collections.IList collection)
        {
            var titleLbl = new Label();
            titleLbl.Dock = DockStyle.Fill;
            titleLbl.Text = Language.Translate(settingAttr.DisplayTitle);
            titleLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            titleLbl.Margin = new Padding(0);

            var regionPnl = new Panel();
            regionPnl.Margin = new Padding();
            regionPnl.Padding = new Padding(0, 0, 1, 0);
            regionPnl.AutoSize = true;
            regionPnl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            regionPnl.MinimumSize = new System.Drawing.Size(ItemWith + 1, 0);
            // Both buttons share the panel and the model's list so the handlers can keep editors
            // and items one-to-one.
            var tag = new object[2] { regionPnl, collection };

            var addBtn = new Button();
            var delBtn = new Button();
            addBtn.BackColor = System.Drawing.Color.Transparent;
            addBtn.Tag = tag;
            addBtn.Text = "+";
            addBtn.Width = ItemHeight;
            addBtn.Height = 24;
            addBtn.Margin = new Padding(3, ButtonTopMargin, 3, 0);
            addBtn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            addBtn.Padding = new Padding(0);
            addBtn.Click += RegionCollectionAddBtn_Click;
            delBtn.BackColor = System.Drawing.Color.Transparent;
            delBtn.Tag = tag;
            delBtn.Text = "-";
            delBtn.Width = ItemHeight;
            delBtn.Height = 24;
            delBtn.Margin = new Padding(3, ButtonTopMargin, 0, 0);
            delBtn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            delBtn.Padding = new Padding(0);
            delBtn.Click += RegionCollectionDeleteBtn_Click;

            var tablePnl = new TableLayoutPanel();
            tablePnl.Padding = new Padding(0);
            tablePnl.Margin = new Padding(0);
            tablePnl.AutoSize = true;
            tablePnl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tablePnl.RowCount = 2;
            tablePnl.ColumnCount = 3;
            // The title column takes the remaining width; the two button columns are 36 and 33
            // pixels.
            tablePnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            tablePnl.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, ItemHeight + 6));
            tablePnl.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, ItemHeight + 3));
            tablePnl.RowStyles.Add(new RowStyle(SizeType.Absolute, ItemHeight));
            tablePnl.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            tablePnl.Width = ItemWith + 1;
            tablePnl.Controls.Add(titleLbl, 0, 0);
            tablePnl.Controls.Add(addBtn, 1, 0);
            tablePnl.Controls.Add(delBtn, 2, 0);
            tablePnl.Controls.Add(regionPnl, 0, 1);
            tablePnl.SetColumnSpan(regionPnl, 3);

            // One editor per existing item, in list order; the casts require circle items for
            // CircleRegion and rectangle items otherwise.
            foreach (var item in collection)
            {
                if (settingAttr.Type == SettingType.CircleRegion)
                {
                    var rectRegion = new SCircleRegion();
                    rectRegion.Width = ItemWith;
                    rectRegion.Margin = new Padding(0);
                    rectRegion.Entity = (CircleRegion)item;
                    rectRegion.Dock = DockStyle.Bottom;
                    regionPnl.Controls.Add(rectRegion);
                }
                else
                {
                    var rectRegion = new SRectangleRegion();
                    rectRegion.Width = ItemWith;
                    rectRegion.Margin = new Padding(0);
                    rectRegion.Entity = (RectangleRegion)item;
                    rectRegion.Dock = DockStyle.Bottom;
                    regionPnl.Controls.Add(rectRegion);
                }
            }

            return tablePnl;
        }

        /// <summary>
        /// Removes the last editor and the last region together, but only while more than one
        /// region exists, so at least one always remains: with 2 regions one press leaves 1 and
        /// further presses do nothing.
        /// </summary>
        private void RegionCollectionDeleteBtn_Click(object sender, EventArgs e)
        {
            var btn = sender as Button;
            var tag = btn.Tag as object[];
            var panel = tag[0] as Panel;
            var collection = tag[1] as System.Collections.IList;
            if (collection.Count > 1)
            {
                panel.Controls.Remove(panel.Controls[panel.Controls.Count - 1]);
                collection.Remove(collection[collection.Count - 1]);
            }
        }

        /// <summary>
        /// Builds a new region of the list's element type and adds it together with its editor,
        /// keeping both in step.
        /// </summary>
        private void RegionCollectionAddBtn_Click(object sender, EventArgs e)
        {
            var btn = sender as Button;
            var tag = btn.Tag as object[];
            var panel = tag[0] as Panel;
            var collection = tag[1] as System.Collections.IList;

            // Takes the item type from the list's first generic argument, so the collection must
            // be a generic list such as List<T>.
            var itemType = collection.GetType().GetGenericArguments()[0];
            if (itemType.IsEquivalentTo(typeof(CircleRegion)))
            {
                var circleRegion = CircleRegion.CreateInstance(true);
                collection.Add(circleRegion);
                var regionCtrl = new SCircleRegion();
                regionCtrl.Width = ItemWith;
                regionCtrl.Margin = new Padding(0);
                regionCtrl.Entity = circleRegion;
                regionCtrl.Dock = DockStyle.Bottom;
                panel.Controls.Add(regionCtrl);
            }
            else
            {
                RectangleRegion rectRegion;
                // EdgeRectangleRegion lists get that subtype; every other non-circle list receives
                // a plain RectangleRegion.
                if (itemType.IsEquivalentTo(typeof(EdgeRectangleRegion)))
                {
                    rectRegion = EdgeRectangleRegion.CreateInstance(true);
                }
                else
                {
                    rectRegion = RectangleRegion.CreateInstance(true);
                }
                collection.Add(rectRegion);
                var regionCtrl = new SRectangleRegion();
                regionCtrl.Width = ItemWith;
                regionCtrl.Margin = new Padding(0);
                regionCtrl.Entity = rectRegion;
                regionCtrl.Dock = DockStyle.Bottom;
                panel.Controls.Add(regionCtrl);
            }
        }
    }
}
