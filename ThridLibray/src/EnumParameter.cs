/*
 * Wraps an enumeration node so callers can list its symbols, read the current symbol, and test or
 * set a symbol. Each method does nothing and returns a default when the node is null. When
 * Catcher.bThrowExcption is true, each method first checks validity, the type code and readability
 * or writability, and throws MyException on a failed check. Any MyException is rethrown with this
 * parameter's name appended. Any other exception goes to Catcher.Show, which throws again. Dispose
 * releases the node and nulls it, so later calls return empty, null or false.
 */
using System;
using System.Collections.Generic;

namespace ThridLibray
{
    class EnumParameter : IEnumParameter, IDisposable
    {
        /// <summary>
        /// This is the type code getType() must report for the node to pass the strict-mode type
        /// check. It is compared only when Catcher.bThrowExcption is true.
        /// </summary>
        private const int EnumerationNodeType = 0x30000000;

        private Melnonex.LConv.CLC_EnumNode m_node;
        /// <summary>
        /// Appended after ": " to every MyException message. For example, UnValid on feature Mode
        /// becomes "The feature is not Valid: Mode". The empty default leaves a trailing ": ".
        /// </summary>
        private string Name;

        public EnumParameter(Melnonex.LConv.CLC_EnumNode node, string name = "")
        {
            this.m_node = node;
            this.Name = name;
        }

        #region IEnumParameter Members

        /// <summary>
        /// Tests membership only: it returns true when value is in the node's symbol list. In
        /// strict mode it checks readability rather than writability.
        /// </summary>
        public virtual bool CanSetValue(string value)
        {
            bool ret = false;
            try
            {
                if (this.m_node != null)
                {
                    if (Catcher.bThrowExcption)
                    {
                        if (!m_node.isValid())
                        {
                            throw new MyException(ErrString.UnValid);
                        }
                        else if (m_node.getType() != EnumerationNodeType)
                        {
                            throw new MyException(ErrString.EFeatureTypeErr);
                        }
                        else if (!m_node.isReadable())
                        {
                            throw new MyException(ErrString.UnReadable);
                        }
                    }

                    List<string> lstRange = m_node.getEnumSymbolList();
                    // List.IndexOf uses ordinal, case-sensitive string equality, so "on" does not
                    // match a symbol "On".
                    ret = (lstRange.IndexOf(value) >= 0);
                }
            }
            catch (MyException e)
            {
                // Only the message is carried into the new exception, with the feature name added
                // so the caller can tell which parameter failed.
                throw new MyException(e.Message+string.Format(": {0}", this.Name));
            }
            catch (System.Exception e)
            {
                // Show always throws, so the return below is reached only on success or when the
                // node is null.
                Catcher.Show(e); 
            }

            return ret;
        }

        /// <summary>
        /// Returns the list exactly as getEnumSymbolList gives it, or null when the node is null.
        /// </summary>
        public virtual List<string> GetAllValues()
        {
            List<string> lstRange = null;
            try
            {
                if (this.m_node != null)
                {
                    if (Catcher.bThrowExcption)
                    {
                        if (!m_node.isValid())
                        {
                            throw new MyException(ErrString.UnValid);
                        }
                        else if (m_node.getType() != EnumerationNodeType)
                        {
                            throw new MyException(ErrString.EFeatureTypeErr);
                        }
                        else if (!m_node.isReadable())
                        {
                            throw new MyException(ErrString.UnReadable);
                        }
                    }
                    lstRange = m_node.getEnumSymbolList();

                    return lstRange;
                }
            }
            catch (MyException e)
            {
                throw new MyException(e.Message + string.Format(": {0}", this.Name));
            }
            catch (System.Exception e)
            {

                Catcher.Show(e);
            }

            return lstRange;
        }

        /// <summary>
        /// Copies each symbol into a StringItem, keeping the order. Symbols {"Off","On"} give a
        /// two-element array whose Items are "Off" then "On". No node or no symbols gives null, not
        /// an empty array.
        /// </summary>
        public virtual IStringItem[] GetAllValuesEx()
        {
          IStringItem[] ret = null;
          List<string> temp = GetAllValues();
          if (temp != null && temp.Count>0)
          {
              ret = new StringItem[temp.Count];
              for (int i = 0; i < temp.Count; i++)
              {
                  ret[i] = new StringItem();
                  ret[i].Item = temp[i];
              }
          }
          return ret;
        }

        public virtual string GetValue()
        {
            string strRet = string.Empty;
            try
            {
                if (this.m_node != null)
                {
                    if (Catcher.bThrowExcption)
                    {
                        if (!m_node.isValid())
                        {
                            throw new MyException(ErrString.UnValid);
                        }
                        else if (m_node.getType() != EnumerationNodeType)
                        {
                            throw new MyException(ErrString.EFeatureTypeErr);
                        }
                        else if (!m_node.isReadable())
                        {
                            throw new MyException(ErrString.UnReadable);
                        }
                    }

                    // The symbol comes back through the out parameter. If the call fails in
                    // lenient mode, whatever the callee wrote to strRet is returned by the final
                    // return.
                    if ( m_node.getValueSymbol(out strRet))
						{
							return strRet;
						}
						else if (Catcher.bThrowExcption)
						{
							throw new MyException(ErrString.GetValueErr);
						}


                }
            }
            catch (MyException e)
            {
                throw new MyException(e.Message + string.Format(": {0}", this.Name));
            }
            catch (System.Exception e)
            {
                Catcher.Show(e); 
            }
            return strRet;
        }

        /// <summary>
        /// Writes by symbol name. Strict mode checks writability and throws SetValueErr when the
        /// node rejects the symbol. In lenient mode a rejection returns false.
        /// </summary>
        public virtual bool SetValue(string value)
        {
            try
            {
                if (this.m_node != null)
                {
                    if (Catcher.bThrowExcption)
                    {
                        if (!m_node.isValid())
                        {
                            throw new MyException(ErrString.UnValid);
                        }
                        else if (m_node.getType() != EnumerationNodeType)
                        {
                            throw new MyException(ErrString.EFeatureTypeErr);
                        }
                        else if (!m_node.isWriteable())
                        {
                            throw new MyException(ErrString.UnWriteable);
                        }
                    }

                    if (m_node.setValueBySymbol(value))
                    {
                        return true;
                    }
                    else if (Catcher.bThrowExcption)
                    {
                        throw new MyException(ErrString.SetValueErr);
                    }
                }
            }
            catch (MyException e)
            {
                throw new MyException(e.Message + string.Format(": {0}", this.Name));
            }
            catch (System.Exception e)
            {
                Catcher.Show(e);
            }

            return false;
        }


        #endregion

        #region IDispose Members

        /// <summary>
        /// Nulling the field makes a second Dispose harmless and turns every later accessor into a
        /// call that returns its default.
        /// </summary>
        public virtual void Dispose()
        {

            if (this.m_node != null)
            {
                m_node.Dispose();
                m_node = null;
            }
        }
        #endregion
    }
}
