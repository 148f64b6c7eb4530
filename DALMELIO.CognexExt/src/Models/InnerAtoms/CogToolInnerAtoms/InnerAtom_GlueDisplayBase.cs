/*
 * Base for inner atoms that only show labels: running does nothing beyond the base run and returns
 * OK. All graphics come from the label display manager held by the paired setting. Each manager
 * item becomes one GraphicInfo, interactive or static, keyed by mode, source id and item id. The
 * setting saves only the manager and creates it on load if needed. Subclasses must assign
 * _settings in CreateSetting, and Initialize must receive the parent atom before labels are built.
 */
using System.Collections.Generic;

using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    public abstract class InnerAtom_GlueDisplayBase : InnerAtomBase
    {
        private const string SegRecord = "Record";
        /// <summary>
        /// Set by the subclass's CreateSetting. Every method here uses it without checking for
        /// null.
        /// </summary>
        protected InnerAtomSetting_GlueDisplayBase _settings;

        protected override AtomStatus DoRun()
        {
            base.DoRun();

            return (AtomStatus)RunCogTool();
        }

        /// <summary>
        /// 执行工具，OK:AtomStatus.DONE, NG:AtomStatus.NG
        /// </summary>
        protected override int DoRunCogTool()
        {
            // There is no vision tool to run, so the result is always OK.
            return (int)AtomStatus.OK;
        }

        public override bool GetSettingValidState()
        {
            // A setting with no manager yet counts as valid.
            if (_settings.LabelDisplayManager == null)
            {
                return true;
            }

            return _settings.LabelDisplayManager.Validate();
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();

            // Adds a Record output of type ICogRecord after the base outputs.
            AddOutputItem(SegRecord, true, typeof(Cognex.VisionPro.ICogRecord));
        }

        public override List<GraphicInfo> GetInteractiveGraphics()
        {
            List<GraphicInfo> items = new List<GraphicInfo>();
            // Needs a manager to exist, created either by Initialize or by deserialization.
            foreach (InnerLabelDisplayItem item in _settings.LabelDisplayManager.Items)
            {
                Cognex.VisionPro.CogGraphicInteractiveCollection interObjs = new Cognex.VisionPro.CogGraphicInteractiveCollection();
                Cognex.VisionPro.CogGraphicLabel label = item.GetInteractiveGraphic();
                interObjs.Add(label);

                var gi = new GraphicInfo();
                gi.InnerAtomID = Id;
                // GetResultGraphics uses the same key format, so an item's interactive and static
                // graphics share one output name.
                gi.Output = $"{item.Mode}_{item.SourceId}_{item.Id}";
                gi.IsInteractive = true;
                gi.Graphics = interObjs;
                gi.NeedNotify = true;
                gi.Color = label.Color;
                items.Add(gi);
            }

            return items;
        }

        public override List<GraphicInfo> GetResultGraphics(Cognex.VisionPro.ICogTool tool = null)
        {
            List<GraphicInfo> items = new List<GraphicInfo>();
            foreach (InnerLabelDisplayItem item in _settings.LabelDisplayManager.Items)
            {
                Cognex.VisionPro.CogGraphicInteractiveCollection interObjs = new Cognex.VisionPro.CogGraphicInteractiveCollection();
                Cognex.VisionPro.CogGraphicLabel label = item.GetStaticGraphic();
                interObjs.Add(label);

                var gi = new GraphicInfo();
                gi.InnerAtomID = Id;
                gi.Output = $"{item.Mode}_{item.SourceId}_{item.Id}";
                gi.IsInteractive = false;
                gi.Graphics = interObjs;
                gi.NeedNotify = true;
                gi.Color = label.Color;
                items.Add(gi);
            }

            return items;
        }

        public void Initialize(IAtom parentAtom)
        {
            // ParentAtom is set first because the setting's Initialize reads it through
            // MyInnerAtom.
            ParentAtom = parentAtom;

            _settings.Initialize();
        }
    }

    public abstract class InnerAtomSetting_GlueDisplayBase : InnerAtomInputSettingBase
    {
        public InnerAtomSetting_GlueDisplayBase(InnerAtom_GlueDisplayBase atom) : base(atom)
        {

        }

        public InnerLabelDisplayManager LabelDisplayManager { get; set; }

        protected override void DoDeserialize(System.Xml.Linq.XElement ele)
        {
            // The manager is created if needed before it reads its "LabelDisplayManager" child
            // element.
            if (this.LabelDisplayManager == null)
            {
                CreateLabelDisplayManager();
            }
            LabelDisplayManager.Deserialize(ele.Element("LabelDisplayManager"));
        }

        protected override System.Xml.Linq.XElement DoSerialize()
        {
            var root = new System.Xml.Linq.XElement("Setting");
            // The saved "Setting" element holds only the manager's serialized content.
            root.Add(this.LabelDisplayManager.Serialize());

            return root;
        }

        /// <summary>
        /// Subclasses build and initialize the concrete manager here.
        /// </summary>
        public abstract void Initialize();

        protected abstract void CreateLabelDisplayManager();
    }
}
