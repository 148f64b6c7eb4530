using Cognex.VisionPro.Blob;
using System;
using DALMELIO.Core;

namespace DALMELIO.CognexExt
{
    /// <summary>
    /// Representar una Blob de forma genérica
    /// </summary>
    public class ICogBlobContainer : ICogBlob
    {
        private CogBlob _control;

        /// <summary>
        /// <para>Inicializar una nueva instancia de la clase VP.CognexExt.ICogBlobContainer.</para> 
        /// </summary>
        public ICogBlobContainer(CogBlob blob)
        {
            // Goes through the Control setter, so a null blob yields an empty wrapper instead of
            // throwing.
            Control = blob;
        }

        /// <summary>
        /// Control
        /// </summary>
        public object Control { 
            get { return _control; }
            set
            {
                // Null clears the stored blob; readers of Control must handle null.
                if (value == null)
                {
                    _control = null;
                    return;
                }
                if(value is CogBlob c)
                {
                    _control = c;
                }               
                else
                {
                    // Only CogBlob or a subclass is stored; any other object throws and leaves the
                    // current blob in place.
                    throw new ArgumentException("Invalid type");
                }
            }
        }
    }
}
