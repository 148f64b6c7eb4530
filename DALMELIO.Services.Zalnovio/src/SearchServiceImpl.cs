/*
 * Searches the project's flow pages, variables, devices, HMI tools and recipe items for a text key
 * and wraps each hit in a SearchResult. Most searches are a case-insensitive substring test on a
 * name, done by upper-casing both sides. As a result, an empty key matches every item and a null
 * key throws. SearchRefVariableAtoms feeds the results of SearchVariables into a scan of atom
 * settings. SearchPinsAtoms and SearchAtomTypeAtoms read the flow page service cached by
 * PostInitialize, so they need that call first.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using System.Linq;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Recipe;
using DALMELIO.Core.PinYin;

#endregion Using Directives


namespace DALMELIO.Services.Zalnovio
{
    public class SearchServiceImpl : ISearchService, IResetService, IPostInitialize
    {
        /// <summary>
        /// Null until PostInitialize runs. Only SearchPinsAtoms and SearchAtomTypeAtoms read it;
        /// the other searches look the service up on every call.
        /// </summary>
        private IFlowPageService _flowPageService;
        /// <summary>
        /// 搜索Atom
        /// </summary>
        public List<ISearchResult<IAtom>> SearchAtoms(string key)
        {
            List<ISearchResult<IAtom>> atoms = new List<ISearchResult<IAtom>>();
            // Results follow page order, then atom order within each page.
            var flowPages = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.ChildPages;
            foreach (var flowPage in flowPages)
            {
                foreach (IAtom atom in flowPage.Atoms)
                {
                    if (atom.DisplayName.ToUpper().Contains(key.ToUpper()))
                    {
                        atoms.Add(new SearchResult<IAtom>(atom));
                    }
                }
            }
            return atoms;
        }
        /// <summary>
        /// 搜索关联变量的Atom
        /// </summary>
        public List<ISearchResult<IAtom>> SearchRefVariableAtoms(string key)
        {
            List<ISearchResult<IAtom>> atoms = new List<ISearchResult<IAtom>>();
            // Variables are matched by name first. Each matched variable's Id, not the key itself,
            // is then looked for in atom settings.
            var ifvariableItems = SearchVariables(key);
            if (ifvariableItems != null)
            {
                var flowPages = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.ChildPages;
                // The outer loop is over variables, so an atom that references two matching
                // variables is added twice, once with each as Info. Example: key "temp" matching
                // Temp1 and Temp2, both used by one atom, gives two results for that atom.
                foreach (var v in ifvariableItems)
                {
                    foreach (var flowPage in flowPages)
                    {
                        // Atoms without a Setting are skipped rather than queried.
                        var result = flowPage.Atoms.Where(a => a.Setting != null && a.Setting.ContainsReference(v.Source.Id));
                        if (result != null)
                            foreach (var atom in result)
                            {
                                // Info carries the matched variable so the caller can tell why the
                                // atom was found.
                                atoms.Add(new SearchResult<IAtom>(atom) { Info = v.Source });
                            }
                    }
                }
            }


            return atoms;
        }
        /// <summary>
        /// 搜索变量
        /// </summary>
        public List<ISearchResult<IVariableItem>> SearchVariables(string key)
        {
            List<ISearchResult<IVariableItem>> VariableItems = new List<ISearchResult<IVariableItem>>();
            foreach (var item in ServiceManager.Instance.GetService<IVariableService>().Items)
            {
                if (item.Name.ToUpper().Contains(key.ToUpper()))
                {
                    VariableItems.Add(new SearchResult<IVariableItem>(item));
                }
            }
            return VariableItems;
        }
        public List<ISearchResult<IDevice>> SearchDevices(string key)
        {
            return ServiceManager.Instance.GetService<IDeviceService>().Devices
                .Where(x => x.DisplayName.ToUpper().Contains(key.ToUpper()))
                .Select(x => (ISearchResult<IDevice>)new SearchResult<IDevice>(x)).ToList();
        }

        /// <summary>
        /// Flattens the tools of every HMI window into one sequence before filtering by tool name.
        /// </summary>
        public List<ISearchResult<IHMITool>> SearchHMIs(string key)
        {
            return ServiceManager.Instance.GetService<IHMIService>().HMIWindowSet.ChildWindows
                .SelectMany(w => w.HMIToolList).Where(x => x.Name.ToUpper().Contains(key.ToUpper()))
                .Select(x => (ISearchResult<IHMITool>)new SearchResult<IHMITool>(x)).ToList();
        }

        /// <summary>
        /// Flattens the items of every recipe template, so matching names in several templates give
        /// one result per item.
        /// </summary>
        public List<ISearchResult<IRecipeItem>> SearchRecipes(string key)
        {
            return ServiceManager.Instance.GetService<IRecipeService>().Templates
                .SelectMany(t => t.Items).Where(x => x.Name.ToUpper().Contains(key.ToUpper()))
                .Select(x => (ISearchResult<IRecipeItem>)new SearchResult<IRecipeItem>(x)).ToList();
        }

        public void Reset()
        {

        }
        public List<ISearchResult<IAtom>> SearchPinsAtoms(string key)
        {
            List<ISearchResult<IAtom>> atoms = new List<ISearchResult<IAtom>>();
            // Only atoms implementing IInwardSearch are considered. Each one decides for itself
            // whether the key matches, so the key is passed through without upper-casing.
            foreach (var atom in this._flowPageService.FlowPageSet.ChildPages.SelectMany(x => x.Atoms).Where(x => x is IInwardSearch).ToList())
            {
                var temp = atom as IInwardSearch;
                if (temp != null && temp.Search(key))
                {
                    atoms.Add(new SearchResult<IAtom>(atom));
                }
            }
            return atoms;
        }

        public List<ISearchResult<IAtom>> SearchAtomTypeAtoms(string key)
        {
            var atoms = new List<ISearchResult<IAtom>>();
            var allAtoms = this._flowPageService.FlowPageSet.ChildPages.SelectMany(x => x.Atoms).ToList();
            // The key is upper-cased once outside the loop; each candidate string is upper-cased
            // before its Contains test.
            var sk = key.ToUpper();
            foreach (var atom in allAtoms)
            {
                var matchToolKey = sk;
                // The tool key is translated into a display name. Atoms whose translation is null
                // or empty are skipped entirely.
                var atomName=TranslateHelper.Translate(atom.Tool.Key);
                if (string.IsNullOrEmpty(atomName))
                {
                    continue;
                }
                // Three tests run in order: translated name, full pinyin, then pinyin initials.
                // Each continue stops at the first hit, so an atom is added at most once. Example:
                // key "lay" against the name "Delay" matches here, and the pinyin lookup never
                // runs.
                if (atomName.ToUpper().Contains(matchToolKey))
                {
                    atoms.Add(new SearchResult<IAtom>(atom));
                    continue;
                }
                // One name can yield several pinyin readings; a match in any of them counts.
                var results = PinYinManager.GetPinYins(atomName);
                if (results.Any(p => p.PinYinCombine.ToUpper().Contains(matchToolKey)))
                {
                    atoms.Add(new SearchResult<IAtom>(atom));
                    continue;
                }
                if (results.Any(p => p.InitialCombine.ToUpper().Contains(matchToolKey)))
                {
                    atoms.Add(new SearchResult<IAtom>(atom));
                    continue;
                }
            }
            return atoms;
        }

        public void PostInitialize()
        {
            // Runs after construction, once other services are registered. SearchPinsAtoms and
            // SearchAtomTypeAtoms depend on this assignment.
            _flowPageService = ServiceManager.Instance.GetService<IFlowPageService>();
        }
    }


    /// <summary>
    /// Wraps a found item, which is fixed at construction. Info is optional extra context; in this
    /// service only SearchRefVariableAtoms sets it, to the matching variable.
    /// </summary>
    public class SearchResult<T> : ISearchResult<T>
    {
        public SearchResult(T owner)
        {
            Source = owner;
        }

        public T Source { get; private set; }

        public object Info
        {
            get; set;
        }
    }
}
