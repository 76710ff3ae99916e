using System;
using System.Text;

namespace Selbera.Comm.Commander
{
    /// <summary>
    /// A command given as text, sent in an encoding (ASCII unless given) and followed by the
    /// postfix characters (the terminator), if any.
    /// </summary>
    [Serializable]
    public class iTextCommand : iCommand
    {
        public iTextCommand(string text)
            : this(text, null, null)
        {
        }

        public iTextCommand(string text, char[] postfixs)
            : this(text, postfixs, null)
        {
        }

        public iTextCommand(string text, char[] postfixs, Encoding encoding)
        {
            Text = text ?? string.Empty;
            Postfixs = postfixs ?? new char[0];
            Encoding = encoding ?? Encoding.ASCII;
            Data = Encoding.GetBytes(Text + new string(Postfixs));
        }

        /// <summary>
        /// The text without the terminator.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// The terminator characters appended to the text.
        /// </summary>
        public char[] Postfixs { get; private set; }

        public Encoding Encoding { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
