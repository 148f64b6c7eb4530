/*
 * Holds a container atom's child list and its expanded flag, and turns the children to and from
 * XML through AtomContainerObjectExtern, using the owning container passed to the constructor.
 * When isOnClone is set, serialization and deserialization leave the children out, while import
 * and export always include them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms
{
    public abstract class ContainerAtomSettingBase : AtomInputSettingBase
    {
        #region Xml-Tag

        public const String SegIsExpand = "IsExpand";

        #endregion

        public bool IsExpanded { get; set; } = true;
        public IList<IAtom> ChildAtoms { get; set; } = new NotificationList<IAtom>(null, 4);
        /// <summary>
        /// When true, DoDeserialize leaves ChildAtoms untouched and DoSerialize writes only the
        /// IsExpand attribute.
        /// </summary>
        public bool isOnClone = false;
        public ContainerAtomBase CntrAtomBase { get; private set; }

        public ContainerAtomSettingBase(ContainerAtomBase cntrAtomBase)
        {
            this.CntrAtomBase = cntrAtomBase;
        }

        protected override void DoDeserialize(XElement ele)
        {
            // The children are filled into the existing ChildAtoms instance, so the container's
            // Childs view keeps pointing at the same list.
            if (!isOnClone)
                AtomContainerObjectExtern.ExternDeserializeAtoms(this.CntrAtomBase, ele, this.ChildAtoms);
        }

        protected override XElement DoSerialize()
        {
            var setting = new XElement("Setting");
            if (!isOnClone)
            {
                var ee = AtomContainerObjectExtern.ExternSerializeAtoms(this.CntrAtomBase, this.ChildAtoms);
                setting.Add(ee);
            }
            setting.SetAttributeValue(SegIsExpand, this.IsExpanded);
            return setting;
        }

        protected override void DoImport(XElement ele)
        {
            // Unlike DoDeserialize, this does not check isOnClone.
            AtomContainerObjectExtern.ExternImportAtoms(this.CntrAtomBase, ele, this.ChildAtoms);
        }

        protected override XElement DoExport()
        {
            // The exported element holds only the children and carries no IsExpand attribute.
            var setting = new XElement("Setting");
            var ee = AtomContainerObjectExtern.ExternExportAtoms(this.CntrAtomBase, this.ChildAtoms);
            setting.Add(ee);
            return setting;
        }
    }
}
