/*
 * Wraps one calibration result item for binding. Every shown value is read straight from the
 * wrapped item, and the three limit settings are written back to it. Each limit setter skips the
 * write when the value is unchanged. Otherwise it raises both its own name and Result, because the
 * pass or fail flag is read from the item and a view must re-read it after a limit moves.
 */
using System;
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public class CalibResultItemViewModel
        : ViewModel
    {
        public CalibResultItemViewModel(ICalibResultItem resultItem)
        {
            Item = resultItem;
        }

        public ICalibResultItem Item { get; }

        public String Property
        {
            get { return Item.Property; }
        }

        public String Value
        {
            get { return Item.Value; }
        }

        public double Min
        {
            get { return Item.Min; }
            set
            {
                // The compare is exact double equality, so any different value, however small the
                // step, counts as a change and notifies.
                if (Item.Min == value)
                {
                    return;
                }

                Item.Min = value;
                RaisePropertyChanged("Min");
                RaisePropertyChanged("Result");
            }
        }

        public double Max
        {
            get { return Item.Max; }
            set
            {
                if (Item.Max == value)
                {
                    return;
                }

                Item.Max = value;
                RaisePropertyChanged("Max");
                RaisePropertyChanged("Result");
            }
        }

        public bool NeedLimit
        {
            get { return Item.NeedLimit; }
            set
            {
                if (Item.NeedLimit == value)
                {
                    return;
                }

                Item.NeedLimit = value;
                RaisePropertyChanged("NeedLimit");
                RaisePropertyChanged("Result");
            }
        }

        /// <summary>
        /// Read-only here. Within this class its notification is raised only from the Min, Max and
        /// NeedLimit setters.
        /// </summary>
        public bool Result
        {
            get { return Item.Result; }
        }

        public bool IsToolData
        {
            get { return Item.IsToolData; }
        }

        public bool HasUnit
        {
            get { return Item.HasUnit; }
        }

        public String Unit
        {
            get { return Item.Unit; }
        }

        public CalibResultConstants Tag
        {
            get { return Item.Tag; }
        }
    }
}
