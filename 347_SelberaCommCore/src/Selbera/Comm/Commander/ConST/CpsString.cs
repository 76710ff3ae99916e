/*
 * Command names for ConST frames, kept as compile-time constants so every frame builder uses the
 * same spelling. Being const, their values are copied into calling assemblies when those are
 * compiled, so changing one takes effect in a caller only after that caller is rebuilt.
 */
namespace Selbera.Comm.Commander.ConST
{
    /// <summary>
    /// Names of the ConST commands, as they go into the command field of a ConST frame.
    /// </summary>
    public static class CpsString
    {
        public const string CPADDM1 = "CPADDM1";
        public const string CPADDM2 = "CPADDM2";
        public const string CPDECM1 = "CPDECM1";
        public const string CPDECM2 = "CPDECM2";
        public const string CPINIT = "CPINIT";
        public const string CPSTEP = "CPSTEP";
        public const string CSTDY = "CSTDY";
        public const string CSV = "CSV";
        public const string HARTSW = "HARTSW";
        public const string MCONE = "MCONE";
        public const string MPV = "MPV";
        public const string MSWI = "MSWI";
        public const string MVAL = "MVAL";
        public const string O24V = "O24V";
        public const string OCODE = "OCODE";
        public const string OCONT = "OCONT";
        public const string OLOCK = "OLOCK";
        public const string ORAN = "ORAN";
        public const string OTYPE = "OTYPE";
        public const string OUNIT = "OUNIT";
        public const string OVER = "OVER";
        public const string OZERO = "OZERO";
        public const string RSWI = "RSWI";
    }
}
