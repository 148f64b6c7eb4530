/*
 * Defines the start atom of a branch, the per-condition node atoms it owns, and BranchInfo, a
 * name-and-data holder tied to one node. AtomBranchStart creates its setting and a default node in
 * CreateSetting, then mirrors each condition added to or removed from the setting as an
 * AtomBranchNode with id "{start id}_{condition id}". At run time DoRun reads the referenced value
 * and sets CurrentBranch to the first node whose case equals its text ignoring letter case, or
 * else to the default node. The end atom is held as an object and as an EndID string, and only
 * EndID and the node-visibility flag are serialized.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;

/// <summary>
/// Pairs a branch node with a display name and data items; while registered, the name follows the
/// node's condition case.
/// </summary>
public class BranchInfo
{
    public BranchInfo()
    {
        Datas = new NotificationList<DataItemInfo>(OnDatasChanged);
    }

    public BranchInfo(IAtomBranchNode branch)
        : this()
    {
        BranchNode = branch;
        Id = branch.Id;
        // The name is seeded from the condition's Case, not its Name.
        Name = branch.ConditionInfo.Case;
    }

    public event CollectionChangedEventHandler<DataItemInfo> DatasChanged;

    public string Id { get; set; }

    public string Name { get; set; }

    public IAtomBranchNode BranchNode { get; private set; }

    public NotificationList<DataItemInfo> Datas { get; set; }

    public void UpdateName(string newName)
    {
        this.Name = newName;
        if (this.BranchNode != null)
        {
            // Writes the name back into the condition case, which is what DoRun matches against.
            this.BranchNode.ConditionInfo.Case = newName;
        }
    }

    public void Register()
    {
        if (this.BranchNode != null)
        {
            // Pair each Register with UnRegister; otherwise the condition keeps a handler pointing
            // at this object.
            this.BranchNode.ConditionInfo.Updated += this.ConditionInfo_Updated;
        }
    }

    public void UnRegister()
    {
        if (this.BranchNode != null)
        {
            this.BranchNode.ConditionInfo.Updated -= this.ConditionInfo_Updated;
        }
    }

    private void ConditionInfo_Updated(object sender, System.EventArgs e)
    {
        this.Name = BranchNode.ConditionInfo.Case;
    }

    public void UpdateBranchNode(IAtomBranchNode branch)
    {
        BranchNode = branch;
    }

    private void OnDatasChanged(object sender, CollectionChangedArgs<DataItemInfo> e)
    {
        this.DatasChanged?.Invoke(this, e);
    }
}

/// <summary>
/// Start node of branch
/// </summary>
public class AtomBranchStart : AtomBase, IAtomBranchStart, IDisposable
{
    private const string SegIsNodesVisible = "IsNodesVisible";
    private const string SegEndID = "EndID";
    /// <summary>
    /// Static, so every AtomBranchStart instance shares one lock for CurrentBranch.
    /// </summary>
    private static readonly object LockObj = new();
    private IAtomBranchNode _defaultBranch;
    private NotificationList<IAtomBranchNode> _nodes;
    private IAtomBranchEnd _end;
    private IAtomBranchNode _currentBranch;
    private bool _isNodesVisible = true;

    public AtomBranchStart()
    {
        _nodes = new NotificationList<IAtomBranchNode>(this.OnNodesChanged);
    }

    public event CollectionChangedEventHandler<IAtomBranchNode> NodesChanged;

    public IReadableList<IAtomBranchNode> Nodes => _nodes;

    /// <summary>
    /// End node of branch
    /// </summary>
    public IAtomBranchEnd End
    {
        get
        {
            return _end;
        }

        set
        {
            _end = value;
            // EndID mirrors End's id, empty when End is null; serialization stores only this id.
            EndID = _end?.Id ?? string.Empty;
        }
    }

    public string EndID { get; private set; }

    public bool ShowDefault { get; private set; }

    public IAtomBranchNode CurrentBranch
    {
        get
        {
            lock (LockObj)
            {
                return _currentBranch;
            }
        }

        private set
        {
            lock (LockObj)
            {
                _currentBranch = value;
            }
        }
    }

    public bool IsNodesVisible
    {
        get => _isNodesVisible;
        set
        {
            _isNodesVisible = value;
        }
    }

    private void OnNodesChanged(object sender, CollectionChangedArgs<IAtomBranchNode> e)
    {
        this.NodesChanged?.Invoke(this, e);
    }

    protected override AtomStatus DoRun()
    {
        AtomBranchStartSetting setting = Setting as AtomBranchStartSetting;
        var value = setting.GetReferencedData<object>(setting.Data);

        // The default node is chosen first, so a null value or a value with no matching case ends
        // on it, even while it is hidden from Nodes.
        CurrentBranch = _defaultBranch;

        foreach (var node in Nodes)
        {
            // Example: a bool true gives "True", upper-cased "TRUE", which matches case "True";
            // the first matching node in Nodes order wins, and the default node's translated case
            // can also match.
            if (value != null
                && node.ConditionInfo.Case != null
                && value.ToString().ToUpperInvariant() == node.ConditionInfo.Case.ToUpperInvariant())
            {
                CurrentBranch = node;
                break;
            }
        }

        return base.DoRun();
    }

    public override IAtom Clone()
    {
        AtomBranchStart clone = new AtomBranchStart();
        DoClone(clone);
        return clone;
    }

    /// <summary>
    /// Adds the default node at the end of Nodes when shown and removes it when hidden; repeated
    /// calls with the same value change nothing.
    /// </summary>
    internal void EnableDefault(bool isEnable)
    {
        ShowDefault = isEnable;
        if (isEnable)
        {
            if (!_nodes.Contains(_defaultBranch))
            {
                _nodes.Add(_defaultBranch);
            }
        }
        else
        {
            if (_nodes.Contains(_defaultBranch))
            {
                _nodes.Remove(_defaultBranch);
            }
        }
    }

    protected override void CreateSetting()
    {
        // The setting's condition changes are wired up before any condition exists, so every later
        // Add creates a node.
        var setting = new AtomBranchStartSetting(this);
        Setting = setting;
        setting.ConditionsChanged += OnConditionsChanged;

        // default branch
        _defaultBranch = new AtomBranchNode(this, new ConditionInfo()
        {
            IsDefault = true,
            Id = -1,
            Case = TranslateHelper.Translate("Default"),
        });
        ((AtomBranchNode)_defaultBranch).RefreshId();
        // The default node has condition id -1, so its id becomes "{Id}_-1".
        _nodes.Add(_defaultBranch);

        CurrentBranch = _defaultBranch;
    }

    public override void OnDeleted()
    {
        ((AtomBranchStartSetting)Setting).ConditionsChanged -= OnConditionsChanged;

        // also clear the end reference
        End = null;
    }

    public override void OnAdded()
    {
        ((AtomBranchStartSetting)Setting).ConditionsChanged -= OnConditionsChanged;
        ((AtomBranchStartSetting)Setting).ConditionsChanged += OnConditionsChanged;

        base.OnAdded();
    }

    public void Dispose()
    {
        // Dispose only detaches from the setting and clears End.
        OnDeleted();
    }

    protected override void OnSetId()
    {
        // When the start's id changes, every node recomputes "{Id}_{condition id}"; the cast
        // expects every node to be an AtomBranchNode.
        foreach (AtomBranchNode item in Nodes)
        {
            item.RefreshId();
        }
    }

    private void OnConditionsChanged(object sender, CollectionChangedArgs<ConditionInfo> e)
    {
        foreach (var item in e.AddedItems) //new node
        {

            AtomBranchNode node = new AtomBranchNode(this, item);
            // Example: start id "A3" and condition id 2 give node id "A3_2", the same rule
            // RefreshId uses.
            node.SetId($"{Id}_{item.Id}");
            _nodes.Add(node);
        }

        foreach (var item in e.RemovedItems) // remove node
        {
            // Removal matches on condition id, not on object identity, and removes the first node
            // with that id.
            var node = Nodes.FirstOrDefault(x => x.ConditionInfo.Id == item.Id);
            if (node != null)
            {
                _nodes.Remove(node);
            }
        }
    }

    protected override void DoDeserialize(XElement ele)
    {
        // IsNodesVisible becomes false when the attribute is missing, although a new instance
        // starts true; the End object itself is not restored here, only EndID.
        _isNodesVisible = XmlHelper.GetAttributeValue<bool>(ele, SegIsNodesVisible, false);
        EndID = XmlHelper.GetAttributeValue<string>(ele, SegEndID, string.Empty);
    }

    protected override void DoSerialize(XElement ele)
    {
        ele.SetAttributeValue(SegIsNodesVisible, _isNodesVisible);
        ele.SetAttributeValue(SegEndID, EndID);
    }

    public override bool Validate()
    {
        bool result = base.Validate();

        var setting = (AtomBranchStartSetting)Setting;
        // A reference that fails validation adds an error build message and fails validation, on
        // top of any failure from the base check.
        if (!((IReferencable)setting).ValidateRefItem(setting.Data))
        {
            string message;

            message = string.Format(
                TranslateHelper.Translate("ErrorList.Build.AtomError"),
                DisplayName,
                Translate("Data"));

            AppendBuildMessage("0x00450093", message, InfoType.Error);
            result = false;
        }

        return result;
    }
}

/// <summary>
/// One outgoing path per condition, owned by a branch start; its id is the owner's id joined to the
/// condition id.
/// </summary>
public class AtomBranchNode : AtomBase, IAtomBranchNode
{
    public IAtomBranchStart Owner { get; }

    public ConditionInfo ConditionInfo { get; private set; }

    public AtomBranchNode(IAtomBranchStart owner, ConditionInfo info)
    {
        Owner = owner;
        ConditionInfo = info;
    }

    public void RefreshId()
    {
        SetId($"{Owner.Id}_{ConditionInfo.Id}");
    }

    public override IAtom Clone()
    {
        // The clone gets the same owner and the same ConditionInfo object.
        AtomBranchNode clone = new AtomBranchNode(Owner, ConditionInfo);
        DoClone(clone);
        return clone;
    }

    protected override void CreateSetting()
    {
        //no setting
    }
}
