/*
 * A label object kind whose constructor passes its name, position and size unchanged to the
 * LabelObject base constructor.
 */
using System.Drawing.Imaging;
using System.Drawing.Printing;

namespace Cal2.LabelComponent
{
    public class D2CodeObject : LabelObject//条码
    {
        public D2CodeObject(string name, float x, float y, float width, float height)
            : base(name, x, y, width, height)
        { }

        public override void SetValue(string value)
        {}

        public override void DrawObject(PrintPageEventArgs e)
        {
        }
    }

}
