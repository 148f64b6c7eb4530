/*
 * Runs text searches over the atoms of an algorithm container's flow trees and over variable
 * references, turning matches into result rows. OnSearch clears the old rows and then appends rows
 * from each enabled category in turn: atom names, then tool names or their translations, then
 * variable references. It raises OnFindResultChanged once at the end. The atom searches walk the
 * CurrentFlowTree of every flow view model in the container view model given at construction, and
 * OnClean releases that view model. Double-clicking a row forwards its atom through
 * OnFindResultDoubleClicked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IEnumerable = System.Collections.IEnumerable;
using DALMELIO.AlgorithmCntr.Models.Atoms;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Presentation.ViewModels.View;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Core.Collections;

namespace DALMELIO.AlgorithmCntr.ViewModels.AtomSetting
{
    public class AlgoFindResultsViewModel : FindResultsViewModel
    {
        /// <summary>
        /// 搜索内容改变或ToolInfo的环境变量改变触发
        /// </summary>
        public event EventHandler OnFindResultChanged;
        public event EventHandler<IAtom> OnFindResultDoubleClicked;
          
        /// <summary>
        /// Supplies the flow trees that the atom searches walk; it is null after OnClean, so those
        /// searches need to run before cleanup.
        /// </summary>
        public AtomAlgoCntrViewModel  CntrViewModel { get; private set; }

        public AlgoFindResultsViewModel(AtomAlgoCntrViewModel cntrViewModel,string name) : base(name)
        {
            CntrViewModel = cntrViewModel;
        }

        protected override void OnClean()
        {
            base.OnClean();
            CntrViewModel = null;
        }




        /// <summary>
        /// Backing field for the tool-name search flag; it defaults to false, so that category is
        /// off until it is set.
        /// </summary>
        private bool isAtomToolInfoSelected;

        public bool IsAtomToolInfoSelected
        {
            get => isAtomToolInfoSelected;
            set
            {
                if (isAtomToolInfoSelected != value)
                {
                    isAtomToolInfoSelected = value;
                    RaisePropertyChanged("IsAtomToolInfoSelected");
                }
            }
        }




        /// <summary>
        /// The list is always cleared, but a null or empty Condition searches nothing and raises no
        /// change event.
        /// </summary>
        protected override void OnSearch(object obj)
        {
            Clear();
            if (!string.IsNullOrEmpty(Condition))
            {
                ObservableCollection<FindResutItemViewModel> results = new ObservableCollection<FindResutItemViewModel>();
                ISearchService service = ServiceManager.Instance.GetService<ISearchService>();
               
                // Results are not deduplicated: with both atom categories on, an atom that matches
                // both by name and by tool appears twice.
                if (IsAtomChecked)
                {
                    foreach (var i in this.SearchAlgoCntrAtoms(Condition))
                    {

                        results.Add(new FindResutItemViewModel(i.Source) { Result = i.Source.DisplayName, AtomType = TranslateHelper.GetTranslation(i.Source.Tool.Key, false), Description= genAtomDescriptionInAlgoFlow(i.Source) });

                    }
                }
                if (IsAtomToolInfoSelected)
                {
                    foreach (var i in this.SearchAlgoCntrAtoms_ToolInfo(Condition))
                    {
                        results.Add(new FindResutItemViewModel(i.Source) { Result = i.Source.DisplayName, AtomType = TranslateHelper.GetTranslation(i.Source.Tool.Key, false), Description = genAtomDescriptionInAlgoFlow(i.Source) });

                    }
                }
                if (IsRefrenceChecked)
                {
                    foreach (var i in service.SearchRefVariableAtoms(Condition))
                    {
                        // A reference row is described by the translated reference label followed
                        // by the referencing variable's name.
                        results.Add(new FindResutItemViewModel(i.Source) { Result = i.Source.DisplayName, AtomType = TranslateHelper.GetTranslation(i.Source.Tool.Key, false), Description = $"{TranslateHelper.GetTranslation("View.FindResults.Refrence", false)} {(i.Info as IVariableItem).Name}" });
                    }
                }
                AddRange(results);
                OnFindResultChanged?.Invoke(this, null);
            }
        }  

        /// <summary>
        /// 通过搜索得到的原子，得到其所在流程图的描述信息
        /// </summary>
        /// <param name="atom"></param>
        /// <returns></returns>
        string genAtomDescriptionInAlgoFlow(IAtom atom)
        {
            IAlgoCntrFlowService service = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();

            // Builds "FlowName : AtomName". For example, owner flow "Main" and atom "Blob1" give
            // "Main : Blob1", while an atom with no owner flow yields " : Blob1".
            string resultDescript = $"";
            IAlgoFlow owner = service.GetOwnerFlow(atom);
            if (owner != null)
            {
                resultDescript += service.GetFlowDisplayName(owner); 
            }
            resultDescript = $"{resultDescript} : {atom.DisplayName}";

            return resultDescript;
        }


        protected override void OnBringIntoView(object obj)
        {
            FindResutItemViewModel item = obj as FindResutItemViewModel;

            if (item != null)
            {
                // The event is raised with a null sender; rows that are not FindResutItemViewModel
                // instances are ignored.
                OnFindResultDoubleClicked?.Invoke(null, item.Atom);
            }
        }


        /// <summary>
        /// 搜索算法容器中匹配的Atom
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<ISearchResult<IAtom>> SearchAlgoCntrAtoms(string key)
        {
            List<ISearchResult<IAtom>> results = new List<ISearchResult<IAtom>>();

            // Collects the current tree of every flow view model in the container, so each tree's
            // atoms are scanned in flow order.
            var trees = this.CntrViewModel.FlowViewModels.Select(x => x.CurrentFlowTree).ToList();

            foreach (var item in trees)
            {
                foreach (var atom in item.Atoms)
                {
                    //模糊搜索,没有使用IsMatch是为了忽略key的大店小写
                    if (atom.DisplayName.ToUpper().Contains(key.ToUpper()))
                    {
                        // Reached when the upper-cased display name contains the upper-cased key;
                        // for example, key "thr" matches "Threshold1".
                        results.Add(new SearchResult<IAtom>(atom));
                    }
                }
            }
            return results;

        }


        /// <summary>
        /// 按算法容器的模糊搜索
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<ISearchResult<IAtom>> SearchAlgoCntrAtoms_ToolInfo(string key)
        {
            List<ISearchResult<IAtom>> results = new List<ISearchResult<IAtom>>();
            var trees = this.CntrViewModel.FlowViewModels.Select(x => x.CurrentFlowTree).ToList();

            foreach (var item in trees)
            {
                foreach (var atom in item.Atoms)
                {
                    // The translation of "GroupName.Name" is a second match target, so a tool can
                    // also be found by its localized name.
                    string translator = (atom.Tool.GroupName + "." + atom.Tool.Name).Translate();
                    //模糊搜索,没有使用IsMatch是为了忽略key的大店小写
                    if (atom.Tool.Name.ToUpper().Contains(key.ToUpper()))
                    {
                        // Matching on the tool's Name ignores case, because both sides are
                        // upper-cased.
                        results.Add(new SearchResult<IAtom>(atom));
                    } else if (translator.Contains(key))
                    {
                        // The translated-name fallback compares against the key exactly as typed,
                        // so this match is case-sensitive.
                        results.Add(new SearchResult<IAtom>(atom));
                    }
                }
            }
            return results;

        }
    }
}
