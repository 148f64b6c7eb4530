using System;

namespace DALMELIO.PlatformSDK
{
    /// <summary>
    /// To support reflection in the wrapper layer, the DLL system must be first analyzed to determine which one instantiates the desired object.
    /// </summary>
    public sealed class ReflectionHelper<T>
    {


        /// <summary>
        /// Loads the file and creates the first exported class that implements an interface with
        /// the simple name of T. Any failure, including a missing file or a failed cast, is
        /// swallowed and yields default(T).
        /// </summary>
        public static T CreateObjectImplementedInterface(string assemblyFile)
        {
            T result = default(T);

            try
            {
                System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFrom(assemblyFile);

                string interfaceName = typeof(T).Name;
                foreach (Type type in assembly.ExportedTypes)
                {
                    if (type.IsClass) //class ?
                    {
                        // Matches by interface name only, so a same-named interface from another
                        // namespace would also match.
                        if (type.GetInterface(interfaceName) != null)
                            return (T)Activator.CreateInstance(type);
                    }
                }


            }
            catch
            {

            }

            return result;
        }
    }
}
