using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Interface;
using DALMELIO.Core.SuperLog;
using DALMELIO.FileService;
using DALMELIO.Models.Base.Specific.Atoms;
using DALMELIO.Models.Base.Specific.Atoms.Images.Search;
using DALMELIO.Models.Base.Specific.DataExchanges;
using DALMELIO.Models.Base.Specific.Datas;
using DALMELIO.Models.Base.Specific.ImageAI;
using DALMELIO.ViewModels.Snapshot;

namespace DALMELIO.CognexExt.UserControls.Preview
{
    public partial class CogPreview : UserControl
    {
        /// <summary>
        /// Only builds the XAML; cmbSnaps has no items or bindings set here, so any content must
        /// come from outside this control.
        /// </summary>
        public CogPreview()
        { 
            InitializeComponent();
        }
    }
}
