using System.Xml.Linq;
using DALMELIO.Core.Collections;

namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// The main flow page of a project and its child (group) pages, saved together.
    /// </summary>
    public interface IFlowPageSet
    {
        IFlowPage MainPage { get; }

        NotificationList<IFlowPage> ChildPages { get; }

        void RestChildPage();

        XElement Save(string folder);

        void Load(string folder, XElement ele);

        void Reset();

        /// <summary>
        /// The page holding the item, or null.
        /// </summary>
        IFlowPage GetOwnerPage(IAtom atom);

        IFlowPage GetOwnerPage(IConnector connector);

        IFlowPage GetOwnerPage(INote note);

        /// <summary>
        /// The step with this id on any page, or null.
        /// </summary>
        IAtom GetAtom(string atomId);

        void InitVirtualAtom();

        IAtom GetVirtualAtom(VirtualAtomType virtualAtomType);
    }
}
