using System.Collections.Generic;
using System.Xml.Linq;

namespace DALMELIO.Models.Base.Specific.Response
{
    /// <summary>
    /// Holds the response settings of the solution, one per response mode.
    /// </summary>
    public interface IResponseService
    {
        IReadOnlyList<IResponseSetting> ResponseSettings { get; }

        void Load(string evrinexPath, XElement ele);

        XElement Save(string evrinexPath);

        IResponseSetting GetResponseSetting(ResponseMode responseMode);
    }
}
