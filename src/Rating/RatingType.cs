namespace Rating
{
	/// <summary>
	/// Rating categories as the rating server numbers them (CmdSaveRating sends them in this order,
	/// starting at 1; the server's fifth, saviour, is never counted by the game).
	/// </summary>
	public enum RatingType
	{
		VIP = 1,
		SURVIVAL = 2,
		HUNTERS = 3,
		RESOURCE = 4
	}
}
