/*
 * Holds the per-session state for one channel: its ChannelState, a byte buffer, an AutoResetEvent,
 * a command result and an opaque tag. Moving into Established through SetState starts the
 * elapsed-time count and resets the result, event and buffer. GetElapsedSeconds reports time only
 * while in that state. MarkPending and ResetSession write the state field directly, so they skip
 * that reset and only clear the buffer.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using Session;

namespace Invoicing
{
    class InvoiceSession
    {
        ChannelState currentState;
        DateTime stateStartTime;
        List<byte> buffer;
        AutoResetEvent resetEvent;
        Selvaren.Net.CommandResult result;

        internal ChannelState GetState()
        {
            return currentState;
        }

        /// <summary>
        /// Does nothing when the state is unchanged, so setting Established again does not restart
        /// the timer or drop data already in the buffer.
        /// </summary>
        internal void SetState(ChannelState newState)
        {
            if (currentState != newState)
            {
                currentState = newState;
                if (currentState == ChannelState.Established)
                {
                    ///Timeout Start
                    stateStartTime = DateTime.Now;
                    // Each Established period starts with no result, a non-signalled event and an
                    // empty buffer, so nothing from an earlier exchange carries over.
                    SetResult(Selvaren.Net.CommandResult.None);
                    GetResetEvent().Reset();
                    GetBuffer().Clear();
                }
            }
        }

        internal List<byte> GetBuffer()
        {
            return buffer;
        }

        internal void SetBuffer(List<byte> value)
        {
            buffer = value;
        }

        internal int GetElapsedSeconds()
        {
            if (currentState == ChannelState.Established)
            {
                // The cast truncates toward zero; for example, 2.9 seconds reports 2.
                return (int)DateTime.Now.Subtract(stateStartTime).TotalSeconds;
            }
            else
            {
                // Other states report 0 rather than time counted from an older start.
                return 0;
            }
        }

        internal AutoResetEvent GetResetEvent()
        {
            return resetEvent;
        }

        internal void SetResetEvent(AutoResetEvent value)
        {
            resetEvent = value;
        }
        public Selvaren.Net.CommandResult GetResult()
        {
            return result;
        }
        public void SetResult(Selvaren.Net.CommandResult value)
        {
            result = value;
        }

        object tag;
        public object GetTag()
        {
            return tag;
        }
        public void SetTag(object value)
        {
            tag = value;
        }

        internal InvoiceSession()
        {
            SetBuffer(new List<byte>());
            SetResetEvent(new AutoResetEvent(false));
            // Assigned directly rather than through SetState, so stateStartTime keeps its default
            // until Established is first entered.
            currentState = ChannelState.Transmit;
            SetResult(Selvaren.Net.CommandResult.None);
        }
        /// <summary>
        /// Bypasses SetState, so the result, reset event and start time are left as they were.
        /// </summary>
        internal void MarkPending()
        {
            currentState = ChannelState.Receive;
            GetBuffer().Clear();
        }
        internal void ResetSession()
        {
            currentState = ChannelState.Transmit;
            GetBuffer().Clear();
        }
        internal bool IsIdleOrPending()
        {
            // Established and any other state give false.
            return currentState == ChannelState.Receive || currentState == ChannelState.Transmit;
        }
    }
}
