namespace Rating
{
	/// <summary>
	/// Handlers receive the whole batch of rating entries as one array.
	/// </summary>
	public delegate void OnDataRecievedDelegate(GetRatingInfo[] data);
}
