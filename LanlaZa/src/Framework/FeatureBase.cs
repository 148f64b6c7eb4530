namespace LanlaZa.Framework
{
    public abstract class FeatureBase : ModuleBase
    {
        public abstract DataBase Data { get; }

        public override void OnNewFrame()
        {
            base.OnNewFrame();

            // Each frame clears Valid. Data must be non-null here, though Dispose checks for null.
            Data.Valid = false;
        }

        public override void Dispose()
        {
            base.Dispose();

            if (Data != null)
            {
                Data.Dispose();
            }
        }
    }
}
