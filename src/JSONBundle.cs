using System;

/// <summary>
/// A price from the balance table: one or more amounts, each in a currency.
/// </summary>
[Serializable]
public class JSONBundle
{
    [Serializable]
    public class Price
    {
        public int currencyId;
        public int value;
    }

    public Price[] prices;

    public JSONBundle(int currencyId, int value)
    {
        prices = new Price[] { new Price { currencyId = currencyId, value = value } };
    }
}
