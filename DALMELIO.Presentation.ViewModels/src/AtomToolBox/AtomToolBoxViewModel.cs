/*
 * Fills an atom toolbox with one group per atom tool from ToolBoxService and hands double-clicked
 * items to the diagram designer service. Search and DiagramDesignerType are only stored and
 * announced here; nothing in this class reads them.
 */
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.DiagramDesigner;

namespace DALMELIO.Presentation.ViewModels.AtomToolBox
{
    public class AtomToolBoxViewModel : ToolBoxViewModelBase
    {
        #region Fields

        private DiagramDesignerType _diagramDesignerType;

        private string _search = string.Empty;
        #endregion

        #region Constructors

        public AtomToolBoxViewModel()
            : base("AtomToolBox")
        {
            ItemDoubleClickCommand = new Command("ItemDoubleClick", ItemDoubleClick);
        }

        #endregion

        #region Public Members

        public ICommand ItemDoubleClickCommand { get; set; }

        public DiagramDesignerType DiagramDesignerType
        {
            get { return _diagramDesignerType; }
            set
            {
                if (_diagramDesignerType != value)
                {
                    _diagramDesignerType = value;
                    RaisePropertyChanged("DiagramDesignerType");
                }
            }
        }

        public string Search
        {
            get { return _search; }
            set
            {
                if (_search != value)
                {
                    _search = value;
                    RaisePropertyChanged("Search");
                }
            }
        }

        #endregion

        #region Protected Members
        /// <summary>
        /// Adds a GroupToolViewModel for each atom tool except the one named exactly "Auto". The
        /// match is case-sensitive, so a tool named "auto" would still be added. Each group gets
        /// the key "AtomsGroup." plus the tool name, so a tool named Logic gets "AtomsGroup.Logic".
        /// </summary>
        protected override void Reload()
        {
            foreach (var tool in ToolBoxService.AtomTools)
            {
                if (!tool.Name.Equals("Auto"))
                {
                    Add(new GroupToolViewModel(tool, "AtomsGroup." + tool.Name));
                }
            }
        }
        #endregion

        #region Private Members
        private void ItemDoubleClick(object obj)
        {
            // Stores the command parameter unchanged on the shared designer service; this class
            // does nothing else with the double-clicked item.
            ServiceManager.Instance.GetService<IDiagramDesignerService>().DoubleClickAtomInfo = obj;
        }
        #endregion
    }
}
