/*
 * Saves the variable and recipe data to the service's folder each time the step runs, creating the
 * folder first when needed.
 */
using System.IO;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomSaveVariableRecipe : AtomBase
    {
        /// <summary>
        /// Each instance, clones included, builds its own lock, so only runs of the same atom are
        /// serialized.
        /// </summary>
        private object _lock = new object();

        public AtomSaveVariableRecipe()
        {
        }

        public override IAtom Clone()
        {
            AtomSaveVariableRecipe atom = new AtomSaveVariableRecipe();
            DoClone(atom);
            return atom;
        }

        protected override AtomStatus DoRun()
        {
            IVariableService variableService = ServiceManager.Instance.GetService<IVariableService>();
            IRecipeService recipeService = ServiceManager.Instance.GetService<IRecipeService>();
            IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            lock (_lock)
            {
                string savePath = zalnovioService.ZalnovioFolder;
                // The folder is created before either Save call so that both can find it.
                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }
                // Variables are saved before recipes, both into the same folder.
                variableService.Save(savePath);
                recipeService.Save(savePath);
            }
            return AtomStatus.OK;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomSaveVariableRecipeSetting();
        }
    }
}
