/*
 * The view model for the procedure picker window: a list of procedures and the selected one.
 */
using System.Collections.Generic;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.HalconTools.Models;
namespace DALMELIO.HalconTools.ViewModels.Atom.EngineExcutor
{
    public class HalconEngineProcdureSelectWindowViewModel : ViewModel
    {
        /// <summary>
        /// Starts empty and is filled by the caller before the window opens.
        /// </summary>
        public List<HProcdureContent> ProcdureContents { get; set; } = new List<HProcdureContent>();
        private HProcdureContent _selectedProcdureContent;
        public HProcdureContent SelectedProcdureContent
        {
            get { return _selectedProcdureContent; }
            // The change notice lets bindings follow a selection set in code or in the view.
            set { _selectedProcdureContent = value; RaisePropertyChanged(nameof(SelectedProcdureContent)); }
        }

    }
}
