/*
 * Thin wrapper over one TrainItem that exposes its image and ID plus a Selected flag, which raises
 * a change only when the value actually changes.
 */
using System;
using DALMELIO.Algorithm.Wrapper.Tool.ELClassify;
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Algorithm.ViewModels.ELClassify
{
    public class TrainingItemViewModel:ViewModel
    {
        private bool _selected;
        private TrainItem _item;
        public IVPImage Image => _item != null ? _item.Image : null;

        public bool Selected
        {
            get => _selected;
            set
            {
                if (_selected == value) { return; }
                _selected = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// After OnClean drops the item, ID reads Guid.Empty and Image reads null.
        /// </summary>
        public Guid ID => _item != null ? _item.ID : Guid.Empty;

        public TrainingItemViewModel(TrainItem item)
        {
            _item = item;
        }

        protected override void OnClean()
        {
            base.OnClean();
            _item = null;
        }

        public TrainItem ItemData => _item;
    }
}
