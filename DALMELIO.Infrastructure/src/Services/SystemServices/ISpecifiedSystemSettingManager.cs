using System.Collections.Generic;
using DALMELIO.Core.Interfaces;

namespace DALMELIO.Services.SystemServices
{
    /// <summary>
    /// 개별 프로세스가 각자 시스템의 파라메터를 별도로 이용해야 할 때 
    /// </summary>
    public interface ISpecifiedSystemSettingManager
    {
        /// <summary>
        /// Keyed by language name, then by text key.
        /// </summary>
        IDictionary<string, IDictionary<string, string>> LoadSpecifiedTranslations(string[] languageNames);
    }
}
