/*
 * Builds the setting page for the alignment confirm atom. It fills the item list with six
 * reference items for input image, contour model, count, centre X, centre Y and angle, in that
 * display order. All six share one data source filter, which allows every source except
 * `Reference`. Nothing is added unless the atom's input setting is an `AtomPMAlignConfirmSetting`.
 */
using System.Linq;
using DALMELIO.Algorithm.Models.PMAlignConfirm;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.PMAlignConfirm
{
    internal class AtomPMAlignConfirmSettingViewModel : AtomSettingViewModelBase
    {
        public AtomPMAlignConfirmSettingViewModel(AtomPMAlignConfirm atom) : base(atom)
        {
        }

        /// <summary>
        /// Each item binds one field of the setting. The order of `Items.Add` calls sets the order
        /// on the page.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            if (this.InputSetting is AtomPMAlignConfirmSetting setting)
            {
                // ORs all `DataSource` values into one mask and then clears the `Reference` bit.
                // For example, if the values were 1, 2 and 4 and `Reference` were 4, the filter
                // would be 7 & ~4 = 3.
                var filter = ((DataSource[])System.Enum.GetValues(typeof(DataSource)))
                              .Cast<DataSource>()
                              .Aggregate((a, b) => a | b)
                              & (~DataSource.Reference);


                // The input image item uses the shared filter, so a reference source cannot be
                // picked for it.
                var inputImageVM = new AtomRefItemControlViewModel(this.Atom, setting, setting.InputImage)
                {
                    DataSourceFilter = filter,
                    Description = "Atom.AtomPMAlignConfirm.InputImage"
                };
                this.Items.Add(inputImageVM);

                var patternVM = new AtomRefItemControlViewModel(this.Atom, setting, setting.ContourModel)
                {
                    DataSourceFilter = filter,
                    Description = "Atom.AtomPMAlignConfirm.Model"
                };
                this.Items.Add(patternVM);

                var resultItemVM = new AtomRefItemControlViewModel(this.Atom, setting, setting.Count)
                {
                    DataSourceFilter = filter,
                    Description = "Atom.AtomPMAlignConfirm.Count"
                };
                this.Items.Add(resultItemVM);

                var xVM = new AtomRefItemControlViewModel(this.Atom, setting, setting.CenterX)
                {
                    DataSourceFilter = filter,
                    Description = "Atom.AtomPMAlignConfirm.X"
                };
                this.Items.Add(xVM);

                var yVM = new AtomRefItemControlViewModel(this.Atom, setting, setting.CenterY)
                {
                    DataSourceFilter = filter,
                    Description = "Atom.AtomPMAlignConfirm.Y"
                };
                this.Items.Add(yVM);

                var rotationVM = new AtomRefItemControlViewModel(this.Atom, setting, setting.Angle)
                {
                    DataSourceFilter = filter,
                    Description = "Atom.AtomPMAlignConfirm.Rotation"
                };
                this.Items.Add(rotationVM);
            }
        }
    }
}
