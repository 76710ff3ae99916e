/*
 * Gives an object a readable and writable integer SequenceNumber.
 */
namespace Cal2.Core.Interfaces
{
    public interface ISequencedObject
    {
        int SequenceNumber { get; set; }
    }
}
