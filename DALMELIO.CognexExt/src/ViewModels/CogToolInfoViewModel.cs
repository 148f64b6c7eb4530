/*
 * Builds a view-model tree that mirrors a CogToolInfo tree, recursing through the base
 * constructor. Each child becomes either a none-graphic node or a result-graphic node. Expanded is
 * recomputed on each read, so a branch counts as expanded when any descendant result node has an
 * enabled include item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.CognexExt.ViewModels
{
    public abstract class CogToolInfoViewModel : ViewModel
    {
        public ObservableCollection<CogToolInfoViewModel> Children { get; } = new ObservableCollection<CogToolInfoViewModel>();
        public CogToolInfoViewModel(CogToolInfo cogToolInfo)
        {
            Info = cogToolInfo;

            // Every child that is not a CogToolNoneGraphic is cast with as to the result-graphic
            // type.
            foreach (var item in cogToolInfo.Children)
            {
                if (item is CogToolNoneGraphic cogToolNoneGraphic)
                {
                    Children.Add(new CogToolNoneGraphicViewModel(cogToolNoneGraphic));
                }
                else
                {
                    Children.Add(new CogToolResultGraphicViewModel(item as CogToolResultGraphicNonGeneric));
                }
            }
        }

        public CogToolInfo Info { get; set; }
        public string Name => Info.Name;
        public string Type => Info.Type;
        public bool CanConfigGraphic => Info.CanConfigGraphic;
        public virtual bool Expanded
        {
            get
            {
                if (Children.Count > 0)
                {
                    return Children.Any(x => x.Expanded);
                }
                return false;
            }
        }
    }

    public class CogToolNoneGraphicViewModel : CogToolInfoViewModel
    {
        public CogToolNoneGraphicViewModel(CogToolNoneGraphic cogToolInfo) : base(cogToolInfo)
        {
        }
    }

    public class CogToolResultGraphicViewModel : CogToolInfoViewModel
    {
        public List<EnumItemBaseViewModel> IncludeItemVMs { get; } = new List<EnumItemBaseViewModel>();

        public CogToolResultGraphicViewModel(CogToolResultGraphicNonGeneric cogToolInfo) : base(cogToolInfo)
        {
            // Replaces the initializer's empty list with one wrapper per include item. Toggling
            // Enabled on a wrapper writes through to the item and so changes Expanded.
            IncludeItemVMs = cogToolInfo.GetIncludeItems().Select(x => new EnumItemBaseViewModel(x)).ToList();
        }

        public override bool Expanded
        {
            get
            {
                return IncludeItemVMs.Any(x => x.Enabled);
            }
        }
    }
}
