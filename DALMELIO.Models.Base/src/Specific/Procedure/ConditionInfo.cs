using System;

namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// One branch condition: the branch is taken when the branch data equals Case. The default
    /// branch (IsDefault) is taken when no condition matches.
    /// </summary>
    public class ConditionInfo
    {
        private string _name;
        private string _case;

        public int Id { get; set; }

        public string Name
        {
            get => _name;
            set
            {
                if (_name == value)
                    return;
                _name = value;
                Updated?.Invoke(this, EventArgs.Empty);
            }
        }

        public string Case
        {
            get => _case;
            set
            {
                if (_case == value)
                    return;
                _case = value;
                Updated?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsEnabled { get; set; }

        public bool IsDefault { get; set; }

        /// <summary>
        /// Raised when Name or Case changes.
        /// </summary>
        public event EventHandler Updated;
    }
}
