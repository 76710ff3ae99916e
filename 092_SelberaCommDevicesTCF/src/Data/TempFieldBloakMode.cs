/*
 * Defines nine modes numbered explicitly: the Long_ members take 0 to 3, the Short_ members 4 to
 * 7, and Annealing 8, whatever the declaration order.
 */
namespace Selbera.Comm.Devices.TCF.Data
{
    using System.Runtime.CompilerServices;

    public enum TempFieldBloakMode
    {
        Annealing = 8,
        Long_EmptyChamber_CheapMetal = 0,
        Long_EmptyCup_CheapMetal = 1,
        Long_NobleMetal = 3,
        Long_Porous_CheapMetal = 2,
        Short_EmptyChamber_CheapMetal = 4,
        Short_EmptyCup_CheapMetal = 5,
        Short_NobleMetal = 7,
        Short_Porous_CheapMetal = 6
    }
}
