/// <summary>How many enforcers a drop ship drops: the value is the count (DropShipScript drops that many).</summary>
public enum DropshipConfig
{
	Drop_2 = 2,
	Drop_4 = 4,
	Drop_6 = 6,
	Drop_8 = 8,
	Drop_10 = 10,
	Drop_12 = 12
}
