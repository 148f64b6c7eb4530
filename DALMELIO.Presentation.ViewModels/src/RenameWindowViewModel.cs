/*
 * Holds the state of a rename dialog: it starts from the old name, checks the edited name with an
 * optional checker and applies it through a setter.
 */
namespace DALMELIO.Presentation.ViewModels
{
    using System;
    using DALMELIO.Infrastructure.Utilities;
    using DALMELIO.Infrastructure.ViewModels;

    public class RenameWindowViewModel : ViewModel
    {
        private string _oldName;
        private Func<string, bool> _checker;
        private Action<string> _setter;
        private string _newName;

        public RenameWindowViewModel(string oldName, Func<string, bool> checker, Action<string> setter)
        {
            this._oldName = oldName;
            this._newName = oldName;
            this._checker = checker;
            this._setter = setter;
        }

        public string NewName
        {
            get
            {
                return this._newName;
            }

            set
            {
                if (value == this._newName)
                {
                    return;
                }

                this._newName = value;
                this.RaisePropertyChanged(nameof(this.NewName));
                // Validity depends on NewName, so both are raised together; assigning the current
                // value raises nothing.
                this.RaisePropertyChanged(nameof(this.IsNewNameOK));
            }
        }

        public bool IsNewNameOK
        {
            get
            {
                // Without a checker every name is accepted, including an empty or unchanged one.
                if (this._checker == null)
                {
                    return true;
                }

                return this._checker(this.NewName);
            }
        }

        /// <summary>
        /// Calls the setter whatever IsNewNameOK says, so the caller decides whether to rename only
        /// accepted names.
        /// </summary>
        public void Rename()
        {
            this._setter(this.NewName);
        }
    }
}
