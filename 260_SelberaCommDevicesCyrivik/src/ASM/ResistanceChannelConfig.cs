/*
 * Adds a wire count to a resistance channel and builds the expected read-back text from it, so a
 * 400-ohm channel with 3 wires expects "OHMS 400,3".
 */
namespace Selbera.Comm.Devices.Cyrivik.ASM
{
    public class ResistanceChannelConfig : ChannelConfig
    {
        private int wire;

        public int Wire
        {
            get { return wire; }
            set { wire = value; }
        }

        public ResistanceChannelConfig(int number, FunctionType type, int nWire)
            :base(number,type)
        {
            this.Wire = nWire;
        }

        public override string GetConfigResultString()
        {
            // Any function other than R400, not only R4000, produces the "OHMS 4000," text.
            if (FunctionType == FunctionType.R400)
                return "OHMS 400," + wire.ToString();
            else
                return "OHMS 4000," + wire.ToString();
        }
    }
}
