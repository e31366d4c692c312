namespace FTKLog
{
	public enum LogGroup
	{
		Combat
	}
}
