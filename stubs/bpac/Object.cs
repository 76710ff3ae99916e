// Stand-in for the label object (IObject) of the Brother b-PAC COM library (bpac): a named field
// of the open template that holds the text or data to print.
namespace bpac
{
    /// <summary>
    /// A named field of a label template.
    /// </summary>
    public interface IObject
    {
        string Text { get; set; }
    }

    /// <summary>
    /// A field of the open document; <see cref="Document"/> records its content when it prints.
    /// </summary>
    public class Object : IObject
    {
        internal Object(string name)
        {
            Name = name;
        }

        internal string Name { get; private set; }

        public string Text { get; set; }

        /// <summary>
        /// Sets the field's data of the given type (0: a file, such as an image, by its path).
        /// </summary>
        public bool SetData(int nType, object data, int param)
        {
            Text = string.Format("[data type {0}] {1}", nType, data);
            return true;
        }
    }
}
