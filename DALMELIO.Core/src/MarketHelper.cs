/*
 * Maps market enum values to display names through a static dictionary that the static constructor
 * fills once, before first use.
 */
namespace DALMELIO.Core
{
using System.Collections.Generic;

    public static class MarketHelper
    {
        static MarketHelper()
        {
            _marketNameMap = new Dictionary<MarketEnum, string>(10);
            BuildMarketNameMap();
        }

        private static void BuildMarketNameMap()
        {
            // Clearing first means a rebuild always yields the same three entries.
            _marketNameMap.Clear();
            _marketNameMap[MarketEnum.Default] = "Default";
            _marketNameMap[MarketEnum.Oem] = "OEM";
            _marketNameMap[MarketEnum.Neutral] = "Neutral";
        }

        public static string GetMarketName(MarketEnum market)
        {
            // Any value outside the three entries throws VPException rather than
            // KeyNotFoundException.
            if (!_marketNameMap.ContainsKey(market))
            {
                throw new VPException($"Market {market} not support");
            }
            return _marketNameMap[market];
        }
        private static Dictionary<MarketEnum, string> _marketNameMap;
    }
}
