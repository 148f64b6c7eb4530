/*
 * Supplies a fixed set of keyword strings through static read-only properties. Each getter returns
 * the same literal on every call and no state is kept, so the values can be compared with ordinary
 * string equality wherever they are used.
 */
namespace DALMELIO.Core.Enums
{
    /// <summary>
    /// The class is not marked static, so it can be instantiated, but an instance holds nothing and
    /// every member is reached through the type name.
    /// </summary>
    public class LogKeyWords
    {
        public static string StartRun
        {
            get
            {
                return "StartRun";
            }
        }

        public static string EndRun
        {
            get
            {
                return "EndRun";
            }
        }

        public static string TimeUsed
        {
            get
            {
                return "TimeUsed";
            }
        }

        /// <summary>
        /// The returned text contains a space ("Drop Table"), so it differs from the property name,
        /// and code matching on the string must use the spaced form; CreateTable returns "Create
        /// Table" in the same way.
        /// </summary>
        public static string DropTable
        {
            get
            {
                return "Drop Table";
            }
        }

        public static string CreateTable
        {
            get
            {
                return "Create Table";
            }
        }

        public static string Save
        {
            get
            {
                return "Save";
            }
        }

        public static string Load
        {
            get
            {
                return "Load";
            }
        }

        public static string Create
        {
            get
            {
                return "Create";
            }
        }

        public static string Delete
        {
            get
            {
                return "Delete";
            }
        }

        public static string Close
        {
            get
            {
                return "Close";
            }
        }

        public static string Open
        {
            get
            {
                return "Open";
            }
        }

        public static string Runtime
        {
            get
            {
                return "Runtime";
            }
        }

        public static string Designer
        {
            get
            {
                return "Designer";
            }
        }

        public static string Group
        {
            get
            {
                return "Group";
            }
        }

        public static string ToolBox
        {
            get
            {
                return "ToolBox";
            }
        }
    }
}
