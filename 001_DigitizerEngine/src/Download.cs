namespace DigitizerEngine 
{
	/// <summary>
	/// Holds no state or behaviour; constructing it has no effect.
	/// </summary>
	public class Download 
	{
		public Download()
		{
		}
	}//close main class

}//close namespace
