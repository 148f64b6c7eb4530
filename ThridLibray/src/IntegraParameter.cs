/*
 * Wraps one integer node from the Melnonex.LConv library to read its maximum, minimum, increment
 * and current value or to write a new value. Each read follows the same path: with a null node it
 * returns 0; when Catcher.bThrowExcption is set it first checks that the node is valid, of the
 * integer type and readable, and turns any check or read failure into a MyException; when the flag
 * is clear it skips the checks and returns 0 on a failed read. MyException is rethrown with the
 * parameter name appended, while any other exception goes to Catcher.Show and the method returns
 * its default.
 */
using System;
using Melnonex.LConv;

namespace ThridLibray {
    internal class IntegraParameter : IIntegraParameter, IDisposable {
        /// <summary>
        /// Type code the node must report before any strict-mode read or write proceeds.
        /// </summary>
        private const int IntegerNodeType = 0x10000000;

        /// <summary>
        /// The node is owned from here on, since Dispose disposes it; the name only labels error
        /// messages.
        /// </summary>
        public IntegraParameter(CLC_IntNode node, String name = "") {
            m_node = node;
            Name = name;
        }

        public virtual long GetMaximum() {
            long lReturn = Convert.ToInt64(0);
            try {
                if (m_node != null) {
                    // Strict mode: the validity, type and readability checks run only when this
                    // global flag is set.
                    if (Catcher.bThrowExcption) {
                        if (!m_node.isValid()) {
                            throw new MyException(ErrString.UnValid);
                        }

                        if (m_node.getType() != IntegerNodeType)
                        {
                            throw new MyException(ErrString.EFeatureTypeErr);
                        }

                        if(!m_node.isReadable()) {
                            throw new MyException(ErrString.UnReadable);
                        }
                    }

                    // The node's getters fill a boxed value passed by reference, so the result is
                    // converted back to long only when the call reports success.
                    ValueType lCur = Convert.ToInt64(0);
                    if (m_node.getMaxVal(ref lCur)) {
                        lReturn = Convert.ToInt64(lCur);
                    }
                    else if (Catcher.bThrowExcption) {
                        throw new MyException(ErrString.GetMaxErr);
                    }
                }
            }
            catch (MyException e)
            {
                // Appends a colon and the parameter name to the message, so callers can tell which
                // parameter failed.
                throw new MyException(e.Message + String.Format(": {0}", Name));
            }
            catch (Exception e) {
                // Other exceptions do not propagate; the default 0 is returned after reporting.
                Catcher.Show(e);
            }

            return lReturn;
        }

        public virtual long GetMinimum() {
            long lReturn = Convert.ToInt64(0);
            try {
                if (m_node != null) {
                    if (Catcher.bThrowExcption) {
                        if (!m_node.isValid()) {
                            throw new MyException(ErrString.UnValid);
                        }

                        if (m_node.getType() != IntegerNodeType)
                        {
                            throw new MyException(ErrString.EFeatureTypeErr);
                        }

                        if (!m_node.isReadable()) {
                            throw new MyException(ErrString.UnReadable);
                        }
                    }

                    ValueType lCur = Convert.ToInt64(0);
                    // Same pattern as GetMaximum, reading the lowest allowed value.
                    if (m_node.getMinVal(ref lCur)) {
                        lReturn = Convert.ToInt64(lCur);
                    }
                    else if (Catcher.bThrowExcption) {
                        throw new MyException(ErrString.GetMinErr);
                    }
                }
            }
            catch (MyException e)
            {
                throw new MyException(e.Message + String.Format(": {0}", Name));
            }
            catch (Exception e) {
                Catcher.Show(e);
            }

            return lReturn;
        }

        public virtual long GetIncrement() {
            long lReturn = Convert.ToInt64(0);
            try {
                if (m_node != null) {
                    if (Catcher.bThrowExcption) {
                        if (!m_node.isValid()) {
                            throw new MyException(ErrString.UnValid);
                        }

                        if (m_node.getType() != IntegerNodeType) {
                            throw new MyException(ErrString.EFeatureTypeErr);
                        }

                        if (!m_node.isReadable()) {
                            throw new MyException(ErrString.UnReadable);
                        }
                    }

                    ValueType lCur = Convert.ToInt64(0);
                    // Same pattern again, reading the step between allowed values.
                    if (m_node.getIncrement(ref lCur)) {
                        lReturn = Convert.ToInt64(lCur);
                    }
                    else if (Catcher.bThrowExcption) {
                        throw new MyException(ErrString.GetIncErr);
                    }
                }
            }
            catch (MyException e)
            {
                throw new MyException(e.Message + String.Format(": {0}", Name));
            }
            catch (Exception e) {
                Catcher.Show(e);
            }

            return lReturn;
        }

