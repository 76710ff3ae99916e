namespace Cal2.Wpf.ModuleBase
{
    /// <summary>
    /// Explicit values, so they must stay fixed wherever they are stored or compared.
    /// </summary>
    public enum CompanyName { ConST = 100, Telveria = 200,
        /// <summary>A company the callers name; the next free value in the steps of 100.</summary>
        DALREREX = 300,
        /// <summary>A company the callers name; the next free value in the steps of 100.</summary>
        Lorrara = 400,
        /// <summary>A company the callers name; the next free value in the steps of 100.</summary>
        NORTADEX = 500,
        /// <summary>A company the callers name; the next free value in the steps of 100.</summary>
        OIML = 600,
        /// <summary>A company the callers name; the next free value in the steps of 100.</summary>
        RALDAVEX = 700,
        /// <summary>A company the callers name; the next free value in the steps of 100.</summary>
        XMAS = 800,
        /// <summary>A company the pressure modules name; a value of its own (from 1000 on, in steps of 100).</summary>
        Army = 1000,
        /// <summary>A company the pressure modules name; a value of its own (from 1000 on, in steps of 100).</summary>
        BJ = 1100,
        /// <summary>A company the pressure modules name; a value of its own (from 1000 on, in steps of 100).</summary>
        BRIMEVIO = 1200,
        /// <summary>A company the pressure modules name; a value of its own (from 1000 on, in steps of 100).</summary>
        Bravavel_Enterprise = 1300,
        /// <summary>A company the pressure modules name; a value of its own (from 1000 on, in steps of 100).</summary>
        DORVEVAN = 1400,
        /// <summary>A company the pressure modules name; a value of its own (from 1000 on, in steps of 100).</summary>
        DorteniaCompany = 1500,
        /// <summary>A company the pressure modules name; a value of its own (from 1000 on, in steps of 100).</summary>
        GARRIVEL = 1600,
        /// <summary>A company the pressure modules name; a value of its own (from 1000 on, in steps of 100).</summary>
        IxraVel = 1700,
        /// <summary>A company the pressure modules name; a value of its own (from 1000 on, in steps of 100).</summary>
        LORVOZO = 1800,
        /// <summary>A company the pressure modules name; a value of its own (from 1000 on, in steps of 100).</summary>
        System_M = 1900,
        /// <summary>A company the pressure modules name; a value of its own (from 1000 on, in steps of 100).</summary>
        tortafen = 2000,
        /// <summary>A company the pressure modules name; a value of its own (from 1000 on, in steps of 100).</summary>
        中文 = 2100,
        /// <summary>A company the domain model names (TemperatureTestData); a value of its own (from 1000 on, in steps of 100).</summary>
        AG = 2200,
        /// <summary>A company the domain model names (LabDeviceClassification); a value of its own (from 1000 on, in steps of 100).</summary>
        Fluke = 2300,
        /// <summary>A company the data access names; a value of its own (from 1000 on, in steps of 100).</summary>
        IC = 2400,
        /// <summary>A company the data access names; a value of its own (from 1000 on, in steps of 100).</summary>
        Company100 = 2500,
        /// <summary>A company the data access names; a value of its own (from 1000 on, in steps of 100).</summary>
        GALDERO = 2600,
        /// <summary>A company the data access names; a value of its own (from 1000 on, in steps of 100).</summary>
        BRIBETOR = 2700,
        /// <summary>A company the data access names; a value of its own (from 1000 on, in steps of 100).</summary>
        CalP = 2800,
        /// <summary>A company the temperature and thermohygrometer modules name; the next value in the steps of 100.</summary>
        Brarovel = 2900,
        /// <summary>A company the temperature and thermohygrometer modules name; the next value in the steps of 100.</summary>
        lorbenix = 3000,
        /// <summary>A company the temperature modules name; the next value in the steps of 100.</summary>
        GARVANOR = 3100,
        /// <summary>A company the temperature modules name; the next value in the steps of 100.</summary>
        Tellelin = 3200,
        /// <summary>A company the UUT import of the user plug-in (113) names; the next value in the steps of 100.</summary>
        BriraTix = 3300,
        /// <summary>A company the calibrator scan names (811 asset prefix); the next value in the steps of 100.</summary>
        TelveRiaorronoOEM = 3400,
        /// <summary>A company the data programs name (the audit button); the next value in the steps of 100.</summary>
        EVNONEX = 3500,
        /// <summary>A company the batch audit names (the approval button); the next value in the steps of 100.</summary>
        DRARONO = 3600,
        /// <summary>A company the API service (090) names; the next value in the steps of 100.</summary>
        DORNENIX = 3700,
        /// <summary>A company the base data dialogs name (the service conditions of the UUT queue and station selection); the next value in the steps of 100.</summary>
        ServiceSpecific = 3800,
        /// <summary>A company the laboratory dialog names (seals by business type); the next value in the steps of 100.</summary>
        PelleVoMeasure = 3900,
        /// <summary>A company the UUT profiles module (183) names (ISO 17025 profiles in the calibration item section); the next value in the steps of 100.</summary>
        ADT = 4000,
        /// <summary>A company the UUT profiles module (183) names (template settings hide some components); the next value in the steps of 100.</summary>
        Company123 = 4100,
        /// <summary>A company the certificates-to-upload list names (its business type column); the next value in the steps of 100.</summary>
        AlbeRa = 4200,
        /// <summary>A company the test-program base (198) names; the next value in the steps of 100.</summary>
        Mivanix = 4300,
        /// <summary>A company the test-program base (198) names; the next value in the steps of 100.</summary>
        CON = 4400,
        /// <summary>A company the test-program base (198) names; the next value in the steps of 100.</summary>
        mimenex = 4500,
        /// <summary>A company the test-program base (198) names; the next value in the steps of 100.</summary>
        信久 = 4600,
        /// <summary>A company the test-program base (198) names; the next value in the steps of 100.</summary>
        Default = 4700,
        /// <summary>A company the UUT module (130) names; the next value in the steps of 100.</summary>
        Eldelix = 4800,
        /// <summary>A company the UUT module (130) names; the next value in the steps of 100.</summary>
        BEIJING = 4900,
        /// <summary>A company the UUT module (130) names; the next value in the steps of 100.</summary>
        calleno = 5000,
        /// <summary>A company the UUT module (130) names; the next value in the steps of 100.</summary>
        TelteNor = 5100,
        /// <summary>A company the UUT module (130) names; the next value in the steps of 100.</summary>
        Elite = 5200,
        /// <summary>A company the UUT module (130) names; the next value in the steps of 100.</summary>
        Cal = 5300,
        /// <summary>A company the UUT module (130) names; the next value in the steps of 100.</summary>
        Solvalin = 5400,
        /// <summary>A company the UUT module (130) names; the next value in the steps of 100.</summary>
        synonix = 5500,
        /// <summary>A company the UUT module (130) names; the next value in the steps of 100.</summary>
        Cyrivik = 5600,
        /// <summary>A company the UUT module (130) names; the next value in the steps of 100.</summary>
        GALBERA = 5700,
        /// <summary>A company the UUT module (130) names; the next value in the steps of 100.</summary>
        DALVEVIK = 5800,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        ZALVOVEX = 5900,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        Selbera = 6000,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        welrinor = 6100,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        Calibration_International = 6200,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        ValdeLio = 6300,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        OriginCompany = 6400,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        OEM = 6500,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        DORVILIN = 6600,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        APPLIED = 6700,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        上川8000 = 6800,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        velviza = 6900,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        Zenlebex = 7000,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        Vellelia = 7100,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        TELVITEC = 7200,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        TALTERIO = 7300,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        PRIVARA = 7400,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        NIM_CHINA = 7500,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        Meltezo = 7600,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        LorleMex = 7700,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        LANDADOR = 7800,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        DravoTro = 7900,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        Drareria = 8000,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        DalsaRixUSA = 8100,
        /// <summary>A company the calibrator task import (280) names; the next value in the steps of 100.</summary>
        ALNETRA = 8200,
        /// <summary>A company the APC2 adapter (112, P21) names for its own output range of transducer tasks; the next value in the steps of 100.</summary>
        TorverioAPC = 8300,
        /// <summary>A company the data center (020) names (preview, print, export and backup of records); the next value in the steps of 100.</summary>
        Routine = 8400,
        /// <summary>A company the data center (020) names (preview, print and export in the audit list); the next value in the steps of 100.</summary>
        galrobex = 8500,
        /// <summary>A company the data center (020) names (the calibrator scan names the 811/810); the next value in the steps of 100.</summary>
        ZENROLOR = 8600,
        /// <summary>A company the pressure test-program base (198) names (its build takes no tapping defaults from the business configuration); the next value in the steps of 100.</summary>
        CALTorroLin = 8700,
        /// <summary>A company the calibrator module's APC task import (280) names; the next value in the steps of 100.</summary>
        AMS = 8800,
        /// <summary>A company the system policy screen (169) names; the next value in the steps of 100.</summary>
        巽航 = 8900,
        /// <summary>A company the calibration settings (169) name; the next value in the steps of 100.</summary>
        Pelnorel = 9000,
        /// <summary>A company the serial number wizard (169) names; the next value in the steps of 100.</summary>
        ACalFrame = 9100,
        /// <summary>A company the test center (148) names (it alone sees the UUT configuration column); the next value in the steps of 100.</summary>
        HY = 9200,
        /// <summary>A company the P15 task import (233) names (its pressure sensors' output range); the next value in the steps of 100.</summary>
        CCC = 9300,
        /// <summary>A company the PGC2 adapter (136) names (its pressure accuracy as full span); the next value in the steps of 100.</summary>
        BRIVOLOR = 9400,
        /// <summary>No company: what the API service (090) reads when its CompanyName setting is missing or unknown
        /// (0, the value <c>Enum.TryParse</c> leaves when the name is unknown).</summary>
        UnDefined = 0,
    }
}
