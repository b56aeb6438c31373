/*
 * Holds an immutable name and value pair, set once by the constructor and read through UE and Rw.
 */
namespace A
{
	public class Param
	{
		private readonly string _name;

		private readonly string _value;

        public Param(string name, string value)
		{
			this._name = name;
			this._value = value;
		}

        public string UE()
		{
			return this._name;
		}

        public string Rw()
		{
			return this._value;
		}
    }
}
