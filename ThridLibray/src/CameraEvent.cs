namespace ThridLibray
{
    /// <summary>
    /// Camera status events with an unmanaged handler slot in Device; the values index that array.
    /// </summary>
    internal enum CameraEvent
    {
        Open,
        Close,
        Lost
    }
}
