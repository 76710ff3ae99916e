/*
 * Value type bundling a number, a tag and a description; ToString returns only Tag, so WinForms
 * list controls show the tag.
 */
namespace Telveria.FW.Common
{
    public struct GeneralItemStruct
    {
        public int Number;
        public string Tag;
        public string Description;

        public GeneralItemStruct(int number, string tag, string description)
        {
            Number = number;
            Tag = tag;
            Description = description;
        }

        public override string ToString()
        {
            return Tag;
        }
    };
}
