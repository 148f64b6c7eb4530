/*
 * Lets an atom tell whether its referenced data comes from a Cog-typed source by resolving each
 * reference through two shared services. HasCog reads Setting.RefSources, maps each SourceId to a
 * type through the referenced-data service, then maps that type to a registered name through the
 * type service.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.GlobalSignal;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting
{
    /// <summary>
    /// 原子引用数据是否为Cognnex数据类型
    /// </summary>
    public abstract class AtomHasCogBase : AtomBase,IAtomHasCog
    {
        /// <summary>
        /// True as soon as any referenced source type's registered name contains "Cog"
        /// (case-sensitive substring); sources with unknown types are skipped.
        /// </summary>
        public bool HasCog()
        {
            var refInfo = Setting.RefSources;
            IReferencedDataService service = ServiceManager.Instance.GetService<IReferencedDataService>();
            ITypeService typeSrv = ServiceManager.Instance.GetService<ITypeService>();
            foreach(var refItem in refInfo)
            {
                // Only the entry's value is read; its key plays no part in the check.
                var type = service.GetSourceType(refItem.Value.SourceId);
                if(type!=null)
                {
                    var typeName = typeSrv.GetTypeName(type);
                    if(typeName!=null&&typeName.Contains("Cog"))
                    {
                        return true;
                    }
                }
            }
            // Reached when RefSources is empty or no resolved name matched.
            return false;
        }
    }
}
