using System;
using Melnonex.LConv;

namespace ThridLibray
{
    /// <summary>
    /// String型参数. Checks and errors work as in BooleanParameter.
    /// </summary>
    class StringParameter : IStringParameter, IDisposable
    {
        public StringParameter(CLC_StringNode node, string name = "")
        {
            m_node = node;
            Name = name;
        }

        /// <summary>
        /// Returns an empty string when the node is missing or the read fails with exceptions off.
        /// </summary>
        public virtual string GetValue()
        {
            try
            {
                if (m_node != null)
                {
                    if (Catcher.bThrowExcption)
                    {
                        CheckNode(m_node.isReadable(), ErrString.UnReadable);
                    }
                    string value;
                    if (m_node.getValue(out value))
                    {
                        return value;
                    }
                    if (Catcher.bThrowExcption)
                    {
                        throw new MyException(ErrString.GetValueErr);
                    }
                }
            }
            catch (MyException e)
            {
                throw new MyException(e.Message + string.Format(": {0}", Name));
            }
            catch (Exception e)
            {
                Catcher.Show(e);
            }
            return string.Empty;
        }

        public virtual bool SetValue(string value)
        {
            try
            {
                if (m_node != null)
                {
                    if (Catcher.bThrowExcption)
                    {
                        CheckNode(m_node.isWriteable(), ErrString.UnWriteable);
                    }
                    if (m_node.setValue(value))
                    {
                        return true;
                    }
                    if (Catcher.bThrowExcption)
                    {
                        throw new MyException(ErrString.SetValueErr);
                    }
                }
            }
            catch (MyException e)
            {
                throw new MyException(e.Message + string.Format(": {0}", Name));
            }
            catch (Exception e)
            {
                Catcher.Show(e);
            }
            return false;
        }

        private void CheckNode(bool access, string accessErr)
        {
            if (!m_node.isValid())
            {
                throw new MyException(ErrString.UnValid);
            }
            if (m_node.getType() != BasicParameterTypeFlags.BasicIParameterTypeString)
            {
                throw new MyException(ErrString.EFeatureTypeErr);
            }
            if (!access)
            {
                throw new MyException(accessErr);
            }
        }

        public virtual void Dispose()
        {
            if (m_node != null)
            {
                m_node.Dispose();
                m_node = null;
            }
        }

        private CLC_StringNode m_node = null;

        private string Name;
    }
}
