/*
 * Classifies an ID string by its prefix and derives a parent ID from atom, inner-atom and recipe
 * IDs. GetIdType tests the IDGenerator prefix constants in a fixed order with case-sensitive
 * StartsWith and falls back to Atom when none matches.
 */
using System;

namespace DALMELIO.Models.Base
{
    public static class IDHelper
    {
        public static IdType GetIdType(string id)
        {
            // Atom is also the result for unrecognised IDs, so "ATOM_1" and an unknown string give
            // the same answer. A null id throws at the first StartsWith.
            IdType type = IdType.Atom;
            if (id.StartsWith(IDGenerator.PrefixAtom))
            {
                type = IdType.Atom;
            }
            else if (id.StartsWith(IDGenerator.PrefixHMI) && !id.StartsWith(IDGenerator.PrefixHMIWindow))
            {
                // "HMIWindow_2" also starts with "HMI", so the condition excludes it here and it
                // reaches the HMIWindow branch further down.
                type = IdType.HMI;
            }
            else if (id.StartsWith(IDGenerator.PrefixVariable))
            {
                type = IdType.Variable;
            }
            else if (id.StartsWith(IDGenerator.PrefixDevice))
            {
                type = IdType.Device;
            }
            else if (id.StartsWith(IDGenerator.PrefixRecipe))
            {
                type = IdType.Recipe;
            }
            else if (id.StartsWith(IDGenerator.PrefixHMIWindow))
            {
                type = IdType.HMIWindow;
            }
            else if (id.StartsWith(IDGenerator.PrefixSystemVariable))
            {
                type = IdType.SystemVariable;
            }
            else if (id.StartsWith(IDGenerator.PrefixLog))
            {
                type = IdType.Log;
            }
            else if (id.StartsWith(IDGenerator.PrefixGroupInput))
            {
                type = IdType.GroupInput;
            }
            else if (id.StartsWith(IDGenerator.PrefixInnerAtom))
            {
                type = IdType.InnerAtom;
            }
            else if (id.StartsWith(IDGenerator.PrefixAlgoFlowInput))
            {
                type = IdType.AlgoFlow;
            }
            else if (id.StartsWith(IDGenerator.PrefixAlgoFlowVariable))
            {
                type = IdType.AlgoFlowVar;
            }
            return type;
        }
        /// <summary>
        /// 判断是否需要获取父ID
        /// </summary>
        /// <remarks>
        /// <para>当前仅当是原子或者配方数据时需要获取父ID，其他Procedure的子atom不应该需要父ID</para>
        /// <para>其他的代码中 CheckIdType 判断的 IdType 只会是原子和配方</para>
        /// <para>除此之外，不应该有代码使用此方法进行判断</para>
        /// </remarks>
        /// <returns></returns>
        public static bool ExtractParentId(string id, out string parentId)
        {
            // When the prefix is not atom, inner-atom or recipe, parentId stays empty while the
            // method still returns true. Callers therefore need to check parentId as well as the
            // result.
            parentId = string.Empty;
            // Only the first two parts form the parent: "ATOM_1_2_3_4" yields "ATOM_1", and
            // "REC_5" yields "REC_5" itself.
            var idInfo = id.Split('_');
            // An ID without any underscore, such as "Device", returns false.
            if (idInfo.Length < 2)
            {
                return false;
            }

            // 适配自制算法流程
            if (id.StartsWith(IDGenerator.PrefixAtom) || id.StartsWith(IDGenerator.PrefixInnerAtom)
                || id.StartsWith(IDGenerator.PrefixRecipe))
            {
                // 兼容 ATOM_1_2_3_4
                parentId = $"{idInfo[0]}_{idInfo[1]}";
            }

            return true;
        }
    }
}
