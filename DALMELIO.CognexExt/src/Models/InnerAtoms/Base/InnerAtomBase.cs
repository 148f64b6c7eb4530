/*
 * Abstract base for inner atoms, the tools that run inside a step owned by an
 * InnerAtomStepManager. InnerAtomRegister.CreateInnerAtom sets the manager and step references.
 * Subclasses supply DoRunCogTool and GetSettingValidState, and RunCogTool serializes runs per
 * instance. GetToolImage resolves the input image from the manager's registered data items and
 * falls back to the manager's current image. The events and Trigger methods have the same shapes
 * as the manager's Atom_ callbacks, and GetResultGraphicsFromRecord flattens a VisionPro last-run
 * record into one graphics collection. Most other virtual members are hooks that return null or do
 * nothing by default.
 */
using Cognex.VisionPro;
using System;
using System.Collections.Generic;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.InnerAtoms.Base
{
    public abstract class InnerAtomBase : AtomBase, ICogInnerAtom
    {
        public InnerAtomStepManager ManagerBlongTo { get; set; }
        public InnerAtomStep StepBlongTo { get; set; }

        public IAtom ParentAtom { get; set; }

        /// <summary>
        /// Name of the last-run sub-record that GetResultGraphics looks for, so that only graphics
        /// drawn on the input image are collected.
        /// </summary>
        public const string INPUT_IMAGE_NAME = "InputImage";
        public const string FixtureSapceName = "Fixture";

        /// <summary>
        /// Ids take the form "InnerAtom_" followed by a new GUID string, which keeps them unique
        /// across atoms.
        /// </summary>
        protected override void InitializeID()
        {
            var guid = Guid.NewGuid();
            this.Id = "InnerAtom_" + guid.ToString();
        }
        public override void SetId(string id)
        {
            this.Id = id;
            // Runs after the Id is assigned, so the hook sees the new value.
            OnSetId();
        }


        protected abstract int DoRunCogTool();
        public int RunCogTool()
        {
            // The lock is per instance: two calls on the same atom run one after the other, while
            // different atoms can run at the same time.
            lock (_lockObj)
            {
                return DoRunCogTool();
            }
        }
        public virtual List<InnerRefAtomData> GetAvalibRefrenceCollection()
        {
            return null;
        }

        public abstract bool GetSettingValidState();
        public virtual void UpdateSettingStatus()
        {
            // Recomputes validity through the subclass and publishes it on SettingStatusChanged.
            RaiseSettingStatusChanged(GetSettingValidState());
        }

        public virtual List<GraphicInfo> GetExtensionInteractiveGraphics()
        {
            return null;
        }

        protected virtual string GetHighLightOutputName(string selectedOutputName)
        {
            return selectedOutputName;
        }

        public virtual Cognex.VisionPro.ICogImage GetToolImage()
        {

            // Requires Setting to derive from InnerAtomInputSettingBase and ManagerBlongTo to be
            // set; neither is checked before use.
            InnerAtomInputSettingBase inputSettingBase = this.Setting as InnerAtomInputSettingBase;

            // The reference is looked up again on every call and stored back on the setting, so a
            // key whose data item was deregistered now yields null here.
            inputSettingBase.ImageData = this.ManagerBlongTo.GetInnerRefAtomData(inputSettingBase.ImageDataKey);
            if (inputSettingBase.ImageData == null)
            {
                // With no registered data for the key, the manager's current image is used
                // instead; that image is the one registered at index "0_0" or assigned directly.
                return this.ManagerBlongTo.CogImage;
            }
            else
            {
                if (inputSettingBase.ImageData.DataItem.Value is ICogImage image)
                {
                    return image;
                }
                // A registered value that is not an ICogImage is reported through the translated
                // message and gives null rather than the fallback image.
                Console.WriteLine(TranslateHelper.Translate("ImageFormatIncorrect"));
                return null;
            }
        }

        public virtual List<GraphicInfo> GetResultGraphics(Cognex.VisionPro.ICogTool tool)
        {
            // A missing tool gives an empty list, never null.
            if (tool == null)
                return new List<GraphicInfo>();

            Cognex.VisionPro.ICogRecord record = tool.CreateLastRunRecord();
            if (record != null)
            {
                GraphicInfo info = new GraphicInfo();
                info.InnerAtomID = this.Id;
                info.IsInteractive = false;

                // When the last-run record has an "InputImage" sub-record, only that subtree is
                // collected; otherwise graphics from the whole record are gathered.
                if (record.SubRecords.ContainsKey(InnerAtomBase.INPUT_IMAGE_NAME))
                {
                    Cognex.VisionPro.ICogRecord subRecord = record.SubRecords[InnerAtomBase.INPUT_IMAGE_NAME];
                    info.Graphics = InnerAtomBase.GetResultGraphicsFromRecord(subRecord);
                }
                else
                {
                    info.Graphics = InnerAtomBase.GetResultGraphicsFromRecord(record);
                }
                // The result always holds a single non-interactive GraphicInfo tagged with this
                // atom's Id.
                return new List<GraphicInfo>() { info };
            }
            else
                return new List<GraphicInfo>();
        }

        public virtual List<GraphicInfo> GetInteractiveGraphics()
        {
            return null;
        }

        public virtual void TriggerToNotifyOtherIdocCurrentIdocSelectedParameterChanged(InnerAtomBase idoc, Guid idocID, string outputName, GraphicStatus status)
        {
        }


        public void RaiseSettingStatusChanged(bool status)
        {
            this.SettingStatusChanged?.Invoke(this, status);
        }

        public event UpdateGraphicDelegate UpdateGraphic;
        public event RemoveGraphicDelegate RemoveGraphic;
        public event UpdateImageDelegate UpdateImage;
        public event SelectedParameterChangedDelegate SelectedParameterChanged;
        public event EventHandler<string> FixtureUpdate;
        public event EventHandler<Boolean> SettingStatusChanged;
        /// <summary>
        /// The atom passed in, not this instance, is forwarded as the source, so a caller can raise
        /// the event on behalf of another atom.
        /// </summary>
        public void TriggerToUpdateGraphic(InnerAtomBase idoc, List<GraphicInfo> graphics)
        {
            this.UpdateGraphic?.Invoke(idoc, graphics);
        }
        public void TriggerToRemoveGraphic(InnerAtomBase idoc, bool isInteractiveGraphic = false)
        {
            this.RemoveGraphic?.Invoke(idoc, isInteractiveGraphic);
        }
        public void TriggerToUpdateImage(InnerAtomBase idoc, Cognex.VisionPro.ICogImage image)
        {
            this.UpdateImage?.Invoke(idoc, image);
        }
        /// <summary>
        /// Raises with this atom as sender; the handler signature matches
        /// InnerAtomStepManager.Atom_UpdateFixture.
        /// </summary>
        public virtual void TriggerFixtureSpaceNameUpdate(string newfixtureSpace)
        {
            FixtureUpdate?.Invoke(this, newfixtureSpace);
        }

        public virtual void UpdateInteractiveGraphicSelectedSpaceName()
        {

        }
        public virtual void UpdateSpaceNameToTool()
        {

        }

        public virtual GraphicStatus OtherIdocSelectedGraphicChanged(InnerAtomBase idoc, string outputName)
        {
            // Default answer when another atom's selection changes: this atom takes no action.
            return GraphicStatus.DoNothing;
        }

        public virtual void OtherIdocChanged(InnerAtomBase idoc, InnerAtomChangedMode mode)
        {

        }

        /// <summary>
        /// Walks the record depth first. It adds the record's own content if that is a single
        /// graphic, or each item if it is a graphic collection, and then recurses into every
        /// sub-record. For example, a record with one graphic whose sub-record holds a two-item
        /// collection yields three entries, the parent's first. The record itself must not be null.
        /// </summary>
        public static Cognex.VisionPro.CogGraphicInteractiveCollection GetResultGraphicsFromRecord(Cognex.VisionPro.ICogRecord record)
        {
            Cognex.VisionPro.CogGraphicInteractiveCollection graphics = new Cognex.VisionPro.CogGraphicInteractiveCollection();

            if (record.Content != null)
            {
                if (record.Content is Cognex.VisionPro.ICogGraphic)
                {
                    graphics.Add((record.Content as Cognex.VisionPro.ICogGraphicInteractive));
                }
                else if (record.Content is Cognex.VisionPro.CogGraphicCollection)
                {
                    foreach (var sub in (record.Content as Cognex.VisionPro.CogGraphicCollection))
                    {
                        graphics.Add(sub as Cognex.VisionPro.ICogGraphicInteractive);
                    }
                }
            }

            if (record.SubRecords != null)
            {
                foreach (Cognex.VisionPro.ICogRecord sub in record.SubRecords)
                {
                    foreach (var sub2 in GetResultGraphicsFromRecord(sub))
                    {
                        graphics.Add(sub2 as Cognex.VisionPro.ICogGraphicInteractive);
                    }
                }
            }

            return graphics;
        }

        public virtual void UpdateInteractiveGraphicWhenGraphicChanged(GraphicInfo graphicInfo)
        {

        }

        public virtual void UpdatInteractiveGraphicWhenIdocRunningStopped(GraphicInfo graphicInfo)
        {

        }

        /// <summary>
        /// Guards RunCogTool only; it is not shared with other atoms.
        /// </summary>
        private object _lockObj = new object();

        public virtual void InteractiveGraphicFitToImage()
        {
        }


        public virtual void ExtentionInteractiveGraphicFitToImage()
        {
        }
        public virtual void MoveInteractiveGraphicToCenterOfImage()
        {
        }
    }
}
