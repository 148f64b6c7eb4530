/*
 * Carries the details of one data-item change: the change mode, the old and new name and the old
 * and new type. The constructor fills those five values, while RefItemData stays null until the
 * caller assigns it.
 */
using System;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms
{
    /// <summary>
    /// 单数据项修改消息参数
    /// </summary>
    public class FlowTreeOutputChangedArgs : EventArgs
    {
        public FlowTreeOutputChangedArgs(DataItemChangeMode changeMode, 
            String newName, String oldName, 
            Type newType, Type oldType 
            )
        {
            ChangeMode = changeMode;
            NewName = newName;
            OldName = oldName;
            NewType = newType;
            OldType = oldType;
        }

        public DataItemChangeMode ChangeMode { get; set; }
        public String NewName { get; set; }
        public String OldName { get; set; }
        public Type NewType { get; set; }
        public Type OldType { get; set; }
        /// <summary>
        /// Not set by the constructor, so a handler must treat it as possibly null.
        /// </summary>
        public RefInputItem RefItemData { get; set; }
    }
}
