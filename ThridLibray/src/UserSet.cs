using System;
using Melnonex.LConv;

namespace ThridLibray
{
    /// <summary>
    /// The camera's stored parameter sets, through its UserSetSelector, UserSetLoad and
    /// UserSetSave features. A set is loaded or saved only while the stream is not grabbing.
    /// </summary>
    internal class UserSet : IUserSet
    {
        /// <summary>
        /// The selector symbols, in the order of UserSetType.
        /// </summary>
        private static readonly string[] s_setNames = { "Default", "UserSet1", "UserSet2" };

        private ParameterGateway m_gateway;

        private IStream m_stream;

        public UserSet(CLC_Camera camera, IStream stream)
        {
            m_gateway = new ParameterGateway(camera);
            m_stream = stream;
        }

        /// <summary>
        /// The selected set; userSetInvalid when the camera reports none of the known sets.
        /// </summary>
        public virtual UserSetType Current
        {
            get
            {
                int index = Array.IndexOf(s_setNames, Selector().GetValue());
                return index < 0 ? UserSetType.userSetInvalid : (UserSetType)index;
            }
            set
            {
                if (value != UserSetType.userSetInvalid)
                {
                    Selector().SetValue(s_setNames[(int)value]);
                }
            }
        }

        public virtual bool IsAvailable()
        {
            return m_stream != null && !m_stream.IsStart;
        }

        /// <summary>
        /// Loads the selected set into the camera.
        /// </summary>
        public virtual bool Restore()
        {
            return IsAvailable() && Command("UserSetLoad").Execute();
        }

        /// <summary>
        /// Saves the camera's present settings into a user set; the default set is the factory set
        /// and cannot be saved to.
        /// </summary>
        public virtual bool Save(UserSetType type)
        {
            bool saved = IsAvailable()
                && (type == UserSetType.userSet1 || type == UserSetType.userSet2)
                && Selector().SetValue(s_setNames[(int)type])
                && Command("UserSetSave").Execute();
            if (!saved && Catcher.bThrowExcption)
            {
                throw new MyException(ErrString.SaveSetErr);
            }
            return saved;
        }

        private IEnumParameter Selector()
        {
            return new EnumParameter(m_gateway.MagicNode<IEnumName>("UserSetSelector") as CLC_EnumNode, "UserSetSelector");
        }

        private ICommandParameter Command(string name)
        {
            return new CommandParameter(m_gateway.MagicNode<ICommandName>(name) as CLC_CmdNode, name);
        }

        public virtual void Dispose()
        {
            if (m_gateway != null)
            {
                m_gateway.Dispose();
                m_gateway = null;
            }
        }
    }
}
