/// <summary>
/// The car's handling mode, printed in each step's report.
/// </summary>
public enum RacerMode
{
	Simple,
	Realistic
}
