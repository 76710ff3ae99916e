namespace Selbera.ACal.Dto.Data
{
    /// <summary>
    /// 温度传感器分度
    /// </summary>
    public enum TemperatureSensorGraduation
    {
        #region B型热电偶
        /// <summary>
        /// S-B型热电偶
        /// </summary>
        S = 20000001,
        /// <summary>
        /// R-B型热电偶
        /// </summary>
        R = 20000002,
        /// <summary>
        /// B-B型热电偶
        /// </summary>
        B = 20000003,
        #endregion
        #region K型热电偶
        /// <summary>
        /// K-K型热电偶
        /// </summary>
        K = 20010001,
        /// <summary>
        /// N-K型热电偶
        /// </summary>
        N = 20010002,
        /// <summary>
        /// E-K型热电偶
        /// </summary>
        E = 20010003,
        #endregion
        #region E型热电偶
        /// <summary>
        /// J-E型热电偶
        /// </summary>
        J = 20010004,
        /// <summary>
        /// T-E型热电偶
        /// </summary>
        T = 20010005,
        #endregion
        #region W型热电偶
        /// <summary>
        /// A-W型热电偶
        /// </summary>
        A = 20011001,
        /// <summary>
        /// C-W型热电偶
        /// </summary>
        C = 20011002,
        /// <summary>
        /// D-W型热电偶
        /// </summary>
        D = 20011003,
        /// <summary>
        /// G-W型热电偶
        /// </summary>
        G = 20011004,
        #endregion
        #region 其他型热电偶
        /// <summary>
        /// L-其他型热电偶
        /// </summary>
        L = 20011005,
        /// <summary>
        /// LR-其他型热电偶
        /// </summary>
        LR = 20011006,
        /// <summary>
        /// U-其他型热电偶
        /// </summary>
        U = 20011007,
        #endregion
        #region PT100
        /// <summary>
        /// PT100(385)热电阻
        /// </summary>
        PT100_385 = 20020000,
        /// <summary>
        /// PT100(390)热电阻
        /// </summary>
        PT100_390 = 20020010,
        /// <summary>
        /// PT100(3910)热电阻
        /// </summary>
        PT100_3910 = 20020020,
        /// <summary>
        /// PT100(3911)热电阻
        /// </summary>
        PT100_3911 = 20020025,
        /// <summary>
        /// PT100(3916)热电阻
        /// </summary>
        PT100_3916 = 20020030,
        /// <summary>
        /// PT100(3926)热电阻
        /// </summary>
        PT100_3926 = 20020040,
        #endregion
        #region PT
        /// <summary>
        /// Pt10热电阻
        /// </summary>
        PT10 = 20021010,
        /// <summary>
        /// Pt25热电阻
        /// </summary>
        PT25 = 20021015,
        /// <summary>
        /// Pt50热电阻
        /// </summary>
        PT50 = 20021020,
        /// <summary>
        /// Pt200热电阻
        /// </summary>
        PT200 = 20021030,
        /// <summary>
        /// Pt300热电阻
        /// </summary>
        PT300 = 20021040,
        /// <summary>
        /// Pt400热电阻
        /// </summary>
        PT400 = 20021050,
        /// <summary>
        /// Pt500热电阻
        /// </summary>
        PT500 = 20021060,
        /// <summary>
        /// Pt1000热电阻
        /// </summary>
        PT1000 = 20021070,
        /// <summary>
        /// Pt2000热电阻
        /// </summary>
        PT2000 = 20021080,
        #endregion

        #region CU
        /// <summary>
        /// Cu50(G50)热电阻
        /// </summary>
        CU50_426 = 20022000,
        /// <summary>
        /// Cu50热电阻
        /// </summary>
        CU50 = 20022010,
        /// <summary>
        /// Cu100热电阻
        /// </summary>
        CU100 = 20022020,
        /// <summary>
        /// Cu10热电阻
        /// </summary>
        CU10 = 20022030,
        #endregion
        #region NI
        /// <summary>
        /// Ni90(G0)热电阻
        /// </summary>
        NI90 = 20023000,
        /// <summary>
        /// Ni100(G617)热电阻
        /// </summary>
        NI100_617 = 20023010,
        /// <summary>
        /// Ni100(G618)热电阻
        /// </summary>
        NI100_618 = 20023020,
        /// <summary>
        /// Ni120(G672)热电阻
        /// </summary>
        NI120_672 = 20023030,
        /// <summary>
        /// Ni1000热电阻
        /// </summary>
        NI1000 = 20023040,
        #endregion
        /// <summary>
        /// 用户自定义 热电阻
        /// </summary>
        CVD = 20029999
    }
}
