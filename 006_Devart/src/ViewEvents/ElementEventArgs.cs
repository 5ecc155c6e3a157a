/*
 * Passes one element handle, set at construction and not checked for null, to event handlers;
 * Properties returns that same handle.
 */
using System;

using rBV3bm6WLkENsFRPpcs;

namespace ViewEvents
{
    internal class ElementEventArgs : EventArgs
    {
        private rBV3bm6WLkENsFRPpcs.ElementHandle element;

        public ElementEventArgs(rBV3bm6WLkENsFRPpcs.ElementHandle e)
        {
            element = e;
        }

        public rBV3bm6WLkENsFRPpcs.ElementHandle Properties
        {
            get { return element; }
        }
    }
}
