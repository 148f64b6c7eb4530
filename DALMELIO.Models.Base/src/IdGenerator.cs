/*
 * Issues sequential string IDs of the form PREFIX_n, with a separate counter for each IdType, from
 * one lazily created shared instance. Generator increments a counter and formats the ID, and GetId
 * reads the current counter. SetId raises a counter to at least the number found in an existing
 * ID, so calling it for every loaded ID before Generator keeps new IDs from repeating old ones.
 * Reset zeroes all counters. Only the Instance getter takes a lock; the counters are read and
 * written without one.
 */
using System;

namespace DALMELIO.Models.Base
{
    /// <summary>
    /// 生成ID类
    /// </summary>
    public class IDGenerator
    {
        /// <summary>
        /// Each counter holds the last number issued or seen. 0 means none yet, so the first
        /// generated ID ends in _1.
        /// </summary>
        private int _idAtom;
        private int _idHmi;
        private int _idVariable;
        private int _idRecipe;
        private int _idDevice;
        private int _idHMIWindow;
        private int _idLog;

        /// <summary>
        /// Created on first access to Instance while _lockObj is held, so concurrent first calls
        /// all receive the same object.
        /// </summary>
        private static IDGenerator instance = null;
        private static readonly object _lockObj = new object();

        public const string PrefixAtom = "ATOM";
        public const string PrefixHMI = "HMI";
        public const string PrefixVariable = "VAR";
        public const string PrefixRecipe = "REC";
        public const string PrefixDevice = "Device";
        public const string PrefixHMIWindow = "HMIWindow";
        /// <summary>
        /// SystemVariable, GroupInput, InnerAtom and the two AlgoFlow prefixes have no counter in
        /// this class; IDHelper.GetIdType matches them with StartsWith.
        /// </summary>
        public const string PrefixSystemVariable = "SYSVAR";
        public const string PrefixLog = "Log";
        public const string PrefixGroupInput = "GroupInput";
        public const string PrefixInnerAtom = "InnerAtom";
        public const string PrefixAlgoFlowInput = "AlgoFlowInput";
        public const string PrefixAlgoFlowVariable = "ALGOVAR";

        /// <summary>
        /// These separators may appear in the part after the underscore. SetId accepts such a
        /// non-numeric suffix without touching any counter when '-' splits it into two parts or '#'
        /// splits it into three.
        /// </summary>
        public const char GroupInnerAtomIDSpliter = '-';
        public const char AlgoCntrInnerAtomIDSpliter = '#';

        private IDGenerator()
        {

        }

        public static IDGenerator Instance
        {
            get
            {
                lock (_lockObj)
                {
                    if (instance == null)
                    {
                        instance = new IDGenerator();
                    }

                    return instance;
                }
            }
        }

        /// <summary>
        /// 根据传入的类型生成一个指定类型的ID
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public string Generator(IdType type)
        {
            // Types without a counter fall through the switch and return an empty string, with no
            // counter changed.
            string id = string.Empty;
            switch (type)
            {
                case IdType.Atom:
                    // The counter is incremented before formatting. With _idAtom at 4 this returns
                    // "ATOM_5" and leaves 5 stored.
                    _idAtom++;
                    id = $"{PrefixAtom}_{_idAtom}";
                    break;
                case IdType.HMI:
                    _idHmi++;
                    id = $"{PrefixHMI}_{_idHmi}";
                    break;
                case IdType.Variable:
                    _idVariable++;
                    id = $"{PrefixVariable}_{_idVariable}";
                    break;
                case IdType.Recipe:
                    _idRecipe++;
                    id = $"{PrefixRecipe}_{_idRecipe}";
                    break;
                case IdType.Device:
                    _idDevice++;
                    id = $"{PrefixDevice}_{_idDevice}";
                    break;
                case IdType.HMIWindow:
                    _idHMIWindow++;
                    id = $"{PrefixHMIWindow}_{_idHMIWindow}";
                    break;
                case IdType.Log:
                    _idLog++;
                    id = $"{PrefixLog}_{_idLog}";
                    break;
            }

            return id;
        }

        public int GetId(IdType type)
        {
            switch (type)
            {
                case IdType.Atom: return _idAtom;
                case IdType.HMI: return _idHmi;
                case IdType.Variable: return _idVariable;
                case IdType.Recipe: return _idRecipe;
                case IdType.Device: return _idDevice;
                case IdType.HMIWindow: return _idHMIWindow;
                case IdType.Log: return _idLog;
            }

            // Types without a counter report 0.
            return 0;
        }

        public void SetId(IdType type, string idStr)
        {
            // Only IDs with exactly one underscore are used. "ATOM_1_2" splits into three parts
            // and an ID with no underscore into one, and both are silently ignored.
            var ids = idStr.Split('_');
            if (ids.Length == 2)
            {
                int idNumber = 0;
                if (int.TryParse(ids[1], out idNumber))
                {
                    switch (type)
                    {
                        case IdType.Atom:
                            // Counters only move up. Loading "ATOM_7" after "ATOM_9" keeps 9, so
                            // the next Generator call gives "ATOM_10".
                            if (idNumber > _idAtom)
                                _idAtom = idNumber;
                            break;
                        case IdType.HMI:
                            if (idNumber > _idHmi)
                                _idHmi = idNumber;
                            break;
                        case IdType.Variable:
                            if (idNumber > _idVariable)
                                _idVariable = idNumber;
                            break;
                        case IdType.Recipe:
                            if (idNumber > _idRecipe)
                                _idRecipe = idNumber;
                            break;
                        case IdType.Device:
                            if (idNumber > _idDevice)
                                _idDevice = idNumber;
                            break;
                        case IdType.HMIWindow:
                            if (idNumber > _idHMIWindow)
                                _idHMIWindow = idNumber;
                            break;
                        case IdType.Log:
                            if (idNumber > _idLog)
                                _idLog = idNumber;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // A suffix such as "3-2" (two parts on '-') or "3#1#2" (three parts on '#')
                    // returns without changing any counter.
                    if (ids[1].Split(GroupInnerAtomIDSpliter) is { Length: 2 })
                    {
                        return;
                    }

                    if (ids[1].Split(AlgoCntrInnerAtomIDSpliter) is { Length: 3 })
                    {
                        return;
                    }
                    // Any other non-numeric suffix, such as "ATOM_abc", throws.
                    throw new Exception("IDGenerator : Error ID Parse");
                }
            }
        }

        /// <summary>
        /// 重置ID生成器状态
        /// </summary>
        public void Reset()
        {
            // Only the counters are reset; the shared instance stays the same.
            this._idAtom = this._idHmi = this._idVariable = this._idRecipe = this._idDevice = this._idHMIWindow = this._idLog = 0;
        }
    }
}
