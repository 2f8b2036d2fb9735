/*
 * Carries an integer error code and optional text. The single-argument constructor leaves
 * errorText null.
 */
namespace SolvaVo.Networking
{
    public class ErrorEngineMessage : EngineMessage
    {
        public int errorCode;
        public string errorText;

        [System.Obsolete("Use ErrorEngineMessage(int) instead")]
        public ErrorEngineMessage(int errorCode, string errorText)
        {
            this.errorCode = errorCode;
            this.errorText = errorText;
        }

        /// <summary>
        /// errorText stays null here. The matchmaker actions still concatenate it into their logs,
        /// where a null string prints as empty.
        /// </summary>
        public ErrorEngineMessage(int errorCode)
        {
            this.errorCode = errorCode;
        }
    }
}
