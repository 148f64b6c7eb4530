using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Models.Base.Specific.Variable;

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Holds the variable groups of the project and reads and writes variables by id.
    /// </summary>
    public interface IVariableService : ISerialize
    {
        IReadOnlyList<IVariableItem> Items { get; }

        IReadOnlyList<IVariableGroup> Groups { get; }

        event EventHandler<ValueChangedEventArgs<IVariableGroup>> GroupChanged;

        event EventHandler<DataItemEventArgs> VariableChanged;

        IVariableGroup AddGroup(string name);

        void RemoveGroup(string id);

        void RenameGroup(string id, string newName);

        void Clear();

        void Clear(string groupId);

        void Import(XElement ele, bool overrideExisting, out List<IVariableItem> addedVariables, out List<IVariableItem> modifiedVariables, out List<IVariableItem> skipedVariables, out List<IVariableItem> failedVariables);

        XElement Save(string folder);

        void Load(string folder, XElement ele);

        string GetNewGroupName(string groupDefaultName = null);

        object GetValue(string id);

        bool SetValue(string id, object value, bool isManual = false);

        void MoveVariable(string sourceGroupId, string targetGroupId, IVariableItem variable);

        bool Contains(string variableId);
    }
}
