/*
 * Holds a message text and its level for display, and each setter raises PropertyChanged only when
 * the value actually changes.
 */
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.Common
{
    public class MessageViewModel : ViewModel
    {
        private MessageLevel _level;
        private string _msg;

        public string Msg
        {
            get => _msg;
            set
            {
                if (_msg != value)
                {
                    _msg = value;
                    RaisePropertyChanged("Msg");
                }
            }
        }

        public MessageLevel Level
        {
            get => _level;
            set
            {
                if (_level != value)
                {
                    _level = value;
                    RaisePropertyChanged("Level");
                }
            }
        }

        public void Update(string msg, MessageLevel level)
        {
            // Msg is set before Level, so a listener that reacts to Msg still sees the previous
            // Level.
            Msg = msg;
            Level = level;
        }
    }
}
