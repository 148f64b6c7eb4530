namespace Zendadex.Sample
{
    /// <summary>
    /// Connection state of one sensor, kept up to date from ConnectSensor/DisconnectSensor results
    /// and the API's connection status messages.
    /// </summary>
    class SensorState
    {
        public enum ConnectionState
        {
            Disconnected,
            Connected
        }

        public ConnectionState SensorConnection { get; set; } = ConnectionState.Disconnected;

        /// <summary>
        /// Text of the last connection message or connect error; null until one arrives.
        /// </summary>
        public string LastConnectionMessage { get; set; }
    }
}
