/*
 * Event data that carries one ExecutionResult, fixed at construction and exposed read-only through
 * Properties.
 */
using System;
using System.Runtime.CompilerServices;

namespace ResultEvents
{
    internal class ResultEventArgs : EventArgs
    {
        // Fields
        private ExecutionResult result;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResultEventArgs(ExecutionResult result)
        {
            this.result = result;
        }

        /// <summary>
        /// Despite its name, this returns the single result given to the constructor.
        /// </summary>
        public ExecutionResult Properties
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.result;
            }
        }
    }
}
