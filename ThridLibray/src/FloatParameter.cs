/*
 * Wraps a double-valued node and exposes its bounds, its current value and a setter that checks
 * the range in strict mode. Each method returns 0.0 or false when the node is null. When
 * Catcher.bThrowExcption is true, validity, the type code and readability or writability are
 * checked, and failures throw MyException tagged with this parameter's name. When it is false, a
 * failed node read simply returns 0.0. Values pass through a boxed System.ValueType because the
 * node's getters fill a ref of that type.
 */
using System;

namespace ThridLibray
{
    class FloatParameter : IFloatParameter, IDisposable
    {
        /// <summary>
        /// This is the type code getType() must report for the strict-mode type check to pass.
        /// </summary>
        private const int FloatNodeType = 0x20000000;

        private Melnonex.LConv.CLC_DoubleNode m_node;
        private string Name;


        public FloatParameter(Melnonex.LConv.CLC_DoubleNode node, string name = "")
        {
            this.m_node = node;
            this.Name = name;
        }

        #region IFloatParameter Members

        /// <summary>
        /// Returns 0.0 both for a real maximum of zero and for a failed read in lenient mode. Only
        /// strict mode separates the two cases, by throwing GetMaxErr.
        /// </summary>
        public virtual double GetMaximum()
        {
            double dRet = 0.0;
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
                        else if (m_node.getType() != FloatNodeType)
                        {
                            throw new MyException(ErrString.EFeatureTypeErr);
                        }
                        else if (!m_node.isReadable())
                        {
                            throw new MyException(ErrString.UnReadable);
                        }
                    }

                    System.ValueType tmp = Convert.ToDouble(0);
                    if(m_node.getMaxVal(ref tmp))
					{
                        dRet = Convert.ToDouble(tmp);
                        return dRet;
					}
					else if (Catcher.bThrowExcption)
					{
						throw new MyException(ErrString.GetMaxErr);
					}
					else
					{
                        return dRet;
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
            return dRet;
            
        }

        /// <summary>
        /// Mirrors GetMaximum through getMinVal, throwing GetMinErr in strict mode when the read
        /// fails.
        /// </summary>
        public virtual double  GetMinimum()
        {

            double dRet = 0.0;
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
                        else if (m_node.getType() != FloatNodeType)
                        {
                            throw new MyException(ErrString.EFeatureTypeErr);
                        }
                        else if (!m_node.isReadable())
                        {
                            throw new MyException(ErrString.UnReadable);
                        }

                    }


                    System.ValueType tmp = Convert.ToDouble(0);
                    if(m_node.getMinVal(ref tmp))
					{
                        dRet = Convert.ToDouble(tmp);
                        return dRet;
					}
					else if (Catcher.bThrowExcption)
					{
						throw new MyException(ErrString.GetMinErr);
					}
					else
					{
                        return dRet;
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

            return dRet;
        }

        /// <summary>
        /// Reads the current value through the same boxed ref pattern. In strict mode a failed read
        /// throws GetValueErr.
        /// </summary>
        public virtual double GetValue()
        {

            double dRet = 0.0;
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
                        else if (m_node.getType() != FloatNodeType)
                        {
                            throw new MyException(ErrString.EFeatureTypeErr);
                        }
                        else if (!m_node.isReadable())
                        {
                            throw new MyException(ErrString.UnReadable);
                        }
                    }
                    System.ValueType tmp = Convert.ToDouble(0);
                    if (m_node.getValue(ref tmp))
                    {
                        dRet = Convert.ToDouble(tmp);
                        return dRet;
                    }
                    else if (Catcher.bThrowExcption)
                    {
                        throw new MyException(ErrString.GetValueErr);
                    }
                    else
                    {
                        return dRet;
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
            return dRet;
        }

        /// <summary>
        /// In strict mode it reads the current bounds and rejects values outside them, with the
        /// endpoints allowed. With min 0 and max 100, 100 passes, 100.5 throws OverErr and -1
        /// throws LessErr. NaN fails both comparisons and so reaches setValue. Lenient mode skips
        /// the range check.
        /// </summary>
        public virtual bool SetValue(double value)
        {
            try
            {
                if (this.m_node != null)
                {
                    double dMin = 0;
                    double dMax = 0;
                    
                    System.ValueType maxtmp = Convert.ToDouble(0);
                    System.ValueType mintmp = Convert.ToDouble(0);
                    if (Catcher.bThrowExcption)
                    {

                        if (!m_node.isValid())
                        {
                            throw new MyException(ErrString.UnValid);
                        }
                        else if (m_node.getType() != FloatNodeType)
                        {
                            throw new MyException(ErrString.EFeatureTypeErr);
                        }
                        else if (!m_node.isWriteable())
                        {
                            throw new MyException(ErrString.UnWriteable);
                        }
                        else if (!m_node.getMaxVal(ref maxtmp))
                        {
                            throw new MyException(ErrString.GetMaxErr);
                        }
                        else if (!m_node.getMinVal(ref mintmp))
                        {
                            throw new MyException(ErrString.GetMinErr);
                        }
                        else
                        {
                            dMax = Convert.ToDouble(maxtmp);
                            dMin = Convert.ToDouble(mintmp);
                            if (dMax < value)
                            {
                                throw new MyException(ErrString.OverErr);
                            }
                            else if (dMin > value)
                            {
                                throw new MyException(ErrString.LessErr);
                            }
                        }

                    }


                    // Whether strict checks ran or not, the node makes the final decision. A
                    // refusal throws SetValueErr in strict mode and returns false otherwise.
                    if (m_node.setValue(value))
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
                // Adds the feature name, so OverErr on feature Gain becomes "The feature value
                // over the maximum: Gain".
                throw new MyException(e.Message +string.Format(": {0}", this.Name));
            }
            catch (System.Exception e)
            {
                // Show always throws, so false is returned only when the node is null or a lenient
                // write fails.
                Catcher.Show(e);
            }


            return false;


        }


    #endregion

        #region IDispose Members

        /// <summary>
        /// Nulling after Dispose makes repeat calls harmless and turns every accessor into one that
        /// returns its default.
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
