namespace A {
    using System.Collections.Generic;

    public sealed class BOV : VOV {
        public BOV() {
        }

        public List<object> Decode(string data) {
            // Yields null when the decoded JSON is not a list.
            return JSON.Decode(data) as List<object>;
        }

        public string Encode(List<object> list) {
            return JSON.Encode(list);
        }
    }
}
