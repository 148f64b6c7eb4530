/*
 * Holds a named, sectioned default value that can be set at several priority levels. Every level's
 * text is kept in PriorityValues, while Value and Priority mirror the level with the highest
 * Priority.Id seen so far. AddPriorityValue only adds levels that are absent, and the explicit
 * UpdateValue either changes an existing level or adds a new one. Previous builds a separate token
 * without the current level, showing what the default would be if that level were taken away.
 */
using System.Linq;
using DALMELIO.Core.Collections;

namespace DALMELIO.Models.Base.ParamMetas
{
    public class DefaultValueToken : IParamPriorityValueUpdater
    {
        /// <summary>
        /// Starts with the constructor's own level, so it is never empty after construction.
        /// </summary>
        protected NotificationList<ParamPriorityValue> PriorityValues;

        public string Name { get; private set; }

        public string Value { get; private set; }

        public string Section { get; private set; }

        public ParameterMetaPriority Priority { get; private set; }

        public IReadableList<ParamPriorityValue> ParamPriorityValues
        {
            get { return this.PriorityValues; }
        }

        /// <summary>
        /// Example: levels with Ids 1, 3 and 5, current 5, give a new token at Id 3 that also holds
        /// the Id 1 entry. Returns null when the current level is the only one.
        /// </summary>
        public DefaultValueToken Previous
        {
            get
            {
                var priorityValues = this.PriorityValues
                    .Where(x => x.Priority != this.Priority)
                    .ToList();

                if (priorityValues.Any())
                {
                    var maxPriorityId = priorityValues.Max(x => x.Priority.Id);
                    var maxPriorityValue = priorityValues
                        .FirstOrDefault(x => x.Priority.Id == maxPriorityId);

                    if (maxPriorityValue != null)
                    {
                        var newDefaultToken = new DefaultValueToken(this.Name, maxPriorityValue.Value, this.Section, maxPriorityValue.Priority);

                        foreach (var item in priorityValues.Where(x => x.Priority != maxPriorityValue.Priority).ToList())
                            newDefaultToken.AddPriorityValue(item.Priority, item.Value);

                        return newDefaultToken;
                    }
                }

                return null;
            }
        }

        public DefaultValueToken(string name, string value, string section, ParameterMetaPriority priority)
        {
            this.Name = name;
            this.Section = section;
            this.Value = value;
            this.Priority = priority;

            this.PriorityValues = new NotificationList<ParamPriorityValue>(null, 4);
            var pvPair = new ParamPriorityValue(priority, value);
            this.PriorityValues.Add(pvPair);
        }

        public void AddPriorityValue(ParameterMetaPriority priority, string value)
        {
            var priorityValue = PriorityValues
                .FirstOrDefault(x => x.Priority == priority);

            // An existing level is left unchanged here. A new level takes over Value only if its
            // Id is strictly greater, so a tie keeps the earlier level.
            if (priorityValue == null)
            {
                priorityValue = new ParamPriorityValue(priority, value);
                PriorityValues.Add(priorityValue);

                if (priorityValue.Priority.Id > this.Priority.Id)
                {
                    this.Value = priorityValue.Value;
                    this.Priority = priorityValue.Priority;
                }
            }
        }

        void IParamPriorityValueUpdater.UpdateValue(ParameterMetaPriority priority, string value)
        {
            var priorityValue = PriorityValues.FirstOrDefault(x => x.Priority == priority);
            if (priorityValue != null)
            {
                ((IValueUpdater) priorityValue).UpdateValue(value);
                // Uses >= so that updating the current level itself refreshes Value; a change to a
                // lower level is stored but does not show.
                if (priorityValue.Priority.Id >= this.Priority.Id)
                {
                    this.Value = priorityValue.Value;
                    this.Priority = priorityValue.Priority;
                }
            }
            else
            {
                this.AddPriorityValue(priority, value);
            }
        }

        public override string ToString()
        {
            return string.Format("[{0}].{1}:{2}:{3}", Section, Name, Value, Priority);
        }
    }
}
