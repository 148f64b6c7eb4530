/*
 * Merges variables, recipes and devices into another solution by opening it and importing the
 * given XML elements into its services. It reports success as a bool.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Variable;

namespace DALMELIO.Services.Zalnovio.MergeSolution
{
    public class MergeSolutionModel
    {
        private readonly ISolutionManagerService _solutionManagerService;
        private IVariableService _variableService;
        private IRecipeService _recipeService;
        private IDeviceService _deviceService;

        public MergeSolutionModel()
        {
            _solutionManagerService = ServiceManager.Instance.GetService<ISolutionManagerService>();
        }

        public bool Merge(string newZalnovioFullName, XElement variableEle,XElement recipeEle,XElement deviceEle)
        {
            bool result = false;
            try
            {
                // The target solution is opened first, and the three services are fetched only
                // after that, in the order they are used.
                _solutionManagerService.Open(newZalnovioFullName);

                _variableService = ServiceManager.Instance.GetService<IVariableService>();
                _recipeService = ServiceManager.Instance.GetService<IRecipeService>();
                _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
                // Imports run in a fixed order: variables, then recipes, then devices; their out
                // results are discarded.
                _variableService.Import(variableEle,true, out var toAdd0, out _, out _, out _);
                _recipeService.Import(recipeEle, true, out var toAdd1, out _, out _,out _,out _,out _);
                _deviceService.Import(deviceEle);

                result = true;
            }
            catch (Exception ex)
            {
                // Any exception is logged and gives false, but imports that already completed are
                // not undone here.
                RunningLog.WriteError(VPModule.Zalnovio, "MergSolution", "0x00411220", ex.ToString());
                result = false;
            }

            return result;
        }
    }
}
