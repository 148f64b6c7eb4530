/*
 * Base view model for an item on the diagram designer canvas. It holds a design item, a selection
 * flag, a top/left position and a Z order, and each of these raises a change notification only
 * when its value actually changes. The designer service is looked up once at construction and
 * exposed to subclasses. Remove and HasIntersection are virtual hooks that here do nothing or
 * return false. The remove command is created on first read and forwards to Remove. AttachPoint
 * snaps a coordinate to the attach grid when that setting is on and clamps it to the canvas.
 */
namespace DALMELIO.Presentation.ViewModels.DiagramDesigner
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using DALMELIO.Core;
    using DALMELIO.Core.Collections;
    using DALMELIO.Core.DataTypes;
    using DALMELIO.Infrastructure.Commands;
    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Models.Base.Parameters;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Services.SystemServices;

    /// <summary>
    /// DesignerCompositionViewModel.
    /// </summary>
    public class DesignerCompositionViewModel : ViewModel, ISet, IPosition, ISelectable
    {   
        // service
        private IDiagramDesignerService _diagramDesignerService;

        // selected
        private bool _isSelected;

        // position
        private double _top;
        private double _left;

        private int _zIndex;

        // command        
        private ICommand _removeCommand;

        // design item
        private IDiagramDesignItem _diagramDesignItem;

        /// <summary>
        /// DesignerCompositionViewModel 생성자 입니다.
        /// </summary>
        /// <param name="item"> Diagram design item</param>
        public DesignerCompositionViewModel(IDiagramDesignItem item)
        {
            this._diagramDesignItem = item;
            // The service is resolved once here; subclasses read this cached reference through
            // DiagramDesignerService instead of asking the manager again.
            this._diagramDesignerService = ServiceManager.Instance.GetService<IDiagramDesignerService>();
        }

        /// <summary>
        /// Gets DiagramDesignerService.
        /// </summary>
        protected IDiagramDesignerService DiagramDesignerService
        {
            get 
            {
                return this._diagramDesignerService; 
            }
        }
        
        /// <summary>
        /// Gets DiagramDesignItem.
        /// </summary>
        public IDiagramDesignItem DiagramDesignItem
        {
            get 
            {
                return this._diagramDesignItem; 
            }
        }

        /// <summary>
        /// Gets or sets whether this instance is selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }
            set
            {
                // The equality check keeps bound views from being notified when the same value is
                // assigned again.
                if (this._isSelected != value)
                {
                    this._isSelected = value;
                    this.RaisePropertyChanged("IsSelected");
                }
            }
        }
 
        /// <summary>
        /// Gets or sets the top.
        /// </summary>
        public virtual double Top
        {
            get
            {
                return this._top;
            }
            set
            {
                // The doubles are compared exactly, so any difference, however small, raises a
                // notification; Left behaves the same way.
                if (this._top != value)
                {
                    this._top = value;
                    this.RaisePropertyChanged("Top");
                }
            }
        }

        /// <summary>
        /// Gets or sets the left.
        /// </summary>
        public virtual double Left
        {
            get
            {
                return this._left;
            }
            set
            {
                if (this._left != value)
                {
                    this._left = value;
                    this.RaisePropertyChanged("Left");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Z-Index.
        /// </summary>
        public virtual int ZIndex
        {
            get
            {
                return this._zIndex;
            }
            set
            {
                if (this._zIndex != value)
                {
                    this._zIndex = value;
                    this.RaisePropertyChanged("ZIndex");
                }
            }
        }

        /// <summary>
        /// Gets remove command.
        /// </summary>
        public ICommand RemoveCommand
        {
            get
            {
                if (this._removeCommand == null)
                {
                    // Built lazily and cached, so every read returns the same instance, and its
                    // can-execute predicate returns true for any argument.
                    this._removeCommand = new Command("Remove", this.Remove, null, (obj) => { return true; });
                }

                return this._removeCommand;                
            }
        }

        /// <summary>
        /// Method on Remove.
        /// </summary>
        /// <param name="obj">object .</param>
        protected virtual void Remove(object obj)
        {

        }

        /// <summary>
        /// Method on has intersection.
        /// </summary>
        /// <param name="rect">DRect .</param>
        /// <returns>bool.</returns>
        public virtual bool HasIntersection(DRect rect)
        {
            // Reports no overlap for any rectangle; it is virtual so a derived type can supply a
            // real test.
            return false;
        }

        /// <summary>
        /// Method on attach Point.
        /// </summary>
        /// <param name="size">double.</param>
        /// <param name="isLeft">bool .</param>
        /// <returns>double.</returns>
        protected double AttachPoint(double size, bool isLeft)
        {
            // Snaps and clamps one coordinate: when isLeft is true the value is limited by canvas
            // width, otherwise by canvas height.
            ISystemSettingManager systemSettingManager = ServiceManager.Instance.GetService<ISystemSettingManager>();
            double width = size;

            // The IsAttached and AttachUnit settings are read on every call, so a changed setting
            // applies to the next call.
            bool attach = systemSettingManager.Parameters.GetItem<BoolParameter>("IsAttached").Value;
            // Canvas size is read from resources, with 19200 and 10800 passed as the fallback
            // values.
            int diagramDesignerWidth = ResourceManager.GetValue<int>("DiagramDesigner", "CanvasWidth", 19200);
            int diagramDesignerHeight = ResourceManager.GetValue<int>("DiagramDesigner", "CanvasHeight", 10800);
            // For file version 100 or lower, both limits become 30000 whatever the resources say.
            if (FileVersions.Instance.ZalnovioFileVersion <= 100)
            {
                diagramDesignerWidth = 30000;
                diagramDesignerHeight = 30000;
            }

            if (attach)
            {
                float attachUnit = systemSettingManager.Parameters.GetItem<FloatParameter>("AttachUnit").Value;
                int unitCount = (int)Math.Floor(size / attachUnit);

                // The value rounds to the nearest grid line, and an exact half rounds down. With
                // unit 10, size 27 gives unitCount 2 and remainder 7 > 5, so the result is 30.
                // Size 25 has remainder 5, which is not greater than 5, so the result is 20.
                if ((size % attachUnit) > (attachUnit / 2))
                {
                    width = (unitCount + 1) * attachUnit;
                }
                else
                {
                    width = unitCount * attachUnit;
                }
            }
            // Negative results are raised to 0. For example, size -3 with unit 10 floors to
            // unitCount -1, has remainder -3, and snaps to -10, which then becomes 0.
            width = Math.Max(0, width);
            if (isLeft == true)
            {
                // The upper bound leaves room for one atom, so with a 19200 canvas the result
                // never exceeds 19200 minus AtomWidth.
                width = Math.Min(diagramDesignerWidth - AtomGeometryUtil.AtomWidth, width);
            }
            else
            {
                width = Math.Min(diagramDesignerHeight - AtomGeometryUtil.AtomHeight, width);
            }
            
            return width;
        }        
    }
}
