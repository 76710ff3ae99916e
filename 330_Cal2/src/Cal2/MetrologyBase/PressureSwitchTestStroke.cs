/*
 * Pairs a test stroke direction with a sign that records whether pressure rose or fell. Value
 * equality covers both fields, and GetHashCode combines the same two. The ~ operator yields the
 * opposite stroke and sign, and Clone copies both fields.
 */
namespace Cal2.MetrologyBase
{
    using System;

    [Serializable]
    public class PressureSwitchTestStroke : ICloneable
    {
        public TestStroke Stroke;
        public int Sign;

        public static int CalculateSign(double formerPressureValue, double latterPressureValue)
        {
            // Gives the sign of the change: former 1.0 and latter 2.5 give 1, and equal values
            // give 0. A NaN input makes Math.Sign throw ArithmeticException.
            int r = Math.Sign(latterPressureValue - formerPressureValue);
            return r;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            PressureSwitchTestStroke w = obj as PressureSwitchTestStroke;
            if ((object)w == null)
            {
                return false;
            }
            bool r = true;
            r = r ? this.Stroke == w.Stroke : false;
            r = r ? this.Sign   == w.Sign   : false;
            return r;
        }

        public override int GetHashCode()
        {
            int r = this.Stroke.GetHashCode();
            r = r ^ this.Sign.GetHashCode();
            return r;
        }

        /// <summary>
        /// 未知的行程和符号
        /// </summary>
        public static PressureSwitchTestStroke Unknown = new PressureSwitchTestStroke() { Stroke = TestStroke.Asc, Sign = 1 };

        public static PressureSwitchTestStroke operator ~ (PressureSwitchTestStroke a)
        {
            if ((object)a == null)
            {
                return null;
            }
            // Any Stroke other than Asc maps to Asc. Sign is first reduced to -1, 0 or 1 and then
            // negated, so Sign 5 becomes -1 and 0 stays 0; ~Unknown gives Desc with -1.
            TestStroke s = (a.Stroke == TestStroke.Asc) ? TestStroke.Desc : TestStroke.Asc;
            int s1 = Math.Sign(a.Sign) * -1;
            PressureSwitchTestStroke r = new PressureSwitchTestStroke();
            r.Stroke = s;
            r.Sign = s1;
            return r;
        }

        public static bool operator== (PressureSwitchTestStroke a, PressureSwitchTestStroke b)
        {
            // The object casts keep these checks to reference comparison instead of calling this
            // operator again; the same reference, or both null, gives true.
            if (a == (object)b)
            {
                return true;
            }

            if ((object)a == null || (object)b == null)
            {
                return false;
            }

            bool r = a.Equals(b);
            return r;
        }

        public static bool operator !=(PressureSwitchTestStroke a, PressureSwitchTestStroke b)
        {
            return !(a == b);
        }

        public object Clone()
        {
            PressureSwitchTestStroke r = new PressureSwitchTestStroke()
            {
                Stroke = this.Stroke,
                Sign = this.Sign,
            };
            return r;
        }
    }
}
