using GalraNo.Core.Logging;

namespace GalraNo.Core
{
    /// <summary>
    /// Names the running process and its log target. The host creates one at start and registers
    /// it; everything else reads it back through ProcessInstance.
    /// </summary>
    public class InstanceMgr
    {
        public InstanceMgr(string name, LogWriter logTarget)
        {
            Name = name;
            LogTarget = logTarget;
        }

        public string Name { get; private set; }

        public LogWriter LogTarget { get; private set; }

        public static InstanceMgr ProcessInstance { get; private set; }

        public static void InitializeProcessInstance(InstanceMgr instance)
        {
            ProcessInstance = instance;
        }
    }
}
