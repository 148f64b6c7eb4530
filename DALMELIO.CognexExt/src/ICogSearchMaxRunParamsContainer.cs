using Cognex.VisionPro.SearchMax;
using System;
using DALMELIO.Core;

namespace DALMELIO.CognexExt
{
    /// <summary>
    /// Representa los parámetros de la herramienta SearchMax de forma genérica
    /// </summary>
    public class ICogSearchMaxRunParamsContainer : ICogSearchMaxRunParams
    {
        private CogSearchMaxRunParams _control;

        /// <summary>
        /// <para>Inicializar una nueva instancia de la clase VP.CognexExt.ICogSearchMaxRunParamsContainer.</para> 
        /// </summary>
        public ICogSearchMaxRunParamsContainer(CogSearchMaxRunParams searchMaxRunParams)
        {
            // Uses the Control setter so the same null and type rules apply from construction on.
            Control = searchMaxRunParams;
        }

        /// <summary>
        /// Control
        /// </summary>
        public object Control
        {
            get { return _control; }
            set
            {
                // A null value clears the stored parameters and returns early, so the type check
                // below never sees null.
                if (value == null)
                {
                    _control = null;
                    return;
                }

                if (value is CogSearchMaxRunParams c)
                {
                    _control = c;
                }
                else
                {
                    // Any object that is not CogSearchMaxRunParams throws, and the existing
                    // parameters remain stored.
                    throw new ArgumentException("Invalid type");
                }

            }
        }
    }
}
