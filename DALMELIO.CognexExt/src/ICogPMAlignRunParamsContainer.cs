using Cognex.VisionPro.PMAlign;
using System;
using DALMELIO.Core;

namespace DALMELIO.CognexExt
{
    /// <summary>
    /// Representa los parámetros de la herramienta PMAlign de forma genérica
    /// </summary>
    public class ICogPMAlignRunParamsContainer : ICogPMAlignRunParams
    {
        private CogPMAlignRunParams _control;

        /// <summary>
        /// <para>Inicializar una nueva instancia de la clase VP.CognexExt.ICogPMAlignRunParamsContainer.</para> 
        /// </summary>
        public ICogPMAlignRunParamsContainer(CogPMAlignRunParams pmAlignRunParams)
        {
            // Routed through the Control setter so the constructor and later assignments share one
            // rule; null is allowed.
            Control = pmAlignRunParams;
        }

        /// <summary>
        /// Control
        /// </summary>
        public object Control
        {
            get { return _control; }
            set
            {
                // Null empties the wrapper without error, so Control may return null afterwards.
                if (value == null)
                {
                    _control = null;
                    return;
                }
                if(value is CogPMAlignRunParams c)
                {
                    _control = c;
                }                
                else
                {
                    // Parameters for other tools are refused here because only CogPMAlignRunParams
                    // is stored; the previous value is kept.
                    throw new ArgumentException("Invalid type");                                
                }
            }
        }
    }
}
