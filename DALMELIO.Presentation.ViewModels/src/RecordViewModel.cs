/*
 * Base for view models that show a record; each subclass decides how UpdateRecord displays the
 * IRecord it is given.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Core;
using Microsoft.Win32;
using System.Windows.Controls;
using DALMELIO.Core.Collections;

namespace DALMELIO.Presentation.ViewModels
{
    public abstract class RecordViewModel : ViewModel
    {
        public abstract void UpdateRecord(IRecord record);
    }

}
