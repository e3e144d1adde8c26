/*
 * Event arguments that report download progress as two read-only counts, the bytes received so far
 * and the total, both set once in the constructor.
 */
using System;

namespace ComBusinessLayer.WebApiBusiness
{
    public class StatusUpdateEventArgs : EventArgs
    {
        private readonly int bytesGot;
        private readonly int bytesTotal;

        public StatusUpdateEventArgs(int got, int total)
        {
            bytesGot = got;
            bytesTotal = total;
        }

        public int BytesGot { get { return bytesGot; } }

        public int BytesTotal { get { return bytesTotal; } }
    }
}
