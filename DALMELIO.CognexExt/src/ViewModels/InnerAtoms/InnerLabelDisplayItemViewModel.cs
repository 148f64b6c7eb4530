/*
 * Exposes one label display item for editing and keeps its Cognex interactive label in step with
 * it. Each editable property compares against the model, writes through, asks the item to update
 * its interactive graphic and then notifies the view; renames are first checked through the
 * CheckAllowRename event. The label's content is a reference chosen through an embedded reference
 * control limited to numeric, boolean and string types, and any change to that reference also
 * refreshes the graphic.
 */
namespace DALMELIO.CognexExt.ViewModels.InnerAtoms;

using Cognex.VisionPro;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;

/// <summary>
/// Returns false to veto renaming the label from oldName to newName.
/// </summary>
public delegate bool CheckAllowRenameDelegate(InnerLabelDisplayItemViewModel sender, string oldName,string newName); 
public class InnerLabelDisplayItemViewModel : ViewModel
{
    public event CheckAllowRenameDelegate CheckAllowRename;
    public InnerLabelDisplayItem Item { get; }

    public double X
    {
        get=> Item.X;
        set
        {
            // A position change redraws the interactive label at once; the exact-equality check
            // skips the redraw when the same coordinate is set again.
            if (Item.X != value)
            {
                Item.X=value;
                Item.UpdateCogInteractiveGraphic();
                RaisePropertyChanged(nameof(X));
            }
        }
    }

    public double Y
    {
        get => Item.Y;
        set
        {
            if (Item.Y != value)
            {
                Item.Y = value;
                Item.UpdateCogInteractiveGraphic();
                RaisePropertyChanged(nameof(Y));
            }
        }
    }

    public string Title
    {
        get => Item.Title;
        set
        {
            if (Item.Title == value)
            {
                return;
            }
            // A subscriber returning false cancels the rename; with no subscriber the invocation
            // yields null, which is not false, so the rename goes ahead. Raising the notification
            // without changing the value makes the bound editor read back the old title.
            if(CheckAllowRename?.Invoke(this,Item.Title,value)==false)
            {
                RaisePropertyChanged(nameof(Title));
                return;
            }
            Item.Title = value;
            Item.UpdateCogInteractiveGraphic();
            RaisePropertyChanged(nameof(Title));
        }
    }

    public bool ForceRedWhenNG
    {
        get => Item.ForceRedWhenNG;
        set
        {
            if (Item.ForceRedWhenNG == value)
            {
                return;
            }
            Item.ForceRedWhenNG = value;
            Item.UpdateCogInteractiveGraphic();
            RaisePropertyChanged(nameof(ForceRedWhenNG));
        }
    }

    public LabelDisplayMode Mode => Item.Mode;

    public bool Visible
    {
        get => Item.Visible;
        set
        {
            if (Item.Visible == value)
            {
                return;
            }
            Item.Visible = value;
            Item.UpdateCogInteractiveGraphic();
            RaisePropertyChanged(nameof(Visible));
        }
    }

    public bool IsBold
    {
        get => Item.IsBold;
        set
        {
            if (Item.IsBold == value)
            {
                return;
            }
            Item.IsBold = value;
            Item.UpdateCogInteractiveGraphic();
            RaisePropertyChanged(nameof(IsBold));
        }
    }

    public double FontSize
    {
        get => Item.FontSize;
        set
        {
            if (Item.FontSize == value)
            {
                return;
            }
            Item.FontSize = value;
            Item.UpdateCogInteractiveGraphic();
            RaisePropertyChanged(nameof(FontSize));
        }
    }

    /// <summary>
    /// Read from the item; the CustomColor setter also raises a notification for this property so
    /// views bound to it read it again.
    /// </summary>
    public CogColorConstants Color => Item.Color;

    public string CustomColor
    {
        get =>Item.CustomColor;
        set
        {
            if(Item.CustomColor == value)
            {
                return;
            }
            Item.CustomColor = value;
            Item.UpdateCogInteractiveGraphic();
            RaisePropertyChanged(nameof(CustomColor));
            RaisePropertyChanged(nameof(Color));
        }
    }

    public RefItemControlViewModel ContentVM { get; private set; }

    public CogGraphicLabelAlignmentConstants Alignment
    {
        get=> Item.Alignment;
        set
        {
            if (Item.Alignment == value)
            {
                return;
            }
            Item.Alignment = value;
            Item.UpdateCogInteractiveGraphic();
            RaisePropertyChanged(nameof(Alignment));
        }
    }
    

    public bool AllowRemove => Item.AllowRemove;

    public string Tip => Item.Tip;

    public InnerLabelDisplayItemViewModel(InnerLabelDisplayItem item,IAtom parentAtom)
    {
        Item= item;
        // The reference control is built against the parent atom and its setting with the item's
        // current Content, and only the listed primitive and string types can be picked as label
        // content.
        ContentVM = new AtomRefItemControlViewModel(parentAtom, parentAtom.Setting, item.Content) {
            CompatibleTypes=new List<Type> { typeof(short), typeof(ushort), typeof(Int32), typeof(UInt32), typeof(Int64), typeof(UInt64), typeof(float), typeof(double), typeof(bool), typeof(string) } };
        ContentVM.RefItemChanged += ContentVM_RefItemChanged;
    }

    /// <summary>
    /// Any change to the referenced content redraws the label; the mode and arguments are not
    /// inspected.
    /// </summary>
    private void ContentVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
    {
        Item.UpdateCogInteractiveGraphic();
    }

    /// <summary>
    /// Detaches the handler and cleans the reference control before dropping it, so the control no
    /// longer calls back into this item.
    /// </summary>
    protected override void OnClean()
    {
        base.OnClean();
        ContentVM.RefItemChanged -= ContentVM_RefItemChanged;
        ContentVM?.Clean();
        ContentVM = null;
    }
}
