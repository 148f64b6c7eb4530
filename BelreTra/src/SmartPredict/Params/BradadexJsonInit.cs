/*
 * Holds one string property with no JsonProperty attribute, so Newtonsoft uses its name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace BelreTra.SmartPredict.Params
{
    public class BradadexJsonInit
    {
        public string aa { get; set; }
    }
}
