/*
 * Declares an input setting that serializes, imports and exports, and holds references. It has add
 * and delete callbacks and a title-tagged set of RefItemBase entries to validate.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific
{
    public interface IInputSetting : ISerialize, IImportExport, IReferencable
    {
        ReadOnlyDictionary<RefItemBase, string> ValidateRefItems { get; }

        void OnDeleted();

        void OnAdded();

        void AddValidateRefItem(string refTitle, RefItemBase refItem);

        void RemoveValidateRefItem(string refTitle, RefItemBase refItem);

        List<KeyValuePair<RefItemBase, string>> GetValidateRefItems();
    }
}
