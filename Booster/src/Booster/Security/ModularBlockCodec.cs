/*
 * Turns text into runs of seven-character base-62 blocks and back. It packs UTF-16 chars two per
 * 32-bit value and raises each value to a fixed exponent modulo a fixed modulus, RSA style. Encode
 * pairs the chars, then calls ModPow and ToBase62; Decode splits the blocks, calls FromBase62 and
 * ModPow, then unpacks the pairs. ModPow is built on PowModSmall and MulMod, which multiply
 * through decimal digit arrays so that no full 64-bit product is ever formed. All working values
 * live in fields, each method using its own, so nested calls do not clash but an instance carries
 * state between calls.
 */
namespace Booster.Security
{
	internal class ModularBlockCodec
	{
		private const int BlockLength = 7;
		private const uint CharRange = 65536;
		private const int DigitCount = 21;
		private const ulong WordRange = 4294967296;
		private string[] blocks;
		private ulong powResult;
		private ulong[] decodedValues;
		private int valueIndex;
		private string frontText;
		private string backText;
		private int rightIndex;
		private int charIndex;
		private char highChar;
		private ulong remainderStep;
		private int blockIndex;
		private int[] rightDigits;
		private char lowChar;
		private char[] sourceChars;
		private ulong[] encodedValues;
		private string encodedText;
		private int pairIndex;
		private string base62Text;
		private int clearIndex;
		private int carryIndex;
		private int leftIndex;
		private ulong modulus;
		private ulong exponent;
		private int appendIndex;
		private ulong digitPower;
		private int powIndex;
		private ulong parsedValue;
		private int powerIndex;
		private int[] productDigits;
		private int digitValue;
		private char digitChar;
		private int[] leftDigits;
		private int reduceIndex;
		private int formatIndex;
		private ulong modPowResult;
		private ulong exponentDigit;
		private int parsedDigit;
		private ulong remainder;
		private char parsedChar;
		private int parseIndex;
		private ulong[] powers;
		private int exponentDigitIndex;
		/// <summary>
		/// Decode reverses another instance's Encode only if raising to both exponents in turn
		/// gives back each packed value modulo the modulus, which also requires every packed value
		/// to be below the modulus.
		/// </summary>
		public ModularBlockCodec(ulong modulus, ulong exponent)
		{
			this.modulus = modulus;
			this.exponent = exponent;
		}
		public string Decode(string text)
		{
			// Input that is not a whole number of blocks yields null rather than a partial result.
			if (text.Length % 7 != 0)
			{
				return null;
			}
			blocks = new string[text.Length / 7];
			blockIndex = 0;
			while (blockIndex < blocks.Length)
			{
				blocks[blockIndex] = text.Substring(blockIndex * 7, 7);
				blockIndex++;
			}
			decodedValues = new ulong[blocks.Length];
			valueIndex = 0;
			while (valueIndex < decodedValues.Length)
			{
				decodedValues[valueIndex] = ModPow(FromBase62(blocks[valueIndex]), exponent, modulus);
				valueIndex++;
			}
			frontText = "";
			backText = "";
			charIndex = 0;
			while (charIndex < decodedValues.Length)
			{
				highChar = (char)(decodedValues[charIndex] / 65536uL);
				lowChar = (char)(decodedValues[charIndex] % 65536uL);
				frontText = frontText + highChar;
				// A zero low half in the first block marks odd-length input, whose first value
				// carried no partner char. Example: Encode("abcde") packs (a,0),(b,e),(c,d); the
				// highs give "abc", and the lows are prepended as e then d to give "de", so the
				// result is "abcde".
				if (charIndex != 0 || lowChar != 0)
				{
					backText = lowChar.ToString() + backText;
				}
				charIndex++;
			}
			return frontText + backText;
		}
		public string Encode(string text)
		{
			sourceChars = text.ToCharArray();
			// Char i is paired with its mirror 2m-1-i for m values, so the first half of the text
			// rides in the high 16 bits and the second half, reversed, in the low 16 bits; "abcd"
			// gives m = 2 and values (a,d),(b,c).
			encodedValues = new ulong[(sourceChars.Length + 1) / 2];
			// With odd length the mirror of char 0 would be index 2m-1 = n, past the end, so the
			// first value holds char 0 alone with a zero low half.
			if (sourceChars.Length % 2 != 0)
			{
				encodedValues[0] = ModPow(sourceChars[0] * 65536uL, exponent, modulus);
			}
			else
			{
				encodedValues[0] = ModPow(sourceChars[0] * 65536uL + sourceChars[encodedValues.Length * 2 - 1], exponent, modulus);
			}
			pairIndex = 1;
			while (pairIndex < encodedValues.Length)
			{
				encodedValues[pairIndex] = ModPow(sourceChars[pairIndex] * 65536uL + sourceChars[encodedValues.Length * 2 - 1 - pairIndex], exponent, modulus);
				pairIndex++;
			}
			encodedText = "";
			appendIndex = 0;
			while (appendIndex < encodedValues.Length)
			{
				encodedText += ToBase62(encodedValues[appendIndex]);
				appendIndex++;
			}
			return encodedText;
		}
		/// <summary>
		/// Writes exactly seven base-62 digits, least significant first, using 0-9, A-Z, a-z for
		/// 0-61 and padding with '0'; 63 becomes "1100000".
		/// </summary>
		private string ToBase62(ulong value)
		{
			base62Text = "";
			formatIndex = 0;
			while (formatIndex < 7)
			{
				digitValue = (int)(value % 62uL);
				if (digitValue < 10)
				{
					digitChar = (char)(48 + digitValue);
				}
				else if (digitValue < 36)
				{
					digitChar = (char)(65 + digitValue - 10);
				}
				else
				{
					digitChar = (char)(97 + digitValue - 36);
				}
				base62Text = base62Text + digitChar;
				value /= 62uL;
				formatIndex++;
			}
			return base62Text;
		}
		/// <summary>
		/// Reads from index 6 down to 0, so index 0 is the least significant digit, mirroring
		/// ToBase62; "1100000" gives back 63.
		/// </summary>
		private ulong FromBase62(string block)
		{
			parsedValue = 0uL;
			parseIndex = 6;
			while (parseIndex >= 0)
			{
				parsedChar = block[parseIndex];
				if (parsedChar >= '0' && parsedChar <= '9')
				{
					parsedDigit = (int)(parsedChar - '0');
				}
				else if (parsedChar >= 'A' && parsedChar <= 'Z')
				{
					parsedDigit = (int)(parsedChar - 'A' + 10);
				}
				else
				{
					parsedDigit = (int)(parsedChar - 'a' + 36);
				}
				parsedValue = parsedValue * 62uL + (ulong)parsedDigit;
				parseIndex--;
			}
			return parsedValue;
		}
		private ulong ModPow(ulong value, ulong power, ulong mod)
		{
			// powers[k] holds value^(10^k) mod mod, one slot per possible decimal digit of the
			// exponent; 21 slots cover the 20 digits of any ulong.
			powers = new ulong[DigitCount];
			powers[0] = value % mod;
			powerIndex = 1;
			while (powerIndex < DigitCount)
			{
				powers[powerIndex] = PowModSmall(powers[powerIndex - 1], 10, mod);
				powerIndex++;
			}
			exponentDigitIndex = 0;
			modPowResult = 0uL;
			exponentDigit = 0uL;
			// Multiplies in powers[k]^d for each decimal digit d of the exponent, lowest first;
			// for power 123 that is value^3 · (value^10)^2 · (value^100)^1 = value^123. The first
			// factor is taken as is rather than multiplied into zero.
			while (power > 0uL)
			{
				exponentDigit = power % 10uL;
				power /= 10uL;
				digitPower = PowModSmall(powers[exponentDigitIndex++], (int)exponentDigit, mod);
				if (modPowResult == 0uL)
				{
					modPowResult = digitPower;
				}
				else
				{
					modPowResult = MulMod(modPowResult, digitPower, mod);
				}
			}
			return modPowResult;
		}
		/// <summary>
		/// Raises by repeated multiplication, power - 1 MulMod calls, which suits the single-digit
		/// and 10 powers ModPow passes; power 0 gives 1.
		/// </summary>
		private ulong PowModSmall(ulong value, int power, ulong mod)
		{
			if (power == 0)
			{
				return 1uL;
			}
			powResult = value % mod;
			powIndex = 1;
			while (powIndex < power)
			{
				powResult = MulMod(powResult, value, mod);
				powIndex++;
			}
			return powResult;
		}
		/// <summary>
		/// Forms the product as a 21-by-21 decimal digit convolution into 42 slots, then reduces it
		/// modulo mod one digit at a time, so left · right is never built as one 64-bit number.
		/// </summary>
		private ulong MulMod(ulong left, ulong right, ulong mod)
		{
			leftDigits = ToDigits(left);
			rightDigits = ToDigits(right);
			productDigits = new int[42];
			clearIndex = 0;
			while (clearIndex < DigitCount)
			{
				productDigits[clearIndex] = 0;
				clearIndex++;
			}
			rightIndex = 0;
			while (rightIndex < DigitCount)
			{
				leftIndex = 0;
				while (leftIndex < DigitCount)
				{
					productDigits[rightIndex + leftIndex] = productDigits[rightIndex + leftIndex] + leftDigits[leftIndex] * rightDigits[rightIndex];
					leftIndex++;
				}
				rightIndex++;
			}
			carryIndex = 0;
			// The reduction below weights each slot by its power of ten, so the result holds even
			// where a slot still has more than one digit; before carrying a slot holds at most 21
			// · 81 = 1701.
			while (carryIndex < DigitCount)
			{
				if (productDigits[carryIndex] > 10)
				{
					productDigits[carryIndex + 1] = productDigits[carryIndex + 1] + productDigits[carryIndex] / 10;
					productDigits[carryIndex] = productDigits[carryIndex] % 10;
				}
				carryIndex++;
			}
			remainder = 0uL;
			reduceIndex = 41;
			// Horner evaluation from the top slot: remainder = (remainder · 10 + slot) mod mod,
			// which stays within ulong while mod · 10 plus a slot value does.
			while (reduceIndex >= 0)
			{
				remainderStep = (ulong)productDigits[reduceIndex] + remainder * 10uL;
				remainder = remainderStep % mod;
				reduceIndex--;
			}
			return remainder;
		}
		/// <summary>
		/// Little-endian decimal digits, zero-padded to 21 places; 1234 becomes 4,3,2,1,0,….
		/// </summary>
		private int[] ToDigits(ulong value)
		{
			int[] digits = new int[DigitCount];
			int count = 0;
			for (; value > 0uL; value /= 10uL)
			{
				digits[count++] = (int)(value % 10uL);
			}
			while (count < DigitCount)
			{
				digits[count++] = 0;
			}
			return digits;
		}
	}
}
