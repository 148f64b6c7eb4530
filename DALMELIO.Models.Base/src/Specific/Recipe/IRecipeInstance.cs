using System.Xml.Linq;

namespace DALMELIO.Models.Base.Specific.Recipe
{
    /// <summary>
    /// One set of recipe values (a product), found by Id or by its Index. Only the Activated
    /// instance of a template drives the machine.
    /// </summary>
    public interface IRecipeInstance : IModifiableDataItems<IRecipeItem>
    {
        string Id { get; }

        string Name { get; }

        int Index { get; }

        bool Activated { get; }

        IRecipeInstance Clone();

        /// <summary>
        /// Takes the values of the XML; overrideExisting lets them replace values already held.
        /// </summary>
        void Import(XElement ele, bool overrideExisting);

        string GetParentId();

        string GetSubId();

        void Rename(string newName);

        void SetIndex(int index);

        void SetId(string newId);

        void SetItemId(string itemId, string newItemId);

        void ChangeItemEditMode(string id, DataItemEditMode editMode);
    }
}
