/*
 * Lets an object report the help topic string linked to it.
 */
using DALMELIO.Core.Interfaces;

namespace DALMELIO.Models.Base.Specific
{
    public interface IHelpTopic
    {
        string HelpTopic { get; }
    }
}
