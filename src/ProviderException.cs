/*
 * An exception that writes its message, and any inner exception, to a shared log4net logger at
 * error level as soon as it is constructed.
 */
using System;
using log4net;
using System.Diagnostics;

namespace CALVARA.Provider
{
    [Serializable()]
    [DebuggerNonUserCode()]
    public class ProviderException : Exception
    {
        protected static readonly ILog log = LogManager.GetLogger(typeof(ProviderException));

        /// <summary>
        /// Direct calls fail to compile, but the parameterless constructor still exists; it logs
        /// nothing.
        /// </summary>
        [Obsolete("This constructor need for generic usages, use constructor with parameters instead.", true)]
        public ProviderException() {/*do not delete!*/ }

        public ProviderException(String message) :
            base(message)
        {
            log.Error(message);
        }
        public ProviderException(String message, Exception ex) :
            base(message, ex)
        {
            log.Error(message, ex);
        }
    }
}
