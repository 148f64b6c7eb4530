/*
 * Pairs a value of any type with the text displayed for it.
 */
namespace LanlaZa.UI
{
    public class EnumWrapper
    {
        public object Value { set; get; }
        public string Display { set; get; }
    }
}
