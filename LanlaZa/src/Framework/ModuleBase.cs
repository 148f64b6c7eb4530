using System.Linq;

using System.Windows.Forms;

namespace LanlaZa.Framework
{
    //Collapse(縮起來)

    public abstract class ModuleBase : ObserverBase
    {
        bool mCollapse = true;
        [Setting(Hidden = true)]
        public bool Collapse
        {
            get { return mCollapse; }
            set
            {
                // Expanding also unhides visual elements, but only on a real change outside
                // loading.
                if (Set(ref mCollapse, value, () => Collapse) && !ModelBase.IsLoading && !value)
                {
                    HideVisualElements = false;
                }
            }
        }

        bool mHideVisualElements = false;

        [Setting(Hidden = true, DisplayTitle = "LanlaZa.HideVisualElements", Order = SettingOrderEnum.Higher)]
        public bool HideVisualElements
        {
            get { return mHideVisualElements; }
            set
            {
                if (Set(ref mHideVisualElements, value, () => HideVisualElements) && !ModelBase.IsLoading)
                {
                    MSystem.GetInstance().FireModuleHideVisualElementsEvent();
                    // Hiding forces a collapse. Collapse=true never writes back to
                    // HideVisualElements, so the two setters cannot loop.
                    if (HideVisualElements == true)
                        Collapse = true;
                }
            }
        }

        public ModuleBase()
        {
            EnableKey();
            AllocateId();
        }

        #region Cloneable
        public abstract ModuleBase Clone();

        public virtual void CopyFrom(ModuleBase from)
        {
            if (from == null)
                return;

            // Order matters: copying an expanded state clears HideVisualElements, and the next
            // line then restores the source's value.
            Collapse = from.Collapse;
            HideVisualElements = from.HideVisualElements;


        }

        
        #endregion Cloneable
    }
}
