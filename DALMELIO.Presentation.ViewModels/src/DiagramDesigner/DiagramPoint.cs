/*
 * A bindable wrapper around a single DPoint that raises a Point change notification only when a
 * different value is assigned.
 */
namespace DALMELIO.Presentation.ViewModels.DiagramDesigner
{
    using DALMELIO.Infrastructure.Commands;
    using DALMELIO.Infrastructure.Input;
    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Core.DataTypes;
 
    /// <summary>
    /// DiagramPoint.
    /// </summary>
    public class DiagramPoint : ViewModel
    {
        private DPoint _point;

        /// <summary>
        /// Gets or sets the point.
        /// </summary>
        public DPoint Point
        {
            get
            {
                return this._point;
            }
            set
            {
                // This uses the DPoint inequality operator, so assigning an equal point raises no
                // notification.
                if (this._point != value)
                {
                    this._point = value;
                    this.RaisePropertyChanged("Point");
                }
            }
        }        
    }
}
