/*
 * Edits a text label geometry through reference-aware settings: centre X, centre Y, text and
 * rotation, plus a separate list of content items. InitializeSettingItems creates a control per
 * setting and subscribes to it. X, Y, text and rotation go into Items, while the content controls
 * are kept only in Contents. Value changes from a control are written onto the label geometry view
 * model, and reference changes re-evaluate whether the ROI can be edited by hand.
 * UpdateToRefGeometry copies the label's position, text and rotation back into the settings that
 * have no reference, UpdateToGeometry pushes all four the other way, and OnClean unsubscribes
 * every handler.
 */
using System;
using System.Collections.ObjectModel;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Presentation.ViewModels.Geometry;

namespace DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry
{
    public class RefLabelViewModel : RefGeometryViewModel
    {

        #region Members

        /// <summary>
        /// Each of these flags is set only while one item's value is written onto the label. If
        /// that item's handler is re-entered during the write, it returns at once.
        /// </summary>
        private bool _isRefChangingX;
        private bool _isRefChangingY;
        private bool _isRefChangingRotation;
        /// <summary>
        /// Guards UpdateToRefGeometry against being entered again while it writes back the label
        /// values.
        /// </summary>
        private bool _isGeometryChanging;
        private bool _isRefChangingContent;

        #endregion


        #region Constructors

        public RefLabelViewModel(IAtom atom, RefLabel refLabel) : base(atom, refLabel)
        {

        }

        #endregion


        #region Properties

        public RefLabel RefLabel => RefGeometry as RefLabel;

        public VPLabelViewModel LabelVM => GeometryVM as VPLabelViewModel;

        public RefItemControlViewModel XVM { get; private set; }

        public RefItemControlViewModel YVM { get; private set; }

        public RefItemControlViewModel TextVM { get; private set; }

        /// <summary>
        /// Holds one control per content entry of the model, in the same order. These controls are
        /// not part of Items, and the whole collection is replaced on each InitializeSettingItems
        /// call.
        /// </summary>
        public ObservableCollection<RefItemControlViewModel> Contents { get; private set; }

        public RefItemControlViewModel RotationVM { get; private set; }

        public RefItemControlViewModel SkewVM { get; private set; }

        #endregion


        #region Methods

        /// <summary>
        /// Unlike the coordinate editor, this method does not call the base first. Items receives
        /// X, Y, text and rotation in that order. Each no-drag tip is chosen from that item's own
        /// reference mode at creation time.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            XVM = new AtomRefItemControlViewModel(Atom, Setting, RefLabel.X)
            {
                DecimalDigit = 3,
                Description = "Atom.Algorithm2D.CenterX",
                Tip = RefLabel.X.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            XVM.RefItemChanged += XChanged;
            Items.Add(XVM);

            YVM = new AtomRefItemControlViewModel(Atom, Setting, RefLabel.Y)
            {
                DecimalDigit = 3,
                Description = "Atom.Algorithm2D.CenterY",
                Tip = RefLabel.Y.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            YVM.RefItemChanged += YChanged;
            Items.Add(YVM);

            TextVM = new AtomRefItemControlViewModel(Atom, Setting, RefLabel.Text)
            {
                DecimalDigit = 3,
                Description = "Atom.Algorithm2D.Text",
                Tip = RefLabel.Text.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            TextVM.RefItemChanged += TextChanged;
            Items.Add(TextVM);

            // The content controls are built into a local collection and assigned to Contents once
            // at the end, so Contents is swapped in fully built. With zero content entries it
            // becomes an empty collection rather than null.
            var contents = new ObservableCollection<RefItemControlViewModel>();
            for (int i = 0; i < RefLabel.Contents.Count; i++)
            {
                var item = new AtomRefItemControlViewModel(Atom, Setting, RefLabel.Contents[i].Item)
                {
                    Description = "Atom.Algorithm2D.Text",
                };
                item.RefItemChanged += ContentVM_RefItemChanged;
                contents.Add(item);
            }
            Contents = contents;

            RotationVM = new AtomRefItemControlViewModel(Atom, Setting, RefLabel.Rotation)
            {
                DecimalDigit = 3,
                Description = "Atom.Algorithm2D.Rotate",
                Tip = RefLabel.Rotation.IsReferenceMode ? "Atom.Algorithm2D.ROI.NODrag" : string.Empty,
            };
            RotationVM.RefItemChanged += RotationChanged;
            Items.Add(RotationVM);
        }

        /// <summary>
        /// A reference change on any content item recomputes whether the ROI stays editable.
        /// </summary>
        private void ContentVM_RefItemChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingContent)
            {
                return;
            }

            switch (mode)
            {
                case RefChangeMode.Value:
                    {
                        _isRefChangingContent = true;
                        _isRefChangingContent = false;
                        break;
                    }
                case RefChangeMode.Reference:
                    {
                        GeometryVM.EnableEditROI = !HasReference();
                        break;
                    }
            }
        }

        private void XChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingX)
            {
                return;
            }

