/*
 * Converts between controller data type codes and CLR types, reports fixed sizes in bits and
 * bytes, maps encoding and area codes to Encoding objects or strings, and produces zeroed or
 * random values for testing. The static constructor fills a code-to-type map, derives the reverse
 * map from it, then builds a compatibility table keyed by code and a copy of it keyed by CLR type.
 * After that, the lookup methods only read these maps. The size, default-value and random-value
 * methods are separate switches over the same codes, so adding a code means extending the forward
 * map, the compatibility table and each switch. Every random value comes from one generator shared
 * by the whole class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Maps between controller data type codes and CLR types, gives bit and byte sizes, and builds
    /// default and random test values.
    /// </summary>
    public static class PLCHelper
    {
        /// <summary>
        /// Forward map from code to CLR type. Empty and any code not listed in the initializer have
        /// no entry here, which is why GetType returns null for them.
        /// </summary>
        static readonly Dictionary<PLCDataTypeEnum, Type> _plcDataTypeToTypeMap;
        /// <summary>
        /// Reverse of the forward map, filled in the static constructor. A Type with no entry, such
        /// as an array type, decimal or int?, resolves to Empty in GetDataType.
        /// </summary>
        static readonly Dictionary<Type, PLCDataTypeEnum> _plcTypeToDataTypeMap;
        /// <summary>
        /// Compatibility lists keyed by code. Each list includes its own key, so a type is always
        /// compatible with itself.
        /// </summary>
        static readonly Dictionary<PLCDataTypeEnum, List<PLCDataTypeEnum>> _plcCompatibleDataTypesMap;
        /// <summary>
        /// Holds the same lists as the code-keyed table, with every code replaced by its CLR type.
        /// GetCompatibleTypes(Type) reads only this table.
        /// </summary>
        static readonly Dictionary<Type, List<Type>> _plcCompatibleTypesMap;
        static readonly Random _random;
        /// <summary>
        /// Alphabet for random strings. The index is drawn from [0, Letter.Length), so every
        /// character here can be chosen, including the last.
        /// </summary>
        const string Letter = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

        /// <summary>
        /// Runs once, before the first use of any member. The steps inside depend on each other's
        /// order, because each later map is built from an earlier one.
        /// </summary>
        static PLCHelper()
        {
            // Seeded from the clock once per process; all test values share this single generator.
            _random = new Random((int)DateTime.Now.Ticks);
            // Created empty here and filled by BuildCompatibleDataTypesMap at the end of the
            // constructor.
            _plcCompatibleDataTypesMap = new Dictionary<PLCDataTypeEnum, List<PLCDataTypeEnum>>();

            _plcTypeToDataTypeMap = new Dictionary<Type, PLCDataTypeEnum>();
            // Stays empty until the second half of BuildCompatibleDataTypesMap converts the
            // code-keyed lists into Types.
            _plcCompatibleTypesMap = new Dictionary<Type, List<Type>>();

            // Twelve entries. Adding a code here without also adding it to the compatibility
            // groups leaves GetCompatibleTypes returning an empty list for it.
            _plcDataTypeToTypeMap = new Dictionary<PLCDataTypeEnum, Type>()
            {
                [PLCDataTypeEnum.Boolean] = typeof(bool),
                [PLCDataTypeEnum.Byte] = typeof(byte),
                [PLCDataTypeEnum.SByte] = typeof(sbyte),
                [PLCDataTypeEnum.Int16] = typeof(short),
                [PLCDataTypeEnum.UInt16] = typeof(ushort),
                [PLCDataTypeEnum.Int32] = typeof(int),
                [PLCDataTypeEnum.UInt32] = typeof(uint),
                [PLCDataTypeEnum.Int64] = typeof(long),
                [PLCDataTypeEnum.UInt64] = typeof(ulong),
                [PLCDataTypeEnum.Single] = typeof(float),
                [PLCDataTypeEnum.Double] = typeof(double),
                [PLCDataTypeEnum.String] = typeof(string),
            };

            // The reverse map is built from the forward one, so each CLR type maps back to exactly
            // one data type code and both stay in step.
            foreach (var item in _plcDataTypeToTypeMap)
            {
                // Indexer assignment is used rather than Add, so a CLR type listed twice in the
                // forward map would not throw; the last code written for it would win.
                _plcTypeToDataTypeMap[item.Value] = item.Key;
            }

            // Must run after _plcDataTypeToTypeMap is filled, because the CLR-type map is derived
            // through GetType.
            BuildCompatibleDataTypesMap();
        }

        /// <summary>
        /// Fills the code-keyed table one group at a time, then derives the Type-keyed table from
        /// it. It is private and is called from the static constructor.
        /// </summary>
        private static void BuildCompatibleDataTypesMap()
        {
            // All eight integer widths count as mutually compatible regardless of size or sign;
            // Single and Double form their own group, and String and Boolean are compatible only
            // with themselves.
            BuildCompatibleDataTypesMap(PLCDataTypeEnum.Byte, new PLCDataTypeEnum[]
                {
                    PLCDataTypeEnum.Byte,
                    PLCDataTypeEnum.SByte,
                    PLCDataTypeEnum.Int16,
                    PLCDataTypeEnum.UInt16,
                    PLCDataTypeEnum.Int32,
                    PLCDataTypeEnum.UInt32,
                    PLCDataTypeEnum.Int64,
                    PLCDataTypeEnum.UInt64,
                });

            // The integer lists are identical for every key, so each integer code accepts all
            // eight integer codes, itself included.
            BuildCompatibleDataTypesMap(PLCDataTypeEnum.SByte, new PLCDataTypeEnum[]
                {
                    PLCDataTypeEnum.Byte,
                    PLCDataTypeEnum.SByte,
                    PLCDataTypeEnum.Int16,
                    PLCDataTypeEnum.UInt16,
                    PLCDataTypeEnum.Int32,
                    PLCDataTypeEnum.UInt32,
                    PLCDataTypeEnum.Int64,
                    PLCDataTypeEnum.UInt64,
                });
            BuildCompatibleDataTypesMap(PLCDataTypeEnum.Int16, new PLCDataTypeEnum[]
                {
                    PLCDataTypeEnum.Byte,
                    PLCDataTypeEnum.SByte,
                    PLCDataTypeEnum.Int16,
                    PLCDataTypeEnum.UInt16,
                    PLCDataTypeEnum.Int32,
                    PLCDataTypeEnum.UInt32,
                    PLCDataTypeEnum.Int64,
                    PLCDataTypeEnum.UInt64,
                });
            BuildCompatibleDataTypesMap(PLCDataTypeEnum.UInt16, new PLCDataTypeEnum[]
                {
                    PLCDataTypeEnum.Byte,
                    PLCDataTypeEnum.SByte,
                    PLCDataTypeEnum.Int16,
                    PLCDataTypeEnum.UInt16,
                    PLCDataTypeEnum.Int32,
                    PLCDataTypeEnum.UInt32,
                    PLCDataTypeEnum.Int64,
                    PLCDataTypeEnum.UInt64,
                });
            BuildCompatibleDataTypesMap(PLCDataTypeEnum.Int32, new PLCDataTypeEnum[]
                {
                    PLCDataTypeEnum.Byte,
                    PLCDataTypeEnum.SByte,
                    PLCDataTypeEnum.Int16,
                    PLCDataTypeEnum.UInt16,
                    PLCDataTypeEnum.Int32,
                    PLCDataTypeEnum.UInt32,
                    PLCDataTypeEnum.Int64,
                    PLCDataTypeEnum.UInt64,
                });
            BuildCompatibleDataTypesMap(PLCDataTypeEnum.UInt32, new PLCDataTypeEnum[]
                {
                    PLCDataTypeEnum.Byte,
                    PLCDataTypeEnum.SByte,
                    PLCDataTypeEnum.Int16,
                    PLCDataTypeEnum.UInt16,
                    PLCDataTypeEnum.Int32,
                    PLCDataTypeEnum.UInt32,
                    PLCDataTypeEnum.Int64,
                    PLCDataTypeEnum.UInt64,
                });
            BuildCompatibleDataTypesMap(PLCDataTypeEnum.Int64, new PLCDataTypeEnum[]
                {
                    PLCDataTypeEnum.Byte,
                    PLCDataTypeEnum.SByte,
                    PLCDataTypeEnum.Int16,
                    PLCDataTypeEnum.UInt16,
                    PLCDataTypeEnum.Int32,
                    PLCDataTypeEnum.UInt32,
                    PLCDataTypeEnum.Int64,
                    PLCDataTypeEnum.UInt64,
                });
            BuildCompatibleDataTypesMap(PLCDataTypeEnum.UInt64, new PLCDataTypeEnum[]
                {
                    PLCDataTypeEnum.Byte,
                    PLCDataTypeEnum.SByte,
                    PLCDataTypeEnum.Int16,
                    PLCDataTypeEnum.UInt16,
                    PLCDataTypeEnum.Int32,
                    PLCDataTypeEnum.UInt32,
                    PLCDataTypeEnum.Int64,
                    PLCDataTypeEnum.UInt64,
                });
            // With no integer code in this list, GetCompatibleTypes(typeof(float)) returns only
            // float and double.
            BuildCompatibleDataTypesMap(PLCDataTypeEnum.Single, new PLCDataTypeEnum[]
                {
                    PLCDataTypeEnum.Single,
                    PLCDataTypeEnum.Double,
                });
            BuildCompatibleDataTypesMap(PLCDataTypeEnum.Double, new PLCDataTypeEnum[]
                {
                    PLCDataTypeEnum.Single,
                    PLCDataTypeEnum.Double,
                });

            // This list holds only String, so GetCompatibleTypes(typeof(string)) returns a
            // one-item list.
            BuildCompatibleDataTypesMap(PLCDataTypeEnum.String, new PLCDataTypeEnum[]
                {
                    PLCDataTypeEnum.String,
                });

            // Boolean is isolated too, so bool is not treated as compatible with byte even though
            // both take one byte in GetSizeOfByte.
            BuildCompatibleDataTypesMap(PLCDataTypeEnum.Boolean, new PLCDataTypeEnum[]
                {
                    PLCDataTypeEnum.Boolean,
                });

            // Turns the code-keyed compatibility table into the same table keyed by CLR type, for
            // callers that hold a Type.
            foreach (var item in _plcCompatibleDataTypesMap)
            {
                // GetType returns null for a code missing from the forward map. Every key and
                // listed code registered above is present there, so no null key or null list entry
                // arises.
                var type = GetType(item.Key);
                // A new List is created for each key, so the Type-keyed lists never share storage
                // with each other or with the code-keyed lists.
                var list = new List<Type>();
                foreach (var typeItem in item.Value)
                {
                    // The list order follows the code list, so for int the result starts with
                    // byte, sbyte, short.
                    list.Add(GetType(typeItem));
                }
                // Indexer assignment would overwrite an earlier entry if two codes ever mapped to
                // the same Type.
                _plcCompatibleTypesMap[type] = list;
            }
        }

        private static void BuildCompatibleDataTypesMap(PLCDataTypeEnum dataType, PLCDataTypeEnum[] compatibleDataTypes)
        {
            // Copies the array into a new List. A second call for the same code replaces the
            // earlier list instead of merging with it.
            _plcCompatibleDataTypesMap[dataType] = new List<PLCDataTypeEnum>(compatibleDataTypes);
        }

        /// <summary>
        /// Returns null for Empty or any code not in the map.
        /// </summary>
        public static Type GetType(PLCDataTypeEnum type)
        {
            // TryGetValue avoids the KeyNotFoundException that the dictionary indexer would throw
            // for an unmapped code.
            return _plcDataTypeToTypeMap.TryGetValue(type, out var value) ? value : null;
        }

        /// <summary>
        /// Only an exact Type matches. typeof(int) gives Int32, but typeof(int?) gives Empty, and a
        /// null type throws ArgumentNullException from the dictionary lookup.
        /// </summary>
        public static PLCDataTypeEnum GetDataType(Type type)
        {
            // Types outside the map, arrays included, come back as Empty.
            return _plcTypeToDataTypeMap.TryGetValue(type, out var value) ? value : PLCDataTypeEnum.Empty;
        }

        /// <summary>
        /// Converts the code to its CLR type and reuses the Type overload. Empty and unmapped codes
        /// return an empty list early, because passing a null Type on would throw when IsArray is
        /// read.
        /// </summary>
        public static IReadOnlyCollection<Type> GetCompatibleTypes(PLCDataTypeEnum dataType)
        {
            if (dataType == PLCDataTypeEnum.Empty)
            {
                return new List<Type>();
            }
            var type = GetType(dataType);
            if (type is null)
            {
                return new List<Type>();
            }
            // For example, Int16 becomes typeof(short), and the call returns the eight integer
            // types.
            return GetCompatibleTypes(type);
        }

        /// <summary>
        /// An array type is looked up by its element type, so int[] gets the int compatibility
        /// list. An unknown type gets an empty list.
        /// </summary>
        public static IReadOnlyCollection<Type> GetCompatibleTypes(Type type)
        {
            // Only one array level is removed. A jagged int[][] becomes int[], which has no entry,
            // so it yields an empty list.
            if (type.IsArray)
            {
                type = type.GetElementType();
            }
            // AsReadOnly wraps the stored list, so callers cannot change the shared table through
            // the result. The empty fallback is a new list on each call.
            return _plcCompatibleTypesMap.TryGetValue(type, out var value) ? value.AsReadOnly() : new List<Type>();
        }


        /// <summary>
        /// Unlike GetCompatibleTypes, this keeps the array shape: for int[] it returns byte[],
        /// sbyte[], short[] and the other integer array types.
        /// </summary>
        public static IReadOnlyCollection<Type> GetPerfectCompatibleTypes(Type type)
        {
            // Collects the final result separately from the working copy below.
            var types = new List<Type>();
            // ToList copies the compatibility list, so rewriting entries in the loop leaves the
            // shared table untouched.
            var list = GetCompatibleTypes(type).ToList();
            // For a non-array input the loop is skipped and the result equals the scalar
            // compatibility list. A string[] input gives a single entry, typeof(string[]).
            if (type.IsArray)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var listItem = list[i];
                    // MakeArrayType produces a one-dimensional array type of the element, so
                    // typeof(byte) becomes typeof(byte[]).
                    var arrayType = listItem.MakeArrayType();
                    list[i] = arrayType;
                }
            }
            // The result is a plain List copied once more, so a caller that casts it back and
            // edits it affects nothing else.
            types.AddRange(list);
            return types;
        }

        /// <summary>
        /// PLCDefault is treated as Unicode; any other unlisted code falls back to
        /// Encoding.Default, which depends on the machine.
        /// </summary>
        public static Encoding GetEncoding(PLCCodeEnum code)
        {
            // Cases are matched on the enum value, so a code outside the declared members also
            // reaches the default branch.
            switch (code)
            {
                case PLCCodeEnum.ASCII:
                    return Encoding.ASCII;
                case PLCCodeEnum.Unicode:
                    return Encoding.Unicode;
                case PLCCodeEnum.UTF32:
                    return Encoding.UTF32;
                case PLCCodeEnum.UTF7:
                    return Encoding.UTF7;
                case PLCCodeEnum.UTF8:
                    return Encoding.UTF8;
                // Gives the same result as the Unicode case, so both codes produce identical
                // bytes.
                case PLCCodeEnum.PLCDefault:
                    return Encoding.Unicode;
                default:
                    break;
            }
            return Encoding.Default;
        }

        /// <summary>
        /// These area names mean the protocol has no address area prefix, so an empty string is
        /// returned; any other name passes through as it is.
        /// </summary>
        public static string GetArea(string area)
        {
            // String switch cases compare with exact, case-sensitive equality, so "modbus" or
            // "TAG" come back unchanged. A null area matches no case and comes back as null.
            switch (area)
            {
                case "ModBus":
                case "Tag":
                case "None":
                case "UA":
                case "Label":
                    {
                        return string.Empty;
                    }
                default:
                    break;
            }
            // Any other name, for example "DB", is returned exactly as passed, with no trimming or
            // case change.
            return area;
        }

        /// <summary>
        /// Unlisted enum values give an empty string, the same result as the area-less names in the
        /// string overload.
        /// </summary>
        public static string GetArea(PLCDataAreaEnum area)
        {
            // None maps to the text "None", which the string overload then turns into an empty
            // string. Chaining the two overloads therefore gives "" both for None and for an
            // unlisted value, while DB gives "DB" through both.
            switch (area)
            {
                case PLCDataAreaEnum.None:
                    {
                        return "None";
                    }
                case PLCDataAreaEnum.DB:
                    {
                        return "DB";
                    }
                case PLCDataAreaEnum.M:
                    {
                        return "M";
                    }
                case PLCDataAreaEnum.DM:
                    {
                        return "DM";
                    }
                case PLCDataAreaEnum.MR:
                    {
                        return "MR";
                    }
                case PLCDataAreaEnum.D:
                    {
                        return "D";
                    }
                case PLCDataAreaEnum.QX:
                    {
                        return "QX";
                    }
                case PLCDataAreaEnum.MW:
                    {
                        return "MW";
                    }
                case PLCDataAreaEnum.W:
                    {
                        return "W";
                    }
                case PLCDataAreaEnum.A1:
                    {
                        return "A1";
                    }
                case PLCDataAreaEnum.F8:
                    {
                        return "F8";
                    }
                case PLCDataAreaEnum.N2:
                    {
                        return "N2";
                    }
                case PLCDataAreaEnum.F9:
                    {
                        return "F9";
                    }
                case PLCDataAreaEnum.N9:
                    {
                        return "N9";
                    }
                case PLCDataAreaEnum.I:
                    {
                        return "I";
                    }
                case PLCDataAreaEnum.Q:
                    {
                        return "Q";
                    }
                case PLCDataAreaEnum.G:
                    {
                        return "G";
                    }
                default:
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// Boolean counts as a single bit. String has no fixed size and reports 0, as do Empty and
        /// unknown codes, so callers must handle a zero width.
        /// </summary>
        public static int GetSizeOfBits(PLCDataTypeEnum dataType)
        {
            // Widths come from sizeof of the matching C# type times 8. For example, Int16 gives
            // 2*8 = 16 and Double gives 8*8 = 64. Signed and unsigned codes share a branch because
            // their widths are equal.
            switch (dataType)
            {
                case PLCDataTypeEnum.Boolean:
                    {
                        return 1;
                    }
                case PLCDataTypeEnum.Byte:
                case PLCDataTypeEnum.SByte:
                    {
                        return sizeof(byte) * 8;
                    }
                case PLCDataTypeEnum.Int16:
                case PLCDataTypeEnum.UInt16:
                    {
                        // PlcStructDataInfo.Compile uses this as the number of Boolean bits one
                        // block unit holds, so a UInt16 block packs up to 16 flags per unit.
                        return sizeof(short) * 8;
                    }
                case PLCDataTypeEnum.Int32:
                case PLCDataTypeEnum.UInt32:
                    {
                        return sizeof(int) * 8;
                    }
                case PLCDataTypeEnum.Int64:
                case PLCDataTypeEnum.UInt64:
                    {
                        return sizeof(long) * 8;
                    }
                case PLCDataTypeEnum.Single:
                    {
                        return sizeof(float) * 8;
                    }
                case PLCDataTypeEnum.Double:
                    {
                        return sizeof(double) * 8;
                    }
                // String shares the default branch with Empty, so a zero here cannot tell a string
                // apart from an unknown code.
                case PLCDataTypeEnum.String:
                default:
                    {
                        return 0;
                    }
            }
        }

        /// <summary>
        /// Boolean is counted as one whole byte here, while GetSizeOfBits gives it one bit.
        /// </summary>
        public static int GetSizeOfByte(PLCDataTypeEnum dataType)
        {
            // PlcStructDataInfo.Compile reads this for the block type and for each non-Boolean
            // item, so a change here moves every compiled Index. For example, a Double item in a
            // UInt16 block counts as 8/2 = 4 units.
            switch (dataType)
            {
                case PLCDataTypeEnum.Boolean:
                    {
                        return 1;
                    }
                case PLCDataTypeEnum.Byte:
                case PLCDataTypeEnum.SByte:
                    {
                        return sizeof(byte);
                    }
                case PLCDataTypeEnum.Int16:
                case PLCDataTypeEnum.UInt16:
                    {
                        return sizeof(short);
                    }
                case PLCDataTypeEnum.Int32:
                case PLCDataTypeEnum.UInt32:
                    {
                        return sizeof(int);
                    }
                case PLCDataTypeEnum.Int64:
                case PLCDataTypeEnum.UInt64:
                    {
                        return sizeof(long);
                    }
                case PLCDataTypeEnum.Single:
                    {
                        return sizeof(float);
                    }
                case PLCDataTypeEnum.Double:
                    {
                        return sizeof(double);
                    }
                // As with the bit size, String, Empty and unknown codes all report 0.
                case PLCDataTypeEnum.String:
                default:
                    {
                        return 0;
                    }
            }
        }

        /// <summary>
        /// len == 1 returns a scalar and any other len returns an array or string of that length,
        /// so len 0 gives an empty array. Random.Next uses an exclusive upper bound, so each type's
        /// MaxValue is never produced.
        /// </summary>
        public static object GetRandomTestValue(PLCDataTypeEnum dataType, int len)
        {
            // A negative len with a numeric or Boolean code reaches new T[len], which throws
            // OverflowException. Only the String branch runs with a negative len, because its loop
            // never executes.
            switch (dataType)
            {
                case PLCDataTypeEnum.Boolean:
                    {
                        if (len == 1)
                        {
                            // Even or odd draw gives a roughly even split between true and false.
                            return _random.Next(0, 100000) % 2 == 0 ? true : false;
                        }
                        var bools = new bool[len];
                        for (int i = 0; i < len; i++)
                        {
                            // Same parity rule as the scalar path, applied to each element.
                            bools[i] = _random.Next(0, 100000) % 2 == 0;
                        }
                        return bools;
                    }
                case PLCDataTypeEnum.Byte:
                    {
                        if (len == 1)
                        {
                            // byte.MaxValue is 255 and is excluded, so the scalar draw covers 0 to
                            // 254.
                            return (byte)_random.Next(byte.MinValue, byte.MaxValue);
                        }
                        var bs = new byte[len];
                        // NextBytes fills every element over the full byte range, so unlike the
                        // scalar path an array can contain 255.
                        _random.NextBytes(bs);
                        return bs;
                    }
                case PLCDataTypeEnum.SByte:
                    {
                        if (len == 1)
                        {
                            // The draw covers -128 to 126, which fits sbyte, so the cast never
                            // wraps.
                            return (sbyte)_random.Next(sbyte.MinValue, sbyte.MaxValue);
                        }
                        var sb = new sbyte[len];
                        for (int i = 0; i < len; i++)
                        {
                            sb[i] = (sbyte)_random.Next(sbyte.MinValue, sbyte.MaxValue);
                        }
                        return sb;
                    }
                case PLCDataTypeEnum.Int16:
                    {
                        if (len == 1)
                        {
                            // The draw covers -32768 to 32766, which fits short, so the cast keeps
                            // the value.
                            return (short)_random.Next(short.MinValue, short.MaxValue);
                        }
                        var bs = new short[len];
                        for (int i = 0; i < len; i++)
                        {
                            bs[i] = (short)_random.Next(short.MinValue, short.MaxValue);
                        }
                        return bs;
                    }
                case PLCDataTypeEnum.UInt16:
                    {
                        if (len == 1)
                        {
                            // The draw covers 0 to 65534, which fits ushort.
                            return (ushort)_random.Next(ushort.MinValue, ushort.MaxValue);
                        }
                        var bs = new ushort[len];
                        for (int i = 0; i < len; i++)
                        {
                            bs[i] = (ushort)_random.Next(ushort.MinValue, ushort.MaxValue);
                        }
                        return bs;
                    }
                case PLCDataTypeEnum.Int32:
                    {
                        if (len == 1)
                        {
                            // The draw covers int.MinValue to int.MaxValue - 1 and is boxed as
                            // int.
                            return _random.Next(int.MinValue, int.MaxValue);
                        }
                        var bs = new int[len];
                        for (int i = 0; i < len; i++)
                        {
                            bs[i] = _random.Next(int.MinValue, int.MaxValue);
                        }
                        return bs;
                    }
                case PLCDataTypeEnum.UInt32:
                    {
                        if (len == 1)
                        {
                            // Values are drawn from the int range and cast, so negative draws wrap
                            // to large unsigned values; the 64-bit types only ever cover the
                            // 32-bit range.
                            return (uint)_random.Next(int.MinValue, int.MaxValue);
                        }
                        var bs = new uint[len];
                        for (int i = 0; i < len; i++)
                        {
                            // Same wrap as the scalar path: a draw of -1 becomes 4294967295.
                            bs[i] = (uint)_random.Next(int.MinValue, int.MaxValue);
                        }
                        return bs;
                    }
                case PLCDataTypeEnum.Int64:
                    {
                        if (len == 1)
                        {
                            // The cast to long is applied before boxing, so the object holds a
                            // long. Unboxing a boxed int as long would throw InvalidCastException.
                            return (long)_random.Next(int.MinValue, int.MaxValue);
                        }
                        var bs = new long[len];
                        for (int i = 0; i < len; i++)
                        {
                            // The array element assignment widens the int implicitly, so no cast
                            // is needed here.
                            bs[i] = _random.Next(int.MinValue, int.MaxValue);
                        }
                        return bs;
                    }
                case PLCDataTypeEnum.UInt64:
                    {
                        if (len == 1)
                        {
                            // A negative int converted to ulong is sign-extended. A draw of -1
                            // becomes 18446744073709551615, so results fall either below 2^31 or
                            // in the top 2^31 of the ulong range.
                            return (ulong)_random.Next(int.MinValue, int.MaxValue);
                        }
                        var bs = new ulong[len];
                        for (int i = 0; i < len; i++)
                        {
                            bs[i] = (ulong)_random.Next(int.MinValue, int.MaxValue);
                        }
                        return bs;
                    }
                case PLCDataTypeEnum.Single:
                    {
                        if (len == 1)
                        {
                            // Floating values fall in [0, 100000), never negative.
                            return (float)_random.NextDouble() * 100000;
                        }
                        var bs = new float[len];
                        for (int i = 0; i < len; i++)
                        {
                            bs[i] = (float)_random.NextDouble() * 100000;
                        }
                        return bs;
                    }
                case PLCDataTypeEnum.Double:
                    {
                        if (len == 1)
                        {
                            // This cast has no effect, because NextDouble already returns double.
                            return (double)_random.NextDouble() * 100000;
                        }
                        var bs = new double[len];
                        for (int i = 0; i < len; i++)
                        {
                            bs[i] = (double)_random.NextDouble() * 100000;
                        }
                        return bs;
                    }
                case PLCDataTypeEnum.String:
                    {
                        if (len == 1)
                        {
                            // Strings are built from the 62 alphanumeric characters in Letter.
                            var index = _random.Next(0, Letter.Length);
                            // With len 1 the result is a one-character string, the same shape the
                            // loop would build. It is returned as string, not char.
                            return Letter[index].ToString();
                        }
                        // With len 0 or a negative len the loop never runs and the result is an
                        // empty string.
                        var sb = new StringBuilder();
                        for (int i = 0; i < len; i++)
                        {
                            var index = _random.Next(0, Letter.Length);
                            sb.Append(Letter[index]);
                        }
                        return sb.ToString();
                    }
                default:
                    // Empty and unknown codes give an empty string rather than null, unlike
                    // GetDefaultValue, so callers cannot use null to detect an unsupported code
                    // here.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Same scalar/array split on len as GetRandomTestValue, but zeroed. String ignores len and
        /// returns an empty string, and unknown codes return null.
        /// </summary>
        public static object GetDefaultValue(PLCDataTypeEnum dataType, int len)
        {
            // Each scalar is boxed with its exact type. For example, the Int32 zero unboxes only
            // as int and the Byte zero only as byte, matching the types GetType reports.
            switch (dataType)
            {
                case PLCDataTypeEnum.Boolean:
                    {
                        if (len == 1)
                        {
                            return false;
                        }
                        // new T[len] is zero-filled by the runtime, so no loop is needed. len 0
                        // gives an empty array and a negative len throws OverflowException.
                        return new bool[len];
                    }
                case PLCDataTypeEnum.Byte:
                    {
                        if (len == 1)
                        {
                            return (byte)0;
                        }
                        return new byte[len];
                    }
                case PLCDataTypeEnum.SByte:
                    {
                        if (len == 1)
                        {
                            return (sbyte)0;
                        }
                        return new sbyte[len];
                    }
                case PLCDataTypeEnum.Int16:
                    {
                        if (len == 1)
                        {
                            return (short)0;
                        }
                        return new short[len];
                    }
                case PLCDataTypeEnum.UInt16:
                    {
                        if (len == 1)
                        {
                            return (ushort)0;
                        }
                        return new ushort[len];
                    }
                case PLCDataTypeEnum.Int32:
                    {
                        if (len == 1)
                        {
                            // The plain literal 0 is already an int, so no cast is needed for
                            // Int32.
                            return 0;
                        }
                        return new int[len];
                    }
                case PLCDataTypeEnum.UInt32:
                    {
                        if (len == 1)
                        {
                            return (uint)0;
                        }
                        return new uint[len];
                    }
                case PLCDataTypeEnum.Int64:
                    {
                        if (len == 1)
                        {
                            return (long)0;
                        }
                        return new long[len];
                    }
                case PLCDataTypeEnum.UInt64:
                    {
                        if (len == 1)
                        {
                            return (ulong)0;
                        }
                        return new ulong[len];
                    }
                case PLCDataTypeEnum.Single:
                    {
                        if (len == 1)
                        {
                            // The f and d suffixes keep the boxed type as float or double rather
                            // than int.
                            return 0f;
                        }
                        return new float[len];
                    }
                case PLCDataTypeEnum.Double:
                    {
                        if (len == 1)
                        {
                            return 0d;
                        }
                        return new double[len];
                    }
                case PLCDataTypeEnum.String:
                    {
                        // Returned for every len, including 1 and 0.
                        return string.Empty;
                    }
                default:
                    break;
            }
            // Empty and unknown codes reach here and get null, so callers must check for null
            // before using the value.
            return null;
        }
    }
}
