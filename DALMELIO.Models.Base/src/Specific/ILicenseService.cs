/*
 * Reports the current license: role, type, display value, project number, algorithm mode,
 * effective time, feature data by code, versions, DA flags, trial timeout and dongle times. It
 * raises events for trial timeout and license change, and offers UpdateLicense and Dispose.
 */
using System;

using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Models.Base.Specific
{
    public interface ILicenseService
    {
        /// <summary>
        /// The bool carried by this event is distinct from the TrialLicenseTimeout property, which
        /// callers can poll instead.
        /// </summary>
        event EventHandler<bool> TrialLicenseTimeOutEvent;

        event EventHandler LicenseChangedEvent;

        LicenseRole CurrentLicenseRole { get; }

        LicenseType CurrentLicenseType { get; }

        Int32 LicenseTypeDisplayValue { get; }

        int ProjectNumber { get; }

        /// <summary>
        /// Whether the algorithm library runs licensed or in evaluation mode, which stops its
        /// atoms some hours after start-up.
        /// </summary>
        VPAlgorithmMode VPAlgorithmMode { get; }

        DateTime EffectiveTime { get; }

        int GetFeatureData(FeatureCodeType featureCodeType);

        int CurrentVersion { get; }

        int ZALNOVIOVersion { get; }

        bool DAEditValid { get; }

        bool IsDAProject { get; }

        bool TrialLicenseTimeout { get; }

        DateTime DongleOfflineTime { get; }

        DateTime DangCurrentTime { get; }

        void UpdateLicense();

        void Dispose();
    }
}
