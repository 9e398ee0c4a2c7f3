/*
 * Represents a number as a mantissa M times ten to the power E, holding about six significant
 * digits. The long constructors and the arithmetic methods run Normalize, which keeps E at zero or
 * above and M within six digits, so Compare can order values by exponent and then mantissa. The
 * arithmetic methods change the value in place and return it, while the operators copy the left
 * operand first so neither operand changes. Parse and ToString convert to and from text.
 */
using System;

namespace SYRIVO.GameShared
{
	// Coefficient part of scientific notation representation
	[Serializable]
	public struct BigInt
	{
		public long M;		// value
		public int E;		// exponent
		public static int DIGITS = 5;
		/// <summary>
		/// Six-digit mantissa bounds used by Normalize.
		/// </summary>
		private static int MAX_M = 999999;
		private static int MIN_M = 100000;

		public BigInt(long m, int e)
		{
			this.E = e;
			this.M = m;
			Normalize();
		}

		public BigInt(long x)
		{
			E = 0;
			M = x;
			Normalize();
		}

		public BigInt(BigInt b)
		{
			M = b.M;
			E = b.E;
		}

		public override string ToString()
		{
			// Exponents beyond 12 either way print in scientific form; M 123456 with E 20 gives
			// 1.23456E+25, since putting the point after the first digit adds DIGITS to the
			// exponent.
			if (E > 12 || E < -12)
			{
				string str = M.ToString();

				string scientific;
				if (M >= 0)
				{
					scientific = str[0] + "." + str.Substring(1) + "E";
				}
				else
				{
					scientific = "-" + str[1] + "." + str.Substring(2) + "E";
				}

				int exp = E+DIGITS;
				if (exp >= 0)
				{
					scientific += "+" +  exp;
				}
				else
				{
					scientific += "-" + exp;
				}
				return scientific;
			}
			return LongValue().ToString();
		}

		public static BigInt Parse(string str)
		{
			long m = 0;
			int e = 0;
			// Other text is a mantissa with an optional ';exponent' suffix, and any fraction after
			// a point is dropped; "12345;3" gives M 123450 with E 2 after normalizing.
			if (str.Contains("E+") || str.Contains("E"))
			{
				return ParseScientific(str);
			}
			else
			{
				try
				{
					string[] items = str.Split(';');
					string[] sub = items[0].Split('.');
					m = Int64.Parse(sub[0]);
					if (items.Length == 2)
					{
						e = Int32.Parse(items[1]);
					}
				}
				catch
				{
					throw new Exception("Invalid number "+str);
				}
			}
			return new BigInt(m, e);
		}

		private static BigInt ParseScientific(string str)
		{
			string[] items = str.Split('E');
			long m = 0;
			int e = 0;
			try
			{   
				// 1.23E5784 becomes M 123000 with E 5779: the mantissa is scaled by 10^5 and the
				// exponent lowered by 5 to match.
				double d = Double.Parse(items[0]);
				m = (long)(d * 100000); // 1.23E5784
				e = Int32.Parse(items[1]);
				e -= 5; 
			}
			catch
			{
				throw new Exception("Invalid number "+str);
			}
			return new BigInt(m, e);
		}

		public long LongValue() {
			return M * (long)Math.Pow(10, E);
		}

		public double DoubleValue() {
			double value = M;
			double exp = E;
			return value * Math.Pow(10, exp);
		}

		#region operators
		public static bool operator > (BigInt a, BigInt b) {
			return a.Compare(b) > 0;
		}
		public static bool operator < (BigInt a, BigInt b) {
			return a.Compare(b) < 0;
		}
		public static bool operator >= (BigInt a, BigInt b) {
			return a.Compare(b) >= 0;
		}
		public static bool operator <= (BigInt a, BigInt b) {
			return a.Compare(b) <= 0;
		}
		public static bool operator ==(BigInt a, BigInt b) {
			return a.Compare(b) == 0;
		}
		public static bool operator !=(BigInt a, BigInt b) {
			return a.Compare(b) != 0;
		}
		public static BigInt operator + (BigInt a, BigInt b) {
			return new BigInt(a).Add(b);
		}
		public static BigInt operator - (BigInt a, BigInt b) {
			return new BigInt(a).Sub(b);
		}
		public static BigInt operator * (BigInt a, BigInt b) {
			return new BigInt(a).Mult(b);
		}
		public static BigInt operator / (BigInt a, BigInt b) {
			return new BigInt(a).Div(b);
		}
		public static BigInt operator / (BigInt a, long b) {
			return new BigInt(a).Div(new BigInt(b));
		}
		public static implicit operator BigInt(long b) {
			return new BigInt(b);
		}
		#endregion