        public virtual long GetValue() {
            long lReturn = Convert.ToInt64(0);
            try {
                if (m_node != null) {
                    if (Catcher.bThrowExcption) {
                        if (!m_node.isValid()) {
                            throw new MyException(ErrString.UnValid);
                        }

                        if (m_node.getType() != IntegerNodeType) {
                            throw new MyException(ErrString.EFeatureTypeErr);
                        }

                        if (!m_node.isReadable()) {
                            throw new MyException(ErrString.UnReadable);
                        }
                    }

                    ValueType lCur = Convert.ToInt64(0);
                    // Same pattern again, reading the node's current value.
                    if (m_node.getValue(ref lCur)) {
                        lReturn = Convert.ToInt64(lCur);
                    }
                    else if (Catcher.bThrowExcption) {
                        throw new MyException(ErrString.GetValueErr);
                    }
                }
            }
            catch (MyException e)
            {
                throw new MyException(e.Message + String.Format(": {0}", Name));
            }
            catch (Exception e) {
                Catcher.Show(e);
            }

            return lReturn;
        }

        /// <summary>
        /// Returns true only when the node accepts the value. In strict mode the node must be
        /// writable and the value within [min, max] and on the increment grid counted from the
        /// minimum before the write is tried; with the flag clear the value goes straight to the
        /// node and a refusal just returns false.
        /// </summary>
        public virtual bool SetValue(long value) {
            try {
                if (m_node != null) {
                    long lMax = 0;
                    long lMin = 0;
                    long lInc = 0;
                    ValueType lCur = Convert.ToInt64(0);
                    ValueType lCur1 = Convert.ToInt64(0);
                    ValueType lCur2 = Convert.ToInt64(0);
                    if (Catcher.bThrowExcption) {
                        if (!m_node.isValid()) {
                            throw new MyException(ErrString.UnValid);
                        }

                        if (m_node.getType() != IntegerNodeType) {
                            throw new MyException(ErrString.EFeatureTypeErr);
                        }

                        if (!m_node.isWriteable()) {
                            throw new MyException(ErrString.UnWriteable);
                        }

                        if (!m_node.getMaxVal(ref lCur)) {
                            throw new MyException(ErrString.GetMaxErr);
                        }

                        if (!m_node.getMinVal(ref lCur1)) {
                            throw new MyException(ErrString.GetMinErr);
                        }

                        if (!m_node.getIncrement(ref lCur2)) {
                            throw new MyException(ErrString.GetIncErr);
                        }

                        // Converted only after all three reads have succeeded.
                        lMax = Convert.ToInt64(lCur);
                        lMin = Convert.ToInt64(lCur1);
                        lInc = Convert.ToInt64(lCur2);

                        if (lMax < value) {
                            throw new MyException(ErrString.OverErr);
                        }

                        if (lMin > value) {
                            throw new MyException(ErrString.LessErr);
                        }

                        // Example: minimum 0 and increment 4: 8 passes, 10 leaves remainder 2 and
                        // is rejected. An increment of 0 makes this modulo throw
                        // DivideByZeroException, which the general catch reports before returning
                        // false.
                        if ((value - lMin) % lInc != 0) {
                            throw new MyException(ErrString.SetIncErr);
                        }
                    }

                    if (m_node.setValue(value)) {
                        return true;
                    }
                    
                    if (Catcher.bThrowExcption) {
                        throw new MyException(ErrString.SetValueErr);
                    }
                }
            }
            catch (MyException e)
            {
                throw new MyException(e.Message + String.Format(": {0}", Name));
            }
            catch (Exception e) {
                Catcher.Show(e);
            }

            return false;
        }

        /// <summary>
        /// Nulls the node after disposing it, so later calls return 0 or false without touching it
        /// and a second Dispose does nothing.
        /// </summary>
        public virtual void Dispose() {
            if (m_node != null) {
                m_node.Dispose();
                m_node = null;
            }
        }
        
        private CLC_IntNode m_node;
        private String Name;
    }
}
