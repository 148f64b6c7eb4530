/*
 * Declares the system setting manager, which holds a named parameter list, saves modified
 * parameters, reloads them and sets up the language. It can also raise a forced save, report
 * whether any parameter value has changed, and read a single value with a fallback default.
 */
using System;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Parameters;
using DALMELIO.Core.Interfaces;

namespace DALMELIO.Services.SystemServices
{

    public interface ISystemSettingManager
    {
        NamedList<ParameterBase> Parameters { get; }

        void SaveModifiedParameters();

        event EventHandler ForceSaveModified;

        bool RaiseForceSaveModified();

        bool IsParameterValueChanged();

        void ReloadParameters();

        void InitializeLanguage();

        // 설정 파일을 읽어서 반환 하기 또는 default return
        T GetParameterValue<T>(string parameterName, T defaultValue);
    }
}
