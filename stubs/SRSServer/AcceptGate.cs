// Part of the SRS Server stand-in. Mono's net.tcp listener compares each connection it takes from its
// queue with the socket of every channel it has accepted; when one of those channels closes at that
// moment, its disposed socket throws and the new connection is lost, its caller waiting for good.
// This binding element sits on the transport and keeps accepting and closing channels apart.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;

namespace SRSServer
{
    public class AcceptGateBindingElement : BindingElement
    {
        public override BindingElement Clone()
        {
            return new AcceptGateBindingElement();
        }

        public override T GetProperty<T>(BindingContext context)
        {
            return context.GetInnerProperty<T>();
        }

        public override bool CanBuildChannelListener<TChannel>(BindingContext context)
        {
            return context.CanBuildInnerChannelListener<TChannel>();
        }

        public override IChannelListener<TChannel> BuildChannelListener<TChannel>(BindingContext context)
        {
            return new AcceptGateListener<TChannel>(context.BuildInnerChannelListener<TChannel>(), context.Binding);
        }
    }

    internal class AcceptGateListener<TChannel> : ChannelListenerBase<TChannel> where TChannel : class, IChannel
    {
        /// <summary>
        /// How long one accept waits for a connection (a close waits for it to end, and Mono's listener can
        /// miss the wake-up of a connection queued just as it starts to wait), and the longest wait at the gate.
        /// </summary>
        private static readonly TimeSpan AcceptTimeout = TimeSpan.FromSeconds(1), GateTimeout = TimeSpan.FromSeconds(10);

        [ThreadStatic]
        private static bool onAcceptThread;

        private readonly IChannelListener<TChannel> inner;
        private readonly Func<TimeSpan, TChannel> accept;
        private readonly object gate = new object();
        private readonly HashSet<object> closing = new HashSet<object>();
        private bool accepting;

        public AcceptGateListener(IChannelListener<TChannel> inner, IDefaultCommunicationTimeouts timeouts) : base(timeouts)
        {
            this.inner = inner;
            accept = OnAcceptChannel;
        }

        public override Uri Uri
        {
            get { return inner.Uri; }
        }

        public override T GetProperty<T>()
        {
            return inner.GetProperty<T>() ?? base.GetProperty<T>();
        }

        protected override TChannel OnAcceptChannel(TimeSpan timeout)
        {
            lock (gate)
            {
                WaitWhile(() => closing.Count > 0);
                closing.Clear();
                accepting = true;
            }
            onAcceptThread = true;
            try
            {
                TChannel channel = inner.AcceptChannel(timeout < AcceptTimeout ? timeout : AcceptTimeout);
                if (channel != null)
                {
                    channel.Closing += ChannelClosing;
                    channel.Closed += ChannelClosed;
                }
                return channel;
            }
            finally
            {
                onAcceptThread = false;
                lock (gate)
                {
                    accepting = false;
                    Monitor.PulseAll(gate);
                }
            }
        }

        /// <summary>A channel starts to close only while no accept runs; Mono's own closes within an accept pass.</summary>
        private void ChannelClosing(object sender, EventArgs e)
        {
            if (onAcceptThread) return;
            lock (gate)
            {
                WaitWhile(() => accepting);
                closing.Add(sender);
            }
        }

        private void ChannelClosed(object sender, EventArgs e)
        {
            lock (gate)
            {
                if (closing.Remove(sender)) Monitor.PulseAll(gate);
            }
        }

        /// <summary>Waits at the gate (held) while busy, for GateTimeout at most, so that a close that fails half-way holds nothing up.</summary>
        private void WaitWhile(Func<bool> busy)
        {
            DateTime end = DateTime.UtcNow + GateTimeout;
            while (busy())
            {
                TimeSpan left = end - DateTime.UtcNow;
                if (left <= TimeSpan.Zero || !Monitor.Wait(gate, left)) return;
            }
        }

        protected override IAsyncResult OnBeginAcceptChannel(TimeSpan timeout, AsyncCallback callback, object state)
        {
            return accept.BeginInvoke(timeout, callback, state);
        }

        protected override TChannel OnEndAcceptChannel(IAsyncResult result)
        {
            return accept.EndInvoke(result);
        }

        protected override bool OnWaitForChannel(TimeSpan timeout)
        {
            return inner.WaitForChannel(timeout);
        }

        protected override IAsyncResult OnBeginWaitForChannel(TimeSpan timeout, AsyncCallback callback, object state)
        {
            return inner.BeginWaitForChannel(timeout, callback, state);
        }

        protected override bool OnEndWaitForChannel(IAsyncResult result)
        {
            return inner.EndWaitForChannel(result);
        }

        protected override void OnOpen(TimeSpan timeout)
        {
            inner.Open(timeout);
        }

        protected override IAsyncResult OnBeginOpen(TimeSpan timeout, AsyncCallback callback, object state)
        {
            return inner.BeginOpen(timeout, callback, state);
        }

        protected override void OnEndOpen(IAsyncResult result)
        {
            inner.EndOpen(result);
        }

        protected override void OnClose(TimeSpan timeout)
        {
            inner.Close(timeout);
        }

        protected override IAsyncResult OnBeginClose(TimeSpan timeout, AsyncCallback callback, object state)
        {
            return inner.BeginClose(timeout, callback, state);
        }

        protected override void OnEndClose(IAsyncResult result)
        {
            inner.EndClose(result);
        }

        protected override void OnAbort()
        {
            inner.Abort();
        }
    }
}