		/// <summary>
		/// E never stays negative; low digits are cut until E reaches 0. For E &gt; 0, small
		/// mantissas are scaled up to six digits by taking exponent from E. Zero has E 0.
		/// </summary>
		public void Normalize() {
			// M 1234567 with E 0 becomes 123456 with E 1; the dropped digits are lost.
			while (M > MAX_M || E < 0){
				M /= 10;
				E++;
			}
			while (M < 0 && -M > MAX_M) {
				M /= 10;
				E++;
			}
			// Stops once E reaches 0, so M 5 with E 3 ends as 5000 with E 0.
			while (M > 0 && M < MIN_M && E > 0){
				M *= 10;
				E--;
			}
			while (M < 0 && -M < MIN_M && E > 0){
				M *= 10;
				E--;
			}
			if (M == 0) {
				E = 0;
			}
		}

		public BigInt Mult(BigInt b){
			M *= b.M;
			E += b.E;
			Normalize();
			return this;
		}

		public BigInt Mult(long i){
			M *= i;
			Normalize();
			return this;
		}

		public BigInt MultPercentage(BigInt b){
			// Ignores b's exponent, unlike Percentage.
			M = M * b.M / 100;
			Normalize();
			return this;
		}

		public BigInt MultPercentage(int p){
			M = M * p / 100;
			Normalize();
			return this;
		}

		public BigInt Div(int i){
			return Div(new BigInt(i));
		}

		public BigInt Div(BigInt b){
			// A zero divisor leaves the value unchanged.
			if (b.M == 0) {
				return this;
			}
			// Moving up to three powers of ten into M keeps quotient digits: 200000E4 divided by 3
			// becomes 200000000E1, then 66666666E1, then 666666E3 after normalizing.
			if (E > 3){
				M *= 1000;
				E -= 3;
			} else if (E > 2) {
				M *= 100;
				E -= 2;
			} else if (E > 1) {
				M *= 10;
				E--;
			}

			M = M / b.M;
			E = E - b.E;
			Normalize();
			return this;
		}

		public BigInt Add(long i){
			return Add(new BigInt(i));
		}

		public BigInt Add(BigInt x)
		{
			BigInt b = new BigInt(x); // avoid aliasing x.
			// Aligns exponents by dropping low digits of the operand with the smaller exponent, so
			// 123456E2 plus 5 leaves the value unchanged.
			while (b.E > E){
				M /= 10;
				E++;
			}
			while (E > b.E){
				b.M /= 10;
				b.E++;
			}

			M += b.M;
			Normalize();
			return this;
		}

		public BigInt Sub(BigInt x) {
			BigInt b = new BigInt(x); // avoid aliasing x.
			while (E > b.E){
				b.M /= 10;
				b.E++;
			}
			while (b.E > E){
				M /= 10;
				E++;
			}

			M -= b.M;
			Normalize();
			return this;
		}

		public int Compare(long i) {
			return Compare(new BigInt(i));
		}

		// returns 1 if this > b, 0 if a == b, -1 if a < b
		public int Compare(BigInt b) {
		
			// negative values always smaller than positive values
			if (M < 0 && b.M >= 0)
				return -1;
			if (M >= 0 && b.M < 0)
				return 1;

			// Of two negative values, the one with the larger exponent is the smaller.
			if (E != b.E) {
				// The exponent decides first because Normalize gives six-digit mantissas whenever
				// E is positive, so a larger exponent means a larger magnitude.
				if (E > b.E) {
					return M < 0 ? -1 : 1;
				}
				return M < 0 ? 1 : -1;
			}
			if (M != b.M)
			{
				if (M > b.M){
					return 1;
				}
				return -1;
			}
			return 0;
		}

		#region extensions

		public BigInt Percentage(BigInt b){
			M = M * b.M / 100;
			E += b.E;
			Normalize();
			return this;
		}

		public static BigInt Lerp(BigInt from, BigInt to, float t) {
			// Weights are whole percentages: t 0.25 gives (from*75 + to*25)/100; from and to are
			// copies, so Mult leaves the caller's values alone.
			BigInt pct = new BigInt((int)(t * 100));
			BigInt inversePct = new BigInt((int) ((1f - t) * 100));		
			return new BigInt(from.Mult(inversePct)).Add(to.Mult(pct)).Div(100);
		}

		public BigInt PercentagePow(int p){
			// Raises this value, read as a percentage, to power p starting from 100: 110 with p 2
			// gives 110 then 121, and p 0 returns 100.
			BigInt value = new BigInt(100);
			while (p > 0){
				p--;
				value = value.Mult(this).Div(100); 
			}
			return value;
		}
		#endregion

	}
}
