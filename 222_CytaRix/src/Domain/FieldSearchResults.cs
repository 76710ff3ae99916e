/*
 * Declares an empty subclass of ViewModel that adds no members.
 */
using CytaRix.Framework;

namespace CytaRix.Domain
{
    public class FieldSearchResults : ViewModel
    {

    }
}
