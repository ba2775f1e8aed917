namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// The last error of a material databank operation: a number (0 for none) and its message.
    /// </summary>
    public class MaterialDataError
    {
        /// <summary>
        /// Gets the number of the last error; 0 when there was none.
        /// </summary>
        public int Number { get; private set; }

        /// <summary>
        /// Gets the message of the last error; empty when there was none.
        /// </summary>
        public string Message { get; private set; } = string.Empty;

        /// <summary>
        /// Records an error.
        /// </summary>
        /// <param name="nNumber">The error number, not 0.</param>
        /// <param name="strMessage">The message.</param>
        public void SetError(int nNumber, string strMessage)
        {
            Number = nNumber;
            Message = strMessage;
        }

        /// <summary>
        /// Forgets the last error before a new operation.
        /// </summary>
        public void Clean()
        {
            Number = 0;
            Message = string.Empty;
        }
    }
}
