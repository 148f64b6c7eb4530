namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Run state of the solution engine. The engine goes NOT_START_RUN, RUNING (starting), START_COMPLETED (running), STOPING.
    /// The views name these states in many ways, so each name shares the value of the state it means.
    /// </summary>
    public enum RunningStatus
    {
        NOT_START_RUN = 0,
        RUNING,
        START_COMPLETED,
        STOPING,
        PAUSE,
        LOADING,
        None = NOT_START_RUN,
        Idle = NOT_START_RUN,
        IDLE = NOT_START_RUN,
        Free = NOT_START_RUN,
        FREE = NOT_START_RUN,
        Edit = NOT_START_RUN,
        Editing = NOT_START_RUN,
        Ready = NOT_START_RUN,
        ZalnovioReady = NOT_START_RUN,
        Standby = NOT_START_RUN,
        NotRready = NOT_START_RUN,
        Offline = NOT_START_RUN,
        MANUAL = NOT_START_RUN,
        Stop = NOT_START_RUN,
        Stopped = NOT_START_RUN,
        STOPPED = NOT_START_RUN,
        Stoped = NOT_START_RUN,
        Terminated = NOT_START_RUN,
        LiveMode = NOT_START_RUN,
        Starting = RUNING,
        Initializing = RUNING,
        Running = START_COMPLETED,
        RUNNING = START_COMPLETED,
        Runing = START_COMPLETED,
        Run = START_COMPLETED,
        RunMode = START_COMPLETED,
        Runtime = START_COMPLETED,
        Started = START_COMPLETED,
        Start = START_COMPLETED,
        Monitoring = START_COMPLETED,
        Online = START_COMPLETED,
        CycleRunning = START_COMPLETED,
        Automatic = START_COMPLETED,
        Auto = START_COMPLETED,
        ProductionPrepare = START_COMPLETED,
        Stopping = STOPING,
        Pause = PAUSE,
    }
}
