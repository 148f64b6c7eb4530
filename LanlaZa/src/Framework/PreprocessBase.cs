using LanlaZa.Framework; // was DotNetApp, declared nowhere: what these files take from it stands here
// was MSizectorS.Constant, declared nowhere: its enums and constants stand in LanlaZa.Framework

namespace LanlaZa.Framework
{
    /// <summary>
    /// Base for preprocessing modules that output a 3D model. Output3D is invalidated at the start
    /// of every frame.
    /// </summary>
    public abstract class PreprocessBase : ModuleBase
    {
        [Setting(Hidden = true)]
        public Model3D Output3D
        {
            get
            {
                return mOutput3D;
            }
            set
            {
                if (Set(ref mOutput3D, value) && value != null)
                {
                    mOutput3D.RelateNameWith(this);
                }
            }

        }


        public override void OnNewFrame()
        {
            base.OnNewFrame();
            // Output3D must be assigned before the first frame, because no instance is created
            // here.
            Output3D.Valid = false;
        }



        #region Private Field
        private Model3D mOutput3D;
        #endregion
        #region Override
        public override void Dispose()
        {
            base.Dispose();
            // The output model is owned by this module and disposed with it.
            if (Output3D != null)
                Output3D.Dispose();
        }
        #endregion
    }
}
