/*
 * Holds one scanner channel's settings: its number, measuring function, a delay and an enabled
 * flag that starts true. GetConfigResultString gives the text a channel configuration query should
 * return for it, here the function name alone, and subclasses may override it.
 */
namespace Selbera.Comm.Devices.Cyrivik.ASM
{
    public class ChannelConfig
    {
        private int _Number;
        private FunctionType functionType;
        private uint delay;
        private bool enabled = true;

        public int Number
        {
            get { return _Number; }
            set { _Number = value; }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public FunctionType FunctionType
        {
            get { return functionType; }
            set { functionType = value; }
        }

        public uint Delay
        {
            get { return delay; }
            set { delay = value; }
        }

        public ChannelConfig(int number, FunctionType type)
        {
            this.Number = number;
            this.FunctionType = type;
        }

        public virtual string GetConfigResultString()
        {
            return this.FunctionType.ToString();
        }
        
    }
}
