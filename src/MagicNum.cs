/*
 * Keeps an int split across two randomized ints: bits 31-16 go to bits 13-28 of m_iNumUpper, bits
 * 15-0 go to bits 9-24 of m_iNumLower, and the low byte of m_iNumLower holds a check byte. Decrypt
 * rebuilds the value; if the check byte no longer matches, it zeroes both ints and returns 0.
 * SignMagicNum and the string constructor convert to and from 16 hex digits and mask the high half
 * with a key built from two names, so both must get the same names. Operators decode, compute on
 * ints and return a new instance.
 */
using UnityEngine;

//simple encybt and decrypt, because the string is easy to decrypt
//encrypt int to (int, int), then compoze the num
public class MagicNum
{
	int m_iNumUpper; //00000e09 0x 0001100 位置 位置+3 符号X 符号Y
	int m_iNumLower; //574267X8 0x 0101011 1010001 0110011 10X1100 1011000
	/// <summary>
	/// Supplies the filler bits, so encrypting the same value twice gives different raw ints.
	/// </summary>
	System.Random m_rand; 

	int m_iNumTemp;
	byte m_bA1;
	byte m_bA2;
	byte m_bB3;
	
	public MagicNum(string _signedString, string _dataName, string _gameName)
	{
		m_rand = new System.Random();
		// Any length other than 16 leaves both ints at 0, which passes the check and decodes to 0.
		if (_signedString.Length != 16)
		{
			m_iNumUpper = 0;
			m_iNumLower = 0;
			return;
		}
		
		// we have two signed string, one for each int
		string strUpper = _signedString.Substring(0, 8);
		string strLower = _signedString.Substring(8, 8);
		
		// go on to parse them
		m_iNumUpper = System.Convert.ToInt32(strUpper, 16);
		m_iNumLower = System.Convert.ToInt32(strLower, 16);

		int b = 0;
		// Pairs dataName[i] with gameName read from the end, over the shorter length; odd
		// positions go into the upper byte. Example: "AB" and "AB" give 0x03 ^ 0x0300 = 0x0303.
		for (int l = Mathf.Min(_dataName.Length, _gameName.Length), i = 0; i < l; i ++)
		{
			if (i % 2 == 0)
				b ^= _dataName[i] ^ _gameName[l-i-1];
			else
				b ^= (_dataName[i] ^ _gameName[l-i-1]) << 8;
		}
		
		// Applies the same XOR that SignMagicNum applied, which restores bits 13-28.
		m_iNumUpper ^= (b & 0xffff) << 13;
		
		CheckCheat();
	}
	
	public MagicNum(int _iNum)
	{
		m_rand = new System.Random();
		Encrypt(_iNum);
	}
	
	public MagicNum()
	{
		m_rand = new System.Random();
		Encrypt(0);
	}
	
	/// <summary>
	/// Example: 70000 is 0x11170, so upper bits 13-28 get 0x1 and lower bits 9-24 get 0x1170; the
	/// other bits stay random.
	/// </summary>
	public void Encrypt(int _iNum)
	{
		m_iNumUpper = m_rand.Next();
		m_iNumLower = m_rand.Next();
		
		m_iNumTemp = _iNum>>16;
		m_iNumUpper &= unchecked((int)0xe0001fff);
		m_iNumUpper |= m_iNumTemp << 13;
		
		m_iNumTemp = _iNum & 0xffff;
		m_iNumLower &= unchecked((int)0xfe0001ff);
		m_iNumLower |= m_iNumTemp << 9;
		
		// Each byte cast keeps 8 bits: the upper int's top bits, the low byte of the high half and
		// the low byte of the low half. Their XOR goes into the lower int's low byte, which lies
		// below the field starting at bit 9.
		m_bA1 = (byte)(m_iNumUpper >> (16+13));
		m_bA2 = (byte)((m_iNumUpper >> 13) & 0xffff);
		m_bB3 = (byte)((m_iNumLower >> 9) & 0xffff);
		
		m_iNumLower &= unchecked((int)0xffffff00);
		m_iNumLower |= m_bA1^m_bA2^m_bB3;
		
		m_bA1 = 0;
		m_bA2 = 0;
		m_bB3 = 0;
		m_iNumTemp = 0;
	}
	
	public int Decrypt()
	{
		int a=(m_iNumUpper >> 13)&0xFFFF;
		int b=(m_iNumLower >> 9)&0xFFFF;
		// On a mismatch the value resets to 0; zeroed ints pass the check, so later reads keep
		// returning 0.
		if (CheckCheat())
		{
			m_iNumUpper = 0;
			m_iNumLower = 0;
			return 0;
		}
		return (a<<16)|b;
	}
	
