using System;

namespace Cal2.DomainModel.Multimeter
{
    /// <summary>
    /// A multimeter model that the program can talk to: the assembly-qualified name of the class
    /// that drives it (read with Type.GetType).
    /// </summary>
    [Serializable]
    public class CommunicableModelInfo
    {
        public string CommunicationLibrary { get; set; }
    }
}
