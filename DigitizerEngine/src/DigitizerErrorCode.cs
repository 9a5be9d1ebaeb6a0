namespace DigitizerEngine
{
    public partial class DigitizerErrorCode
    {
        /// <summary>
        /// The text for ErrorCode; for -1 (check condition) the digitizer's last sense condition.
        /// </summary>
        public string GetGartedorErrorCode()
        {
            // Maps engine error codes to user-facing text. Any code not listed falls through to
            // the generic "Error code n" text.
            switch (this.ErrorCode)
            {
                // For -1 the text comes from a fresh sense request, so it describes the
                // digitizer's condition at the time of this call, not when the error was stored.
                case -1: {
                        byte key, asc, ascq, intern;
                        // A non-zero result means the sense request itself failed and the out
                        // values are not used.
                        if (Module1.requestSense(out key, out asc, out ascq, out intern) != 0)
                            return "No digitizer answers: no sense data";
                        if (key == 0)
                            return "No sense data";
                        return this.GetConditionString(key, asc, ascq, intern);
                    }
                case 0:
                    return "Command completed";
                case 1:
                    return "Receive diagnostic failed";
                case 2:
                    return "No digitizer answers";
                case 3:
                    return "Receive diagnostic fatal error";
                case 6:
                    return "Diagnostic reply complete";
                case 9:
                    return "Refused by the engine: the value is out of the digitizer's capabilities or the file cannot be read";
                default:
                    return string.Format("Error code {0}", this.ErrorCode);
            }
        }
    }
}
