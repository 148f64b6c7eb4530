/*
 * Defines priority levels identified by an integer Id, plus a static registry of them. The
 * built-in levels are static fields that the static constructor places in Priorities.
 * RegisterPriority adds more levels by Id, and GetPriority looks one up from an enum value. Levels
 * of the UserDefinedParameterMetaPriority subclass mark user-defined ones.
 */
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;

namespace DALMELIO.Models.Base.ParamMetas
{
    public class ParameterMetaPriority
    {
        /// <summary>
        /// Equality compares Id only and ignores Name, but Equals(object) also requires the same
        /// runtime type, so a user-defined level never equals a plain one with the same Id.
        /// </summary>
        protected bool Equals(ParameterMetaPriority other)
        {
            return Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((ParameterMetaPriority) obj);
        }

        public override int GetHashCode()
        {
            return Id;
        }

        /// <summary>
        /// object.Equals(left, right) treats two nulls as equal and a single null as unequal before
        /// calling the virtual Equals.
        /// </summary>
        public static bool operator ==(ParameterMetaPriority left, ParameterMetaPriority right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(ParameterMetaPriority left, ParameterMetaPriority right)
        {
            return !Equals(left, right);
        }

        public int Id { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// The constructor is internal; other assemblies create levels through
        /// CreateParamMetaPriority.
        /// </summary>
        internal ParameterMetaPriority(int id, string priority)
        {
            Id = id;
            Name = priority;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class UserDefinedParameterMetaPriority : ParameterMetaPriority
    {
        internal UserDefinedParameterMetaPriority(int id, string priority)
            : base(id, priority)
        {
        }
    }

    public class ParameterMetaPriorities
    {
        public static IReadableList<ParameterMetaPriority> Priorities { get; private set; }

        /// <summary>
        /// Returned when a lookup finds no level; its Id of -1 is below every built-in level.
        /// </summary>
        public static readonly ParameterMetaPriority Unknown = new ParameterMetaPriority(-1, "Notset");

        /// <summary>
        /// The names come from constants, which are compile-time values, so these fields can use
        /// them even though the constants are declared further down.
        /// </summary>
        public static readonly ParameterMetaPriority Root =
            new ParameterMetaPriority(0, RootPriority);

        public static readonly ParameterMetaPriority Probe =
            new ParameterMetaPriority(10, ProbePriority);

        public static readonly ParameterMetaPriority ProbeApp =
            new ParameterMetaPriority(20, ProbeAppPriority);

        public static readonly ParameterMetaPriority GlobalApp =
            new ParameterMetaPriority(30, GlobalAppPriority);

        public static readonly ParameterMetaPriority FactoryDefault =
            new ParameterMetaPriority(40, FactoryDefaultPriority);

        public static readonly ParameterMetaPriority ProductDefault =
            new ParameterMetaPriority(50, ProductDefaultPriority);

        public static readonly ParameterMetaPriority UserDefined =
            new UserDefinedParameterMetaPriority(60, UserDefinedPriority);

        public const string RootPriority = "Root";
        public const string ProbePriority = "Probe";
        public const string ProbeAppPriority = "ProbeApp";
        public const string GlobalAppPriority = "GlobalApp";
        private const string FactoryDefaultPriority = "FactoryDefault";
        private const string ProductDefaultPriority = "ProductDefault";
        private const string MarketDefaultPriority = "MarketDefault";
        private const string UserDefinedPriority = "UserDefined";

        static ParameterMetaPriorities()
        {
            // The static constructor runs after the field initializers, so every level added here
            // already exists.
            Priorities =
                new NotificationList<ParameterMetaPriority>(null, 4)
                {
                    Unknown,
                    Root,
                    Probe,
                    ProbeApp,
                    GlobalApp,
                    FactoryDefault,
                    ProductDefault,
                    UserDefined,
                };
        }

        /// <summary>
        /// A level whose Id is already registered is ignored, even if its name differs.
        /// </summary>
        public static void RegisterPriority(ParameterMetaPriority priority)
        {
            var list = Priorities as NotificationList<ParameterMetaPriority>;
            var registered = list.FirstOrDefault(x => x.Id == priority.Id);
            if (registered == null)
            {
                list.Add(priority);
            }
        }

        public static ParameterMetaPriority GetUserDefinedPriority()
        {
            // Picks the user-defined level with the highest Id, for example 70 when user-defined
            // levels 60 and 70 are registered, and falls back to UserDefined.
            var list = Priorities.Where(x => x is UserDefinedParameterMetaPriority).ToList();
            if (list.Any())
            {
                int max = list.Max(x => x.Id);
                var pri = list.FirstOrDefault(x => x.Id == max);
                if (pri != null)
                {
                    return pri;
                }
            }

            return ParameterMetaPriorities.UserDefined;
        }

        /// <summary>
        /// The new level is not added to Priorities; it has to go through RegisterPriority before
        /// lookups can find it.
        /// </summary>
        public static ParameterMetaPriority CreateParamMetaPriority(int id, string priority, bool isUserDefined = false)
        {
            if (isUserDefined == false)
            {
                return new ParameterMetaPriority(id, priority);
            }
            else
            {
                return new UserDefinedParameterMetaPriority(id, priority);
            }
        }

        /// <summary>
        /// Matches the enum's integer value against Id, so a value of 10 returns Probe and an
        /// unregistered value returns Unknown.
        /// </summary>
        public static ParameterMetaPriority GetPriority(ResourceDefPriorityEnum id)
        {
            var retval = Priorities.FirstOrDefault(x => x.Id == (int) id);
            if (retval == null)
            {
                return Unknown;
            }

            return retval;
        }
    }
}
