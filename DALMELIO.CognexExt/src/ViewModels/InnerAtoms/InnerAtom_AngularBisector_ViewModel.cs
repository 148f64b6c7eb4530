/*
 * Lets the user pick two line inputs for an angular-bisector atom and shows the atom's image and
 * graphics. The list combines CogLine and CogLineSegment data that come before this atom, sorted
 * by name. Each new pick writes its ID into the setting, redraws the segment graphics and
 * refreshes the setting status. The constructor pushes the space name to the tool and then calls
 * UpdateDisplay, which fills the list and restores both picks from the stored IDs. RunAtom runs
 * the tool and draws the result graphics only when the tool accepts.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    public class InnerAtom_AngularBisector_ViewModel : InnerAtomViewModelBase
    {
        /// <summary>
        /// Backing fields for the two picks. A null pick is kept here, but the stored setting ID is
        /// left unchanged.
        /// </summary>
        private InnerRefAtomData selectedSegment1;
        private InnerRefAtomData selectedSegment2;

        /// <summary>
        /// Empties the shared list in place and drops the display host.
        /// </summary>
        protected override void OnClean()
        {
            SegmentDatas.Clear();
            DisplayHost = null;
        }

        /// <summary>
        /// Both are cast once in the constructor, so the constructor only works with an
        /// InnerAtom_AngularBisector whose setting is an InnerAtomSetting_AngularBisector.
        /// </summary>
        private InnerAtomSetting_AngularBisector _settings { get; set; }
        private InnerAtom_AngularBisector _atom { get; set; }

        public ObservableCollection<InnerRefAtomData> SegmentDatas { get; set; } = new ObservableCollection<InnerRefAtomData>();

        public InnerRefAtomData SelectedSegment1
        {
            get => selectedSegment1;
            set
            {
                // Acts only on a real change. A null value updates the field and returns before
                // the setting, redraw, notification and status update.
                if (selectedSegment1 != value)
                {
                    selectedSegment1 = value;
                    if (value is null)
                    {
                        return;
                    }
                    else
                    {
                        _settings.Segment1 = value.ID;
                        _atom.TriggerToUpdateGraphic(_atom, _atom.GetSegemtnsGraphics());
                        RaisePropertyChanged(nameof(SelectedSegment1));
                        _atom.UpdateSettingStatus();
                    }
                }
            }
        }

        public InnerRefAtomData SelectedSegment2
        {
            get => selectedSegment2;
            set
            {
                if (selectedSegment2 != value)
                {
                    selectedSegment2 = value;
                    if (value is null)
                    {
                        return;
                    }
                    else
                    {
                        _settings.Segment2 = value.ID;
                        _atom.TriggerToUpdateGraphic(_atom, _atom.GetSegemtnsGraphics());
                        RaisePropertyChanged(nameof(SelectedSegment2));
                        _atom.UpdateSettingStatus();
                    }
                }
            }
        }

        public RecordDisplayHost DisplayHost { get; private set; }

        public InnerAtom_AngularBisector_ViewModel(IAtom atom) : base(atom)
        {
            _atom = atom as InnerAtom_AngularBisector;
            _settings = _atom.Setting as InnerAtomSetting_AngularBisector;

            // Any space name other than "#" is pushed to the tool before the first display.
            if (_settings.UsingSpaceName != "#")
            {
                _atom.UpdateSpaceNameToTool();
            }

            UpdateDisplay();
        }

        /// <summary>
        /// Runs from the constructor and again on later refreshes, with the same list instance each
        /// time, so the view needs no new collection notification.
        /// </summary>
        public override void UpdateDisplay()
        {
            //資料
            //資料只拿Line或LineSegment
            IEnumerable<InnerRefAtomData> lineDatas = _atom.ManagerBlongTo.UpdateAvaliableDataItems(_atom.StepBlongTo.GetGlobalIndex(_atom), typeof(Cognex.VisionPro.CogLine));
            // Both queries use this atom's global index in its step, so the list offers only data
            // that is available at this atom's position.
            IEnumerable<InnerRefAtomData> segmentDatas = _atom.ManagerBlongTo.UpdateAvaliableDataItems(_atom.StepBlongTo.GetGlobalIndex(_atom), typeof(Cognex.VisionPro.CogLineSegment));

            SegmentDatas.Clear();//先全部清掉
            SegmentDatas.AddRange(lineDatas);
            SegmentDatas.AddRange(segmentDatas);
            // ToList fixes the sorted copy before Clear. OrderBy is lazy over SegmentDatas, so
            // clearing first would empty the source. For example, lines "L2" and "L1" plus segment
            // "S0" come back as L1, L2, S0.
            var temp = SegmentDatas.OrderBy(x => x.Name).ToList();
            SegmentDatas.Clear();
            SegmentDatas.AddRange(temp);

            // An ID that resolves to null, or to the object already picked, causes no write back
            // into the settings.
            SelectedSegment1 = _atom.ManagerBlongTo.GetInnerRefAtomData(_settings.Segment1);
            SelectedSegment2 = _atom.ManagerBlongTo.GetInnerRefAtomData(_settings.Segment2);

            // Both graphic sets are removed before the tool image and the input segments are drawn
            // again, so old graphics do not pile up.
            _atom.TriggerToRemoveGraphic(_atom, false);
            _atom.TriggerToRemoveGraphic(_atom, true);
            _atom.TriggerToUpdateImage(_atom, _atom.GetToolImage());
            _atom.TriggerToUpdateGraphic(_atom, _atom.GetSegemtnsGraphics());
        }

        /// <summary>
        /// Both kinds of graphics are always cleared. The input image and result graphics come back
        /// only on an Accept result, so a rejected run leaves the display empty.
        /// </summary>
        public override void RunAtom()
        {
            _atom.Run(false, false);

            var cogtool = _atom.AngleLineLineTool;
            _atom.TriggerToRemoveGraphic(_atom, false);
            _atom.TriggerToRemoveGraphic(_atom, true);
            if (cogtool.RunStatus.Result == Cognex.VisionPro.CogToolResultConstants.Accept)
            {
                _atom.TriggerToUpdateImage(_atom, cogtool.InputImage);
                //算出新的線，把原本的線清掉，然後畫直線                
                _atom.TriggerToUpdateGraphic(_atom, _atom.GetResultGraphics(cogtool));
            }

            // Status and error text are copied after the run, whether or not the run succeeded.
            AtomStatus = _atom.Status;
            ErrorText = (Atom.Setting as InnerAtomInputSettingBase)?.ErrorText;
        }
    }
}
