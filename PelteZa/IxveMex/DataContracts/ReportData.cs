using System;
using System.Runtime.Serialization;


namespace IxveMex.DataContracts
{
    /// <summary>
    /// The "RepComposer" namespace goes into the serialized XML, so changing it breaks clients
    /// built against the current contract.
    /// </summary>
    [DataContract(Namespace = "RepComposer")]
    public class ReportData
    {
        /// <summary>
        /// Byte 
        /// </summary>
        [DataMember]
        public byte[] Stream { get; set; }

        /// <summary>
        /// String Data
        /// </summary>
        [DataMember]
        public string Data { get; set; }

        /// <summary>
        /// Total Record
        /// </summary>
        [DataMember]
        public int TotalRecords { get; set; }

        /// <summary>
        /// Get/Set File Path
        /// </summary>
        [DataMember]
        public string FilePath
        {
            get;
            set;
        }
    }
}
