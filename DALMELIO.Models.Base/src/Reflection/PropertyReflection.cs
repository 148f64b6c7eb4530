using System.Reflection;

namespace DALMELIO.Models.Base.Reflection
{
    /// <summary>
    /// Finds properties by name on an object's run-time type.
    /// </summary>
    public static class PropertyReflection
    {
        /// <summary>
        /// The public or non-public instance property of that name, or null.
        /// </summary>
        public static PropertyInfo GetProperty(object instance, string propertyName)
        {
            if (instance == null || string.IsNullOrEmpty(propertyName))
                return null;

            return instance.GetType().GetProperty(propertyName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
    }
}
