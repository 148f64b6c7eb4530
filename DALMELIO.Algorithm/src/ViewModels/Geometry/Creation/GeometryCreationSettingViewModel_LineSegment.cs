/*
 * Edits the line-segment case of geometry creation: four reference inputs for the X and Y of the
 * start and end points, and four checkboxes that switch parts of the result display. InitRefItems,
 * called from the base constructor, builds all eight only when the setting is a
 * GeometryCreationSetting_LineSegment. It adds the checkboxes to the parent's graphic display list
 * and binds each one to a flag on that setting. OnClean releases them all before the base cleanup.
 */
using DALMELIO.Core;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Algorithm.Models.Geometry;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Creation
{
    public class GeometryCreationSettingViewModel_LineSegment : GeometryCreationSettingBaseViewModel
    {
        #region Properties
        /// <summary>
        /// The input data model
        /// </summary>
        public GeometryCreationSetting_LineSegment Setting_LineSegment { get; set; }

        /// <summary>
        /// Reference inputs for the start point's X and Y, then the end point's; all are built in
        /// InitRefItems.
        /// </summary>
        public RefItemControlViewModel RefStartPointXViewModel { get; set; }
        public RefItemControlViewModel RefStartPointYViewModel { get; set; }
        public RefItemControlViewModel RefEndPointXViewModel { get; set; }
        public RefItemControlViewModel RefEndPointYViewModel { get; set; }

        /// <summary>
        /// return the line to be displayed 
        /// </summary>
        public CheckBoxHeaderViewModel ShowLineVM { get; set; }

        /// <summary>
        /// return the segment to be displayed 
        /// </summary>
        public CheckBoxHeaderViewModel ShowSegmentVM { get; set; }

        /// <summary>
        /// return the Center to be displayed 
        /// </summary>
        public CheckBoxHeaderViewModel ShowCenterVM { get; set; }

        /// <summary>
        /// return the Vector to be displayed 
        /// </summary>
        public CheckBoxHeaderViewModel ShowVectorVM { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// The body is empty because the base constructor has already run InitRefItems.
        /// </summary>
        public GeometryCreationSettingViewModel_LineSegment(
            AtomGeometryCreationSettingViewModel viewModelInput, GeometryCreationSettingBase creationSettingInput)
            : base(viewModelInput, creationSettingInput)
        {

        }
        #endregion

        #region Clean
        /// <summary>
        /// Expects InitRefItems to have built every child, which happens when the setting passed in
        /// was a GeometryCreationSetting_LineSegment.
        /// </summary>
        protected override void OnClean()
        {
            RefStartPointXViewModel.Clean();
            RefStartPointYViewModel.Clean();
            RefEndPointXViewModel.Clean();
            RefEndPointYViewModel.Clean();

            ShowLineVM.Clean();
            ShowSegmentVM.Clean();
            ShowCenterVM.Clean();
            ShowVectorVM.Clean();

            base.OnClean();
        }
        #endregion



        #region Methods
        /// <summary>
        /// For any other setting type nothing is assigned and nothing is added to the display list.
        /// </summary>
        public override void InitRefItems()
        {
            GeometryCreationSettingBase setting = this.CreationSettingInput;

            if (setting is GeometryCreationSetting_LineSegment setting_LineSegment)
            {
                this.Setting_LineSegment = setting_LineSegment;

                // Each checkbox setter writes its flag into the setting and then calls
                // UpdateResultRecord on the parent, so a toggle refreshes the result record at
                // once. Each getter reads the same flag back.
                ShowLineVM = new CheckBoxHeaderViewModel(
                    "Atom.Algorithm2D.ShowLine",
                    v => { setting_LineSegment.ShowLine = v; ViewModelInput.UpdateResultRecord(); },
                    () => { return setting_LineSegment.ShowLine; });

                ShowSegmentVM = new CheckBoxHeaderViewModel(
                    "Atom.Algorithm2D.ShowSegment",
                    v => { setting_LineSegment.ShowSegment = v; ViewModelInput.UpdateResultRecord(); },
                    () => { return setting_LineSegment.ShowSegment; });

                ShowCenterVM = new CheckBoxHeaderViewModel(
                    "Atom.Algorithm2D.ShowCenter",
                    v => { setting_LineSegment.ShowCenter = v; ViewModelInput.UpdateResultRecord(); },
                    () => { return setting_LineSegment.ShowCenter; });

                ShowVectorVM = new CheckBoxHeaderViewModel(
                    "Atom.Algorithm2D.ShowVector",
                    v => { setting_LineSegment.ShowVector = v; ViewModelInput.UpdateResultRecord(); },
                    () => { return setting_LineSegment.ShowVector; });


                // The parent page clears this list before a new child is built, so after a type
                // switch it holds only these four, in the order line, segment, center, vector.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowLineVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowSegmentVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowCenterVM);
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowVectorVM);

                // Each reference input is built from the setting's _atomAlgo and _atomAlgoSetting
                // plus the matching reference field, and carries a translation key as its
                // Description.
                RefStartPointXViewModel = new AtomRefItemControlViewModel(setting_LineSegment._atomAlgo, setting_LineSegment._atomAlgoSetting, setting_LineSegment.RefStartPointX) { Description = "Atom.Algorithm2D.StartPointX" };
                RefStartPointYViewModel = new AtomRefItemControlViewModel(setting_LineSegment._atomAlgo, setting_LineSegment._atomAlgoSetting, setting_LineSegment.RefStartPointY) { Description = "Atom.Algorithm2D.StartPointY" };

                // The end point inputs mirror the start point ones and are bound to RefEndPointX
                // and RefEndPointY.
                RefEndPointXViewModel = new AtomRefItemControlViewModel(setting_LineSegment._atomAlgo, setting_LineSegment._atomAlgoSetting, setting_LineSegment.RefEndPointX) { Description = "Atom.Algorithm2D.EndPointX" };
                RefEndPointYViewModel = new AtomRefItemControlViewModel(setting_LineSegment._atomAlgo, setting_LineSegment._atomAlgoSetting, setting_LineSegment.RefEndPointY) { Description = "Atom.Algorithm2D.EndPointY" };
            }
        }

        #endregion
    }
}
