// Stand-in for PrintOptionConstants of the Brother b-PAC COM library (bpac), a printer SDK that
// no registry here serves. Only the options the label-print helpers pass; the values are b-PAC's.
using System;

namespace bpac
{
    /// <summary>
    /// Print options, combined with bitwise OR.
    /// </summary>
    [Flags]
    public enum PrintOptionConstants
    {
        bpoDefault = 0,
        bpoAutoCut = 0x00000001,
        bpoHalfCut = 0x00000200,
        bpoChainPrint = 0x00000400
    }
}
