namespace ThridLibray
{
    /// <summary>
    /// Trigger settings of an open camera, made through its parameter collection. A single-frame
    /// trigger exposes one frame per trigger (selector FrameStart); a multi-frame trigger starts
    /// the acquisition of frameCount frames (selector AcquisitionStart, mode MultiFrame).
    /// </summary>
    internal class Trigger : ITrigger
    {
        private ParameterCollection m_params;

        private bool m_isOpen = false;

        private TriggerFrameEnum m_frameTrigger = TriggerFrameEnum.SignalFrameTrigger;

        public Trigger(ParameterCollection collection)
        {
            m_params = collection;
        }

        public virtual bool IsOpen
        {
            get { return m_isOpen; }
        }

        public virtual bool Open(string source)
        {
            m_frameTrigger = TriggerFrameEnum.SignalFrameTrigger;
            return TriggerOn(TriggerSelectorEnum.FrameStart, source);
        }

        public virtual bool Open(string source, int frameCount)
        {
            m_frameTrigger = TriggerFrameEnum.MultiFrameTrigger;
            return m_params[ParametrizeNameSet.AcquisitionMode].SetValue(AcquisitionModeEnum.MultiFrame)
                && m_params[ParametrizeNameSet.AcquisitionFrameCount].SetValue(frameCount)
                && TriggerOn(TriggerSelectorEnum.AcquisitionStart, source);
        }

        /// <summary>
        /// Starts the camera's acquisition, after which it waits for the triggers.
        /// </summary>
        public virtual bool Start()
        {
            return m_isOpen && m_params[ParametrizeNameSet.AcquisitionStart].Execute();
        }

        /// <summary>
        /// Turns the trigger off; a multi-frame trigger also puts the acquisition back to
        /// continuous.
        /// </summary>
        public virtual bool Close()
        {
            if (!m_params[ParametrizeNameSet.TriggerMode].SetValue(TriggerModeEnum.Off))
            {
                return false;
            }
            m_isOpen = false;
            if (m_frameTrigger == TriggerFrameEnum.MultiFrameTrigger)
            {
                return m_params[ParametrizeNameSet.AcquisitionMode].SetValue(AcquisitionModeEnum.Continuous);
            }
            return true;
        }

        public virtual bool ExecuteSoftwareTrigger()
        {
            return m_params[ParametrizeNameSet.TriggerSoftware].Execute();
        }

        private bool TriggerOn(string selector, string source)
        {
            m_isOpen = m_params[ParametrizeNameSet.TriggerSelector].SetValue(selector)
                && m_params[ParametrizeNameSet.TriggerSource].SetValue(source)
                && m_params[ParametrizeNameSet.TriggerMode].SetValue(TriggerModeEnum.On);
            return m_isOpen;
        }

        /// <summary>
        /// The parameter collection belongs to the device, which disposes it.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
