/*
 * Keeps game integers, flags and fixed price and tier tables in static arrays, each entry XORed
 * with a key taken from the clock, and decodes them on read with the current key. Awake keeps one
 * persistent instance and fills the cash table from Character's arrays. Update re-keys every entry
 * about once a second. The static getters and setters work through whatever key is current.
 */
using UnityEngine;

public class WBSecurity : MonoBehaviour
{
	public static WBSecurity instance;
	/// <summary>
	/// Milliseconds within the current second, so always 0 to 999; it stays 0 until Awake runs.
	/// </summary>
	private static int _securityKey;
	/// <summary>
	/// Each member is a start offset into _securityCash, and GetCash adds its index, so playerGold
	/// with index 2 reads slot 32.
	/// </summary>
	public enum eCash
	{
		goldPrice = 0, goldTier =  5, jewelTier = 10,
		playerJewel = 15, playerGold = 30, playerTier = 45,
		quest3Jewel = 60, quest2Jewel = 61, epicSuccess = 62, epicFail = 63,
		max = 64 };
	public enum eInt { gold = 0, jewel                = 1, gameBonus         = 2, glyph        = 3, blessedGlyph = 4, epicTimer    = 5, max = 6 };
	private static int[] _securityInt   = new int[(int)eInt.max];
	private static int[] _securityBool  = new int[16];
	private static int[] _securityCash  = new int[(int)eCash.max];
	void Awake()
	{
		if( instance != null ) {
			Destroy( gameObject );
			return;
		}
		DontDestroyOnLoad( gameObject );
		instance = this;
		_currentTime = 0;
		InitWbSecurity();
	}

	private void InitWbSecurity()
	{
		// Entries set while the key was still 0 hold plain values, and the loops below re-mask
		// them with the new key so they still decode.
		_securityKey      =  (int)(Time.realtimeSinceStartup * 1000 % 1000);
		for (int i = 0; i < _securityInt.Length; i++)
			_securityInt[i]   =  _securityInt[i] ^ _securityKey;
		for (int i = 0; i < _securityBool.Length; i++)
			_securityBool[i]  =  _securityBool[i] ^ _securityKey;
		for (int i = 0; i <  5; i++) _securityCash[0+i] = Character.GoldPrice [i] ^ _securityKey;
		for (int i = 0; i <  5; i++) _securityCash[5+i] = Character.GoldTier  [i] ^ _securityKey;
		for (int i = 0; i <  5; i++) _securityCash[10+i]= Character.JewelTier [i] ^ _securityKey;
		for (int i = 0; i < 15; i++) _securityCash[15+i]= Character.PlayerJewelCost[i] ^ _securityKey;
		for (int i = 0; i < 15; i++) _securityCash[30+i]= Character.PlayerGoldCost [i] ^ _securityKey;
		for (int i = 0; i < 15; i++) _securityCash[45+i]= Character.PlayerTier     [i] ^ _securityKey;
		                             _securityCash[60]  = 3 ^ _securityKey;
		                             _securityCash[61]  = 2 ^ _securityKey;
		                             _securityCash[62]  = Character.EpicTimer ^ _securityKey;
		                             // Division binds tighter than XOR, so an EpicTimer of 60
		                             // stores 10.
		                             _securityCash[63]  = Character.EpicTimer / 6 ^ _securityKey;
	}

	private static float _currentTime = 0;
	void Update()
	{
		float time = Time.realtimeSinceStartup ;
		// Every entry is first decoded with the old key and only then is the key replaced, so
		// values survive the switch.
		if( time > _currentTime + 0.9f ) {
			_currentTime = time;
			for (int i = 0; i < _securityInt.Length; i++)
				_securityInt[i]   =  _securityInt[i] ^ _securityKey;
			for (int i = 0; i < _securityBool.Length; i++)
				_securityBool[i]  =  _securityBool[i] ^ _securityKey;
			for (int i = 0; i < _securityCash.Length; i++)
				_securityCash[i]  =  _securityCash[i] ^ _securityKey;
			_securityKey      =  (int)(_currentTime * 1000 % 1000);
			for (int i = 0; i < _securityInt.Length; i++)
				_securityInt[i]   =  _securityInt[i] ^ _securityKey;
			for (int i = 0; i < _securityBool.Length; i++)
				_securityBool[i]  =  _securityBool[i] ^ _securityKey;
			for (int i = 0; i < _securityCash.Length; i++)
				_securityCash[i]  =  _securityCash[i] ^ _securityKey;
		}
	}

	public static int GetValue( eInt index )
	{
		return _securityInt[(int)index] ^ _securityKey;
	}
	public static void SetValue( eInt index , int valueNum , bool loadMode = false)
	{
		int temp;
		if(loadMode)
			temp= valueNum;
		else {
			// Outside load mode the value is added to the stored one, and a single gain above the
			// last tier (slot 4) is dropped.
			if(index==eInt.gold && valueNum>GetCash(eCash.goldTier        ,4)) return;
			if(index==eInt.jewel&& valueNum>GetCash(eCash.jewelTier       ,4)) return;
			temp = GetValue(index) + valueNum;
		}

		_securityInt[(int)index] = temp ^ _securityKey;
	}
	public static bool GetBoolean(int index)
	{
		// Only the exact marker value reads as true, so 0 or any altered value gives false.
		return ((_securityBool[index] ^ _securityKey) == 29863745);
	}
	public static void SetBoolean(int index , bool boolValue)
	{
		int temp;
		if(boolValue)
			temp =  29863745;
		else 
			temp = 0;

		_securityBool[index] = temp ^ _securityKey;
	}
	public static int GetCash( eCash cash, int index = 0 )
	{
		return _securityCash[(int)cash + index] ^ _securityKey;
	}
}
