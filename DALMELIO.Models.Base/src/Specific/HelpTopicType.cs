/*
 * Help topic kinds, with Null as the default value.
 */
namespace DALMELIO.Models.Base.Specific
{
    public enum HelpTopicType
    {
        Null,
        MainPage,
        Group,
        ToolBox
    }
}
