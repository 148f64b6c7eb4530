using System;
using DALMELIO.Core.Utilities;
using DALMELIO.Models.Base.ViewModels;



namespace DALMELIO.Infrastructure.DataTypes
{
    /// <summary>
    /// This class defines a simple ErrorMessage class used by the Error Service.
    /// </summary>
    public class ErrorMessage : NotificationObject
    {
        private int _index;
        private string _message;


        /// <summary>
        /// Initializes a new instance of the ErrorMessage class.
        /// </summary>
        /// <param name="sender">The sender of the error message.</param>
        /// <param name="message">The message.</param>
        public ErrorMessage(object sender, string message = "")
        {
            // Throws when the sender is null; the message may be empty.
            Validator.CheckArgumentNotNull(sender, "sender");
            this.Sender = sender;
            this.Message = message;
        }

        /// <summary>
        /// Position of the message, set by its owner; this class never assigns it.
        /// </summary>
        public int Index
        {
            get
            {
                return _index;
            }

            set
            {
                _index = value;

                RaisePropertyChanged(() => Index);
            }
        }

        /// <summary>
        /// Gets the message of the error.
        /// </summary>
        public string Message
        {
            get
            {
                return _message;
            }

            set
            {
                _message = value;

                RaisePropertyChanged(() => Message);
            }
        }

        /// <summary>
        /// Gets the sender of the error message.
        /// </summary>
        public object Sender
        {
            get;
            private set;
        }
    }
}
