/*
 * Double-buffered hand-off between a producer thread and the operation's job thread. The producer
 * fills a buffer and passes it to LockNextBuffer, which queues a change message and blocks until
 * DoWork has switched to that buffer, then returns the other buffer for refilling. DoWork takes
 * messages from the queue, processes each buffer record by record and clears it. UnlockLastBuffer,
 * or a cancel, queues the final message that ends the loop; when DoWork ends, its state becomes
 * Completed or Failed and waitForServerEvent is set so the producer can proceed.
 */
using System;
using System.Threading;
using System.Collections.Generic;

namespace Devart.Shell.Utils
{
    public abstract class BufferAsyncOperation<TElement>: AsyncOperation
    {
        /// <summary>
        /// Set by the job thread whenever it has picked up a buffer or finished; the producer
        /// resets it before sending a change message, so its second wait blocks until the swap is
        /// done.
        /// </summary>
        private ManualResetEvent waitForServerEvent = new ManualResetEvent(false);        
        /// <summary>
        /// Set by SendMessage to wake GetMessage when the queue receives a message.
        /// </summary>
        private ManualResetEvent waitForMessageEvent = new ManualResetEvent(false);
        private const int changeBufferMessage = 1024;
        private const int lastBufferMessage = 1025;
        
        private IList<TElement> buffer1;
        private IList<TElement> buffer2;
        /// <summary>
        /// The buffer DoWork is processing; null until the first message arrives.
        /// </summary>
        private IList<TElement> currentBuffer;
        private Queue<int> messages = new Queue<int>();
        private BufferAsyncOperationState state;

        /// <summary>
        /// CreateBuffer is virtual and is called here, so an override runs before a derived
        /// constructor's body.
        /// </summary>
        public BufferAsyncOperation()
            : base(null)
        {
            buffer1 = CreateBuffer();
            buffer2 = CreateBuffer();
        }

        protected BufferAsyncOperationState State 
        { 
            get {return state;} 
        }

        /// <summary>
        /// DoWork switches to the last filled buffer for this message, processes it and then leaves
        /// its loop; this call does not wait for that.
        /// </summary>
        public void UnlockLastBuffer()
        {
            SendMessage(lastBufferMessage);
        }

        protected override void DoCancel()
        {
            base.DoCancel();
            // Wakes a DoWork blocked in GetMessage so it sees the cancel request and stops.
            UnlockLastBuffer();
        }

        public IList<TElement> LockNextBuffer(IList<TElement> prevBuffer)
        {
            // Checks in order: cancel or failure, a finished operation, the first call (null gives
            // buffer1 without waiting), the buffer DoWork is still processing, and an empty
            // buffer.
            if (CancelRequested || state == BufferAsyncOperationState.Failed)
                throw new OperationCanceledException();
            else if (state == BufferAsyncOperationState.Completed)
                throw new InvalidOperationException("Operation finished - recreation\\reinitialization is required");
            else if (prevBuffer == null) 
                return buffer1;    
            else if (prevBuffer == currentBuffer)
                throw new ArgumentException("prevBuffer");
            else if (prevBuffer.Count == 0)
            {
                throw new InvalidOperationException("do not pass empty buffers");
            }
            // Usually already set by DoWork; before DoWork starts, this blocks until DoWork
            // signals that it is running.
            waitForServerEvent.WaitOne();
            if (CancelRequested || state == BufferAsyncOperationState.Failed)
                throw new OperationCanceledException();
            // Reset before sending, so the next wait blocks until DoWork has taken this message,
            // which happens only after it finished the previous buffer.
            waitForServerEvent.Reset();
            SendMessage(changeBufferMessage);
            waitForServerEvent.WaitOne();
            if (CancelRequested || state == BufferAsyncOperationState.Failed)
                throw new OperationCanceledException();
            // Example: once DoWork has switched to buffer1, buffer2 is returned, and the reverse.
            return GetOtherBuffer(currentBuffer);
        }

        private IList<TElement> GetOtherBuffer(IList<TElement> currentBuffer)
        {
            // null or buffer2 maps to buffer1; buffer1 maps to buffer2.
            return ((currentBuffer == null) || (!object.ReferenceEquals(currentBuffer, buffer1))) ? buffer1 : buffer2;
        }
     
        protected virtual IList<TElement> CreateBuffer()
        {            
            return new List<TElement>();
        }
        
        /// <summary>
        /// Закидываем пустую запись, чтобы проехать по полям и засетить правильные метаданные 
        /// в бизнес-объекты поведения (например имя файла в записи, которая подается в packets поведени DataReader)
        /// Здесь же создаем свои кастомные инстансы, Database в нашей реализации (которые потребуется закрыть после окончания
        /// операции реализовать OnFinish
        /// </summary>
        protected virtual void StartedAsync()
        { 
        }

        protected virtual void OnFinish()
        {
        }

        /// <summary>
        /// Sealed; subclasses hook in through StartedAsync, ProcessBuffer, ProcessRecord and
        /// OnFinish, all of which run on the job thread.
        /// </summary>
        protected sealed override void DoWork()
        {
            int message = 0;
            state = BufferAsyncOperationState.Running;
            // Releases a producer that called LockNextBuffer before DoWork began.
            waitForServerEvent.Set();            
            Exception caughtException = null;
            try
            {
                try
                {
                    StartedAsync();
                    while (message != lastBufferMessage)
                    {
                        try
                        {
                            message = GetMessage();
                            // Both a change message and the last message switch to the other
                            // buffer and process it; only the loop condition tells them apart.
                            currentBuffer = GetOtherBuffer(currentBuffer);
                            waitForServerEvent.Set();
                            if (CancelRequested)
                                break;
                            // A false result skips the records, but the buffer is still cleared
                            // below.
                            if (ProcessBuffer(currentBuffer))
                                foreach (TElement record in currentBuffer)
                                {
                                    ProcessRecord(record);
                                    if (CancelRequested)
                                        break;
                                }
                        }
                        finally
                        {
                            // On cancel the buffer keeps its contents.
                            if (!CancelRequested)
                                currentBuffer.Clear();
                        }
                        if (CancelRequested)
                            break;
                    }
                }
                catch (Exception e)
                {
                    caughtException = e;
                    // Rethrown so the base class failure handling still runs; the variable only
                    // selects the final state.
                    throw;
                }
            }
            finally
            {
                if (caughtException != null)
                    state = BufferAsyncOperationState.Failed;
                else
                    state = BufferAsyncOperationState.Completed;
                // Releases a producer waiting in LockNextBuffer, which then throws
                // OperationCanceledException on failure or cancel.
                waitForServerEvent.Set();
                OnFinish();
            }
        }

        protected virtual bool ProcessBuffer(IList<TElement> buffer)
        {
            return true;
        }

        protected virtual void ProcessRecord(TElement record)
        {
        }

        private void SendMessage(int message)
        {
            // The queue is accessed by both threads under a lock on it.
            lock (messages)
                messages.Enqueue(message);
            waitForMessageEvent.Set();
        }

        private int GetMessage()
        {
            // The reset comes before the count check, so a message enqueued afterwards sets the
            // event again and the wait cannot miss it, while a message already queued skips the
            // wait.
            waitForMessageEvent.Reset();
            int count;
            lock (messages)
                count = messages.Count;
            if (count < 1)
                waitForMessageEvent.WaitOne();
            lock (messages)
                return messages.Dequeue();        
        }
    }
}
