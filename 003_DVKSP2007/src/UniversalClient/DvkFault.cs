namespace DVK.SP2007.UniversalClient
{
    /// <summary>
    /// Class for keeping SOAP Fault information.
    /// </summary>
    public class DvkFault
    {
        /// <summary>
        /// Default value if any value is missing.
        /// </summary>
        public const string MissingValue = "missing";

        #region Properties

        /// <summary>
        /// <faultcode> Fault code.
        /// <p>faultcode elements are intended for use by software to provide an algorithmic
        /// mechanism for identifying the fault. </p>
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// <faultactor>Fault actor.
        /// <p>This element provides information about who caused the fault to happen
        /// within the message path. </p>
        /// </summary>
        public string Actor { get; set; }

        /// <summary>
        /// <faultstring>Fault description.
        /// <p>The faultstring element is intended to provide a human readable
        /// explanation of the fault.</p>
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// &lt;detail> 
        ///    &lt;Diag>  Fault description in Estonian if available.
        /// <p>The detail element is intended for carrying application specific error information
        /// related to the Body element. It MUST be present if the contents of the Body element 
        /// could not be successfully processed. </p>
        /// </summary>
        public string Description { get; set; }
        #endregion

        /// <summary>
        /// Any null or empty part is replaced with "missing", so the properties are never null
        /// after construction.
        /// </summary>
        public DvkFault(string code, string actor,
                        string message, string description)
        {
            Code = string.IsNullOrEmpty(code) ? MissingValue : code;
            Actor = string.IsNullOrEmpty(actor) ? MissingValue : actor;
            Message = string.IsNullOrEmpty(message) ? MissingValue : message;
            Description = string.IsNullOrEmpty(description) ? MissingValue : description;
        }

        public override string ToString()
        {
            return "Fault info: \n" +
                   "Code: " + Code + "\n" +
                   "Actor: " + Actor + "\n" +
                   "Message: " + Message + "\n" +
                   "Description: " + Description;
        }
    }
}
