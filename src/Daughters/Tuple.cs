namespace Daughters
{
	/// <summary>
	/// An immutable pair; A and B keep the values given to the constructor.
	/// </summary>
	public class Tuple<T1, T2>
	{
		readonly T1 a;
		readonly T2 b;

		public Tuple(T1 a, T2 b)
		{
			this.a = a;
			this.b = b;
		}

		public T1 A { get { return this.a; } }
		public T2 B { get { return this.b; } }
	}
}
