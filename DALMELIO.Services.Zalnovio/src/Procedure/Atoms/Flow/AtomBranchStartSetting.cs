/*
 * Holds the branch start's condition list and the reference to the value it switches on. It keeps
 * the owner's node list in step by raising ConditionsChanged whenever the notification list
 * changes. UpdateCondition rebuilds the list when the referenced type changes: a bool gets two
 * fixed cases, "True" and "False", and hides the default branch, while any other type gets one
 * editable condition and shows the default. AddCondition takes the lowest free id and the lowest
 * free case number from that id upward. Serialization writes the type name, the reference and each
 * condition's id, name and case, and deserialization reads them back under the same bool rule.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;

/// <summary>
/// Setting of branch start
/// </summary>
public class AtomBranchStartSetting : AtomInputSettingBase
{
    private const string SegConditions = "Conditions";
    private const string SegCondition = "Condition";

    private const string SegId = "Id";

    private const string SegDataType = "DataType";
    private const string SegName = "Name";
    private const string SegCase = "Case";
    private const string SegData = "Data";

    private RefItem<object> _data;
    private AtomBranchStart _owner;
    /// <summary>
    /// Last referenced type handled, so UpdateCondition rebuilds only on a real type change;
    /// DoDeserialize sets it so a freshly loaded list is not wiped by the next UpdateCondition
    /// call.
    /// </summary>
    private Type _oldType;

    public event CollectionChangedEventHandler<ConditionInfo> ConditionsChanged;

    public RefItem<object> Data
    {
        get
        {
            return _data;
        }
        set
        {
            _data = value;
        }
    }

    public NotificationList<ConditionInfo> Conditions { get; }

    /// <summary>
    /// Constructor
    /// </summary>
    public AtomBranchStartSetting(AtomBranchStart owner)
    {
        _owner = owner;
        _data = CreateRefItem(typeof(object)) as RefItem<object>;
        // The list calls OnConditionsChanged on every change, which re-raises ConditionsChanged so
        // the owner adds or removes matching nodes.
        Conditions = new NotificationList<ConditionInfo>(OnConditionsChanged);
    }

    /// <summary>
    /// Rebuild the conditions when the referenced data type changes
    /// </summary>
    public void UpdateCondition()
    {
        var type = GetReferencedType(Data);
        // Picking another reference of the same type keeps the existing cases untouched.
        if (_oldType != type)
        {
            _oldType = type;
            if (type == typeof(bool))
            {
                // Clearing first raises removals so the owner drops the old nodes; the default
                // branch is hidden because "True" and "False" cover every bool value.
                Conditions.Clear();
                _owner.EnableDefault(false);

                // Id 1 carries case "True" and id 0 carries "False"; IsEnabled false marks both as
                // fixed.
                Conditions.Add(new ConditionInfo()
                {
                    Id = 1,
                    Name = string.Format(TranslateHelper.Translate("AtomBranchStart.NameIndex"), "0"),
                    Case = "True",
                    IsEnabled = false,
                });
                Conditions.Add(new ConditionInfo()
                {
                    Id = 0,
                    Name = string.Format(TranslateHelper.Translate("AtomBranchStart.NameIndex"), "1"),
                    Case = "False",
                    IsEnabled = false,
                });
            }
            else
            {
                Conditions.Clear();
                _owner.EnableDefault(true);

                // On the just-cleared list this yields id 0 with case "0".
                AddCondition();
            }
        }
    }

    /// <summary>
    /// Add extra condition according to "Id" rather than the count of conditions
    /// </summary>
    public void AddCondition()
    {
        // Example: ids {0,2} with cases "0","1" give id 1; case "1" is held by id 2, so the index
        // moves to 2 and "2" is free, giving case "2".
        int id = GetId();

        int index = id;
        if (!IsConditionCaseValid(id, index.ToString()))
        {
            do
            {
                index++;
            } while (!IsConditionCaseValid(id, index.ToString()));
        }

        Conditions.Add(new ConditionInfo()
        {
            Id = id,
            Name = string.Format(TranslateHelper.Translate("AtomBranchStart.NameIndex"), id),
            Case = index.ToString(),
            IsEnabled = true,
        });
    }

    /// <summary>
    /// Generate new id
    /// </summary>
    private int GetId()
    {
        var ids = Conditions.Select(x => x.Id).ToList();
        //Find the first missing id
        for (int i = 0; i < 100; i++)
        {
            if (!ids.Contains(i))
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Remove extra condition
    /// </summary>
    public void RemoveCondition(ConditionInfo info)
    {
        Conditions.Remove(info);
    }

    private void OnConditionsChanged(object sender, CollectionChangedArgs<ConditionInfo> e)
    {
        this.ConditionsChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Check whether the value is DUPLCATE or not
    /// </summary>
    public bool IsConditionCaseValid(int id, string conditionCase)
    {
        // The match ignores letter case, so "true" and "True" collide; a match on the same id
        // counts as valid so a condition can keep its own case when checked again.
        ConditionInfo info = Conditions.FirstOrDefault(x => x.Case.ToUpperInvariant() == conditionCase.ToUpperInvariant());
        if (info == null)
        {
            return true;
        }

        if (id == info.Id)
        {
            return true;
        }

        return false;
    }

    protected override void DoDeserialize(XElement ele)
    {
        // The Conditions element is read without a null check, so it must be present for the loop
        // below.
        XElement eleConditions = ele.Element(SegConditions);
        XElement eleData = ele.Element(SegData);
        if (eleData != null)
        {
            // The existing reference is refilled from the nested RefItem element; without a Data
            // element a new reference named "REF_1" replaces it.
            _data.Deserialize(eleData.Element("RefItem"));
        }
        else
        {
            _data = CreateRefItem("REF_1", typeof(object)) as RefItem<object>;
        }

        // The type comes from the saved DataType name through ITypeService rather than from the
        // reference, and stays object when the attribute is empty.
        string dataType = XmlHelper.GetAttributeValue<string>(ele, SegDataType);
        Type type = typeof(object);
        if (!string.IsNullOrEmpty(dataType))
        {
            var ts = ServiceManager.Instance.GetService<ITypeService>();
            type = ts.GetType(dataType);
        }

        // Loaded conditions are appended without clearing first, and each Add raises
        // ConditionsChanged so the owner creates its node.
        foreach (XElement item in eleConditions.Elements())
        {
            ConditionInfo info = new ConditionInfo();

            info.Id = XmlHelper.GetAttributeValue<int>(item, SegId, 0);
            info.Name = XmlHelper.GetAttributeValue<string>(item, SegName, string.Empty);
            info.Case = XmlHelper.GetAttributeValue<string>(item, SegCase, string.Empty);
            info.IsEnabled = true;

            Conditions.Add(info);
        }

        // Same bool rule as UpdateCondition: the default is hidden and the loaded conditions are
        // marked fixed.
        if (type == typeof(bool))
        {
            _owner.EnableDefault(false);
            foreach (var item in Conditions)
            {
                item.IsEnabled = false;
            }
        }
        else
        {
            _owner.EnableDefault(true);
        }
        _oldType = type;
    }

    protected override XElement DoSerialize()
    {
        XElement ele = new XElement(SegSetting);

        XElement eleConditions = new XElement(SegConditions);

        //save data type
        Type type = GetReferencedType(Data);
        var ts = ServiceManager.Instance.GetService<ITypeService>();
        // The type name is taken from the live reference and is what DoDeserialize later reads
        // back as DataType.
        ele.SetAttributeValue(SegDataType, ts.GetTypeName(type));

        XElement eleData = new XElement(SegData);
        ele.Add(eleData);
        eleData.Add(_data.Serialize());

        // Only id, name and case are written; IsEnabled is rebuilt from the data type on load.
        foreach (var info in Conditions)
        {
            XElement eleCondition = new XElement(SegCondition);
            eleCondition.SetAttributeValue(SegId, info.Id);
            eleCondition.SetAttributeValue(SegName, info.Name);
            eleCondition.SetAttributeValue(SegCase, info.Case);

            eleConditions.Add(eleCondition);
        }
        ele.Add(eleConditions);

        return ele;
    }
}
