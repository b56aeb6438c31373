namespace A {
    /// <summary>
    /// Tag of a group of tasks: the tasks started with it can be asked about and stopped together.
    /// </summary>
    public sealed class SLA {
        public readonly string Name;

        public SLA(string name) {
            Name = name;
        }

        public bool WA() {
            return YLA.WA(this);
        }

        public override string ToString() {
            return Name;
        }
    }
}
