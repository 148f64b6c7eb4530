/*
 * Wraps an HMITemplateItem for a template list. Most properties pass reads and writes straight to
 * the item and raise a change after every write, with no equality check. IconPath returns a fixed
 * theme icon for the entries whose name equals the translated ImportTemplate or Blank text. For
 * every other entry it derives the preview image path from the template path. OnClean empties the
 * item's InnerTools dictionary.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Services.Zalnovio.HMI;

namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    public class HMITemplateItemViewModel : ViewModel
    {
        /// <summary>
        /// These three flags default to true and are plain auto properties without change
        /// notification.
        /// </summary>
        public bool ShowRightInfoGrid { get; set; } = true;

        public bool ShowDetailedInfo { get; set; } = true;

        public bool CanEdit { get; set; } = true;

        public HMITemplateItemViewModel(HMITemplateItem item)
        {
            templateItem = item;
        }

        /// <summary>
        /// Replacing the wrapped item raises no change for the properties that read from it.
        /// </summary>
        public HMITemplateItem templateItem { get; set; }

        public string Name
        {
            get => templateItem.Name;
            set
            {
                templateItem.Name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public string NameKey
        {
            get => templateItem.NameKey;
            set
            {
                templateItem.NameKey = value;
                RaisePropertyChanged(nameof(NameKey));
            }
        }

        public string IconPath
        {
            get
            {
                // Compares against the current translation, so the match follows the active
                // language and any template with that same name gets the same icon.
                if (Name == TranslateHelper.Translate("HMITemplateWindowViewModel.ImportTemplate"))
                {
                    // Built relative to ServiceManager.RootPath by stepping one directory up into
                    // the theme icons.
                    return ServiceManager.RootPath + @"..\etc\themes\Theme.Dark\Icons\HMITemplateAdd.png";
                }
                if (Name == TranslateHelper.Translate("HMITemplateWindowViewModel.Blank"))
                {
                    return ServiceManager.RootPath + @"..\etc\themes\Theme.Dark\Icons\HMITemplateBlank.png";
                }

                // Replace is case-sensitive: "Demo.VpZip" becomes "Demo.png", "demo.vpzip" comes
                // back unchanged, and a null Path gives null.
                return Path?.Replace(".VpZip", ".png");
            }
        }

        public double ResolutionX
        {
            get => templateItem.ResolutionX;
            set
            {
                templateItem.ResolutionX = value;
                RaisePropertyChanged(nameof(ResolutionX));
            }
        }

        public double ResolutionY
        {
            get => templateItem.ResolutionY;
            set
            {
                templateItem.ResolutionY = value;
                RaisePropertyChanged(nameof(ResolutionY));
            }
        }

        public uint CameraCount
        {
            get => templateItem.CameraCount;
            set
            {
                templateItem.CameraCount = value;
                RaisePropertyChanged(nameof(CameraCount));
            }
        }

        public string ItemDescription
        {
            get => templateItem.ItemDescription;
            set
            {
                templateItem.ItemDescription = value;
                RaisePropertyChanged(nameof(ItemDescription));
            }
        }

        public string WorkScene
        {
            get => templateItem.WorkScene;
            set
            {
                templateItem.WorkScene = value;
                RaisePropertyChanged(nameof(WorkScene));
            }
        }

        public string Path
        {
            get => templateItem.Path;
            set
            {
                templateItem.Path = value;
                RaisePropertyChanged(nameof(Path));
            }
        }

        public HMITemplateItemLevel ItemLevel
        {
            get => templateItem.ItemLevel;
            set
            {
                templateItem.ItemLevel = value;
                RaisePropertyChanged(nameof(ItemLevel));
            }
        }

        public System.Collections.Generic.Dictionary<string, int> InnerTools
        {
            get => templateItem.InnerTools;
            set
            {
                templateItem.InnerTools = value;
                RaisePropertyChanged(nameof(InnerTools));
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
            // Clears the dictionary held by templateItem itself, so the wrapped item loses those
            // entries too; InnerTools must not be null here.
            InnerTools.Clear();
        }
    }
}
