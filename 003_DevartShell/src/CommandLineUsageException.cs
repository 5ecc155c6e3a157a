/*
 * Exception type for command-line usage errors; its private serialization constructor lets the
 * [Serializable] type be restored from SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

namespace Devart.Shell {
    [Serializable]
    public class CommandLineUsageException: Exception {
        public CommandLineUsageException() {
        }

        public CommandLineUsageException(string message) : base(message) {
        }

        public CommandLineUsageException(string message, Exception innerException) : base(message, innerException) {
        }

        private CommandLineUsageException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }
}
