using Cognex.VisionPro.Implementation;
using System;
using DALMELIO.Core;

namespace DALMELIO.CognexExt
{
    /// <summary>
    /// Representa una herramienta dentro de un ICogToolGroup de forma genérica.
    /// </summary>
    public class ICogToolBaseContainer : ICogToolBase
    {
        private CogToolBase _control;

        /// <summary>
        /// <para>Inicializar una nueva instancia de la clase VP.CognexExt.ICogToolBaseContainer.</para> 
        /// </summary>
        /// <param name="tool"></param>
        public ICogToolBaseContainer(CogToolBase tool)
        {
            // Passes through the Control setter, so a null tool is accepted and leaves the wrapper
            // empty.
            Control = tool;
        }

        /// <summary>
        /// Control
        /// </summary>
        public object Control
        {
            get { return _control; }
            set
            {
                // Null is a valid state that clears the tool; consumers must check Control before
                // use.
                if (value == null)
                {
                    _control = null;
                    return;
                }
                // Any CogToolBase subclass is accepted, so one wrapper type can hold any tool
                // derived from that base.
                if (value is CogToolBase t)
                {
                    _control = t;
                }                
                else
                {
                    throw new ArgumentException("Invalid type");
                }
            }
        }
    }
}
