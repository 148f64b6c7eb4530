/*
 * Event data for a key press that carries the key code and press state, plus a Handled flag that
 * listeners can set. Derived classes can fill in VirtualKey and IsRawInputEvent and override the
 * character-key check, which returns false in this base class.
 */
using System;
namespace DALMELIO.Services.InputServices.RawInputProcessor
{
    public class KeyInputEventArgs : EventArgs
    {
        public KeyInputEventArgs(uint key,KeyPressState keyPressState)
        {
            IsRawInputEvent = false;
            KeyCode = key;
            KeyPressState = keyPressState;
        }

        public uint KeyCode { get; private set; }

        public int VirtualKey { get; protected set; }

        public bool Handled { get; set; }
        public KeyPressState KeyPressState { get; private set; }

        public bool IsRawInputEvent{get;protected set;}

        /// <summary>
        /// Evaluated on each read through the virtual check, so derived classes decide the result.
        /// </summary>
        public bool IsCharacterKey
        {
            get
            {
                return CheckIsCharacterKey();
            }
        }

        protected virtual bool CheckIsCharacterKey()
        {
            return false;
        }
    }
}
