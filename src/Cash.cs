/*
 * A two-currency amount of coins and gems used for prices, balances and rewards. It has arithmetic
 * and comparison operators and text rendering that puts an inline sprite tag before each amount.
 * Values built through the constructors or property setters are clamped to zero or above, so
 * subtraction stops at zero instead of going negative. The comparison operators need the relation
 * to hold for both currencies, while CompareTo ranks by gems first. ExtraCashNeed reads the
 * player's current balance from the PlayerData singleton to work out a shortfall.
 */
using System;
using Scripts.Core.Types;
using UnityEngine;

[System.Serializable]
public class Cash
{
	/// <summary>
	/// Inline sprite markup placed before values by ToString and ToFullString; of these, only GEMS
	/// and COINS are used in this class.
	/// </summary>
	public const string COINS = "<sprite=2>";
	public const string INFO = "<sprite=3>";
	public const string GEMS = "<sprite=1>";
    public const string PARCELS = "<sprite=0>";
	public const string TICKETS = "<sprite=4>";
    public const string PARCELS_WOODEN = "<sprite=5>";
    public const string PARCELS_STEEL = "<sprite=7>";
    public const string PARCELS_GOLDEN = "<sprite=8>";
	public const string XP = "<sprite=9>";
    /// <summary>
    /// These public fields are what gets serialized; writing them directly skips the non-negative
    /// clamp in the Coins and Gems setters.
    /// </summary>
    public int coins;
    public int gems;

    public Cash()
    {
        Coins = 0;
        Gems = 0;
    }
    public Cash(int _coins, int _gems)
    {
        Coins = _coins;
        Gems = _gems;
    }
    public Cash(Cash cash)
    {
        Coins = cash.coins;
        Gems = cash.Gems;
    }

    public int Coins
    {
        get { return coins; }
        // Negative results clamp to zero, e.g. new Cash(5, 0) - new Cash(8, 0) yields 0 coins, not
        // -3.
        private set
        {
            if (value >= 0)
                coins = value;
            else
                coins = 0;
        }
    }
    public int Gems
    {
        get { return gems; }
        private set
        {
            if (value >= 0)
                gems = value;
            else
                gems = 0;
        }
    }

    public Cash AddCoins(int coinsToAdd)
    {
        Coins += coinsToAdd;
        return this;
    }
    /// <summary>
    /// Gems decide the order whenever either side has any; coins are compared only when both gem
    /// counts are zero. Example: 100 coins against 1 gem compares gems 0 with 1 and returns -1.
    /// </summary>
    public int CompareTo(Cash _cash)
    {
        return 
          gems != 0 || _cash.gems != 0 
          ? gems.CompareTo(_cash.gems) 
          : coins != 0 || _cash.coins != 0 
            ? coins.CompareTo(_cash.coins) 
            : 0;
    }
    public static Cash operator +(Cash _cash1, Cash _cash2)
    {
        return new Cash(_cash1.coins + _cash2.coins, _cash1.gems + _cash2.gems);

    }
    public static Cash operator -(Cash _cash1, Cash _cash2)
    {
        return new Cash(_cash1.coins - _cash2.coins, _cash1.gems - _cash2.gems);
    }

    /// <summary>
    /// Strict on both currencies, so (5, 2) &gt; (3, 2) is false because the gems are equal; a null
    /// operand yields false.
    /// </summary>
    public static bool operator >(Cash _cash1, Cash _cash2)
    {
        if (_cash1 == null || _cash2 == null)
            return false;
        return _cash1.coins > _cash2.coins && _cash1.gems > _cash2.gems;
    }
    public static bool operator >=(Cash _cash1, Cash _cash2)
    {
        return _cash1.coins >= _cash2.coins && _cash1.gems >= _cash2.gems;
    }
    public static bool operator <=(Cash _cash1, Cash _cash2)
    {
        if (_cash1 == null || _cash2 == null)
            return false;
        return _cash1.coins <= _cash2.coins && _cash1.gems <= _cash2.gems;
    }
    public static bool operator <(Cash _cash1, Cash _cash2)
    {
        // Defined by swapping the operands of >, so both currencies must also be strictly smaller.
        return _cash2 > _cash1;
    }
    public static Cash operator *(Cash _cash, int _number)
    {
        return new Cash(_cash.Coins * _number, _cash.Gems * _number);
    }

    public static Cash operator *(int _number, Cash _cash)
    {
        return new Cash(_cash.Coins * _number, _cash.Gems * _number);
    }

    /// <summary>
    /// Multiplies each currency by the mask's matching currency and modifies and returns the left
    /// operand itself, unlike the int overloads, which build a new Cash.
    /// </summary>
    public static Cash operator *(Cash _cash, Cash cashMask)
    {
        _cash.Coins *= cashMask.Coins;
        _cash.Gems *= cashMask.Gems;

        return _cash;
    }

    /// <summary>
    /// Also modifies the left operand in place; integer division truncates, e.g. 7 coins divided by
    /// 2 becomes 3.
    /// </summary>
    public static Cash operator /(Cash _cash, int _number)
    {
        _cash.Coins /= _number;
        _cash.Gems /= _number;

        return _cash;
    }
    /// <summary>
    /// Gems come before coins; zero currencies are left out, and the result is an empty string when
    /// both are zero.
    /// </summary>
    public override string ToString()
    {
        string s = string.Empty;
        if (Gems > 0)
            s += string.Format("{0}{1}", GEMS, Gems);
        if (Coins > 0)
            s += string.Format("{0}{1}", COINS, Coins);
        return s;
    }
    public string ToFullString()
    {
        return string.Format("{0}{1} {2}{3}", GEMS, Gems, COINS, Coins);
    }
    /// <summary>
    /// Rounds coins up to the next ten and adds them to gems as one gem per ten, e.g. 25 coins and
    /// 3 gems become 3 + ceil(2.5) = 6 gems.
    /// </summary>
    public Cash ConverToGems()
    {
        return new Cash(0, gems + Mathf.CeilToInt((float)coins / 10f));
    }
    public bool IsFree()
    {
        return Gems == 0 && Coins == 0;
    }
    /// <summary>
    /// Returns how much more of each currency the player needs to afford this amount, or zero where
    /// the balance already covers it. Example: a balance of 50 coins and 10 gems against a price of
    /// 80 coins and 5 gems gives 30 coins and 0 gems.
    /// </summary>
    public Cash ExtraCashNeed()
    {
        int coins = Singleton<PlayerData>.Instance.DataModel.Cash.coins - this.coins;
        int gems = Singleton<PlayerData>.Instance.DataModel.Cash.gems - this.gems;
        if (coins < 0)
            coins = -coins;
        else
            coins = 0;

        if (gems < 0)
            gems = -gems;
        else
            gems = 0;

        return new Cash(coins, gems);
    }
}
