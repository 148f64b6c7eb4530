/*
 * Wraps one response model as a checkable row whose check state mirrors its membership in a list
 * shared with the owner. The constructor looks the ID up in that list: a found model is wrapped
 * and starts checked, otherwise a new Normal-type model is made and starts unchecked. Toggling
 * IsChecked raises CheckedChanged and then adds the wrapped model to the shared list or removes it
 * from that list.
 */
namespace DALMELIO.Presentation.ViewModels.Response
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.GlobalSignal;
    using DALMELIO.Models.Base.Specific.Response;

    public class ResponseModelViewModel : ViewModel
    {
        private IList<ResponseModel> _currentModelList;

        private bool _isChecked;

        /// <summary>
        /// Either the instance already held in the shared list or a fresh one that enters the list
        /// only when checked; ModelID edits reach whichever one it is.
        /// </summary>
        private ResponseModel _currentResponseModel { get; set; }

        public string ModelName { get; set; }

        public string ModelID
        {
            get => _currentResponseModel.ModelID;
            set
            {
                _currentResponseModel.ModelID = value;
            }
        }

        public ModelType ModelType => _currentResponseModel.ModelType;

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (this._isChecked != value)
                {
                    this._isChecked = value;
                    // Raised before the list changes, so handlers see the new check state but the
                    // list as it was.
                    CheckedChanged?.Invoke(this, value);
                    this.RaisePropertyChanged(nameof(IsChecked));

                    if (value == false && this._currentModelList.Contains(this._currentResponseModel))
                    {
                        this._currentModelList.Remove(this._currentResponseModel);
                    }
                    else
                    {
                        this._currentModelList.Add(this._currentResponseModel);
                    }
                }
            }
        }

        public event EventHandler<bool> CheckedChanged;

        public ResponseModelViewModel(IList<ResponseModel> currentModelList, string modelID, string modelName)
        {
            ModelName = modelName;

            this._currentModelList = currentModelList;
            var responseModel = currentModelList.FirstOrDefault(x => x.ModelID == modelID);

            if (responseModel != null)
            {
                this._currentResponseModel = responseModel;
                // Set through the field, not the property, so construction raises no event and
                // does not add the model to the list a second time.
                this._isChecked = true;
            }
            else
            {
                this._currentResponseModel = new ResponseModel { ModelID = modelID, ModelType = ModelType.Normal };
            }
        }
    }
}
