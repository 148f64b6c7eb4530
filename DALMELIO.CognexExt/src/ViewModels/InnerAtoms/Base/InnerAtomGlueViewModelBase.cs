/*
 * Lets a user edit an atom's pass/fail limits and see the outcome. The limits are Max, Min, their
 * enable flags and AsAbs, and each is read from and written to the atom's setting. Every setter
 * that changes a value writes the setting, reruns the atom at once, and then notifies both its own
 * property and Result. Result and Value are read from the atom's output items by name. A
 * StatusChanged handler, attached in the constructor and detached in OnClean, refreshes those
 * outputs and ErrorText whenever the atom's status changes. This handler is added alongside the
 * one the base class attaches.
 */
using System;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms.Base
{
    public abstract class InnerAtomGlueViewModelBase : InnerAtomViewModelBase
    {
        protected InnerAtomGlueViewModelBase(IAtom atom)
            : base(atom)
        {
            this.Atom.StatusChanged += Atom_StatusChanged;
        }

        /// <summary>
        /// Detaches this class's status handler before the base detaches its own, so a cleaned view
        /// model no longer raises notifications when the atom changes status.
        /// </summary>
        protected override void OnClean()
        {
            this.Atom.StatusChanged -= Atom_StatusChanged;
            base.OnClean();
        }

        #region Properties
        public double Max
        {
            get { return (this.Atom.Setting as InnerAtomGlueSettingBase).Max; }
            set
            {
                // The equality check means writing back the same limit, for example 5.0 over 5.0,
                // neither reruns the tool nor raises notifications.
                if (this.Max != value)
                {
                    (this.Atom.Setting as InnerAtomGlueSettingBase).Max = value;
                    // The atom reruns before Result is notified, so a binding that reads Result
                    // sees the outcome under the new limit and not the old one.
                    this.Atom.Run(false);
                    RaisePropertyChanged("Max");
                    RaisePropertyChanged("Result");
                }
            }
        }

        public double Min
        {
            get { return (this.Atom.Setting as InnerAtomGlueSettingBase).Min; }
            set
            {

                if (this.Min != value)
                {
                    (this.Atom.Setting as InnerAtomGlueSettingBase).Min = value;
                    this.Atom.Run(false);
                    RaisePropertyChanged("Min");
                    RaisePropertyChanged("Result");
                }
            }
        }

        public bool MaxEnabled
        {
            get { return (this.Atom.Setting as InnerAtomGlueSettingBase).MaxEnabled; }
            set
            {
                if (this.MaxEnabled != value)
                {
                    (this.Atom.Setting as InnerAtomGlueSettingBase).MaxEnabled = value;
                    this.Atom.Run(false);
                    RaisePropertyChanged("MaxEnabled");
                    RaisePropertyChanged("Result");
                }
            }
        }

        public bool MinEnabled
        {
            get { return (this.Atom.Setting as InnerAtomGlueSettingBase).MinEnabled; }
            set
            {
                if (this.MinEnabled != value)
                {
                    (this.Atom.Setting as InnerAtomGlueSettingBase).MinEnabled = value;
                    this.Atom.Run(false);
                    RaisePropertyChanged("MinEnabled");
                    RaisePropertyChanged("Result");
                }
            }
        }

        /// <summary>
        /// Read-only and never notified, so the view reads it only when it first binds.
        /// </summary>
        public bool CanAbs
        {
            get
            {
                return (this.Atom.Setting as InnerAtomGlueSettingBase).CanAbs;
            }
        }

        public bool AsAbs
        {
            get { return (this.Atom.Setting as InnerAtomGlueSettingBase).AsAbs; }
            set
            {
                if (this.AsAbs != value)
                {
                    (this.Atom.Setting as InnerAtomGlueSettingBase).AsAbs = value;
                    this.Atom.Run(false);
                    RaisePropertyChanged("AsAbs");
                    RaisePropertyChanged("Result");
                }
            }
        }

        /// <summary>
        /// Casting a null output value to bool? yields null, which gives the view a third state
        /// besides pass and fail.
        /// </summary>
        public bool? Result
        {
            get
            {
                return (bool?)this.Atom.OutputItems.GetItemByName("Result").Value;
            }
        }

        /// <summary>
        /// Returns NaN when there is no "Value" item or its value is null. Otherwise the stored
        /// object must be a boxed double for the unboxing cast to succeed.
        /// </summary>
        public double Value
        {
            get
            {
                object v = this.Atom.OutputItems.GetItemByName("Value")?.Value;
                if (null != v)
                {
                    return (double)v;
                }

                return double.NaN;
            }
        }

        #endregion End properties

        #region MtdsPrivate
        /// <summary>
        /// Runs on every status change, whatever the new status is, so the three output-driven
        /// properties are re-read after any run.
        /// </summary>
        private void Atom_StatusChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged("Result");
            RaisePropertyChanged("Value");
            RaisePropertyChanged("ErrorText");
        }
        #endregion
    }

}
