/*
 * Edits one boolean condition of an account rule. It wraps the shared AccountRefItemInfo, offers
 * the condition as a "True"/"False" choice for a list control, and owns a reference-picker child
 * view model built from the same item. Choosing a value writes the matching bool straight into the
 * shared info, and cleaning this view model also cleans the child.
 */
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.HMI;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using System.Collections.Generic;

namespace DALMELIO.Presentation.ViewModels.AccountAuthority
{
    public class ConditionViewModel : ViewModel
    {
        #region Data

        private IList<string> _conditions;
        private string _selectedCondition;

        #endregion

        #region Constructors

        public ConditionViewModel(IInputSetting inputSetting, AccountRefItemInfo refItemInfo)
        {
            _conditions = new List<string>() { "True", "False" };
            ConditionRefItemInfo = refItemInfo;
            RefItemControlVM = new HMIRefItemControlViewModel(inputSetting, refItemInfo.RefItemInfo);
            // Limits the reference picker to these four data sources.
            RefItemControlVM.DataSourceFilter = DataSource.Atom | DataSource.Variable | DataSource.Recipe | DataSource.SystemVariable;
            _selectedCondition = ConditionRefItemInfo.Condition ? "True" : "False";
        }

        #endregion

        #region Properties

        public AccountRefItemInfo ConditionRefItemInfo { get; }

        public HMIRefItemControlViewModel RefItemControlVM { get; }

        public string SelectedCondition
        {
            get { return _selectedCondition; }
            set
            {
                if (value != _selectedCondition)
                {
                    _selectedCondition = value;
                    RaisePropertyChanged("SelectedCondition");

                    // Only the two strings in Conditions change the model. Any other string is
                    // stored and notified but leaves ConditionRefItemInfo.Condition as it was.
                    if (value == "True")
                    {
                        ConditionRefItemInfo.Condition = true;
                    }
                    else if (value == "False")
                    {
                        ConditionRefItemInfo.Condition = false;
                    }
                }
            }
        }

        public IList<string> Conditions
        {
            get { return _conditions; }
        }

        #endregion

        protected override void OnClean()
        {
            base.OnClean();
            // The child was created in the constructor, so it is cleaned here as well.
            RefItemControlVM.Clean();
        }
    }
}
