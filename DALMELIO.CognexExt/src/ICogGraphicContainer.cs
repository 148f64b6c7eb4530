using Cognex.VisionPro;
using System;
using DALMELIO.Core;
using DALMELIO.Models.Base;

namespace DALMELIO.CognexExt
{
    /// <summary>
    /// Representa una gráfica dentro de una herramienta de forma genérica
    /// </summary>
    public class ICogGraphicContainer : IICogGraphic
    {
        private ICogGraphic _control;

        /// <summary>
        /// <para>Inicializar una nueva instancia de la clase VP.CognexExt.ICogGraphicContainer.</para> 
        /// </summary>
        /// <param name="graphic"></param>
        public ICogGraphicContainer(ICogGraphic graphic)
        {
            // Assigns the field directly rather than through Control; the parameter is already
            // typed ICogGraphic, so no runtime check is needed, and null is stored as is.
            _control = graphic;
        }

        /// <summary>
        /// Control 
        /// </summary>
        public object Control 
        {
            get { return _control; }
            set
            {
                // Null is accepted and clears the wrapper, so callers must expect Control to
                // return null.
                if (value == null)
                {
                    _control = null;
                    return;
                }
                if (value is ICogGraphic c){
                    _control = c;
                }
                else
                {
                    // Anything that does not implement ICogGraphic is rejected, and the stored
                    // graphic stays unchanged.
                    throw new ArgumentException("Invalid type");
                }
            }
        }
    }
}
