namespace IxdaLix.Enums
{
	/// <summary>
	/// Each kind of suggestion has its own stream method on IWelnovelService.
	/// </summary>
	public enum SuggestionType
	{
		Book,
		Movie,
		Restaurant,
		Activities,
		FunFact
	}
}