	public override string ToString ()
	{
		return Decrypt().ToString();
	}
	
	bool CheckCheat()
	{
		m_bA1 = (byte)(m_iNumUpper >> (16+13));
		m_bA2 = (byte)((m_iNumUpper >> 13) & 0xffff);
		m_bB3 = (byte)((m_iNumLower >> 9) & 0xffff);
		
		int c = m_iNumLower & 0xff;
		int d = m_bA1 ^ m_bA2 ^ m_bB3;
		
		m_bA1 = 0;
		m_bA2 = 0;
		m_bB3 = 0;
		m_iNumTemp = 0;
		return (c != d);
	}
	
	// encode this numbers, used when we save the game
	// the string may not be the same, because there's randomness
	public string SignMagicNum(string _dataName, string _gameName)
	{
		string signedString = string.Empty;
		int temp = m_iNumUpper;
		int b = 0;
		for (int l = Mathf.Min(_dataName.Length, _gameName.Length), i = 0; i < l; i ++)
		{
			if (i % 2 == 0)
				b ^= _dataName[i] ^ _gameName[l-i-1];
			else
				b ^= (_dataName[i] ^ _gameName[l-i-1]) << 8;
		}
		
		temp ^= (b & 0xffff) << 13;
		// Eight uppercase hex digits per int, upper first, matching the Substring split in the
		// string constructor.
		signedString = temp.ToString("X8") + m_iNumLower.ToString("X8");
		return signedString;
	}
	
	/// <summary>
	/// Each operator returns a new MagicNum, so x += n or x-- replaces the object a variable holds
	/// instead of changing a shared instance; a zero divisor throws as int division does.
	/// </summary>
	public static MagicNum operator +(MagicNum _num1, MagicNum _num2)
	{
		int iNum1 = _num1.Decrypt();
		int iNum2 = _num2.Decrypt();
		return new MagicNum(iNum1 + iNum2);
	}
	
	public static MagicNum operator -(MagicNum _num1, MagicNum _num2)
	{
		int iNum1 = _num1.Decrypt();
		int iNum2 = _num2.Decrypt();
		return new MagicNum(iNum1 - iNum2);
	}
	
	public static MagicNum operator *(MagicNum _num1, MagicNum _num2)
	{
		int iNum1 = _num1.Decrypt();
		int iNum2 = _num2.Decrypt();
		return new MagicNum(iNum1 * iNum2);
	}
	
	public static MagicNum operator /(MagicNum _num1, MagicNum _num2)
	{
		int iNum1 = _num1.Decrypt();
		int iNum2 = _num2.Decrypt();
		return new MagicNum(iNum1 / iNum2);
	}
	
	public static MagicNum operator +(MagicNum _num1, int _iNum2)
	{
		int iNum1 = _num1.Decrypt();
		return new MagicNum(iNum1 + _iNum2);
	}
	
	public static MagicNum operator -(MagicNum _num1, int _iNum2)
	{
		int iNum1 = _num1.Decrypt();
		return new MagicNum(iNum1 - _iNum2);
	}
	
	public static MagicNum operator *(MagicNum _num1, int _iNum2)
	{
		int iNum1 = _num1.Decrypt();
		return new MagicNum(iNum1 * _iNum2);
	}
	
	public static MagicNum operator /(MagicNum _num1, int _iNum2)
	{
		int iNum1 = _num1.Decrypt();
		return new MagicNum(iNum1 / _iNum2);
	}
	
	public static MagicNum operator ++(MagicNum _num1)
	{
		int iNum1 = _num1.Decrypt();
		return new MagicNum(iNum1 + 1);
	}
	
	public static MagicNum operator --(MagicNum _num1)
	{
		int iNum1 = _num1.Decrypt();
		return new MagicNum(iNum1 - 1);
	}
	
	public static bool operator ==(MagicNum _num1, MagicNum _num2)
	{
		int iNum1 = _num1.Decrypt();
		int iNum2 = _num2.Decrypt();
		return iNum1 == iNum2;
	}
	public static bool operator !=(MagicNum _num1, MagicNum _num2)
	{
		int iNum1 = _num1.Decrypt();
		int iNum2 = _num2.Decrypt();
		return iNum1 != iNum2;
	}
	
	// here we can automatically turn MagicNum to int and float [ and double, string, etc :) ]
	public static implicit operator int(MagicNum _num1)
	{
		// This conversion lets fields be compared, switched on and used as indices directly.
		return _num1.Decrypt();
	}
	public static implicit operator float(MagicNum _num1)
	{
		return _num1.Decrypt();
	}
}
