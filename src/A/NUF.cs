/*
 * Row and column pair that indexes LUF grids and prints as "(row, col)".
 */
namespace A {

public struct NUF {
	public int I;
	public int Z;

	public NUF(NUF a) {
		I = a.I;
		Z = a.Z;
	}

	public NUF(int row, int col) {
		I = row;
		Z = col;
	}

	public override string ToString() {
		return string.Format("({0}, {1})", I, Z);
	}
}

}