            switch (mode)
            {
                case RefChangeMode.Value:
                    {
                        _isRefChangingX = true;
                        LabelVM.X = Convert.ToDouble(XVM.Value);
                        _isRefChangingX = false;
                        break;
                    }
                case RefChangeMode.Reference:
                    {
                        GeometryVM.EnableEditROI = !HasReference();
                        break;
                    }
            }
        }

        /// <summary>
        /// Same pattern as XChanged, applied to centre Y.
        /// </summary>
        private void YChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingY)
            {
                return;
            }

            switch (mode)
            {
                case RefChangeMode.Value:
                    {
                        _isRefChangingY = true;
                        LabelVM.Y = Convert.ToDouble(YVM.Value);
                        _isRefChangingY = false;
                        break;
                    }
                case RefChangeMode.Reference:
                    {
                        GeometryVM.EnableEditROI = !HasReference();
                        break;
                    }
            }
        }

        /// <summary>
        /// In Value mode this sets the label text; a value that is not a string becomes null
        /// through the as cast. In Reference mode it re-evaluates whether the ROI is editable.
        /// </summary>
        private void TextChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingY)
            {
                return;
            }

            switch (mode)
            {
                case RefChangeMode.Value:
                    {
                        LabelVM.Text = TextVM.Value as string;
                        break;
                    }
                case RefChangeMode.Reference:
                    {
                        GeometryVM.EnableEditROI = !HasReference();
                        break;
                    }
            }
        }

        /// <summary>
        /// Same pattern as XChanged, applied to the label rotation.
        /// </summary>
        private void RotationChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            if (_isRefChangingRotation)
            {
                return;
            }

            switch (mode)
            {
                case RefChangeMode.Value:
                    {
                        _isRefChangingRotation = true;
                        LabelVM.Rotation = Convert.ToDouble(RotationVM.Value);
                        _isRefChangingRotation = false;
                        break;
                    }
                case RefChangeMode.Reference:
                    {
                        GeometryVM.EnableEditROI = !HasReference();
                        break;
                    }
            }
        }


        /// <summary>
        /// Removes every handler added in InitializeSettingItems, including the one on each content
        /// control, before the base cleanup.
        /// </summary>
        protected override void OnClean()
        {
            XVM.RefItemChanged -= XChanged;
            YVM.RefItemChanged -= YChanged;
            TextVM.RefItemChanged -= TextChanged;
            RotationVM.RefItemChanged -= RotationChanged;
            foreach (var content in Contents)
            {
                content.RefItemChanged -= ContentVM_RefItemChanged;
            }

            base.OnClean();
        }

        /// <summary>
        /// Creates the label geometry from the model; it is locked for editing at once if any
        /// setting is referenced.
        /// </summary>
        protected override VPGeometryViewModel CreateGeometryViewModel()
        {
            return new VPLabelViewModel(RefGeometry.ToGeometry() as Core.Geometry.VPLabel)
            {
                EnableEditROI = !HasReference(),
            };
        }

        /// <summary>
        /// Each of the four settings takes the label's value only when it holds no reference. For
        /// example, with X referenced, a dragged label updates Y, text and rotation, but X keeps
        /// its referenced source.
        /// </summary>
        protected override void UpdateToRefGeometry()
        {
            if (_isGeometryChanging)
            {
                return;
            }

            _isGeometryChanging = true;

            if (!Setting.ContainsReference(RefLabel.X))
            {
                RefLabel.X.CustomValue = LabelVM.X;
            }

            if (!Setting.ContainsReference(RefLabel.Y))
            {
                RefLabel.Y.CustomValue = LabelVM.Y;
            }

            if (!Setting.ContainsReference(RefLabel.Text))
            {
                RefLabel.Text.CustomValue = LabelVM.Text;
            }

            if (!Setting.ContainsReference(RefLabel.Rotation))
            {
                RefLabel.Rotation.CustomValue = LabelVM.Rotation;
            }

            _isGeometryChanging = false;
        }

        protected override void UpdateToGeometry()
        {
            LabelVM.X = Convert.ToDouble(XVM.Value);
            LabelVM.Y = Convert.ToDouble(YVM.Value);
            LabelVM.Text = TextVM.Value as string;
            LabelVM.Rotation = Convert.ToDouble(RotationVM.Value);
        }

        /// <summary>
        /// Returns true when X, Y, text or rotation is bound by a setting reference or is in
        /// reference mode. Content items are not checked here.
        /// </summary>
        protected override bool HasReference()
        {
            return Setting.ContainsReference(RefLabel.X) || RefLabel.X.IsReferenceMode ||
                Setting.ContainsReference(RefLabel.Y) || RefLabel.Y.IsReferenceMode ||
                Setting.ContainsReference(RefLabel.Text) || RefLabel.Text.IsReferenceMode ||
                Setting.ContainsReference(RefLabel.Rotation) || RefLabel.Rotation.IsReferenceMode;

        }

        #endregion
    }
}
