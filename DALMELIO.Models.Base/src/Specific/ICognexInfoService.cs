/*
 * Holds two pairs of version and license strings and raises Changed. It collects atom names
 * through AddFailedCogAtom, clears them through ClearFailedCogAtom, and has calls marking the
 * start and end of atom loading.
 */
using System;

namespace DALMELIO.Models.Base.Specific
{
    public interface ICognexInfoService
    {
        event EventHandler Changed;
        string CogVersion { get; }
        string CogLicense { get; }

        string ZalnovioCogVersion { get; }

        string ZalnovioCogLicense { get; }

        void Initialize();

        void SetZalnovioCogInfo(string version, string license);

        void AddFailedCogAtom(string atomName);

        void ClearFailedCogAtom();

        void StartLoadAtom();

        void LoadAtomCompleted();
    }
}
