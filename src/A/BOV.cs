/*
 * Converts between JSON text and object lists using the SignalR.Json decoder and encoder.
 */
namespace A {
    using System.Collections.Generic;

    public sealed class BOV : VOV {
        public BOV() {
        }

        public List<object> I(string data) {
            bool success = true;
            // A decoded value that is not a list yields null through the as cast.
            return SignalR.Json.Decode(data, ref success) as List<object>;
        }

        public string Z(List<object> list) {
            return SignalR.Json.Encode(list);
        }
    }
}
