/*
 * Bridges a PMAlign inner atom to the shared record display used by the set-pin screen. It
 * subscribes to the inner atom's image and graphic events. Each new image becomes a fresh result
 * record. Each graphic update replaces that record's sub-records with a single graphics collection
 * and then pushes the record, together with the owning atom, to the display. Cleaning detaches
 * both handlers and cleans the inner view model.
 */
using System.Collections.Generic;
using System.Windows;
using DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin;
using DALMELIO.CognexExt.Models.Atoms.Connector.SetPin;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Infrastructure.ViewModels;
using Cognex.VisionPro;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.CognexExt.ViewModels.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using Cognex.VisionPro.Implementation;
using DALMELIO.CognexExt.UserControls;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.DLSetPin
{
    /// <summary>
    /// Pin/Hole对象绑定算法
    /// </summary>
    public class PMAlignExecutorViewModel : ViewModel
    {
        IAtom _atom;
        InnerAtom_PMAlign _innerAtom;
        ICogRecord _record;

        public PMAlignExecutorViewModel(IAtom atom, IAtom innerAtom)
        {
            this._atom = atom;
            // The inner atom must be an InnerAtom_PMAlign. Otherwise the cast yields null and the
            // event wiring below throws.
            this._innerAtom = innerAtom as InnerAtom_PMAlign;

            this.InnerVM = new InnerAtom_PMAlign_ViewModel(innerAtom);
            // Removing before adding keeps each handler attached only once.
            _innerAtom.UpdateImage -= PMAlignInnerAtom_UpdateImage;
            _innerAtom.UpdateImage += PMAlignInnerAtom_UpdateImage;
            _innerAtom.UpdateGraphic -= PMAlignInnerAtom_UpdateGraphic;
            _innerAtom.UpdateGraphic += PMAlignInnerAtom_UpdateGraphic;
        }

        public ViewModel InnerVM { get; set; }

        protected override void OnClean()
        {
            _innerAtom.UpdateImage -= PMAlignInnerAtom_UpdateImage;
            _innerAtom.UpdateGraphic -= PMAlignInnerAtom_UpdateGraphic;

            InnerVM.Clean();
            InnerVM = null;

            base.OnClean();
            _innerAtom = null;
            _atom = null;
            DALMELIO.CognexExt.UserControls.RecordDisplayHost.InstanceUsedByAtomSetPin.Clear(_atom as DALMELIO.Models.Base.Specific.Procedure.IAtomCog);
        }

        private void PMAlignInnerAtom_UpdateImage(InnerAtomBase atom, ICogImage image)
        {
            // A new record replaces the old one for each image, so graphics attached to the
            // previous image are dropped until the next graphic update.
            _record = new Cognex.VisionPro.Implementation.CogRecord("PMAlign", typeof(ICogImage), Cognex.VisionPro.CogRecordUsageConstants.Result, true, image, "");
        }

        private void PMAlignInnerAtom_UpdateGraphic(InnerAtomBase atom, System.Collections.Generic.List<GraphicInfo> graphics)
        {
            // Before any image has arrived, the graphics are not stored, and the display is handed
            // the current record as it stands.
            if (_record != null)
            {
                // Clearing first stops repeated graphic updates from piling up several graphics
                // sub-records.
                _record.SubRecords.Clear();
                CogGraphicCollection collection = new CogGraphicCollection();
                CogRecord record = new CogRecord("PMAlignGraphics", typeof(CogGraphicCollection), CogRecordUsageConstants.Result, true, collection, "");

                this._record.SubRecords.Add(record);
                // Graphics from every GraphicInfo are flattened into the one collection. For
                // example, two entries with 3 and 2 graphics give 5 graphics in a single
                // sub-record.
                foreach (var item in graphics)
                {
                    foreach (ICogGraphic g in item.Graphics)
                    {
                        collection.Add(g);
                    }
                }
            }
            DALMELIO.CognexExt.UserControls.RecordDisplayHost.InstanceUsedByAtomSetPin.SetRecord(_record, _atom as DALMELIO.Models.Base.Specific.Procedure.IAtomCog);
        }
    }
}
