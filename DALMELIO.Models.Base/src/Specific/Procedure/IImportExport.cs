using System.Xml.Linq;

namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// An object that can be written to XML for export and read back by import.
    /// </summary>
    public interface IImportExport
    {
        XElement Export();

        void Import(XElement ele);
    }
}
