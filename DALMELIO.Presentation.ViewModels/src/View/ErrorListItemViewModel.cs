/*
 * Shows one build message for an atom in an error list. The constructor copies the message type,
 * the source atom's display name and the message text out of the BuildInfo. Atom and Info still
 * give access to the original object.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels.View
{
    public class ErrorListItemViewModel : ViewModel
    {
        #region Fields

        private BuildInfo<IAtom> _info;
        private InfoType _type;
        private string _sourceName = string.Empty;
        #endregion

        #region Constructors

        /// <summary>
        /// info and info.Source must not be null, because both are dereferenced here. Later changes
        /// to the BuildInfo do not update Type, SourceName or Description.
        /// </summary>
        public ErrorListItemViewModel(BuildInfo<IAtom> info)
        {
            _info = info;
            Type = info.InfoType;

            SourceName = info.Source.DisplayName;
            Description = info.Info;
        }

        #endregion

        #region Public Members

        public IAtom Atom
        {
            get { return _info.Source; }
        }

        public BuildInfo<IAtom> Info
        {
            get { return _info; }
        }

        public InfoType Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    _type = value;
                    RaisePropertyChanged("Type");
                }
            }
        }

        public string SourceName
        {
            get { return _sourceName; }
            set
            {
                if (_sourceName != value)
                {
                    _sourceName = value;
                    RaisePropertyChanged("SourceName");
                }
            }
        }
        #endregion
    }
}
