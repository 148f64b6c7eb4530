/*
 * Holds the row count, column count and horizontal and vertical gaps for pasting HMI items as a
 * matrix from a menu. The item passes itself as its command parameter, so the command handler
 * reads all four values from one object.
 */
using DALMELIO.Presentation.ViewModels.DiagramDesigner.AtomMenu;

namespace DALMELIO.Presentation.ViewModels.HMI
{
    public class HMIPasteMatrixMeunItemViewModel:MenuItemViewModel
    {
        private int _columns;

        public int Columns
        {
            get { return _columns; }
            set 
            { 
                // Each setter raises a change only when the value differs, so assigning the same
                // number stays silent.
                if (_columns != value)
                {
                    _columns = value;
                    RaisePropertyChanged("Columns");
                }
            }
        }

        private int _rows;

        public int Rows
        {
            get { return _rows; }
            set
            {
                if (_rows != value)
                {
                    _rows = value;
                    RaisePropertyChanged("Rows");
                }
            }
        }

        /// <summary>
        /// Gaps start at 2, while rows and columns start at 0 until they are set.
        /// </summary>
        private int _horizontalGap = 2;

        public int HorizontalGap
        {
            get { return _horizontalGap; }
            set 
            {
                if (_horizontalGap != value)
                {

                    _horizontalGap = value;
                    RaisePropertyChanged("HorizontalGap");
                }
            }
        }

        private int _verticalGap = 2;

        public int VerticalGap
        {
            get { return _verticalGap; }
            set 
            {
                if (_verticalGap != value)
                {
                    _verticalGap = value;
                    RaisePropertyChanged("VerticalGap");
                }
            }
        }


        /// <summary>
        /// Setting CommandParameter to this lets the command read the current values when it runs.
        /// </summary>
        public HMIPasteMatrixMeunItemViewModel() 
        {
            CommandParameter = this;
        }


    }
}
