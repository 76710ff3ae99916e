namespace Selbera.Comm.Devices.ATC.Task.Types
{
    /// <summary>
    /// A thermocouple type.
    /// </summary>
    public enum TCType
    {
        /// <summary>
        /// B.
        /// </summary>
        B,
        /// <summary>
        /// B iec.
        /// </summary>
        B_IEC,
        /// <summary>
        /// C.
        /// </summary>
        C,
        /// <summary>
        /// Cks.
        /// </summary>
        CKS,
        /// <summary>
        /// Custom.
        /// </summary>
        Custom,
        /// <summary>
        /// D.
        /// </summary>
        D,
        /// <summary>
        /// Dstc type c.
        /// </summary>
        DSTCTypeC,
        /// <summary>
        /// Dstc type g.
        /// </summary>
        DSTCTypeG,
        /// <summary>
        /// Dstc type w.
        /// </summary>
        DSTCTypeW,
        /// <summary>
        /// E.
        /// </summary>
        E,
        /// <summary>
        /// Ea 2.
        /// </summary>
        EA_2,
        /// <summary>
        /// Et.
        /// </summary>
        ET,
        /// <summary>
        /// J.
        /// </summary>
        J,
        /// <summary>
        /// Ja 1.
        /// </summary>
        JA_1,
        /// <summary>
        /// J astm.
        /// </summary>
        J_ASTM,
        /// <summary>
        /// J din.
        /// </summary>
        J_DIN,
        /// <summary>
        /// J din fe.
        /// </summary>
        J_DIN_Fe,
        /// <summary>
        /// J iec.
        /// </summary>
        J_IEC,
        /// <summary>
        /// K.
        /// </summary>
        K,
        /// <summary>
        /// Ka k.
        /// </summary>
        KA_K,
        /// <summary>
        /// K din.
        /// </summary>
        K_DIN,
        /// <summary>
        /// K din ni cr.
        /// </summary>
        K_DIN_NiCr,
        /// <summary>
        /// K iec.
        /// </summary>
        K_IEC,
        /// <summary>
        /// L.
        /// </summary>
        L,
        /// <summary>
        /// M.
        /// </summary>
        M,
        /// <summary>
        /// N.
        /// </summary>
        N,
        /// <summary>
        /// N2.
        /// </summary>
        N2,
        /// <summary>
        /// N3.
        /// </summary>
        N3,
        /// <summary>
        /// Nn.
        /// </summary>
        NN,
        /// <summary>
        /// N din.
        /// </summary>
        N_DIN,
        /// <summary>
        /// N iec.
        /// </summary>
        N_IEC,
        /// <summary>
        /// P.
        /// </summary>
        P,
        /// <summary>
        /// P2.
        /// </summary>
        P2,
        /// <summary>
        /// Platinum30 rhodium vs platinum6 rhodium.
        /// </summary>
        Platinum30RhodiumVsPlatinum6Rhodium,
        /// <summary>
        /// Platinum rhodium13 vs platinum.
        /// </summary>
        PlatinumRhodium13VsPlatinum,
        /// <summary>
        /// R.
        /// </summary>
        R,
        /// <summary>
        /// Ra 1.
        /// </summary>
        RA_1,
        /// <summary>
        /// Ra 2.
        /// </summary>
        RA_2,
        /// <summary>
        /// R din.
        /// </summary>
        R_DIN,
        /// <summary>
        /// R iec.
        /// </summary>
        R_IEC,
        /// <summary>
        /// S.
        /// </summary>
        S,
        /// <summary>
        /// S iec.
        /// </summary>
        S_IEC,
        /// <summary>
        /// T.
        /// </summary>
        T,
        /// <summary>
        /// Tc b.
        /// </summary>
        TC_B,
        /// <summary>
        /// Tc b2.
        /// </summary>
        TC_B2,
        /// <summary>
        /// Tc c.
        /// </summary>
        TC_C,
        /// <summary>
        /// Tc e.
        /// </summary>
        TC_E,
        /// <summary>
        /// Tc j.
        /// </summary>
        TC_J,
        /// <summary>
        /// Tc k.
        /// </summary>
        TC_K,
        /// <summary>
        /// Tc k2.
        /// </summary>
        TC_K2,
        /// <summary>
        /// Tc l.
        /// </summary>
        TC_L,
        /// <summary>
        /// Tc n.
        /// </summary>
        TC_N,
        /// <summary>
        /// Tc n2.
        /// </summary>
        TC_N2,
        /// <summary>
        /// Tc r.
        /// </summary>
        TC_R,
        /// <summary>
        /// Tc s.
        /// </summary>
        TC_S,
        /// <summary>
        /// Tc t.
        /// </summary>
        TC_T,
        /// <summary>
        /// Tc t2.
        /// </summary>
        TC_T2,
        /// <summary>
        /// Tc u.
        /// </summary>
        TC_U,
        /// <summary>
        /// T din.
        /// </summary>
        T_DIN,
        /// <summary>
        /// T iec.
        /// </summary>
        T_IEC,
        /// <summary>
        /// Tungsten3 percent26 renium vs3 percent25 rhenium.
        /// </summary>
        Tungsten3Percent26ReniumVs3Percent25Rhenium,
        /// <summary>
        /// Type b.
        /// </summary>
        TypeB,
        /// <summary>
        /// Type c.
        /// </summary>
        TypeC,
        /// <summary>
        /// Type e.
        /// </summary>
        TypeE,
        /// <summary>
        /// Type j.
        /// </summary>
        TypeJ,
        /// <summary>
        /// Type k.
        /// </summary>
        TypeK,
        /// <summary>
        /// Type l.
        /// </summary>
        TypeL,
        /// <summary>
        /// Type m.
        /// </summary>
        TypeM,
        /// <summary>
        /// Type n.
        /// </summary>
        TypeN,
        /// <summary>
        /// Type p.
        /// </summary>
        TypeP,
        /// <summary>
        /// Type r.
        /// </summary>
        TypeR,
        /// <summary>
        /// Type s.
        /// </summary>
        TypeS,
        /// <summary>
        /// Type t.
        /// </summary>
        TypeT,
        /// <summary>
        /// Type u.
        /// </summary>
        TypeU,
        /// <summary>
        /// Type xk.
        /// </summary>
        TypeXK,
        /// <summary>
        /// U.
        /// </summary>
        U,
        /// <summary>
        /// User1.
        /// </summary>
        User1,
        /// <summary>
        /// W5.
        /// </summary>
        W5,
        /// <summary>
        /// W re3.
        /// </summary>
        WRe3
    }
}
