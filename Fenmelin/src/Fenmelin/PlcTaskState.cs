namespace Fenmelin
{
    /// <summary>
    /// The state of the running recipe task, as the PLC reports it in its TASK_STATE register.
    /// The names are also the TASK_STATUS_NAME rows of SETUP_TASK_STATUS.
    /// </summary>
    public enum PlcTaskState
    {
        IDLE = 0,
        STARTING = 1,
        STARTUP_COMPLETED = 2,
        RUNNING = 3,
        PAUSED = 4,
        ENDED = 5,
        ABORTED = 6,
        ERROR = 7,
        COUNTDOWN = 8,
        READING_SENSOR = 9,
        WAITING_FOR_IV = 10,
        IN_PROGRESS = 11,
        DONE = 12,
        UNKNOWN = 13
    }
}
