using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace ELLEVEL.DevelopmentModulesMode
{
    public delegate void DisplayUIChangedEventHandler(object sender, EventArgs e);

    public delegate void LoadFinishedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// What ZalnovioSolution needs from the development modules (Dev\Modules\ELLEVEL.DevelopmentModules.dll),
    /// whose Core class implements it.
    /// </summary>
    public interface ICore
    {
        event DisplayUIChangedEventHandler DisplayUIChanged;

        event LoadFinishedEventHandler LoadFinishedEvent;

        string ELLEVELLibraryRootPath { set; }

        IDictionary<string, UserControl> WindowNameControlPairs { get; }

        void Initialize();

        bool Load(string solutionPath);

        UserControl CreateDisplayUI();

        bool Login(string name, string password);

        void Logout();

        void SetDefaultGlobalOwner(ContentControl owner);

        void SetProductionUIFuncValid(bool valid);

        void TurnOn();

        void TurnOff();

        void Close();

        void Dispose();
    }
}
