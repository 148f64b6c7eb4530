/*
 * Describes a package as an immutable triple of byte id, name and path, with value equality over
 * all three fields and a lazily created shared factory-default instance. The constructor turns a
 * null name or path into an empty string, so equality, hashing and ToString never meet a null
 * field.
 */
using System;
using DALMELIO.Core.Collections;

namespace DALMELIO.Core
{
    /// <summary>
    ///     封包定义类.对应Excel中的Id.Name.FilePath组表
    /// </summary>
    public class PackageDefinition : INamedObject<string>, IEquatable<PackageDefinition>
    {
        public static byte DefaultId = 0;
        private static PackageDefinition _factoryDefaultPackage;

        public static PackageDefinition FactoryDefault
        {
            get
            {
                // Created on first read and reused afterwards; it takes DefaultId as read at that
                // moment, so changing DefaultId later does not alter the cached instance.
                return _factoryDefaultPackage ??
                       (_factoryDefaultPackage = new PackageDefinition(DefaultId, "|Factory", string.Empty));
            }
        }

        /// <summary>
        ///     封包唯一Id标识
        /// </summary>
        public byte PackageId { get; private set; }

        /// <summary>
        ///     封包的名称
        /// </summary>
        public string PackageName { get; private set; }

        /// <summary>
        ///     封包的路径
        /// </summary>
        public string PackagePath { get; private set; }

        string INamedObject<string>.Name
        {
            get { return PackageName; }
        }

        /// <summary>
        ///     构造函数
        /// </summary>
        public PackageDefinition(byte packageId, string packageName, string packagePath)
        {
            PackageId = packageId;
            PackageName = packageName ?? string.Empty;
            PackagePath = packagePath ?? string.Empty;
        }

        public override string ToString()
        {
            return string.Format("{0}({1}):{2}", PackageName, PackageId, PackagePath);
        }

        #region Object

        public bool Equals(PackageDefinition other)
        {
            // This null test goes through the overloaded == operator, which defers to the static
            // object.Equals; that helper returns false for a null operand without calling back
            // into this method.
            if (other == null) return false;

            if (ReferenceEquals(this, other)) return true;

            return other.PackageId == PackageId && other.PackageName == PackageName && other.PackagePath == PackagePath;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            if (ReferenceEquals(this, obj)) return true;

            // Exact type match, so an instance of a derived type never equals a PackageDefinition,
            // even with identical fields.
            if (obj.GetType() != typeof(PackageDefinition)) return false;

            return Equals((PackageDefinition)obj);
        }

        public override int GetHashCode()
        {
            return PackageId.GetHashCode() ^ PackageName.GetHashCode() ^ PackagePath.GetHashCode();
        }

        public static bool operator ==(PackageDefinition left, PackageDefinition right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(PackageDefinition left, PackageDefinition right)
        {
            return !Equals(left, right);
        }

        #endregion
    }
}
