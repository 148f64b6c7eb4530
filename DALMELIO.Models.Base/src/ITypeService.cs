/*
 * Maps type names to Type objects and back, with registration of name and type pairs.
 */
using System;

namespace DALMELIO.Models.Base
{
    public interface ITypeService
    {
        Type GetType(string typeName);
        string GetTypeName(Type type);
        void RegisterType(string typeName, Type type);

    }
}
