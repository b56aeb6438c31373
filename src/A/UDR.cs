/*
 * Manages one DIR socket for a connection. PJ builds it from a Uri obtained through Connection.VJ,
 * attaches four handlers and starts it, and the handlers pass decoded messages, closes and errors
 * to Connection. Each handler drops events whose sender is not the current socket. The state in YG
 * decides whether a close or error is reported or handled quietly.
 */
using System;

namespace A
{
    public sealed class UDR : GDR
    {
        private DIR webSocket;

        public UDR(UMR manager) : base("webSockets", manager) { }
        public override bool EJ
        {
            get
            {
                return true;
            }
        }
        public override MMR TJ
        {
            get
            {
                return MMR.I;
            }
        }
        public override void PJ()
        {
            // Only one socket is kept, so a second call logs and returns without touching the
            // existing one.
            if (this.webSocket != null)
            {
                DR.AA.OR("WebSocketTransport", "Start - WebSocket already created!");
                return;
            }
            // Any state other than NR is reset to Z, so kind is 5 only when YG was NR and 1 in
            // every other case.
            if (YG != EMR.NR)
            {
                YG = EMR.Z;
            }
            int kind;
            if (YG == EMR.NR)
            {
                kind = 5;
            }
            else
            {
                kind = 1;
            }
            QMR requestKind = (QMR)kind;
            Uri uri = Connection.VJ(requestKind, this);
            this.webSocket = new DIR(uri);
            this.webSocket.I += new DJA(this.OnOpen);
            this.webSocket.Z += new IJA(this.OnMessage);
            this.webSocket.RR += new EJA(this.OnClosed);
            this.webSocket.VR += new PJA(this.OnError);
            // The handlers are attached and the request is passed to WJ before TR, so no event
            // raised once the socket starts is missed.
            Connection.WJ(this.webSocket.InternalRequest, requestKind);
            this.webSocket.TR();
        }
        protected override void ZJ(string packet)
        {
            if (this.webSocket != null && this.webSocket.IR)
            {
                this.webSocket.PR(packet);
            }
        }
        public override void BJ()
        {
            if (this.webSocket != null)
            {
                // Handlers are cleared before BR, so closing the socket here does not reach
                // OnClosed or report anything to Connection.
                this.webSocket.I = null;
                this.webSocket.Z = null;
                this.webSocket.RR = null;
                this.webSocket.VR = null;
                this.webSocket.BR();
                this.webSocket = null;
            }
        }
        protected override void YJ()
        {
        }
        protected override void XJ()
        {
            // The socket is closed and dropped only when IR holds; otherwise the reference stays.
            if (this.webSocket != null && this.webSocket.IR)
            {
                this.webSocket.BR();
                this.webSocket = null;
            }
        }
        private void OnOpen(DIR socket)
        {
            if (socket != this.webSocket)
            {
                return;
            }
            DR.AA.JR("WebSocketTransport", "WSocket_OnOpen");
            this.QV();
        }
        private void OnMessage(DIR socket, string message)
        {
            if (socket != this.webSocket)
            {
                return;
            }
            HMR hMR = GDR.TM(Connection.JsonEncoder, message);
            if (hMR != null)
            {
                Connection.CA(hMR);
            }
        }
        private void OnClosed(DIR socket, ushort code, string reason)
        {
            if (socket != this.webSocket)
            {
                return;
            }
            string text = string.Concat(new string[]
            {
                code.ToString(),
                " : ",
                reason
            });
            DR.AA.JR("WebSocketTransport", "WSocket_OnClosed " + text);
            // In state VR a close moves YG to WR and is not reported; otherwise text such as "1000
            // : bye" goes to Connection.AJ.
            if (YG == EMR.VR)
            {
                YG = EMR.WR;
                return;
            }
            Connection.AJ(text);
        }
        private void OnError(DIR socket, string error)
        {
            if (socket != this.webSocket)
            {
                return;
            }
            if (YG == EMR.VR || YG == EMR.WR)
            {
                this.QM();
                return;
            }
            DR.AA.GR("WebSocketTransport", "WSocket_OnError " + error);
            Connection.AJ(error);
        }
    }
}
