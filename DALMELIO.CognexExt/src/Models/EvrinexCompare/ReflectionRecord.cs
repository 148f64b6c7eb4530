/*
 * Builds a tree of records from any object by reflection and then compares two such trees. Each
 * child record stands for one collection element, dictionary entry, tool, terminal or readable
 * property that passes the skip lists, and shows its name with a value string or hash. The
 * constructor recurses with a breadcrumb stack that detects cycles and caps depth, and static
 * lists decide which members are skipped, kept as leaves or left out of the diff. Diff pairs
 * children by name and marks each record through the DiffAction setter, which spreads change marks
 * up to ancestors and spreads Add, Remove or Ignored down to descendants. It also appends
 * "old$new" path entries. For records holding a tool block, _diffScript runs a line diff of the
 * script sources and fills per-block message text and side-by-side CodeLine lists.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Implementation.Internal;
using Cognex.VisionPro.ToolBlock;
using DiffPlex;
using DiffPlex.DiffBuilder;
using DiffPlex.DiffBuilder.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace DALMELIO.CognexExt.Models.EvrinexCompare
{
    public class ReflectionRecord : ReflectionTreeNode
    {

        /// <summary>
        /// The limit is checked against the breadcrumb stack after the current value is pushed, so
        /// the 33rd nested level is the first recorded as "stack overflow" with no children.
        /// PrintRecursiveDescriptor uses the same limit.
        /// </summary>
        private static readonly int MAX_RECURSION_DEPTH = 32;

        /// <summary>
        /// Compared to a value's namespace by exact match, so a type in System.Drawing is skipped
        /// but one in a nested namespace such as System.Drawing.Imaging is not.
        /// </summary>
        public static List<string> namespaceSkipList = new List<string>()
        {
            "System.Reflection",
            "System.Drawing"
        };

        /// <summary>
        /// Property names left out of the tree entirely, on every type; IncludeProperty checks this
        /// list before the getter is ever invoked.
        /// </summary>
        public static List<string> objectPropertySkipList = new List<string>()
        {
            "StateFlags",
            "SyncRoot",
            "IsFixedSize",
            "GarbageCollectionEnabled",
            "GarbageCollectionFrequency",
            "IsSynchronized",
            "ChangedEventSuspended",
            "ScriptError",            
            "DataBindings",
            "FailOnInvalidDataBinding",
            "HasChanged",
            "Site",
            "Container",
            "IsReadOnly",
            "UserData",
            "GenericTypeParameters",
            "Parent",
            "Exception"
        };

        /// <summary>
        /// Names in this list and the next stay in the tree but are excluded from the diff on any
        /// host type. A child's diff flag is ANDed with its parent's, so the whole subtree under
        /// such a member is excluded too.
        /// </summary>
        public static List<string> globalToolInputIgnoreList = new List<string>()
        {
            "InputImage",
        };
        public static List<string> globalToolOutputIgnoreList = new List<string>()
        {
            "OutputImage",
            "RunStatus",
            "Result",
            "Results",                        
        };

        /// <summary>
        /// Full type names whose instances never get children: both collection branches and the
        /// property branch test this list, so such a value ends as a leaf showing its type name.
        /// </summary>
        public static List<string> globalTypeNoRecurseList = new List<string>()
        {
            "Cognex.VisionPro.Implementation.CogRecord",
            "Cognex.VisionPro.Implementation.CogRecords",
            "Cognex.VisionPro.CogGraphicCollection",
            "Cognex.VisionPro.CogGraphicChildren",
            "Cognex.VisionPro.CogCompositeShape",
        };

        /// <summary>
        /// Keyed by the host object's full type name; a property listed under its host type is left
        /// out of the diff. For CogToolBlockTerminal hosts, UsePropertyInDiff applies the entry
        /// only when the terminal's value type name contains "Image".
        /// </summary>
        public static Dictionary<string, List<string>> toolInputIgnoreList = new Dictionary<string, List<string>>()
        {
            {"Cognex.VisionPro.CogFitLine", new List<string>{ "NumPoints"} },
            {"Cognex.VisionPro.CogFitLineTool", new List<string>{ "RunParams"} },
            {"Cognex.VisionPro.Dimensioning.CogCreateLinePerpendicularTool", new List<string>{ "X","Y","Line"} },
            {"Cognex.VisionPro.Dimensioning.CogIntersectLineLineTool", new List<string>{ "LineA","LineB"} },
            {"Cognex.VisionPro.Dimensioning.CogAngleLineLineTool", new List<string>{ "LineA","LineB"} },
            {"Cognex.VisionPro.Dimensioning.CogDistanceSegmentSegmentTool", new List<string>{ "SegmentAX","SegmentAY","SegmentBX","SegmentBY","SegmentA","SegmentB"} },
            {"Cognex.VisionPro.ToolBlock.CogToolBlockTerminal", new List<string>{ "Value" } },
        };

        /// <summary>
        /// Looked up like the input list but for every host, terminals included; an empty list, as
        /// for the two caliper tools, excludes nothing.
        /// </summary>
        public static Dictionary<string, List<string>> toolOutputIgnoreList = new Dictionary<string, List<string>>()
        {
            {"Cognex.VisionPro.Dimensioning.CogAngleLineLineTool", new List<string>{ "Angle"} },
            {"Cognex.VisionPro.Dimensioning.CogIntersectLineLineTool", new List<string>{ "X","Y", "Angle", "Intersects", "NumPoints"} },
            {"Cognex.VisionPro.Dimensioning.CogCreateSegmentTool", new List<string>{ "Segment"} },
            {"Cognex.VisionPro.Caliper.CogFindCircleTool", new List<string>{ } },
            {"Cognex.VisionPro.Caliper.CogFindLineTool", new List<string>{ } },
            {"Cognex.VisionPro.Dimensioning.CogDistanceSegmentSegmentTool", new List<string>{ "Distance"} },
        };


        /// <summary>
        /// Any record with this name becomes viewable as a script, and UsePropertyInDiff keeps a
        /// property of this name in the diff only when diffScript is set.
        /// </summary>
        public const string ScriptNodeName = "Script";

        public string m_name;
        /// <summary>
        /// Set only when the recorded value is a CogToolBlock; Diff and DiffScript use it to decide
        /// whether scripts are compared for this record.
        /// </summary>
        public CogToolBlock m_toolblock;
        /// <summary>
        /// Display value: the runtime type name for objects and collections, the text for strings
        /// and primitives, or a marker such as "null", "skipped", "infinite loop" or "stack
        /// overflow".
        /// </summary>
        public string m_value;
        /// <summary>
        /// Set for long or multi-line strings and for images; when present, ToString and ValueMatch
        /// use it ahead of m_value.
        /// </summary>
        public string m_valueHash;

        public string Name { get { return this.m_name; } }



        public bool UseInDiff { get { return this.m_useInDiff; } }
        public object Value { get { return this.m_value; } }

        private bool m_useInDiff;
        /// <summary>
        /// Set by PropigateChangeUp on every ancestor of a record that receives a change mark.
        /// </summary>
        private bool m_changeBelow;

        public bool ChangeBelow
        {
            get { return m_changeBelow; }
        }

        private ReflectionRecordDiffAction m_diffAction;

        public ReflectionRecordDiffAction DiffAction
        {
            get { return m_diffAction; }
            set
            {
                m_diffAction = value;
                // Only real change marks reach the parent. None and Ignored stay local, and a
                // record whose parent is not a ReflectionRecord stops here.
                if (m_diffAction != ReflectionRecordDiffAction.None && m_diffAction != ReflectionRecordDiffAction.Ignored && this.Parent != null && this.Parent is ReflectionRecord)
                {
                    // Add and Remove go up only when the parent carries a different action. When
                    // the setter cascades Add or Remove down a subtree, the children therefore do
                    // not turn the already marked parent into ChildChanged.
                    if (m_diffAction == ReflectionRecordDiffAction.Change || m_diffAction == ReflectionRecordDiffAction.ChildChanged || (m_diffAction == ReflectionRecordDiffAction.Add && ((ReflectionRecord)Parent).DiffAction != m_diffAction) || (m_diffAction == ReflectionRecordDiffAction.Remove && ((ReflectionRecord)Parent).DiffAction != m_diffAction))
                    {

                        // Assigning ChildChanged to the parent runs this setter on the parent, so
                        // the mark climbs all the way to the root; PropigateChangeUp then sets
                        // ChangeBelow and expands each ancestor.
                        switch (value)
                        {
                            case ReflectionRecordDiffAction.Change:
                            case ReflectionRecordDiffAction.Remove:
                            case ReflectionRecordDiffAction.Add:
                            case ReflectionRecordDiffAction.ChildChanged:
                                ((ReflectionRecord)Parent).DiffAction = ReflectionRecordDiffAction.ChildChanged;
                                break;
                        }

                        ((ReflectionRecord)this.Parent).PropigateChangeUp();
                    }
                }
                // Add, Remove and Ignored cascade down through this same setter, so the whole
                // subtree takes the action; Change and ChildChanged leave the children as they
                // are.
                if (m_diffAction == ReflectionRecordDiffAction.Add || m_diffAction == ReflectionRecordDiffAction.Remove || m_diffAction == ReflectionRecordDiffAction.Ignored)
                {
                    foreach (ReflectionRecord node in this.Nodes)
                    {
                        node.DiffAction = m_diffAction;
                    }
                }



            }
        }

        /// <summary>
        /// Expands nodes that carry a change action, collapses all others and repeats down the
        /// tree, so after a diff only the paths leading to changes are open.
        /// </summary>
        public void Expand_Down_IfActionChanged()
        {
            switch (DiffAction)
            {
                case ReflectionRecordDiffAction.Change:
                case ReflectionRecordDiffAction.Remove:
                case ReflectionRecordDiffAction.Add:
                case ReflectionRecordDiffAction.ChildChanged:
                    this.IsExpanded = true;
                    break;

                default:
                    this.IsExpanded = false;
                    break;
            }
            base.NotifyPropertyChanged("IsExpanded");
            foreach (ReflectionRecord node in this.Nodes)
            {
                node.Expand_Down_IfActionChanged();
            }
        }


        /// <summary>
        /// Builds a slash path from the root but leaves out the root's own name: child B of child A
        /// of the root gives "/A/B".
        /// </summary>
        public string GetPath()
        {
            if (Parent == null)
            {
                return "";
            }
            return (Parent as ReflectionRecord).GetPath() + "/" + this.m_name;

        }
        /// <summary>
        /// The caller passes this node's own path. The prefix test prunes branches that cannot lead
        /// to the target, and the first exact match in depth-first order is returned, or null if
        /// there is none.
        /// </summary>
        public ReflectionRecord FindNodeByPath(string currentPath, string targetPath)
        {
            if (currentPath == targetPath)
            {
                return this;
            }
            if (targetPath.StartsWith(currentPath))
            {
                foreach (ReflectionRecord childNode in this.Nodes)
                {
                    string nextPath = currentPath + "/" + childNode.Name;
                    ReflectionRecord foundNode = childNode.FindNodeByPath(nextPath, targetPath);
                    if (foundNode != null)
                    {
                        return foundNode;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Disposes the subtree depth-first and detaches it; afterwards Nodes is null, so the
        /// record can no longer be walked or diffed.
        /// </summary>
        public void Dispose()
        {
            if (Nodes != null)
            {
                foreach (ReflectionRecord node in Nodes)
                {
                    node.Dispose();
                }
                Nodes.Clear();
                Nodes = null;
            }
            Text = null;
            Parent = null;
            m_toolblock = null;
        }

        /// <summary>
        /// Paths here start at "." for the root rather than GetPath's empty string, so child B of
        /// child A is addressed as "./A/B". A null or empty path changes nothing.
        /// </summary>
        public void UpdateStatus(string path, ReflectionRecordDiffAction action)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            UpdateNodeStatus(this, ".", path, action);
        }

        /// <summary>
        /// Unlike FindNodeByPath, this keeps walking after a match, so every node whose path equals
        /// the target, including same-named siblings, receives the action.
        /// </summary>
        private static void UpdateNodeStatus(ReflectionRecord currentNode, string currentPath, string targetPath, ReflectionRecordDiffAction action)
        {
            // 如果当前路径等于目标路径，更新状态并返回
            if (currentPath == targetPath)
            {
                currentNode.DiffAction = action;
                return;
            }

            // 如果目标路径以当前路径为前缀，继续递归遍历子节点
            if (targetPath.StartsWith(currentPath) && currentNode.Nodes != null)
            {
                foreach (ReflectionRecord childNode in currentNode.Nodes)
                {
                    string nextPath = currentPath + "/" + childNode.Name;
                    UpdateNodeStatus(childNode, nextPath, targetPath, action);
                }
            }
        }

        /// <summary>The root record of an object, every member taking part in the diff.</summary>
        public ReflectionRecord(string name, object value) : this(name, value, true, null, null)
        {
        }

        /// <summary>
        /// Builds this record and its whole subtree at once. The value is pushed on the breadcrumb
        /// stack and classified by the first matching branch below. Children are created with the
        /// same stack and with useInDiff ANDed with this record's flag. The value is popped before
        /// Text is computed.
        /// </summary>
        public ReflectionRecord(string name, object value, bool useInDiff, Stack<object> breadcrumbs, ReflectionTreeNode parent, bool diffScript = false) : base(parent)
        {
            // Each record owns its own MD5 instance for string and image hashes, and this
            // constructor disposes it before returning.
            md5Obj = new MD5CryptoServiceProvider();
            // Only the outermost call passes null; children share the stack, so it holds the chain
            // of values from the root down to this record.
            if (breadcrumbs == null)
            {
                breadcrumbs = new Stack<object>();
            }



            string valueNameSpace = "";
            m_changeBelow = false;
            m_useInDiff = useInDiff;
            m_diffAction = ReflectionRecordDiffAction.None;
            m_matchedRecord = null;
            m_name = name;
            // A CogToolBlock is remembered for script comparison and then still goes through the
            // classification below like any other value.
            if (value != null)
            {
                CogToolBlock toolblock = value as CogToolBlock;
                if (toolblock != null)
                {
                    m_toolblock = toolblock;
                }


                // The runtime type name is the default display value; the branches below replace
                // it for leaves and keep it for objects and collections.
                m_value = value.GetType().ToString();
                valueNameSpace = value.GetType().Namespace;
            }
            // Contains compares with Equals, so any ancestor equal to this value, not only the
            // same instance, stops recursion with "infinite loop".
            bool recursion = breadcrumbs.Contains(value);
            breadcrumbs.Push(value);

            // Branch order decides the marker: depth wins over a loop, both win over null, and the
            // namespace skip is checked before any type-specific handling.
            if (breadcrumbs.Count > MAX_RECURSION_DEPTH)
            {
                this.m_value = "stack overflow";
            }
            else if (recursion == true)
            {
                this.m_value = "infinite loop";
            }
            else if (value == null)
            {
                this.m_value = "null";
            }
            else if (namespaceSkipList.Contains(valueNameSpace))
            {
                this.m_value = "skipped";
            }
            else if (value is Type)
            {
                this.m_value = value.ToString();
            }
            else if (value is Exception)
            {
                this.m_value = (value as Exception).Message;
            }
            else if (value.GetType().IsPrimitive || value.GetType() == typeof(decimal) || value is Enum)
            {
                var valStr = value.ToString();
                this.m_value = valStr;
            }
            else if (value is string)
            {
                string str = value.ToString();
                // Strings over 255 characters or containing a line break get an MD5 hash, which
                // becomes the displayed and compared value, while m_value keeps the full text.
                if (str.Length > 255 || str.Contains('\n'))
                {
                    try
                    {
                        m_valueHash = GetMD5HashFromASCIIString(str);
                    }
                    catch
                    {
                        m_valueHash = str.Substring(0, 10);
                    }
                }
                this.m_value = str;
            }

            else if (value is CogToolCollection)
            {
                // Each tool becomes a child named after the collection and the tool: a tool "Fit"
                // in "Tools" gives Tools["Fit"], and Diff pairs tools by that name.
                foreach (ICogTool Tool in (value as CogToolCollection))
                {
                    this.Nodes.Add(new ReflectionRecord(string.Format(CultureInfo.InvariantCulture, "{0}[\"{1}\"]", name, Tool.Name), Tool, m_useInDiff && UsePropertyInDiff(string.Format(CultureInfo.InvariantCulture, "{0}[\"{1}\"]", name, Tool.Name), Tool, diffScript), breadcrumbs, this, diffScript));
                }
            }
            else if (value is CogDictionary)
            {
                var temp = value as CogDictionary;
                foreach (string key in temp.Keys)
                {
                    // Values are stored as ToString text, so the dictionary is flat with no
                    // recursion into entries, and a null entry is recorded as "null".
                    this.Nodes.Add(new ReflectionRecord(key, temp[key]?.ToString(), m_useInDiff && UsePropertyInDiff(key, value, diffScript), breadcrumbs, this, diffScript));
                }

            }
            else if (value is CogToolBlockTerminalCollection)
            {
                // Terminals are named the same way, but the filter is asked with the collection as
                // host. The per-type terminal rule in UsePropertyInDiff takes effect one level
                // down, on each terminal's own properties.
                foreach (CogToolBlockTerminal Terminal in value as CogToolBlockTerminalCollection)
                {
                    this.Nodes.Add(new ReflectionRecord(string.Format(CultureInfo.InvariantCulture, "{0}[\"{1}\"]", name, Terminal.Name.ToString()), Terminal, m_useInDiff && UsePropertyInDiff(string.Format(CultureInfo.InvariantCulture, "{0}[\"{1}\"]", name, Terminal.Name.ToString()), value, diffScript), breadcrumbs, this, diffScript));
                }
            }

            else if (value is ArrayList && !globalTypeNoRecurseList.Contains(value.GetType().ToString()))
            {
                // Elements are named by position, e.g. Items[0], so Diff pairs list elements by
                // index, and an insertion shifts the pairing of every later element.
                ArrayList arr = value as ArrayList;
                for (int i = 0; i < arr.Count; i++)
                {
                    this.Nodes.Add(new ReflectionRecord(string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", name, i),
                        arr[i], m_useInDiff && UsePropertyInDiff(string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", name, i), value, diffScript),
                        breadcrumbs, this, diffScript));
                }
            }
            else if (value is IEnumerable && !globalTypeNoRecurseList.Contains(value.GetType().ToString()))
            {
                // Enumeration errors are swallowed, which keeps the children built before the
                // failure. Strings never reach here because the string branch comes first.
                IEnumerable enumeration = value as IEnumerable;
                int i = 0;
                try
                {
                    foreach (object enumElem in enumeration)
                    {
                        this.Nodes.Add(new ReflectionRecord(string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", name, i), enumElem, m_useInDiff && UsePropertyInDiff(string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", name, i), value, diffScript), breadcrumbs, this, diffScript));
                        i++;
                    }

                }
                catch
                {

                }
            }
            else if (value is CogImage8Grey)
            {
                // If reading or hashing the pixels throws, the object's hash code as text becomes
                // the hash instead.
                try
                {
                    this.m_valueHash = GetMD5HashFromImage((CogImage8Grey)value);
                }
                catch (Exception)
                {
                    this.m_valueHash = value.GetHashCode().ToString();
                }
            }
            else if (value is ICogImage)
            {
                // Other image types are not hashed, and every such record shows the same fixed
                // text.
                m_valueHash = "Unsupported Image Type";

            }
            else
            {
                // Reads every public property with a public parameterless getter, so indexers are
                // left out; a getter that throws records its exception message as the property's
                // value.
                foreach (PropertyInfo pi in value.GetType().GetProperties())
                {
                    MethodInfo getter = pi.GetGetMethod();

                    if (IncludeProperty(pi.Name, value) && getter != null && getter.GetParameters().Length == 0 && getter.IsPublic)
                    {
                        Object propertyValue = null;
                        try
                        {
                            propertyValue = getter.Invoke(value, new object[] { });
                        }
                        catch (Exception ex)
                        {
                            propertyValue = ex.Message;
                        }

                        // Reference comparison: a property returning the host itself is skipped,
                        // while a boxed value type always passes.
                        if (value != propertyValue)
                        {
                            if (!globalTypeNoRecurseList.Contains(value.GetType().ToString()))
                            {
                                if (RecurseProperty(pi.Name) || propertyValue == null)
                                {
                                    this.Nodes.Add(new ReflectionRecord(pi.Name, propertyValue, m_useInDiff && UsePropertyInDiff(pi.Name, value, diffScript), breadcrumbs, this, diffScript));
                                }
                                else
                                {
                                    this.Nodes.Add(new ReflectionRecord(pi.Name, propertyValue.GetType().ToString(), m_useInDiff && UsePropertyInDiff(pi.Name, value, diffScript), breadcrumbs, this, diffScript));
                                }
                            }
                        }
                    }
                }
            }
            // A record named Script at any depth is marked as viewable.
            if (Name == ScriptNodeName)
            {
                CanViewScript = true;
            }
            // Popping before returning keeps sibling subtrees from seeing this value as an
            // ancestor and reporting a false loop.
            breadcrumbs.Pop();
            // Text becomes "name = value" or "name = hash", and it is the string Diff and
            // DiffScript build their paths from.
            this.Text = ToString();
            // When comparing scripts, children are ordered by Text in descending ordinal order,
            // except under Tools, which keeps collection order.
            if (diffScript && Name != "Tools")
            {
                Nodes.Sort((x, y) => String.Compare(y.Text, x.Text, StringComparison.Ordinal));
            }
            md5Obj.Dispose();
        }

        /// <summary>
        /// The mask is tested bitwise, so one call can count several actions at once; a
        /// ChildChanged record counts only when the mask includes ChildChanged.
        /// </summary>
        public int ChangeCount(ReflectionRecordDiffAction actionTypesToCount)
        {
            int count = 0;
            if ((DiffAction & actionTypesToCount) != ReflectionRecordDiffAction.None)
            {
                count++;
            }
            // Only unmarked and ChildChanged nodes recurse, so a changed or added subtree counts
            // once at its top node; a ChildChanged node counts itself and its descendants.
            if (DiffAction == ReflectionRecordDiffAction.None || DiffAction == ReflectionRecordDiffAction.ChildChanged)
            {
                foreach (ReflectionRecord node in this.Nodes)
                {
                    count += node.ChangeCount(actionTypesToCount);
                }
            }

            return count;
        }

        /// <summary>
        /// Walks from this record up to the root, setting ChangeBelow and expanding each record;
        /// the DiffAction setter calls it after marking a parent.
        /// </summary>
        private void PropigateChangeUp()
        {
            m_changeBelow = true;
            this.Expand();
            if (this.Parent != null && this.Parent is ReflectionRecord)
            {
                ((ReflectionRecord)this.Parent).PropigateChangeUp();
            }
        }

        /// <summary>
        /// Set by NameMatch as a side effect; after Diff's child loops it holds the last same-named
        /// candidate that was checked.
        /// </summary>
        public ReflectionRecord m_matchedRecord;
        private bool NameMatch(ReflectionRecord otherRecord)
        {
            if (otherRecord.m_name == this.m_name)
            {
                this.m_matchedRecord = otherRecord;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A hash match returns at once; otherwise the two m_value strings are compared. Two
        /// records with neither a value nor a hash also match.
        /// </summary>
        private bool ValueMatch(ReflectionRecord otherRecord)
        {
            if (otherRecord.m_valueHash != null && this.m_valueHash != null && otherRecord.m_valueHash == this.m_valueHash)
            {
                return true;
            }
            if (otherRecord.m_value != null && this.m_value != null && otherRecord.m_value == this.m_value)
            {
                return true;
            }
            if (otherRecord.m_value == null && this.m_value == null && otherRecord.m_valueHash == null && this.m_valueHash == null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Walks the two padded line lists in step, since DiffPlex's side-by-side model gives both
        /// the same length, and counts real line numbers per side. For old lines a, b, c and new
        /// lines a, c: a is unchanged (1,1); b is Deleted, so the old count becomes 2, giving "- |
        /// 2 | b" plus a new-side placeholder with index -1; then c is unchanged (3,2). Unchanged
        /// lines go only into the CodeLine lists, not into the returned text.
        /// </summary>
        private static string GetScriptModifyStr(List<DiffPiece> oldDiffPieces, List<DiffPiece> newDiffPieces, ref List<CodeLine> oldCodeLines, ref List<CodeLine> NewCodeLines)
        {
            var str = "";
            int oldIndex = 0;
            int newIndex = 0;
            for (int i = 0; i < oldDiffPieces.Count; i++)
            {
                var oldDiffPiece = oldDiffPieces[i];
                var newDiffPiece = newDiffPieces[i];
                // Deleted shows on the old side and Inserted on the new, so each is tested on that
                // side; the opposite side then holds a padding line, which gets index -1.
                if (oldDiffPiece.Type == ChangeType.Deleted)
                {
                    oldIndex++;
                    str += $"- | {oldIndex} | {oldDiffPiece.Text}\n";
                    oldCodeLines.Add(new CodeLine(ReflectionRecordDiffAction.Remove, oldIndex, oldDiffPiece.Text));
                    NewCodeLines.Add(new CodeLine(ReflectionRecordDiffAction.Remove, -1, newDiffPiece.Text));
                }
                else if (newDiffPiece.Type == ChangeType.Inserted)
                {
                    newIndex++;
                    str += $"+ | {newIndex} | {newDiffPiece.Text}\n";
                    oldCodeLines.Add(new CodeLine(ReflectionRecordDiffAction.Add, -1, oldDiffPiece.Text));
                    NewCodeLines.Add(new CodeLine(ReflectionRecordDiffAction.Add, newIndex, newDiffPiece.Text));
                }
                else if (newDiffPiece.Type == ChangeType.Modified)
                {
                    oldIndex++;
                    newIndex++;
                    str += $"* | {oldIndex}->{newIndex} | [{oldDiffPiece.Text}] =>[{newDiffPiece.Text}]\n";
                    oldCodeLines.Add(new CodeLine(ReflectionRecordDiffAction.Change, oldIndex, oldDiffPiece.Text));
                    NewCodeLines.Add(new CodeLine(ReflectionRecordDiffAction.Change, newIndex, newDiffPiece.Text));
                }
                else
                {
                    oldIndex++;
                    newIndex++;
                    oldCodeLines.Add(new CodeLine(ReflectionRecordDiffAction.None, oldIndex, oldDiffPiece.Text));
                    NewCodeLines.Add(new CodeLine(ReflectionRecordDiffAction.None, newIndex, newDiffPiece.Text));
                }
            }
            return str;
        }
        /// <summary>
        /// Every result is keyed by GetModifyStr's text for the block's path, using the old block's
        /// path when present. A later call for the same block therefore overwrites the dictionary
        /// entries rather than adding new ones.
        /// </summary>
        private static void _diffScript(CogToolBlock toolblock1, CogToolBlock toolblock2,
            ref Dictionary<string, string> scriptModifyStr, ref Dictionary<string, List<CodeLine>> oldCodes, ref Dictionary<string, List<CodeLine>> newCodes,
            string parentPath = "")
        {
            // The sources are read through CogUserTool; a block that is not one, or that has no
            // script, counts as having none.
            var script = (toolblock1 as CogUserTool)?.Script?.Source;
            var script_new = (toolblock2 as CogUserTool)?.Script?.Source;
            var pathOld = "";
            if (toolblock1 != null)
            {
                pathOld = parentPath + "+[\"" + toolblock1.Name + "\"]";
            }

            var pathOldNew = "";
            if (toolblock2 != null)
            {
                pathOldNew = parentPath + "+[\"" + toolblock2.Name + "\"]";
            }
            var modifyStr = EvrinexCompareBase.GetModifyStr(string.IsNullOrEmpty(pathOld) ? pathOldNew : pathOld);
            string str = $"ToolBlock {modifyStr} : \n";


            // A script present on only one side gets a single summary line instead of a line diff,
            // and no CodeLine lists.
            if (script == null && script_new != null)
            {
                scriptModifyStr[modifyStr] = str += "+ 此ToolBlock添加了新脚本\n";
                return;
            }
            else if (script != null && script_new == null)
            {
                scriptModifyStr[modifyStr] = str += "- 此ToolBlock删除了整个脚本\n";
                return;
            }


            // When both scripts are missing, they become two empty strings, which match below and
            // leave no entry.
            if (script == null) script = string.Empty;
            if (script_new == null) script_new = string.Empty;


            if (oldCodes.ContainsKey(pathOld) && newCodes.ContainsKey(pathOldNew))
            {
                return;
            }
            List<CodeLine> oldCodeLines = new List<CodeLine>();
            List<CodeLine> NewCodeLines = new List<CodeLine>();


            // Identical sources add nothing, so only blocks whose script text differs appear in
            // the three dictionaries.
            if (script == script_new)
            {
                return;
            }


            // DiffPlex compares line by line; once GetScriptModifyStr has copied the model's lines
            // into CodeLines, the line lists are cleared.
            var x = new SideBySideDiffBuilder(new Differ()).BuildDiffModel(script, script_new);

            str += GetScriptModifyStr(x.OldText.Lines, x.NewText.Lines, ref oldCodeLines, ref NewCodeLines);
            oldCodes[modifyStr] = oldCodeLines;
            newCodes[modifyStr] = NewCodeLines;
            scriptModifyStr[modifyStr] = str;
            x.OldText.Lines.Clear();
            x.NewText.Lines.Clear();
            x = null;

            return;

        }

        /// <summary>
        /// Compares scripts only and sets no DiffAction marks. It runs the block comparison for
        /// this pair, then follows each child of record2 into the first same-named child of
        /// record1; children present on one side only are not visited.
        /// </summary>
        public static void DiffScript(ReflectionRecord record1, ReflectionRecord record2,
            ref Dictionary<string, string> scriptModifyStr, ref Dictionary<string, List<CodeLine>> oldCodelines, ref Dictionary<string, List<CodeLine>> newCodelines,
            string parentPath = "")
        {
            if (record1.m_toolblock == null)
            {
                _diffScript(null, record2.m_toolblock,
                    ref scriptModifyStr, ref oldCodelines, ref newCodelines,
                    parentPath);

            }
            else if (record2.m_toolblock == null)
            {
                _diffScript(record1.m_toolblock, null,
                    ref scriptModifyStr, ref oldCodelines, ref newCodelines,
                    parentPath);
            }
            else
            {

                _diffScript(record1.m_toolblock, record2.m_toolblock,
                    ref scriptModifyStr, ref oldCodelines, ref newCodelines,
                    parentPath);
            }
            parentPath = parentPath + "+" + record2.Text;
            foreach (ReflectionRecord record2Node in record2.Nodes)
            {
                var record1Node = record1.Nodes.FirstOrDefault(x => x.Name == record2Node.Name);
                if (record1Node != null)
                {
                    DiffScript(record1Node, record2Node, ref scriptModifyStr, ref oldCodelines, ref newCodelines, parentPath);
                }
            }

        }



        /// <summary>
        /// Entries in modifyStr are "old$new" paths, with NULL for a missing side, and each path is
        /// parentPath plus "+" and record Texts. For roots with Text "R = T" whose child Exposure
        /// changes from 1 to 2, the child call gets parentPath "+R = T" and adds "+R = T+Exposure =
        /// 1$+R = T+Exposure = 2". Marks go through the DiffAction setter, so ancestors become
        /// ChildChanged.
        /// </summary>
        public static void Diff(ReflectionRecord record1, ReflectionRecord record2,
            ref List<string> modifyStr, ref Dictionary<string, string> scriptModifyStr, ref Dictionary<string, List<CodeLine>> oldCodelines, ref Dictionary<string, List<CodeLine>> newCodelines,
            string parentPath = "")
        {
            bool ignored = false;
            // An ignored pair is marked Ignored on both sides, which cascades to their
            // descendants. Traversal still continues, so the script comparison at the end still
            // runs.
            if (!record1.m_useInDiff || !record2.m_useInDiff)
            {
                record1.DiffAction = ReflectionRecordDiffAction.Ignored;
                record2.DiffAction = ReflectionRecordDiffAction.Ignored;
                ignored = true;
            }

            // Children reach Diff only after being paired by name, so this branch acts only on
            // differently named roots. It records only the new side's path and does not descend.
            if (!record1.NameMatch(record2))
            {
                if (!ignored)
                {
                    record1.DiffAction = ReflectionRecordDiffAction.Remove;
                    record2.DiffAction = ReflectionRecordDiffAction.Add;
                    var recordpath = parentPath + "+" + record2.Text;
                    string modifyStrValue = "NULL$" + recordpath;
                    if (!modifyStr.Contains(modifyStrValue))
                    {
                        modifyStr.Add(modifyStrValue);
                    }

                }
                return;
            }

            // A value change marks both sides but still descends, so changed members below are
            // reported as well.
            if (!record1.ValueMatch(record2))
            {
                if (!ignored)
                {
                    record1.DiffAction = ReflectionRecordDiffAction.Change;
                    record2.DiffAction = ReflectionRecordDiffAction.Change;
                    string path1 = parentPath + "+" + record1.Text;
                    string path2 = parentPath + "+" + record2.Text;
                    string modifyStrValue = $"{path1}${path2}";
                    if (!modifyStr.Contains(modifyStrValue))
                    {
                        modifyStr.Add(modifyStrValue);
                    }

                }
            }



            // Pairs each old child with a same-named new child; the inner loop does not stop at
            // the first match, so with duplicate names the last one wins.
            foreach (ReflectionRecord dataStructure1SubStruct in record1.Nodes)
            {

                ReflectionRecord secondMatchingRecord = null;
                foreach (ReflectionRecord dataStructure2SubStruct in record2.Nodes)
                {
                    if (dataStructure1SubStruct.NameMatch(dataStructure2SubStruct))
                    {
                        secondMatchingRecord = dataStructure2SubStruct;

                    }
                }
                // An old child with no partner is marked Remove, which cascades to its subtree,
                // but only its own path is recorded.
                if (secondMatchingRecord == null)
                {
                    if (!ignored)
                    {
                        dataStructure1SubStruct.DiffAction = ReflectionRecordDiffAction.Remove;
                        string path1 = parentPath + "+" + record1.Text + "+" + dataStructure1SubStruct.Text;
                        string modifyStrValue = path1 + "$NULL";
                        if (!modifyStr.Contains(modifyStrValue))
                        {
                            modifyStr.Add(modifyStrValue);
                        }
                    }
                }
                else
                {

                    Diff(dataStructure1SubStruct, secondMatchingRecord, ref modifyStr, ref scriptModifyStr, ref oldCodelines, ref newCodelines, parentPath + "+" + record1.Text);
                }

            }

            // This second pass finds new-only children. Matched pairs are diffed again here, and
            // the Contains checks keep identical repeated entries out of modifyStr.
            foreach (ReflectionRecord dataStructure2SubStruct in record2.Nodes)
            {

                ReflectionRecord secondMatchingRecord = null;
                foreach (ReflectionRecord dataStructure1SubStruct in record1.Nodes)
                {
                    if (dataStructure2SubStruct.NameMatch(dataStructure1SubStruct))
                    {
                        secondMatchingRecord = dataStructure1SubStruct;

                    }
                }
                if (secondMatchingRecord == null)
                {
                    if (!ignored)
                    {
                        dataStructure2SubStruct.DiffAction = ReflectionRecordDiffAction.Add;
                        string path2 = parentPath + "+" + record2.Text + "+" + dataStructure2SubStruct.Text;
                        string modifyStrValue = $"NULL$" + path2;
                        if (!modifyStr.Contains(modifyStrValue))
                        {

                            modifyStr.Add(modifyStrValue);
                        }
                    }
                }
                else
                {

                    Diff(secondMatchingRecord, dataStructure2SubStruct, ref modifyStr, ref scriptModifyStr, ref oldCodelines, ref newCodelines, parentPath + "+" + record2.Text);
                }

            }

            // Script comparison runs after the children are done, for any pair where either side
            // holds a tool block.
            if (record1.m_toolblock != null || record2.m_toolblock != null)
            {
                _diffScript(record1.m_toolblock, record2.m_toolblock,
                    ref scriptModifyStr, ref oldCodelines, ref newCodelines,
                    parentPath);
            }


        }

        /// <summary>
        /// Produces the display Text, with a hash replacing the value when present; a 300-character
        /// string shows as its name followed by its MD5( hex ) text.
        /// </summary>
        public override string ToString()
        {
            if (m_valueHash == null)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} = {1}", this.m_name, this.m_value);
            }
            else
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} = {1}", this.m_name, this.m_valueHash);
            }
        }

        /// <summary>
        /// Renders the subtree as indented lines, one tab per level; levels deeper than 32 print
        /// nothing.
        /// </summary>
        public string PrintRecursiveDescriptor(int recursionLevel = 0)
        {
            if (recursionLevel > MAX_RECURSION_DEPTH)
            {
                return "";
            }
            var text = new StringBuilder();
            for (int i = 0; i < recursionLevel; i++)
            {
                text.Append("\t");
            }

            if (m_valueHash == null)
            {
                text.AppendFormat("{0} = {1}\n", this.m_name, this.m_value);
            }
            else
            {
                text.AppendFormat("{0} = {1}\n", this.m_name, this.m_valueHash);
            }

            foreach (ReflectionRecord node in this.Nodes)
            {
                text.Append(node.PrintRecursiveDescriptor(recursionLevel + 1));
            }

            return text.ToString();
        }

        /// <summary>
        /// Decides by name alone whether a property appears in the tree at all; UsePropertyInDiff
        /// separately decides whether it takes part in the diff.
        /// </summary>
        private static bool IncludeProperty(String propertyName, Object hostObject)
        {
            if (objectPropertySkipList.Contains(propertyName))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Checks run in order: global name lists, then the terminal rule or the per-type input
        /// list, then the per-type output list, and last the Script property, which follows
        /// diffScript. For example, a CogFitLineTool host with property RunParams returns false.
        /// </summary>
        private static bool UsePropertyInDiff(String propertyName, Object hostObject, bool diffScript = false)
        {
            if (globalToolInputIgnoreList.Contains(propertyName))
            {
                return false;
            }
            if (globalToolOutputIgnoreList.Contains(propertyName))
            {
                return false;
            }

            String objectTypeName = hostObject.GetType().ToString();

            CogToolBlockTerminal cogToolBlockTerminal = hostObject as CogToolBlockTerminal;
            if (cogToolBlockTerminal != null)
            {
                // For terminals the entry is read by indexer without ContainsKey, so the
                // CogToolBlockTerminal key must stay in toolInputIgnoreList; a terminal's Value is
                // excluded only for image-typed terminals.
                if (toolInputIgnoreList[objectTypeName].Contains(propertyName) && cogToolBlockTerminal.ValueType.ToString().Contains("Image"))
                {
                    return false;
                }
            }

            else if (toolInputIgnoreList.ContainsKey(objectTypeName) && toolInputIgnoreList[objectTypeName].Contains(propertyName))
            {
                return false;
            }
            if (toolOutputIgnoreList.ContainsKey(objectTypeName) && toolOutputIgnoreList[objectTypeName].Contains(propertyName))
            {
                return false;
            }
            if (ScriptNodeName == propertyName)
            {
                return diffScript;
            }
            return true;

        }

        private static bool RecurseProperty(String propertyName)
        {
            if (propertyName == "Parent" || propertyName == "SyncRoot")
            {
                return false;
            }

            return true;
        }



        /// <summary>
        /// Created at the start of the constructor and disposed at its end, so all hashing happens
        /// while the record is being built.
        /// </summary>
        private MD5 md5Obj;

        /// <summary>
        /// Hashes the whole root buffer's raw pixels, Height times Stride bytes, read in read-only
        /// mode. Row padding is included, so two images with equal visible pixels but different
        /// padding bytes can hash differently.
        /// </summary>
        private string GetMD5HashFromImage(CogImage8Grey image)
        {
            ICogImage8Root root = null;
            image.GetRoot(out root);

            ICogImage8PixelMemory pixelMemory = null;
            root.GetRawPixelMemory(CogImageDataModeConstants.Read, 0, 0, root.Width, root.Height, out pixelMemory);

            int byteLength = pixelMemory.Height * pixelMemory.Stride;
            byte[] imageBytes = new byte[byteLength];
            System.Runtime.InteropServices.Marshal.Copy(pixelMemory.Scan0, imageBytes, 0, byteLength);
            pixelMemory.Dispose();

            return ByteArrayToString(md5Obj.ComputeHash(imageBytes));
        }

        /// <summary>
        /// ASCII encoding turns each non-ASCII character into '?', so strings that differ only in
        /// such characters at the same positions hash the same.
        /// </summary>
        public string GetMD5HashFromASCIIString(string str)
        {
            return ByteArrayToString(md5Obj.ComputeHash(ASCIIEncoding.ASCII.GetBytes(str)));
        }

        /// <summary>
        /// Formats as "MD5( ", two lowercase hex digits per byte, then " )"; the bytes 0x0A and
        /// 0xFF give "MD5( 0aff )".
        /// </summary>
        private static string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            hex.Append("MD5( ");
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);

            hex.Append(" )");

            return hex.ToString();
        }
    }
}
