/*
 * Lets the user pick a .NET type, optionally close a generic definition over chosen arguments and
 * wrap it in array levels, and hands the result back through SelectedType. When the window loads,
 * GetAssemblies and SortTypes walk the loaded assemblies and build a tree of two root groups, then
 * assembly, namespace and type nodes. The type passed to the constructor, or its generic
 * definition, is marked selected there and its ancestors are expanded. The search box filters this
 * tree into CurAssemblies through Search and leaves the full tree in Assemblies. Selecting a
 * generic type fills GenericTypes with one row per parameter, and the OK handler combines the
 * selected node, those rows and the array settings into the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;

namespace DALMELIO.Presentation.Shell.Common.SelectType
{
    /// <summary>
    /// SelectTypeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectTypeWindow : Window
    {
        /// <summary>
        /// Label of the root group at index 0, which collects every assembly whose name does not
        /// start with VPName.
        /// </summary>
        private const string SystemName = "System";
        /// <summary>
        /// Label of the root group at index 1; an assembly whose name starts with this prefix is
        /// filed here instead of under the System group.
        /// </summary>
        private const string VPName = "DALMELIO";
        /// <summary>
        /// Stays null until OK succeeds and is reset to null by Cancel, so closing the window any
        /// other way also yields null from SelectedType.
        /// </summary>
        private Type _selectedType = null;
        /// <summary>
        /// Type to preselect, read while the tree is built and when a generic definition is first
        /// selected; tree_SelectedItemChanged clears it, so it pre-fills generic arguments at most
        /// once.
        /// </summary>
        private Type _inputType;

        /// <summary>
        /// type may be null for no preselection, a plain type, or a constructed generic such as
        /// List&lt;int&gt;, in which case the node List&lt;T1&gt; is selected and int pre-fills its
        /// argument.
        /// </summary>
        public SelectTypeWindow(Type type = null)
        {
            InitializeComponent();
            _inputType = type;
        }

        /// <summary>
        /// Full tree, built once on load; searches never modify it, so clearing the search can show
        /// it again.
        /// </summary>
        public static readonly DependencyProperty AssembliesProperty = DependencyProperty.Register("Assemblies", typeof(ObservableCollection<TypeInfo>), typeof(SelectTypeWindow), new PropertyMetadata());
        /// <summary>
        /// Tree actually shown: either the same collection as Assemblies or a filtered copy
        /// returned by Search.
        /// </summary>
        public static readonly DependencyProperty CurAssembliesProperty = DependencyProperty.Register("CurAssemblies", typeof(ObservableCollection<TypeInfo>), typeof(SelectTypeWindow), new PropertyMetadata());
        /// <summary>
        /// One row per generic parameter of the selected definition; each row's Type becomes the
        /// matching argument in btnOK_Click.
        /// </summary>
        public static readonly DependencyProperty GenericTypesProperty = DependencyProperty.Register("GenericTypes", typeof(ObservableCollection<TypeInfo>), typeof(SelectTypeWindow), new PropertyMetadata());
        /// <summary>
        /// Number of array levels added when the array box is checked; defaults to 1.
        /// </summary>
        public static readonly DependencyProperty RankProperty = DependencyProperty.Register("Rank", typeof(int), typeof(SelectTypeWindow), new PropertyMetadata(1));
        public ObservableCollection<TypeInfo> Assemblies
        {
            get { return (ObservableCollection<TypeInfo>)GetValue(AssembliesProperty); }
            set { SetValue(AssembliesProperty, value); }
        }
        public ObservableCollection<TypeInfo> CurAssemblies
        {
            get { return (ObservableCollection<TypeInfo>)GetValue(CurAssembliesProperty); }
            set { SetValue(CurAssembliesProperty, value); }
        }
        public ObservableCollection<TypeInfo> GenericTypes
        {
            get { return (ObservableCollection<TypeInfo>)GetValue(GenericTypesProperty); }
            set { SetValue(GenericTypesProperty, value); }
        }
        public int Rank
        {
            get { return (int)GetValue(RankProperty); }
            set { SetValue(RankProperty, value); }
        }
        public Type SelectedType => _selectedType;


        /// <summary>
        /// The tree is built on load rather than in the constructor; _inputType is already set by
        /// then, so SortTypes can mark the preselected node.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Both properties start as the same collection; the search handler later replaces only
            // CurAssemblies.
            Assemblies = GetAssemblies();
            CurAssemblies = Assemblies;
            Title = TranslateHelper.Translate("SelectTypeControl.SelectType");
        }

        /// <summary>
        /// Builds the argument rows whenever a generic type node is selected; selecting a group
        /// node or a non-generic type leaves the previous rows in GenericTypes.
        /// </summary>
        private void tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TypeInfo selectedTypeInfo = tree.SelectedItem as TypeInfo;
            if (selectedTypeInfo != null && selectedTypeInfo.Type != null && selectedTypeInfo.Type.IsGenericType)
            {
                ObservableCollection<TypeInfo> types = new ObservableCollection<TypeInfo>();
                // Arity comes from the name suffix: List`1 gives 1, Dictionary`2 gives 2.
                int count = int.Parse(selectedTypeInfo.Type.Name.Split('`').LastOrDefault());
                for (int i = 0; i < count; i++)
                {
                    // Each row is labelled T1, T2 and so on and defaults to string, so OK works
                    // even if the user picks no arguments.
                    TypeInfo typeInfo = new TypeInfo(Name = $"T{i + 1}", typeof(string));
                    // Pre-fill applies only when the input type was constructed from this very
                    // definition: with input Dictionary<int,bool> and Dictionary`2 selected, T1
                    // becomes int and T2 becomes bool.
                    if (_inputType!=null&&_inputType.IsGenericType && selectedTypeInfo.Type.Equals(_inputType.GetGenericTypeDefinition()))
                    {
                        var paramTypes=  _inputType.GenericTypeArguments;
                        // Guards against the name-derived count exceeding the actual number of
                        // arguments.
                        if (paramTypes.Length > i)
                        {
                            typeInfo.Type = paramTypes[i];
                        }
                    }
                    types.Add(typeInfo);
                }
                // Cleared after any generic selection, matching or not, so returning to the
                // definition later shows string defaults instead of the input's arguments.
                _inputType = null;
                // A new collection replaces the bound rows in one assignment rather than editing
                // the old list.
                GenericTypes = types;
            }
        }


        /// <summary>
        /// Returns without closing whenever the selection cannot yet form a type, so the user can
        /// correct it; _selectedType is set only on the path that reaches Close.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Group nodes (roots, assemblies, namespaces) carry a null Type and so cannot be
            // confirmed.
            Type selectedType = (tree.SelectedItem as TypeInfo)?.Type;
            if (selectedType == null)
            {
                return;
            }

            if (selectedType.IsGenericType)
            {
                // A row left with a null Type keeps the dialog open.
                if (GenericTypes.Any(x => x.Type == null))
                {
                    return;
                }
            }
            if (selectedType.IsGenericType)
            {
                // Arguments are passed in row order, T1 first.
                List<Type> types = new List<Type>();
                foreach (var genericType in GenericTypes)
                {
                    types.Add(genericType.Type);
                }
                try
                {
                    selectedType = selectedType.MakeGenericType(types.ToArray());
                }
                catch (ArgumentException)
                {
                    // Arguments that break a parameter constraint leave the dialog open.
                    return;
                }
            }
            if (cbArray.IsChecked == true)
            {
                // Each pass wraps the previous result, so the array is jagged: int with Rank 2
                // becomes int[][], not int[,], and List<T1> with T1 = int and Rank 1 becomes
                // List<int>[]. A Rank of 0 or less adds no level even when the box is checked.
                for (int i = 0; i < Rank; i++)
                {
                    selectedType = selectedType.MakeArrayType();
                }
            }
            _selectedType = selectedType;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            _selectedType = null;
            Close();
        }




        /// <summary>
        /// Emptying the text fires txtSearch_TextChanged, which shows the full tree again; focus
        /// then moves on to the next element.
        /// </summary>
        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            txtSearch.Text = "";
            (Keyboard.FocusedElement as UIElement)?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        /// <summary>
        /// The query is lowercased before Search, which also lowercases node names, so matching
        /// ignores case.
        /// </summary>
        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            var name = (sender as TextBox).Text;
            if (name != null && name != "")
            {
                // Search returns new nodes, so Assemblies itself is left intact.
                CurAssemblies = Search(Assemblies, name.ToLower());
            }
            else
            {
                // Empty text shows the full tree again, with the preselection flags set when it
                // was built.
                CurAssemblies = Assemblies;
            }

        }


        /// <summary>
        /// Builds the full tree: two root groups, System at index 0 and VPName at index 1, each
        /// holding assembly nodes whose children come from SortTypes. Any assembly whose types
        /// cannot be read is skipped by the empty catch.
        /// </summary>
        private ObservableCollection<TypeInfo> GetAssemblies()
        {
            var assemblies = new ObservableCollection<TypeInfo>
            {
                new TypeInfo(SystemName,null),
                new TypeInfo(VPName,null)
            };
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                try
                {
                    // Dynamic assemblies do not support GetExportedTypes; assemblies without a
                    // file location are left out as well.
                    if (assembly.IsDynamic || string.IsNullOrWhiteSpace(assembly.Location))
                    {
                        continue;
                    }
                    // IsPublic is false for nested types, so only top-level public types remain;
                    // types whose lowercased full name contains the ".wibu." segment are also
                    // dropped.
                    var publicTypes = assembly.GetExportedTypes().Where(x => x.IsPublic && !x.FullName.ToLower().Contains(".wibu.")).ToArray();
                    var typeInfos = SortTypes(publicTypes);
                    string assemblyName = assembly.GetName().Name;
                    // Assemblies with no remaining types get no node, while the two root groups
                    // are kept even when empty.
                    if (typeInfos.Count > 0)
                    {
                        var assemblyTypeInfo = new TypeInfo(assemblyName, null) { Children = typeInfos };
                        // The name prefix decides the root: an assembly named DALMELIO.Core goes
                        // under index 1, anything else under index 0.
                        if (assemblyName.StartsWith(VPName))
                        {
                            // If a namespace inside holds the preselected type, the assembly node
                            // and its root are expanded too, so the selection is visible when the
                            // window opens.
                            if (typeInfos.Any(x => x.IsExpanded))
                            {
                                assemblyTypeInfo.IsExpanded = true;
                                assemblies[1].IsExpanded = true;
                            }
                            assemblies[1].Children.Add(assemblyTypeInfo);
                        }
                        else
                        {
                            if (typeInfos.Any(x => x.IsExpanded))
                            {
                                assemblyTypeInfo.IsExpanded = true;
                                assemblies[0].IsExpanded = true;
                            }
                            assemblies[0].Children.Add(assemblyTypeInfo);
                        }
                    }
                }
                catch
                {
                }
            }
            // Assemblies inside each root are ordered by name; the roots themselves keep System
            // first.
            foreach (var assembly in assemblies)
            {
                assembly.Children = new List<TypeInfo>(assembly.Children.OrderBy(x => x.Name));
            }
            return assemblies;
        }

        /// <summary>
        /// Groups types into namespace nodes holding type nodes, showing each generic definition as
        /// its name with T1, T2 and so on in angle brackets. Namespaces, and the types inside each,
        /// are ordered by name; a type that throws while being processed is skipped.
        /// </summary>
        private List<TypeInfo> SortTypes(Type[] types)
        {
            List<TypeInfo> typeInfos = new List<TypeInfo>();
            foreach (var type in types)
            {
                try
                {
                    string nameSpace = type.Namespace;
                    // Linear lookup by name, so each namespace gets a single node however many
                    // types share it; types with no namespace share a node whose name is null.
                    var spaceInfo = typeInfos.FirstOrDefault(x => x.Name == nameSpace);
                    if (spaceInfo == null)
                    {
                        spaceInfo = new TypeInfo(nameSpace, null);
                        typeInfos.Add(spaceInfo);
                    }

                    if (!type.IsGenericType)
                    {
                        TypeInfo typeInfo = new TypeInfo(type.Name, type);
                        // Exact match for a plain input type; the node and its namespace are
                        // expanded so the selection shows.
                        if (_inputType!=null& type.Equals(_inputType))
                        {
                            typeInfo.IsSelected = true;
                            typeInfo.IsExpanded = true;
                            spaceInfo.IsExpanded = true;
                        }
                        spaceInfo.Children.Add(typeInfo);
                    }
                    else
                    {
                        // Example: Dictionary`2 splits into Dictionary and 2, giving the label
                        // Dictionary<T1,T2>.
                        string[] genericTypeNames = type.Name.Split('`');
                        int count = int.Parse(genericTypeNames.LastOrDefault());
                        string fullName = genericTypeNames[0] + "<";
                        for (int i = 0; i < count; i++)
                        {
                            fullName += $"T{i + 1}";
                            if (i < count - 1)
                            {
                                fullName += ",";
                            }
                        }
                        fullName += ">";
                        var genericType = new TypeInfo(fullName, type);
                        // A constructed input type marks its definition's node: input List<int>
                        // marks List<T1>.
                        if (_inputType!=null && _inputType.IsGenericType&&type.Equals(_inputType.GetGenericTypeDefinition()))
                        {
                            genericType.IsSelected = true;
                            genericType.IsExpanded = true;
                            spaceInfo.IsExpanded = true;
                        }
                        spaceInfo.Children.Add(genericType);
                    }
                    if (spaceInfo.Children.Count == 0)
                    {
                        typeInfos.Add(spaceInfo);
                    }
                }
                catch { }

            }
            // Ordering is done after all types are added, so the order from GetExportedTypes does
            // not matter.
            typeInfos.ForEach(x => x.Children = new List<TypeInfo>(x.Children.OrderBy(y => y.Name)));
            typeInfos = new List<TypeInfo>(typeInfos.OrderBy(x => x.Name));
            return typeInfos;
        }

        /// <summary>
        /// Returns a filtered copy of the four-level tree, keeping only branches that lead to a
        /// matching type node. Every kept node is a fresh copy with IsExpanded set, so matches
        /// appear opened. An exception ends the walk and returns whatever was gathered so far.
        /// </summary>
        private ObservableCollection<TypeInfo> Search(ObservableCollection<TypeInfo> assemblies, string name)
        {
            ObservableCollection<TypeInfo> result = new ObservableCollection<TypeInfo>();
            try
            {
                foreach (TypeInfo assemblyInfo in assemblies)
                {
                    List<TypeInfo> typeInfos = new List<TypeInfo>();
                    foreach (TypeInfo namespaceInfo in assemblyInfo.Children)
                    {
                        List<TypeInfo> clazzInfos = new List<TypeInfo>();
                        foreach (TypeInfo clazzInfo in namespaceInfo.Children)
                        {
                            List<TypeInfo> classInfos = new List<TypeInfo>();
                            foreach (TypeInfo classInfo in clazzInfo.Children)
                            {
                                // Example: *ary strips to ary and matches Dictionary<T1,T2> by
                                // containment, while dic without a star matches it by prefix; a
                                // lone * matches every type.
                                if (name.StartsWith("*"))
                                {
                                    string pureString = name.Replace("*", "");
                                    if (classInfo.Name.ToLower().Contains(pureString))
                                    {
                                        // Copies carry only the name and Type, so IsSelected from
                                        // the full tree does not appear in search results.
                                        TypeInfo info = new TypeInfo(classInfo.Name, classInfo.Type)
                                        {
                                            IsExpanded = true
                                        };
                                        classInfos.Add(info);
                                    }
                                }
                                else if (classInfo.Name.ToLower().StartsWith(name.ToLower()))
                                {
                                    TypeInfo info = new TypeInfo(classInfo.Name, classInfo.Type)
                                    {
                                        IsExpanded = true
                                    };
                                    classInfos.Add(info);
                                }
                            }
                            if (classInfos.Count > 0)
                            {
                                TypeInfo info = new TypeInfo(clazzInfo.Name, null)
                                {
                                    IsExpanded = true
                                };
                                info.Children = classInfos;
                                clazzInfos.Add(info);
                            }
                        }
                        if (clazzInfos.Count > 0)
                        {
                            TypeInfo info = new TypeInfo(namespaceInfo.Name, null)
                            {
                                IsExpanded = true
                            };
                            info.Children = clazzInfos;
                            typeInfos.Add(info);
                        }
                    }
                    if (typeInfos.Count > 0)
                    {
                        TypeInfo info = new TypeInfo(assemblyInfo.Name, null)
                        {
                            IsExpanded = true
                        };
                        info.Children = typeInfos;
                        result.Add(info);
                    }
                }

            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Walks the same four levels, descends only into expanded nodes, and returns the first
        /// selected type node, or null if none is found.
        /// </summary>
        private TypeInfo GetSelectedType(ObservableCollection<TypeInfo> assemblies)
        {
            foreach (TypeInfo assembly in assemblies)
            {
                if (assembly.IsExpanded)
                {
                    foreach (TypeInfo namespaceInfo in assembly.Children)
                    {
                        if (namespaceInfo.IsExpanded)
                        {
                            foreach (TypeInfo classInfo in namespaceInfo.Children)
                            {
                                if (classInfo.IsExpanded)
                                {
                                    foreach (TypeInfo methodInfo in classInfo.Children)
                                    {
                                        if (methodInfo.IsSelected)
                                        {
                                            return methodInfo;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
