/*
 * A static registry keyed by inner atom name. RegisterCreators adds an atom factory together with
 * its tool info, and RegisterViewModelCreators later attaches a view model factory and a data
 * template key to the same entry. CreateInnerAtom builds an atom from the entry, initializes it
 * and attaches it to a manager and a step; CreateInnerAtomViewModel looks up the entry again by
 * the atom's Name.
 */
using System;
using System.Collections.Generic;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.InnerAtoms.Base
{
    public class InnerAtomCreator
    {

        public Func<IAtom> AtomCreator { get; set; }
        public Func<IAtom, InnerAtomViewModelBase> AtomViewModelCreator { get; set; }
        public ToolInfo ToolInfo { get; set; }
        public string DataTemplateKey { get; set; }

    }


    public static class InnerAtomRegister
    {

        private static IDictionary<string, InnerAtomCreator> InnerAtomCreatorDict = new Dictionary<string, InnerAtomCreator>();

        public static void RegisterCreators(string name, Func<IAtom> atomCreator)
        {
            // Dictionary.Add throws ArgumentException if the name is already registered, so each
            // name can be registered only once.
            InnerAtomCreatorDict.Add(name,
                new InnerAtomCreator()
                {
                    ToolInfo = new ToolInfo()
                    {
                        Name = name,
                        GroupName = "InnerAtoms"
                    },
                    AtomCreator = atomCreator
                });
        }

        public static void RegisterViewModelCreators(string name,
            Func<IAtom, InnerAtomViewModelBase> viewModelCreator, string dateTemplateKey)
        {
            // The name must already be registered through RegisterCreators; otherwise the indexer
            // throws KeyNotFoundException.
            InnerAtomCreatorDict[name].AtomViewModelCreator = viewModelCreator;
            InnerAtomCreatorDict[name].DataTemplateKey = dateTemplateKey;
        }

        public static bool ContainsCreator(string name)
        {
            return InnerAtomCreatorDict.ContainsKey(name);
        }

        public static InnerAtomCreator GetCreator(string name)
        {
            if (InnerAtomCreatorDict.TryGetValue(name, out InnerAtomCreator creator))
            {
                return creator;
            }
            return null;
        }

        public static IAtom CreateInnerAtom(string name, InnerAtomStepManager manager = null, InnerAtomStep step = null)
        {
            if (InnerAtomCreatorDict.TryGetValue(name, out InnerAtomCreator creator))
            {
                // Unknown names return null without calling any factory.
                var atom = creator.AtomCreator();
                if (atom is AtomBase atomBase)
                {
                    // Atoms deriving from AtomBase are initialized with a null argument and zero
                    // before anything else is assigned.
                    atomBase.InitAtom(null, 0);
                }
                // Every atom created under one name receives the same ToolInfo instance.
                atom.Tool = creator.ToolInfo;
                if (atom is InnerAtomBase innerAtomBase)
                {
                    innerAtomBase.ManagerBlongTo = manager;
                    innerAtomBase.StepBlongTo = step;
                }
                return atom;
            }
            return null;
        }

        public static InnerAtomViewModelBase CreateInnerAtomViewModel(IAtom atom)
        {
            // The lookup uses the atom's Name, so that Name must equal the registration key for a
            // view model to be built.
            if (InnerAtomCreatorDict.TryGetValue(atom.Name, out InnerAtomCreator creator))
            {
                return creator.AtomViewModelCreator(atom);
            }
            return null;
        }
    }
}
